/*
 * One row of the sell list: it moves units of a stored item between an "available" count and a
 * "ready to sell" count. Init fills the row from a StoreRoomController.Item and wires the hold
 * buttons to Add and Remove. Each press first reports to the page callback as (true or false,
 * index). The local counts change only if SellPageManager.allowChange is true after that call.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSellController : MonoBehaviour
{
    [Header("-> Image")]
    public Image iconItem_img;
    public Color activeColor;
    public Color disableColor;

    [Header("-> Text")]
    public Text name_txt;
    public Text countAvailableItem_txt;
    public Text countItemReadyForSell_txt;
    public Text priceItem_txt;

    [Header("-> Button")]
    public HoldController add_btn;
    public HoldController remove_btn;

    [Header("-> Other Param")]
    public int countAvailableItem;
    public int countItemReadyForSell;

    private UnityEngine.Events.UnityAction<bool,int> action;
    private int index;
    public Tutorial tutorial;

    /// <summary>
    /// Resets the sell count to zero on every call, so re-initialising a row drops any pending
    /// selection.
    /// </summary>
    public void Init(Sprite _icon, StoreRoomController.Item _item, int _index, UnityEngine.Events.UnityAction<bool, int> _action)
    {
        iconItem_img.sprite = _icon;

        countAvailableItem = _item.count;
        countItemReadyForSell = 0;
        name_txt.text = _item.name;
        priceItem_txt.text = _item.price.ToString();

        SetCountTxt();

        add_btn.AddEvent(Add);
        remove_btn.AddEvent(Remove);

        action = _action;
        index = _index;

        gameObject.SetActive(true);

        // The remove button starts hidden because countItemReadyForSell was just set to 0.
        add_btn.SetActive(countAvailableItem > 0);
        remove_btn.SetActive(countItemReadyForSell > 0);

        if(countAvailableItem == 0)
        {
            iconItem_img.color = disableColor;
        }
        else
        {
            iconItem_img.color = activeColor;
        }
    }

    private void SetCountTxt()
    {
        countAvailableItem_txt.text = countAvailableItem.ToString();
        countItemReadyForSell_txt.text = countItemReadyForSell.ToString();
    }

    private void Add()
    {
        if(countAvailableItem > 0)
        {
            // The callback runs before allowChange is read, so anything it sets on
            // SellPageManager.allowChange during the call decides whether this press takes effect.
            action(true, index);
            if(SellPageManager.allowChange)
            {
                countAvailableItem--;
                countItemReadyForSell++;

                add_btn.SetActive(countAvailableItem > 0);
                remove_btn.SetActive(countItemReadyForSell > 0);

                SetCountTxt();
            }

            // The tutorial hides on any press while stock remains, even if the page refuses the
            // change.
            if(tutorial != null)
                tutorial.Hide();
        }
    }
    private void Remove()
    {
        if(countItemReadyForSell > 0)
        {
            // Removing is reported as false with the same index, so the page can keep its totals
            // in step with this row.
            action(false, index);
            if(SellPageManager.allowChange)
            {
                countItemReadyForSell--;
                countAvailableItem++;

                remove_btn.SetActive(countItemReadyForSell > 0);
                add_btn.SetActive(countAvailableItem > 0);

                SetCountTxt();
            }
        }
    }

}
