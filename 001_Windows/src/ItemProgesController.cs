/*
 * A bar with a label: fills now / max and shows "now/max".
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemProgesController : MonoBehaviour
{
    public Image fill_img;
    public Text value_txt;

    public void SetValue(float _now, float _max)
    {
        fill_img.fillAmount = _now / _max;
        value_txt.text = _now + "/" + _max;
    }
}
