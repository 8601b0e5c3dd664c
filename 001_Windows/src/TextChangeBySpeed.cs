/*
 * Animates a numeric text toward a target value. Init sets the target and marks the count as
 * unfinished. Each frame Update lerps nowCount toward the target and writes it as money text, then
 * snaps to the target once the gap is under 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextChangeBySpeed : MonoBehaviour
{
    public Text txt;
    public float fixedSpeed = 5;
    private float target, nowCount;

    private bool trueCount;
    public bool isFloat = false;
    void Update()
    {
        if (!trueCount)
        {
            if (isFloat)
            {
                // For example, with a target of 100 and nowCount at 98.5, the gap of 1.5 is under
                // 2, so the count snaps to 100 and stops updating.
                if (Mathf.Abs(target - nowCount) < 2)
                {
                    trueCount = true;
                    nowCount = target;
                    // The value is first truncated to one decimal and then cast to int, so the
                    // text shows a whole number: 12.37 becomes 123, then 12.3, then 12.
                    txt.text = Convertor.ConvertIntToMoney((int)((int)(nowCount * 10) / 10f));
                }
                else
                {
                    // Moves a share fixedSpeed*deltaTime of the remaining gap each frame: at speed
                    // 5 and 0.02 s, that is 10% of the gap.
                    nowCount = Mathf.Lerp(nowCount, target, fixedSpeed * Time.deltaTime);
                    txt.text = Convertor.ConvertIntToMoney((int)((int)(nowCount * 10) / 10f));
                }
            }
            else
            {
                if (Mathf.Abs(target - nowCount) < 2)
                {
                    trueCount = true;
                    nowCount = target;
                    txt.text = Convertor.ConvertIntToMoney((int)nowCount);
                }
                else
                {
                    nowCount = Mathf.Lerp(nowCount, target, fixedSpeed * Time.deltaTime);
                    txt.text = Convertor.ConvertIntToMoney((int)nowCount);
                }
            }
        }
    }

    public void Init(float _target)
    {
        target = _target;

        // isFloat is true when the first decimal digit is nonzero: 3.5 gives 35 % 10 = 5, so true,
        // while 3.0 gives false.
        isFloat = !(target * 10 % 10 == 0);

        trueCount = false;

    }
    /// <summary>
    /// trueCount is left unchanged, so the text keeps its value until the next Init.
    /// </summary>
    public void ResetCount()
    {
        target = 0;
        nowCount = 0;
    }
}
