/*
 * Shows a "current/max" label and a fill bar for a count. When the two counts are equal, the code
 * sets the fill to exactly 0 or 1 and picks the full or empty marker image. The marker images are
 * optional and are null-checked.
 */
using UnityEngine;
using UnityEngine.UI;
public class ProgessBarByNumber : MonoBehaviour
{

    public float value;
    public Image progesBar_img;
    public Text number_txt;
    public Image full_show;
    public Image empety_show;

    public void SetValue(int _currentCount,int _maxCount)
    {
        number_txt.text = _currentCount.ToString() + "/" + _maxCount.ToString();

        // Equal counts take this branch, so 0 of 0 never divides zero by zero.
        if(_currentCount == _maxCount)
        {
            if(_maxCount == 0)
            {
                //0 = 0
                if(full_show != null)
                    full_show.enabled = false;
                if(empety_show != null)
                    empety_show.enabled = true;

                value = 0;
            }
            else
            {
                //1 = 1

                if(full_show != null)
                    full_show.enabled = true;
                if(empety_show != null)
                    empety_show.enabled = false;
                value = 1;
            }
        }
        else
        {
            // For example, 3 of 8 fills 0.375 of the bar, with both markers hidden.
            value = (float)_currentCount / (float)_maxCount;
            
            if(full_show != null)
                full_show.enabled = false;
            if(empety_show != null)
                empety_show.enabled = false;
        }

        progesBar_img.fillAmount = value;
    }
}
