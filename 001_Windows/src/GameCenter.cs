/*
 * Runs a singleton that drives the online features: score upload, score and detail download,
 * detail upload and a leaderboard filtered by score category. Every request builds a small DTO,
 * serializes it to JSON, Base64-encodes it into a GET URL, waits in a coroutine and switches on
 * CallBack.Status, with the loading panel shown in the meantime. Show checks reachability, then
 * login through AuthenticationController, and then opens the leaderboard for the player's own
 * category. The first leaderboard request uploads the local score (tracked by SetScore) and then
 * calls LeaderBord again. result keeps the last leaderboard reply, which ShowTop and ShowLimit lay
 * out into row views.
 */
using System;
using System.Collections;
using System.Text;
using Newtonsoft.Json;
using ZalsaZa.DataManager;
using UnityEngine;

public class GameCenter : MonoBehaviour
{
    /// <summary>
    /// Each endpoint takes the Base64 of a JSON payload appended after "Value=".
    /// </summary>
    public const string setScoreUrl = "http://www.game-api.example/api/SetScore/?Value=";
    public const string getScoreUrl = "http://www.game-api.example/api/GetScore/?Value=";
    public const string lBUrl = "http://www.game-api.example/api/LeaderBord/?Value=";
    public const string lBUrlLimit = "http://www.game-api.example/api/LeaderBordLimit/?Value=";
    public const string setDetailUrl = "http://www.game-api.example/api/SetDetail/?Value=";
    public const string getDetailUrl = "http://www.game-api.example/api/GetDetail/?Value=";
    public const string setBanUrl = "http://www.game-api.example/api/SetBan/?Value=";

    /// <summary>
    /// Hidden from the inspector; sent as TableName in every request, including those made by
    /// AuthenticationController.
    /// </summary>
    [HideInInspector]
    public string gameName = "Game Name";

    /// <summary>
    /// Assigned in Awake to the last GameCenter that woke; AuthenticationController and
    /// CategoryLBController reach this object through it.
    /// </summary>
    public static GameCenter instance;

    /// <summary>
    /// False until the first LeaderBord call, which sets it before uploading the score, so each
    /// later call goes straight to the leaderboard request.
    /// </summary>
    public bool SetScore;

    /// <summary>
    /// Reads the stored coin total as a string, seeding "0" when it is empty, then parses it as a
    /// double and truncates it to int: "1234.9" gives 1234.
    /// </summary>
    public int scorePlayer
    {
        get
        {
            if (DataManager.GetString("NumberSumCoin", "") == "")
                DataManager.SetString("NumberSumCoin", "0");

            return (int)double.Parse(DataManager.GetString("NumberSumCoin", ""));
        }
    }

    public AuthenticationController authentication;
    public Animator changePageAnimator;
    public ScoreShowController scoreShow;

    [Header("LeaderBord")]
    public GameObject lbpanel;
    public UnityEngine.UI.Button showMyRank;
    public UnityEngine.UI.Button showBestRank;
    /// <summary>
    /// Sent as EndTop, so ranks 1..countShow are requested; half of it, using integer division, is
    /// sent as LimitPlayer.
    /// </summary>
    public int countShow;
    public Transform lbParent;
    /// <summary>
    /// ShowTop fills one row per returned top player by index, so this array needs at least as many
    /// entries as the server returns.
    /// </summary>
    public ScoreShowController[] lbUsers;
    /// <summary>
    /// Searched from the last entry back by findMyCatagory, and walked backward when hiding.
    /// </summary>
    public CategoryLBController[] categories;

    [Header("Loading")]
    public GameObject loadingPanel;

    /// <summary>
    /// Set to null before each parse, so after a failed parse it stays null instead of holding the
    /// previous reply.
    /// </summary>
    public LeaderboardOut result;

    [HideInInspector]
    public string nameScroe;

    /// <summary>
    /// Write-only; it toggles loadingPanel and does nothing when no panel is assigned.
    /// </summary>
    public bool Loading {
        set {
            if (loadingPanel != null)
                loadingPanel.SetActive(value);
        }
    }

    /// <summary>
    /// Resetting SetScore here means the score is uploaded before the first leaderboard request
    /// after every scene load.
    /// </summary>
    void Awake()
    {
        instance = this;
        SetScore = false;
    }

    /// <summary>
    /// If Chek has to show the login panels, the inner callback runs only after a successful login
    /// or registration.
    /// </summary>
    public void Show()
    {
        ChekInternet(() =>
        {
            authentication.Chek(() =>
            {
                lbpanel.SetActive(true);
                LeaderBord(culomns.Score, findMyCatagory());
            });
        });
    }
    /// <summary>
    /// Returns the highest-indexed category whose range holds scorePlayer, falling back to
    /// categories[0]. With [0,100) and [100,1000), a score of 150 gives index 1 and a score of 5000
    /// gives index 0.
    /// </summary>
    CategoryLBController findMyCatagory()
    {
        for (var a = categories.Length-1; a > -1; a--)
        {
            if (categories[a].ChekPlayerInLimit(scorePlayer))
                return categories[a];
        }

        return categories[0];
    }
    /// <summary>
    /// Hides every category through its animator first, so exactly the chosen one ends up shown.
    /// </summary>
    public void ShowOne(CategoryLBController _category)
    {
        for (int a = categories.Length - 1; a > -1 ; a--)
        {
            categories[a].HideItem();
        }
        
        _category.Show();
    }
    public void ShowLB(CategoryLBController _category)
    {
        ShowOne(_category);

        LeaderBord(culomns.Score , _category);
    }

    public void SendScore(culomns typeScore, int score, Action _action)
    {
        StartCoroutine(sendScore(typeScore,score,_action));
    }
    /// <summary>
    /// Status 0 shows nothing here. Codes 1–4 show messages, and any other code is silent.
    /// </summary>
    IEnumerator sendScore(culomns typeScore, int score, Action _action)
    {
        Loading = true;

        var userIn = new UserIn()
        {
            UserName = authentication.userName,
            Score = score,
            TableName = gameName,
            NameColumn = typeScore.ToString()
        };
        var www = new WWW(setScoreUrl + Base64Code(JsonConvert.SerializeObject(userIn)));
        yield return www;
        try
        {
            var  callBack = JsonConvert.DeserializeObject<CallBack>(www.text);

            switch (callBack.Status)
            {
                case 1:
                    ScrMessageMiniController.Instance.ShowMessage(" ﺖﺳﺍ ﯼﺭﺍﺮﮑﺗ ﯼﺩﻭﺭﻭ ", "", null);
                    break;

                case 2:
                    ScrMessageMiniController.Instance.ShowMessage("ﺪﺷﺎﺑ ﯽﻣ ﯼﺩﻭﺭﻭ ﺮﯾﺩﺎﻘﻣ ﺯﺍ ﻞﮑﺸﻣ ﺎﯾ ﺖﺳﺍ ﻩﺪﺷ ﻞﮑﺸﻣ ﺭﺎﭼﺩ ﺭﻭﺮﺳ ", "", null);
                    break;

                case 3:
                    ScrMessageMiniController.Instance.ShowMessage("ﺪﯾﺍ ﻩﺪﺷ ﻦﺑ ﻒﻠﺨﺗ ﻞﯿﻟﺩ ﻪﺑ ﺎﻤﺷ ﯽﻣﺍﺮﮔ ﺮﺑﺭﺎﮐ", "", null);
                    break;

                case 4:
                    ScrMessageMiniController.Instance.ShowMessage("ﺪﺷﺎﺑ ﯽﻣ ﻩﺎﺒﺘﺷﺍ ﻩﺪﺷ ﺩﺭﺍﻭ ﺰﻣﺭ", "", null);
                    break;

                default:
                    break;
            }
        }
        catch
        {
            ScrMessageMiniController.Instance.ShowMessage("اینترنت قطع است", "", null);
        }
        www.Dispose();
        Loading = false;

        // Called after the try/catch, so the continuation runs whether the upload succeeded,
        // failed or threw; the leaderboard chain in LeaderBord depends on this.
        _action();
    }

    /// <summary>
    /// Fetches a fixed external page and reports true when the request finished with a null error
    /// string.
    /// </summary>
    IEnumerator checkInternetConnection(Action<bool> action)
    {
        var www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {
            action(false);
        }
        else
        {
            action(true);
        }
        www.Dispose();
    }

    public void GetScore(string userName, culomns typeScore)
    {
        StartCoroutine(getScore(userName,typeScore));
    }
    /// <summary>
    /// On success the score is only printed to the log and a message is shown; nothing is stored.
    /// </summary>
    IEnumerator getScore(string userName, culomns typeScore)
    {
        Loading = true;

        var userIn = new UserIn()
        {
            UserName = userName,
            TableName = gameName,
            NameColumn = typeScore.ToString()
        };
        var www = new WWW(getScoreUrl + Base64Code(JsonConvert.SerializeObject(userIn)));
        yield return www;

        try
        {
            var getUser = JsonConvert.DeserializeObject<UserOut>(www.text);

            switch (getUser.CallBack.Status)
            {
                case 0:
                    print(getUser.Score);
                    ScrMessageMiniController.Instance.ShowMessage("ﺪﺷ ﺖﺒﺛ ﺖﻌﯿﻘﻓﻮﻣ ﺎﺑ ﺕﺎﯿﻠﻤﻋ", "", null);
                    break;

                case 1:
                    ScrMessageMiniController.Instance.ShowMessage(" ﺖﺳﺍ ﯼﺭﺍﺮﮑﺗ ﯼﺩﻭﺭﻭ ", "", null);
                    break;

                case 2:
                    ScrMessageMiniController.Instance.ShowMessage("ﺪﺷﺎﺑ ﯽﻣ ﯼﺩﻭﺭﻭ ﺮﯾﺩﺎﻘﻣ ﺯﺍ ﻞﮑﺸﻣ ﺎﯾ ﺖﺳﺍ ﻩﺪﺷ ﻞﮑﺸﻣ ﺭﺎﭼﺩ ﺭﻭﺮﺳ ", "", null);
                    break;

                case 3:
                    ScrMessageMiniController.Instance.ShowMessage("ﺪﯾﺍ ﻩﺪﺷ ﻦﺑ ﻒﻠﺨﺗ ﻞﯿﻟﺩ ﻪﺑ ﺎﻤﺷ ﯽﻣﺍﺮﮔ ﺮﺑﺭﺎﮐ", "", null);
                    break;

                case 4:
                    ScrMessageMiniController.Instance.ShowMessage("ﺪﺷﺎﺑ ﯽﻣ ﻩﺎﺒﺘﺷﺍ ﻩﺪﺷ ﺩﺭﺍﻭ ﺰﻣﺭ", "", null);
                    break;
            }
        }
        catch
        {
            ScrMessageMiniController.Instance.ShowMessage("اینترنت قطع است", "", null);
        }
        www.Dispose();
        Loading = false;
    }

    public void SendDetail(string detail)
    {
        StartCoroutine(sendDetail(detail));
    }
    /// <summary>
    /// Uploads the given string as the Detail for the current user; SaveData passes
    /// DataManager.value.
    /// </summary>
    IEnumerator sendDetail(string detail)
    {
        Loading = true;

        var userIn = new UserIn()
        {
            UserName = authentication.userName,
            TableName = gameName,
            Detail = detail
        };
        var www = new WWW(setDetailUrl + Base64Code(JsonConvert.SerializeObject(userIn)));
        yield return www;

        try
        {
            var status = JsonConvert.DeserializeObject<CallBack>(www.text);

            switch (status.Status)
            {
                case 0:
                    ScrMessageMiniController.Instance.ShowMessage("اطلاعات با موفقیت بارگذاری شد", "", null);
                    break;
                case 1:
                    ScrMessageMiniController.Instance.ShowMessage(" ﺖﺳﺍ ﯼﺭﺍﺮﮑﺗ ﯼﺩﻭﺭﻭ ", "", null);
                    break;

                case 2:
                    ScrMessageMiniController.Instance.ShowMessage("ﺪﺷﺎﺑ ﯽﻣ ﯼﺩﻭﺭﻭ ﺮﯾﺩﺎﻘﻣ ﺯﺍ ﻞﮑﺸﻣ ﺎﯾ ﺖﺳﺍ ﻩﺪﺷ ﻞﮑﺸﻣ ﺭﺎﭼﺩ ﺭﻭﺮﺳ ", "", null);
                    break;

                case 3:
                    ScrMessageMiniController.Instance.ShowMessage("ﺪﯾﺍ ﻩﺪﺷ ﻦﺑ ﻒﻠﺨﺗ ﻞﯿﻟﺩ ﻪﺑ ﺎﻤﺷ ﯽﻣﺍﺮﮔ ﺮﺑﺭﺎﮐ", "", null);
                    break;

                case 4:
                    ScrMessageMiniController.Instance.ShowMessage("ﺪﺷﺎﺑ ﯽﻣ ﻩﺎﺒﺘﺷﺍ ﻩﺪﺷ ﺩﺭﺍﻭ ﺰﻣﺭ", "", null);
                    break;
            }
        }
        catch
        {
            ScrMessageMiniController.Instance.ShowMessage("اینترنت قطع است", "", null);
        }
        www.Dispose();
        Loading = false;
    }

    public void GetDetail()
    {
        StartCoroutine(getDetail());
    }
    /// <summary>
    /// On success it overwrites DataManager.value with the server's Detail and then reloads the
    /// currently loaded scene through the legacy LoadLevel call.
    /// </summary>
    IEnumerator getDetail()
    {
        Loading = true;

        var userIn = new UserIn()
        {
            UserName = authentication.userName,
            TableName = gameName
        };
        var www = new WWW(getDetailUrl + Base64Code(JsonConvert.SerializeObject(userIn)));
        yield return www;


        try
        {
            var getUser = JsonConvert.DeserializeObject<UserOut>(www.text);

            switch (getUser.CallBack.Status)
            {
                case 0:
                    DataManager.value = getUser.Detail;
                    Application.LoadLevel(Application.loadedLevelName);
                    ScrMessageMiniController.Instance.ShowMessage("اطلاعات با موفقیت بارگذاری شد ", "", null);
                    break;

                case 1:
                    ScrMessageMiniController.Instance.ShowMessage(" ﺖﺳﺍ ﯼﺭﺍﺮﮑﺗ ﯼﺩﻭﺭﻭ ", "", null);
                    break;

                case 2:
                    ScrMessageMiniController.Instance.ShowMessage("ﺪﺷﺎﺑ ﯽﻣ ﯼﺩﻭﺭﻭ ﺮﯾﺩﺎﻘﻣ ﺯﺍ ﻞﮑﺸﻣ ﺎﯾ ﺖﺳﺍ ﻩﺪﺷ ﻞﮑﺸﻣ ﺭﺎﭼﺩ ﺭﻭﺮﺳ ", "", null);
                    break;

                case 3:
                    ScrMessageMiniController.Instance.ShowMessage("ﺪﯾﺍ ﻩﺪﺷ ﻦﺑ ﻒﻠﺨﺗ ﻞﯿﻟﺩ ﻪﺑ ﺎﻤﺷ ﯽﻣﺍﺮﮔ ﺮﺑﺭﺎﮐ", "", null);
                    break;

                case 4:
                    ScrMessageMiniController.Instance.ShowMessage("ﺪﺷﺎﺑ ﯽﻣ ﻩﺎﺒﺘﺷﺍ ﻩﺪﺷ ﺩﺭﺍﻭ ﺰﻣﺭ", "", null);
                    break;
            }
        }
        catch
        {
            ScrMessageMiniController.Instance.ShowMessage("اینترنت قطع است", "", null);
        }
        www.Dispose();
        Loading = false;
    }

    /// <summary>
    /// On the first call it sets SetScore, uploads scorePlayer and, once the upload finishes, calls
    /// itself again with the player's own category rather than _categoryLB. From then on it
    /// highlights the requested category and starts the request.
    /// </summary>
    public void LeaderBord(culomns typeScore, CategoryLBController _categoryLB)
    {
        if(SetScore)
        {
            ShowOne(_categoryLB);
            StartCoroutine(leaderBord(typeScore,_categoryLB));
        }
        else
        {
            SetScore = true;
            SendScore(culomns.Score, scorePlayer,()=>
            {
                LeaderBord(culomns.Score,findMyCatagory());
            });
        }

    }
    /// <summary>
    /// Hides the page through changePageAnimator while the request runs and shows it again
    /// afterwards, whatever the outcome.
    /// </summary>
    IEnumerator leaderBord(culomns typeScore, CategoryLBController _categoryLB)
    {
        if (changePageAnimator != null)
            changePageAnimator.SetBool("Show", false);

        Loading = true;

        // Asks for ranks 1..countShow inside the category's bounds. With countShow 10, LimitPlayer
        // is 5; with countShow 9 it is 4.
        var newUser = new UserInLB()
        {
            UserName = authentication.userName,
            TableName = gameName,
            NameColumn = typeScore.ToString(),
            StartTop = 1,
            EndTop = countShow,
            LimitPlayer = countShow / 2,
            MinScore = _categoryLB.min,
            MaxScore  = _categoryLB.max
        };

        var www = new WWW(lBUrlLimit + Base64Code(JsonConvert.SerializeObject(newUser)));
        yield return www;
        print(lBUrlLimit + Base64Code(JsonConvert.SerializeObject(newUser)));
        print(www.text);
        try
        {
            result = null;
            result = JsonConvert.DeserializeObject<LeaderboardOut>(www.text);

            // Only 0 (lay out the top list) and 2 (show a message) are handled; other codes leave
            // the rows unchanged.
            switch (result.CallBack.Status)
            {
                case 0:
                    print(result);
                    ShowTop();
                    break;

                case 2:
                    ScrMessageMiniController.Instance.ShowMessage("سرور دچار مشکل شده", "", null);
                    break;
            }
        }
        catch
        {
            ScrMessageMiniController.Instance.ShowMessage("اینترنت قطع است", "", null);
        }
        www.Dispose();
        if (changePageAnimator != null)
            changePageAnimator.SetBool("Show", true);

        // The overlay stays for one more second after the page is shown again.
        yield return new WaitForSeconds(1);
        Loading = false;
    }


    /// <summary>
    /// The header row gets the player's rank and score, or -1 and -1 with a message when the reply
    /// has no Player. Then one row is filled per top player and the rest are hidden: with 10 rows
    /// and 3 players, rows 0–2 are shown and 3–9 hidden. Passing the current user name lets each
    /// row compare it with its own entry.
    /// </summary>
    public void ShowTop()
    {
        if (result.Player == null)
        {
            ScrMessageMiniController.Instance.ShowMessage("شما در این جام نیستید", "", null);
            scoreShow.Init(-1, "", -1, "");
        }
        else
            scoreShow.Init(result.Player.Rank, "", result.Player.Score, "");


        for (int a = 0, b = result.TopPalyer.Length; a < b; a++)
        {
            print(result.TopPalyer[a].UserName+"|"+authentication.userName);
            lbUsers[a].Init(result.TopPalyer[a].Rank, result.TopPalyer[a].UserName, result.TopPalyer[a].Score,authentication.userName);
            lbUsers[a].gameObject.SetActive(true);
        }
        for (int a = lbUsers.Length - 1; a >= result.TopPalyer.Length; a--)
        {
            lbUsers[a].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Lays out a window around the player: DownPlayer rows first, then the player at index
    /// DownPlayer.Length, then UpPlayer. With 2 down and 3 up, rows 0–1 are down, row 2 is the
    /// player, rows 3–5 are up and rows from 6 on are hidden. Only the player's row receives the
    /// current user name.
    /// </summary>
    public void ShowLimit()
    {
        int a = result.DownPlayer.Length;

        for (int b = 0, c = result.DownPlayer.Length; b < c; b++)
        {
            lbUsers[b].Init(result.DownPlayer[b].Rank, result.DownPlayer[b].UserName, result.DownPlayer[b].Score, "");
            lbUsers[b].gameObject.SetActive(true);
        }

        lbUsers[a].Init(result.Player.Rank, result.Player.UserName, result.Player.Score, authentication.userName);
        lbUsers[a].gameObject.SetActive(true);

        a++;

        for (int b = 0, c = result.UpPlayer.Length; b < c; b++)
        {
            lbUsers[a + b].Init(result.UpPlayer[b].Rank, result.UpPlayer[b].UserName, result.UpPlayer[b].Score, "");
            lbUsers[a + b].gameObject.SetActive(true);
        }
        a += result.UpPlayer.Length;

        for (int b = lbUsers.Length - 1; b >= a; b--)
        {
            lbUsers[b].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Encodes the string's UTF-8 bytes as standard Base64: "ab" becomes "YWI=".
    /// </summary>
    public static string Base64Code(string plainText)
    {
        var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
        return Convert.ToBase64String(plainTextBytes);
    }

    /// <summary>
    /// Request DTO shared by every endpoint except the leaderboard; fields left unset are
    /// serialized as null or 0.
    /// </summary>
    public class UserIn
    {
        public string UserName;
        public string Password;
        public string Email;
        public string TableName;

        public string NameColumn;
        public string Detail;
        public int Score;
    }

    class UserInLB
    {
        public string UserName;
        public string TableName;
        public string NameColumn;

        public int StartTop;
        public int EndTop;
        public int LimitPlayer;
        public int MinScore;
        public int MaxScore;
    }

    /// <summary>
    /// Newtonsoft matches these field names, including TopPalyer, to the reply's JSON keys, so
    /// renaming a field changes what gets read.
    /// </summary>
    [Serializable]
    public class LeaderboardOut
    {
        public UserOutLB Player;
        public UserOutLB[] TopPalyer;
        public UserOutLB[] UpPlayer;
        public UserOutLB[] DownPlayer;
        public CallBack CallBack;
    }

    [Serializable]
    public class UserOutLB
    {
        public string UserName;
        public int Score;
        public int Rank;
        public string Detail;
    }

    public class UserOut
    {
        public string Detail;
        public int Score;
        public CallBack CallBack;
    }
    /// <summary>
    /// Status drives every switch here and in AuthenticationController; 0 is the only code treated
    /// as success.
    /// </summary>
    [Serializable]
    public class CallBack
    {
        public int Status;
        public string Message;
    }

    [ContextMenu("testRegister")]
    public void TestRegister()
    {
    }





    /// <summary>
    /// Makes sure a user is logged in, then uploads DataManager.value as that user's detail.
    /// </summary>
    public void SaveData()
    {
        authentication.Chek(() =>
        {
            SendDetail(DataManager.value);
        });
    }

    /// <summary>
    /// Makes sure a user is logged in, then fetches the detail; on success this replaces
    /// DataManager.value and reloads the scene.
    /// </summary>
    public void LoadData()
    {
        authentication.Chek(() =>
        {
            GetDetail();
        }); 
    }

    /// <summary>
    /// Uses only Unity's reachability flag and sends no request. When it is NotReachable a message
    /// is shown and the callback never runs.
    /// </summary>
    void ChekInternet(UnityEngine.Events.UnityAction _unityAction)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            _unityAction();
        }
        else
        {
            ScrMessageMiniController.Instance.ShowMessage("اینترنت قطع است","",null);
        }
    }
}
