/*
 * Shows how full one storage slot is, as currentCount out of fullCount. SetCount updates the fill
 * bar and shows how many units are still missing. After the first call it also plays a "Show"
 * animation with the change in count. Chek then switches the full and empty markers and the
 * button's interactivity. SetItem sets a new capacity and starts the count at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemShowInUnderGround : MonoBehaviour
{
    private bool setFirst;

    [Foldout("Data",true)]
    public Button showIcon;
    public int currentCount;
    public Animator ani;
    public int fullCount;
    public Image  full_img;
    public Image  empety_img;
    public Image progesBar;
    public Text txt;
    public Text countLess;

    
    public void SetFullCount(int _fullCount)
    {
        fullCount = _fullCount;
    }

    public void SetCount(int _currentCount)
    {
        // setFirst keeps the first SetCount call from animating. Going from 3 to 5 shows "2", and
        // going down shows a negative number such as "-1".
        if(currentCount != _currentCount && setFirst)
        {
            countLess.text = (_currentCount - currentCount).ToString();

            ani.SetTrigger("Show");
        }
        setFirst = true;
        currentCount = _currentCount;
        // With 3 of 10 the bar fills to 0.3 and the text shows "7".
        progesBar.fillAmount = (currentCount * 1f) / System.Math.Max(fullCount, 1);

        txt.text = (fullCount - currentCount).ToString();

        Chek();
    }

    public void SetItem(int _count)
    {
        SetFullCount(_count);
        SetCount(0);
    }

    void Chek()
    {
        // At capacity the button is disabled and the text cleared; a slot with capacity 0 shows
        // the empty marker instead of the full one.
        if(currentCount == fullCount)
        {
            showIcon.interactable = false;
            txt.text = "";

            if(currentCount == 0)
            {
                empety_img.enabled = true;
                full_img.enabled = false;
            }
            else
            {
                full_img.enabled = true;
                empety_img.enabled = false;
            }
        }
        else
        {
            if(showIcon != null)
            {
                showIcon.interactable = true;
                full_img.enabled = false;
                empety_img.enabled = false;
            }           
        }
    }

}
