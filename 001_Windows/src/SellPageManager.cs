/*
 * Runs the sell page, where the player loads store-room items into a car. Show copies the current
 * map's store-room items into a local list, resets the selection totals and binds each row with
 * ChangeItem as its callback. ChangeItem moves one unit at a time between stock and car, within
 * the car's capacity, and keeps the total price. SendCar hands the edited list back to the store
 * room and sends the car off with that total.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using ZalsaZa.DataManager;

public class SellPageManager : MonoBehaviour
{

    public ItemSellController[] itemsShow;

    /// <summary>
    /// Static flag that tells other code whether the last ChangeItem call took effect.
    /// </summary>
    [HideInInspector]
    public static bool allowChange;
    public List<StoreRoomController.Item> items;


    public int countItems;
    private int capecity;

    public Image icon;

    public ItemProgesController progesBar;


    [Header("-> Text")]
    public TextChangeBySpeed sumPrice_txt;
    public Text capecityCount_txt;

    [Header("-> Price")]
    public int countItemSelect, sumPrice;

    [Header("-> Button")]
    public Button upgrade_btn;
    public Sprite falseSprite, trueSprite;
    public Button sendCar_btn;

    void Awake()
    {
        sendCar_btn.onClick.AddListener(SendCar);
        upgrade_btn.onClick.AddListener(ShowUpgrade);

    }

    public void Show(int _capecity, Sprite _icon)
    {
        capecityCount_txt.text = _capecity.ToString();
        icon.sprite = _icon;

        gameObject.SetActive(true);

        // The items are copied field by field, so ChangeItem edits only this list and the store
        // room changes only when SendCar commits it.
        items = new List<StoreRoomController.Item>();

        for (int a = 0; a < ScrMainMenuController.Instance.nowmap.storeRoom.Items.Count; a++)
        {
            StoreRoomController.Item nItem = new StoreRoomController.Item();
            nItem.count = ScrMainMenuController.Instance.nowmap.storeRoom.Items[a].count;
            nItem.indexIcon = ScrMainMenuController.Instance.nowmap.storeRoom.Items[a].indexIcon;
            nItem.name = ScrMainMenuController.Instance.nowmap.storeRoom.Items[a].name;
            nItem.price = ScrMainMenuController.Instance.nowmap.storeRoom.Items[a].price;
            nItem.type = ScrMainMenuController.Instance.nowmap.storeRoom.Items[a].type;


            items.Add(nItem);
        }

        countItems = items.Count;
        capecity = _capecity;
        // Chained assignment clears both the selected count and the running price before the first
        // SetTxt.
        countItemSelect = sumPrice = 0;

        progesBar.SetValue(countItemSelect, capecity);

        SetTxt();
        MakeItem();

    }

    private void MakeItem()
    {
        for (int a = 0; a < countItems; a++)
        {

            // Each row gets its index and ChangeItem, so a tap reports the direction and the row
            // that changed.
            itemsShow[a].Init(items[a].iconSprite, items[a], a, ChangeItem);

        }

        // Rows past the item count are hidden, so itemsShow needs at least as many rows as the
        // store room has items.
        for (int a = countItems; a < itemsShow.Length; a++)
        {
            itemsShow[a].gameObject.SetActive(false);
        }
    }

    public void ChangeItem(bool _type, int _index)
    {
        //True:Increase False:Decrease
        if (_type)
        {
            // Capacity bounds the total across all items. For example, with capacity 10 and 10
            // units selected, an increase is refused and a message offers the car upgrade.
            if (countItemSelect < capecity)
            {
                items[_index].count -= 1;
                countItemSelect += 1;
                sumPrice += items[_index].price;

                SetTxt();

                progesBar.SetValue(countItemSelect, capecity);
                allowChange = true;
            }
            else
            {
                allowChange = false;
                ScrMessageMiniController.Instance.ShowMessage(".ماشین جا نداره", "ارتقا", ScrMainMenuController.Instance.nowmap.car.ShowUpgradePanelForce);
                print("Car is full");

            }
        }
        else
        {
            // A decrease is allowed only while at least one unit is selected in total.
            if (countItemSelect > 0)
            {
                items[_index].count += 1;
                countItemSelect -= 1;
                sumPrice -= items[_index].price;
                progesBar.SetValue(countItemSelect, capecity);

                SetTxt();
                allowChange = true;

            }
            else
            {
                allowChange = false;
                ScrMessageMiniController.Instance.ShowMessage(".ماشین خالیه", "", null);
                print("Car is empety");

            }
        }

    }

    /// <summary>
    /// Commits only when something is selected; otherwise it shows a message and the page stays
    /// open.
    /// </summary>
    private void SendCar()
    {
        if (countItemSelect > 0)
        {
            ScrMainMenuController.Instance.nowmap.storeRoom.SetNewItems(items);
            ScrMainMenuController.Instance.nowmap.car.SendItemForCity(sumPrice);
            gameObject.SetActive(false);
        }
        else
        {
            ScrMessageMiniController.Instance.ShowMessage("محصولی برای فروش انتخاب نشده", "", null);
            print("Null Select");

        }
    }


    private void SetTxt()
    {
        // Starts the animated count toward the new total.
        sumPrice_txt.Init(sumPrice);
        // The send button shows falseSprite while the total price is zero and trueSprite
        // otherwise.
        sendCar_btn.image.sprite = sumPrice == 0 ? falseSprite : trueSprite;
    }


    public void ShowUpgrade()
    {
        ScrMainMenuController.Instance.nowmap.car.ShowUpgradePanelForce();

    }

}
