/*
 * Sets an image's fill directly from a value between 0 and 1, with no animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgessBarUI : MonoBehaviour
{
    public Image img;
    
    public void SetCount(float _count) 
    {
        img.fillAmount = _count;
    }
}
