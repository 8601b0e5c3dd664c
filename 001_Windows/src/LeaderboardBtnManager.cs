/*
 * Coordinates two leaderboard buttons, each carrying a LeaderboardBtn, so that acting on one also
 * moves or toggles the other. ButtonClick asks the opposite button whether its panel is up. If it
 * is, the panels and buttons move at once. If not, the opposite panel is told to close, and the
 * move waits until a static closePanelID flag turns true. Update polls those flags every frame and
 * runs AfterClose, which clears the flag and does the deferred move. Instance is assigned only in
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardBtnManager : MonoBehaviour
{
    public static LeaderboardBtnManager Instance;

    public GameObject[] buttons;

    /// <summary>
    /// Public statics, so any code can request the deferred move. Each stays true until AfterClose
    /// clears it.
    /// </summary>
    public static bool closePanelID0;
    public static bool closePanelID1;

    void Start()
    {
        Instance = this;
    }

    void Update()
    {
        if(closePanelID0)
        {
            // Both flags can be handled in the same frame, ID 0 first.
            AfterClose(0);
        }
        if (closePanelID1)
        {
            AfterClose(1);
        }

    }

    /// <summary>
    /// Only IDs 0 and 1 do anything. buttons must hold at least two entries, each with a
    /// LeaderboardBtn, or GetComponent or indexing fails.
    /// </summary>
    public void ButtonClick(int _ID)
    {
        switch (_ID)
        {
            case 0:
                if(!buttons[1].GetComponent<LeaderboardBtn>().GetUpPanel())
                {
                    Debug.Log("Case 0 **!up");
                    // ClosePanel gets the clicked ID, which presumably picks the flag to raise, so
                    // panel 0 then moves in AfterClose(0).
                    buttons[1].GetComponent<LeaderboardBtn>().ClosePanel(0);
                }
                else
                {
                    Debug.Log("Case 0 **up");
                    buttons[0].GetComponent<LeaderboardBtn>().MovePanel();
                    buttons[1].GetComponent<LeaderboardBtn>().MoveButton();
                }
                break;

            case 1:
                if (!buttons[0].GetComponent<LeaderboardBtn>().GetUpPanel())
                {
                    Debug.Log("Case 1 **!up");
                    buttons[0].GetComponent<LeaderboardBtn>().ClosePanel(1);
                    // Unlike case 0, button 1 moves right away rather than in AfterClose.
                    buttons[1].GetComponent<LeaderboardBtn>().MoveButton();
                }
                else
                {
                    Debug.Log("Case 1 **up");
                    buttons[1].GetComponent<LeaderboardBtn>().MovePanel();
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Clears the flag before moving, so Update does not repeat the move next frame.
    /// </summary>
    public void AfterClose(int _ID)
    {
        if(_ID == 0)
        {
            closePanelID0 = false;
            buttons[0].GetComponent<LeaderboardBtn>().MovePanel();
            buttons[1].GetComponent<LeaderboardBtn>().MoveButton();
        }
        else if(_ID == 1)
        {
            closePanelID1 = false;
            buttons[1].GetComponent<LeaderboardBtn>().MovePanel();
        }

    }

    /// <summary>
    /// Acts on the opposite button: ID 0 deactivates button 1, and ID 1 deactivates button 0.
    /// </summary>
    public void Deactive(int _ID)
    {
        Debug.Log("de");
        if (_ID == 0)
        {
            Debug.Log("0");
            buttons[1].GetComponent<LeaderboardBtn>().Deactive();
        }
        else if(_ID == 1)
        {
            Debug.Log("1");
            buttons[0].GetComponent<LeaderboardBtn>().Deactive();
        }
    }

    public void Active(int _ID)
    {
        if (_ID == 0)
        {
            buttons[1].GetComponent<LeaderboardBtn>().Active();
        }
        else if (_ID == 1)
        {
            buttons[0].GetComponent<LeaderboardBtn>().Active();
        }
    }

}
