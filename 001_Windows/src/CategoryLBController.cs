/*
 * Acts as a leaderboard category button for scores in the half-open range [min, max); its click
 * opens that category through GameCenter.instance.ShowLB. The set flag makes setup run once, so
 * Show and HideItem can run it themselves if they are called before Unity's Awake. Visibility is
 * driven by the Animator's "Show" bool.
 */
using UnityEngine;
using UnityEngine.UI;

public class CategoryLBController : MonoBehaviour
{
    bool set;

    public int min;
    public int max;
    public bool unlimited;

    public Button btn;
    public Animator ani;
    public Text text;


    void Awake()
    {
        if (set)
            return;

        set = true;

        ani = GetComponent<Animator>();
        btn = GetComponent<Button>();

        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(ShowLB);
        text.text = min==0 ? "" : "+" + Convertor.ConvertIntToMoney(min);
    }

    void ShowLB()
    {
        GameCenter.instance.ShowLB(this);
    }

    public void Show()
    {
        if (!set)
            Awake();

        ani.SetBool("Show", true);
    }

    public void HideItem()
    {
        if (!set)
            Awake();

        ani.SetBool("Show", false);
    }


    public bool ChekPlayerInLimit(int _score)
    {
        // Lower bound inclusive, upper exclusive: with min 100 and max 500, 100 and 499 match but
        // 500 does not.
        if(_score >= min && _score < max)
            return true;
        else
            return false;
    }
}
