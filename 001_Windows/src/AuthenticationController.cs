/*
 * Decides whether a player is logged in by reading a stored user name; if none is stored, it walks
 * the player through a select panel to a login or register form. Both forms build a
 * GameCenter.UserIn, serialize it to JSON, Base64-encode it into the query string of a GET
 * request, wait for the reply in a coroutine and switch on the returned status code. On status 0
 * the name is saved through DataManager, all panels are hidden, islogIn is set and the
 * continuation saved by Chek runs. Chek must run before either form is submitted, because it is
 * the only place endCall is assigned. GameCenter.instance.Loading is switched on before each
 * request and off after it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using ZalsaZa.DataManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AuthenticationController : MonoBehaviour
{
    /// <summary>
    /// The full request is this prefix followed by GameCenter.Base64Code of the JSON payload;
    /// logInUrl is used the same way.
    /// </summary>
    public const string registerUrl = "http://www.game-api.example/api/Register/?Value=";
    public const string logInUrl = "http://www.game-api.example/api/LogIn/?Value=";

    /// <summary>
    /// False while the select panel is waiting for the player; true once a stored or newly
    /// confirmed name exists.
    /// </summary>
    public bool islogIn;
    /// <summary>
    /// GameCenter reads this as authentication.userName for every score, detail and leaderboard
    /// request; it comes from the DataManager key "UserName" or from a successful form.
    /// </summary>
    public string userName;

    /// <summary>
    /// Set only by Chek. It runs at once when a name is stored, or later from the status-0 branch
    /// of register or logIn.
    /// </summary>
    UnityAction endCall;


    [Header("Select")]
    public GameObject selectPanel;
    public Button selectLogInBtn;
    public Button selectRegisterInBtn;

    
    [Header("Log In")]
    public GameObject logInPanel;
    public InputField logInIf;
    public InputField logInPass;
    public Button logInBtn;


    [Header("Register")]
    public GameObject registerInPanel;
    public InputField registerInIf;
    public InputField registerInPass;
    public Button registerInBtn;

    /// <summary>
    /// An empty stored name (the default "" when the key is missing) opens the select panel and
    /// returns without calling _endCall. Any other name hides the panel and calls _endCall at once.
    /// </summary>
    public void Chek(UnityAction _endCall)
    {
        endCall = _endCall;

        userName = DataManager.GetString("UserName", "");

        if (userName == string.Empty)
        {
            selectPanel.SetActive(true);

            // Clearing listeners before adding keeps repeated Chek calls from stacking several
            // handlers on one button, which would start several requests per click.
            selectLogInBtn.onClick.RemoveAllListeners();
            selectLogInBtn.onClick.AddListener(LogInShow);

            selectRegisterInBtn.onClick.RemoveAllListeners();
            selectRegisterInBtn.onClick.AddListener(RegisterShow);

            islogIn = false;
            return;
        }
        else
        {
            selectPanel.SetActive(false);

            islogIn = true;
            endCall();
            return;
        }
    }

    /// <summary>
    /// Called on success so that no authentication panel stays on screen whichever route led there.
    /// </summary>
    public void Hide()
    {
        selectPanel.SetActive(false);
        registerInPanel.SetActive(false);
        logInPanel.SetActive(false);
    }
    /// <summary>
    /// Moves from the select panel to the login form and wires its button, clearing old listeners
    /// first; RegisterShow does the same for the register form.
    /// </summary>
    void LogInShow()
    {
        print("LogIn");
        selectPanel.SetActive(false);
        logInPanel.SetActive(true);
        logInBtn.onClick.RemoveAllListeners();
        logInBtn.onClick.AddListener(LogIn);
    }
    void RegisterShow()
    {
        print("Register");
        selectPanel.SetActive(false);
        registerInPanel.SetActive(true);
        registerInBtn.onClick.RemoveAllListeners();
        registerInBtn.onClick.AddListener(Register);
    }

    /// <summary>
    /// ContextMenu lets this be started from the component's inspector menu as well as from the
    /// button.
    /// </summary>
    [ContextMenu("Register")]
    public void Register()
    {
        print("RegisterFunc");
        StartCoroutine(register());
    }
    /// <summary>
    /// The Email and Detail fields are sent as empty strings.
    /// </summary>
    IEnumerator register()
    {
        print("RegisterStart");

        // The overlay stays up until the end of the coroutine; the catch block means parse errors
        // still reach the line that clears it.
        GameCenter.instance.Loading = true;

        var userIn = new GameCenter.UserIn()
        {
            UserName = registerInIf.text,
            Password = registerInPass.text,
            Email = "",
            Detail = "",
            TableName = GameCenter.instance.gameName
        };
        // WWW sends a GET, and yield return suspends the coroutine until the download finishes.
        var www = new WWW(registerUrl + GameCenter.Base64Code(JsonConvert.SerializeObject(userIn)));
        yield return www;

        // A body that fails to parse, or parses to null so that reading Status throws, ends in the
        // catch, which shows one fixed message.
        try
        {
            var status = JsonConvert.DeserializeObject<GameCenter.CallBack>(www.text);

            // Only 0 is treated as success. Codes 1–4 each show their own message and leave the
            // form open for another try; any other code does nothing.
            switch (status.Status)
            {
                case 0:
                    ScrMessageMiniController.Instance.ShowMessage("با موفقیت ثبت شد", "", null);
                    // The "UserName" key written here is what Chek reads next time, so a later
                    // session skips the panels.
                    DataManager.SetString("register", "done");
                    DataManager.SetString("UserName", registerInIf.text);
                    userName = registerInIf.text;

                    Hide();

                    islogIn = true;
                    endCall();
                    break;
                case 1:
                    ScrMessageMiniController.Instance.ShowMessage("ورودی تکراری هست", "", null);
                    break;
                case 2:
                    ScrMessageMiniController.Instance.ShowMessage("خطا سرور", "", null);
                    break;
                case 3:
                    ScrMessageMiniController.Instance.ShowMessage("شما بن شده اید", "", null);
                    break;
                case 4:
                    ScrMessageMiniController.Instance.ShowMessage("رمز اشتباه", "", null);
                    break;
                default:
                    break;
            }
        }
        catch
        {
            ScrMessageMiniController.Instance.ShowMessage("اینترنت قطع است", "", null);
        }

        GameCenter.instance.Loading = false;
        print("RegisterEnd");
    }

    public void LogIn()
    {
        StartCoroutine(logIn());
    }
    /// <summary>
    /// Same flow as register, but the payload has no Email and the reply is parsed as UserOut.
    /// </summary>
    IEnumerator logIn()
    {
        GameCenter.instance.Loading = true;

        var userIn = new GameCenter.UserIn()
        {
            UserName = logInIf.text,
            Password = logInPass.text,
            Detail = "",
            TableName = GameCenter.instance.gameName
        };
        var www = new WWW(logInUrl+ GameCenter.Base64Code(JsonConvert.SerializeObject(userIn)));
        yield return www;

        try
        {
            // The login reply carries its status inside UserOut.CallBack rather than as a bare
            // CallBack.
            var getUser = JsonConvert.DeserializeObject<GameCenter.UserOut>(www.text);

            switch (getUser.CallBack.Status)
            {
                case 0:
                    ScrMessageMiniController.Instance.ShowMessage("با موفقیت ثبت شد", "", null);
                    // Success writes the same keys as registration, so later Chek calls treat the
                    // player as logged in.
                    DataManager.SetString("register", "done");
                    DataManager.SetString("UserName", logInIf.text);
                    userName = logInIf.text;

                    Hide();

                    islogIn = true;
                    endCall();
                    break;
                case 1:
                    ScrMessageMiniController.Instance.ShowMessage("ورودی تکراری هست", "", null);
                    break;
                case 2:
                    ScrMessageMiniController.Instance.ShowMessage("خطا سرور", "", null);
                    break;
                case 3:
                    ScrMessageMiniController.Instance.ShowMessage("شما بن شده اید", "", null);
                    break;
                case 4:
                    ScrMessageMiniController.Instance.ShowMessage("رمز اشتباه", "", null);
                    break;
                default:
                    break;
            }
        }
        catch
        {
            ScrMessageMiniController.Instance.ShowMessage("اینترنت قطع است", "", null);
        }

        GameCenter.instance.Loading = false;
    }
}
