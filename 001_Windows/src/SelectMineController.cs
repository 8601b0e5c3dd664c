/*
 * Fills a mine-selection panel from a map's progress counts and a mine's purchase state. Init
 * loads the map, sets the four category progress bars and an overall bar, then passes the mine to
 * SetBuy. SetBuy chooses between the play button and one of three buy buttons. Every handler it
 * adds is preceded by RemoveAllListeners, so repeated calls never stack click handlers.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;

public class SelectMineController : MonoBehaviour
{
    public progesBarBySpeedFill progesBar;
    public Button play_btn;
    public GameObject lockItem;
    public Button buyCoin_btn;
    public Text priceBuyCoin_txt;
    public Button buyGem_btn;
    public Text priceBuyGem_txt;
    public Button buyVideo_btn;
    public Text priceBuyVideo_txt;
    public Text level_txt;

    public ProgessBarByNumber inventory;
    public ProgessBarByNumber mine;
    public ProgessBarByNumber enemy;
    public ProgessBarByNumber item;

    /// <summary>
    /// Shows the panel for a zero-based level number, displayed one-based, so index 0 shows "1".
    /// The map is loaded first because the current and total counts are read from it right after.
    /// </summary>
    internal void Init(int _numberLvl, MineManager.Mine _mine, Model.Map _map)
    {
        gameObject.SetActive(true);
        level_txt.text = (_numberLvl + 1).ToString();
        _map.Load();

        inventory.SetValue(_map.currentInventory, _map.inventory);
        mine.SetValue(_map.currentMine, _map.mine);
        enemy.SetValue(_map.currentEnemy, _map.enemy);
        item.SetValue(_map.currentItem, _map.item);

        // Overall progress is the sum of the four categories. For example, 3+2+1+0 out of 5+5+5+5
        // gives 6 of 20. Only when every category is full do the two sums match, and only then is
        // the lock overlay requested.
        float soFar = _map.currentInventory + _map.currentMine + _map.currentEnemy + _map.currentItem;
        float total = _map.inventory + _map.mine + _map.enemy + _map.item;
        bool lockItemB = soFar == total;
        progesBar.Set(soFar, total, true);
        SetBuy(_mine, lockItemB);
    }

    /// <summary>
    /// An owned mine gets the play button, and an unowned mine gets the buy button that matches its
    /// price index.
    /// </summary>
    public void SetBuy(MineManager.Mine _mine, bool _lockItem = false)
    {

        if (_mine.isBuy)
        {
            buyCoin_btn.gameObject.SetActive(false);
            buyGem_btn.gameObject.SetActive(false);
            buyVideo_btn.gameObject.SetActive(false);
            play_btn.gameObject.SetActive(true);
            if (_lockItem)
            {
                // While the lock is shown, the play button stays visible but has no click handler.
                lockItem.gameObject.SetActive(true);
                play_btn.onClick.RemoveAllListeners();
            }
            else
            {
                lockItem.gameObject.SetActive(false);
                play_btn.onClick.RemoveAllListeners();
                play_btn.onClick.AddListener(_mine.Play);
            }

        }
        else
        {

            play_btn.gameObject.SetActive(false);
            // Price indices other than 0, 1 and 17 leave the buy buttons as they were and the play
            // button hidden.
            switch (_mine.price.index)
            {
                case 0:
                    buyCoin_btn.gameObject.SetActive(true);
                    buyCoin_btn.onClick.RemoveAllListeners();
                    buyCoin_btn.onClick.AddListener(() => { _mine.BuyMine(this); });
                    // A zero coin price shows a fixed label instead of a formatted amount.
                    priceBuyCoin_txt.text = _mine.price.count == 0 ? "ﻥﺎﮕﯾﺍﺭ" : Convertor.ConvertIntToMoney(_mine.price.count);
                    buyGem_btn.gameObject.SetActive(false);
                    buyVideo_btn.gameObject.SetActive(false);
                    break;
                case 1:
                    buyCoin_btn.gameObject.SetActive(false);
                    buyVideo_btn.gameObject.SetActive(false);
                    buyGem_btn.gameObject.SetActive(true);
                    buyGem_btn.onClick.RemoveAllListeners();
                    buyGem_btn.onClick.AddListener(() => { _mine.BuyMine(this); });
                    priceBuyGem_txt.text = _mine.price.count.ToString();
                    break;
                case 17:
                    buyCoin_btn.gameObject.SetActive(false);
                    buyGem_btn.gameObject.SetActive(false);
                    buyVideo_btn.gameObject.SetActive(true);
                    buyVideo_btn.onClick.RemoveAllListeners();
                    buyVideo_btn.onClick.AddListener(() => { _mine.BuyMine(this); });
                    priceBuyVideo_txt.text = _mine.price.count.ToString();
                    break;
            }
        }
    }
}
