/*
 * Animates an image fill toward a target fraction at speedFill units per second and shows the
 * percentage as text. Update moves the value only while fill is true. Set(target, full) turns the
 * target into a fraction of one and can restart from zero. Set(target) expects a fraction already.
 */
using UnityEngine;
using UnityEngine.UI;

public class progesBarBySpeedFill : MonoBehaviour
{
    public bool fill;
    public Image show_img;
    public Text showCount;
    private float target;
    private float nowcount;
    private float fullCount = 1;
    private float value;
    public float speedFill;

    void Update()
    {
        if(fill)
        {
            nowcount = Mathf.MoveTowards(nowcount,target,speedFill * Time.deltaTime);
            
            
            if(nowcount == target)
            {
                fill = true;
            }

            value = (nowcount / fullCount);

            // The percentage is truncated, so a value of 0.456 shows "45".
            showCount.text = ( (int)(value*100f)).ToString();

            show_img.fillAmount = value;
        }
    }

    public void Set(float _target, float _full,bool _reset = true)
    {
        if(_reset)
            nowcount = 0;
        fill = true;
        // For example, 30 of 120 becomes a target of 0.25; fullCount is then 1, so Update's value
        // equals nowcount.
        target = _target/_full;
        fullCount = 1;
    }

    public void Set(float _target)
    {
        fill = true;
        target = _target;
    }
}
