/*
 * Slides a UI element whose child 0 is a panel and whose child 1 holds a Button, by lerping
 * localPosition each frame in Update. MovePanel and MoveButton flip a direction flag and pick a
 * target: the position recorded in Start, or a point 30 (panel) or 60 (button) units below the
 * current one. While the panel moves its button is disabled and LeaderboardBtnManager is told
 * Deactive(BtnID); on arrival both are re-enabled with Active. ClosePanel slides the panel back to
 * its start and then sets a static close flag on LeaderboardBtnManager for ID 0 or 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardBtn : MonoBehaviour
{
    bool upPanel;
    bool upButton;
    Vector2 startPanelPosition;
    Vector2 startBtnPosition;
    Vector2 endPanelPosition;
    Vector2 endBtnPosition;

    bool movePanel;
    bool moveBtn;
    public bool closeBtn;

    /// <summary>
    /// Set by ClosePanel; the button-move branch also reports its completion with Active(ID).
    /// </summary>
    int ID;

    public int BtnID;

    private void Start()
    {
        // Start positions are the targets for every "up" move and for ClosePanel.
        startPanelPosition = transform.GetChild(0).localPosition;
        startBtnPosition = transform.localPosition;
    }
    private void Update()
    {
        if (movePanel)
        {
            Debug.Log("0000");
            transform.GetChild(1).GetComponentInChildren<Button>().interactable = false;
            // Called on every frame of the move, not once at its start.
            LeaderboardBtnManager.Instance.Deactive(BtnID);
            // A factor of 0.5 halves the gap each frame: 30 → 15 → 7.5 → 3.75 → 1.875 → 0.94 →
            // 0.47, so the panel is within the 0.5 tolerance after about 6 frames, whatever the
            // frame time.
            transform.GetChild(0).localPosition = Vector2.Lerp(transform.GetChild(0).localPosition, endPanelPosition, 0.5f);
            

            // The direction flag decides which side of the target counts as arrived, with a
            // 0.5-unit tolerance.
            if (upPanel)
            {
                if (transform.GetChild(0).localPosition.y >= endPanelPosition.y - 0.5f)
                {
                    movePanel = false;
                    transform.GetChild(1).GetComponentInChildren<Button>().interactable = true;
                    LeaderboardBtnManager.Instance.Active(BtnID);
                    Debug.Log("Leader1");


                }
            }
            else
            {
                if (transform.GetChild(0).localPosition.y <= endPanelPosition.y + 0.5f)
                {
                    movePanel = false;
                    transform.GetChild(1).GetComponentInChildren<Button>().interactable = true;
                    LeaderboardBtnManager.Instance.Active(BtnID);
                    Debug.Log("Leader2");
                }
            }
        }

        if (moveBtn)
        {
            transform.localPosition = Vector2.Lerp(transform.localPosition, endBtnPosition, 0.5f);
            if (upButton)
            {
                if (transform.localPosition.y >= endBtnPosition.y - 0.5f)
                {
                    moveBtn = false;
                    LeaderboardBtnManager.Instance.Active(ID);
                    Debug.Log("Leader3");
                }
            }
            else
            {
                if (transform.localPosition.y <= endBtnPosition.y + 0.5f)
                {
                    moveBtn = false;
                    LeaderboardBtnManager.Instance.Active(ID);
                    Debug.Log("Leader4");
                }
            }
        }

        if(closeBtn)
        {
            transform.GetChild(0).localPosition = Vector2.Lerp(transform.GetChild(0).localPosition, endPanelPosition, 0.5f);

            // Closing always moves toward the start position, so only the upward arrival test is
            // used.
            if (transform.GetChild(0).localPosition.y >= endPanelPosition.y - 0.5f)
            {
                Debug.Log("Leader5");
                closeBtn = false;

                // Only IDs 0 and 1 raise a manager flag.
                if (ID == 0)
                {
                    LeaderboardBtnManager.closePanelID0 = true;
                }
                else if(ID == 1)
                {
                    LeaderboardBtnManager.closePanelID1 = true;
                }
            }
        }
    }

    public void MovePanel()
    {
        // upPanel starts false, so the first call targets the start position. A downward target is
        // taken from where the panel is now: at y 100 the target is y 70.
        upPanel = !upPanel;
        if (upPanel)
        {
            endPanelPosition = startPanelPosition;
        }
        else
        {
            endPanelPosition = new Vector3(transform.GetChild(0).localPosition.x,transform.GetChild(0).localPosition.y -30,0);
        }

        movePanel = true;
    }

    public void MoveButton()
    {
        Debug.Log("movebtn");
        upButton = !upButton;
        if (upButton)
        {
            endBtnPosition = startBtnPosition;
        }
        else
        {
            Debug.Log("else");
            endBtnPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 60, 0);
        }

        moveBtn = true;
    }

    public void ClosePanel(int _ID)
    {
        ID = _ID;
        endPanelPosition = startPanelPosition;
        upPanel = true;
        closeBtn = true;
    }

    public bool GetUpPanel()
    {
        return upPanel;
    }

    /// <summary>
    /// Clears both direction flags, so the next MovePanel or MoveButton call flips them to true and
    /// targets the start position.
    /// </summary>
    public void SetUpPanel(bool up)
    {
        upPanel = false;
        upButton = false;
    }


    /// <summary>
    /// Active and Deactive only toggle the interactable state of the first Button found under child
    /// 1.
    /// </summary>
    public void Active()
    {
        Debug.Log("active");
        transform.GetChild(1).GetComponentInChildren<Button>().interactable = true;
    }

    public void Deactive()
    {
        Debug.Log("deactive");
        transform.GetChild(1).GetComponentInChildren<Button>().interactable = false;
    }
}
