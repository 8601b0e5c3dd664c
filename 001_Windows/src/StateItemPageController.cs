/*
 * Shows a floating status panel over a tower that follows the target's screen position while
 * working. One InitFixedParam overload sets up towers that use an input item, with hold buttons
 * and a store-room count. The other sets up towers that have no input item. The InitParam
 * overloads then refresh the counts and bars on later updates.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StateItemPageController : MonoBehaviour
{
    private bool working = false;
    public Transform target;

    public Animator anim;

    [Foldout("Show Store Room", true)]
    public bool showStoreRoom;
    public GameObject itemShowStoreRoom;
    public Text showCountIteemInStoreRoom_txt;
    public ScrCurrencyManager.CurrencyName _type;

    [Foldout("Item Nedeed", true)]
    public GameObject itemNeededShow;
    public Image iconItem_img;
    public Image progessBar;
    public progesBarBySpeedFill countCapecity;
    public Text countItem_txt;
    public HoldController addItem_btn, removeItem_btn;
    public Text nameTower;
    private float progesBarCount;


    [Foldout("Item Maked", true)]
    public Image iconItemMaked_img;
    public progesBarBySpeedFill countCapecityMaked;
    public Text countItemMaked_txt;
    public Button removal_btn;

    public GameObject itemShow;
    public Image item_shows;
    public Text item_shows_txt;
    public Color activeColor;
    public Color disableColor;

    private UnityAction openPage;


    /// <summary>
    /// Write-only property that shows or hides the made-item display and tints its image and text
    /// together.
    /// </summary>
    private bool showItemMaked
    {
        set
        {
            item_shows_txt.color = item_shows.color = value ? activeColor : disableColor;
            itemShow.SetActive(value);
        }
    }

    public void Awake()
    {

    }

    /// <summary>
    /// Assigned only in the InitFixedParam overloads; Update reads it only while working is set.
    /// </summary>
    Camera _camera;

    public void Update()
    {
        if (working)
        {
            transform.position = _camera.WorldToScreenPoint(target.position);

        }
    }




    /// <summary>
    /// Setup for a tower that consumes an input item. It wires the add/remove hold buttons and the
    /// removal button, stores the page callback and turns on the store-room count for currency
    /// _nameCurrency.
    /// </summary>
    public void InitFixedParam(Transform _target, Sprite _itemIcon, UnityAction _add, UnityAction _remove, Sprite _makedItemIcon, UnityAction _removal, UnityAction _openPage, ScrCurrencyManager.CurrencyName _nameCurrency, string _nameTower)
    {
        Enable();
        itemNeededShow.SetActive(true);

        openPage = _openPage;

        _camera = Camera.main;

        target = _target;

        nameTower.text = _nameTower;

        iconItem_img.sprite = _itemIcon;
        addItem_btn.AddEvent(_add);
        removeItem_btn.AddEvent(_remove);

        iconItemMaked_img.sprite = _makedItemIcon;
        // Listeners are cleared first so that calling this again does not stack removal handlers.
        removal_btn.onClick.RemoveAllListeners();
        removal_btn.onClick.AddListener(_removal);
        _type = _nameCurrency;
        showStoreRoom = true;
        itemShowStoreRoom.SetActive(true);
    }





    /// <summary>
    /// Setup for a tower with no input item. It hides the input section, zeroes the made-item bar,
    /// shows the input bar full (1 of 1) and turns off the store-room count.
    /// </summary>
    public void InitFixedParam(Transform _target, Sprite _makedItemIcon, Sprite _ItemIcon, UnityAction _removal)
    {
        Enable();
        _camera = Camera.main;

        target = _target;
        itemNeededShow.SetActive(false);

        iconItemMaked_img.sprite = _makedItemIcon;
        iconItem_img.sprite = _ItemIcon;
        removal_btn.onClick.RemoveAllListeners();
        removal_btn.onClick.AddListener(_removal);

        countCapecityMaked.Set(0);
        countCapecity.Set(1, 1, true);

        showStoreRoom = false;
        itemShowStoreRoom.SetActive(false);
    }


    /// <summary>
    /// The input bar shows _countItem out of _countCapecity, and the made-item bar shows
    /// _countItemMaked out of _capecityMaked.
    /// </summary>
    public void InitParam(int _countCapecity, int _countItem, int _countItemMaked, int _capecityMaked)
    {
        countCapecity.Set(_countItem, _countCapecity, false);

        countItem_txt.text = _countItem.ToString();

        countItemMaked_txt.text = _countItemMaked.ToString();
        countCapecityMaked.Set(_countItemMaked, _capecityMaked, false);
        // The made-item display turns active only when at least one item has been made.
        showItemMaked = _countItemMaked > 0;

        // The store-room count is read from the current map only when the first InitFixedParam
        // overload has set showStoreRoom.
        if (showStoreRoom)
        {
            showCountIteemInStoreRoom_txt.text = ScrMainMenuController.Instance.nowmap.storeRoom.GetCurrency(_type).ToString();
        }
    }

    /// <summary>
    /// Refresh for towers without an input item. It also replaces the tower name and the page
    /// callback stored during setup.
    /// </summary>
    public void InitParam(int _countItemMaked, int _capecityMaked, string _nameTower, UnityAction _openPage)
    {
        openPage = _openPage;
        nameTower.text = _nameTower;
        countItemMaked_txt.text = _countItemMaked.ToString();
        countCapecityMaked.Set(_countItemMaked, _capecityMaked, true);
        showItemMaked = _countItemMaked > 0;

        if (showStoreRoom)
        {
            showCountIteemInStoreRoom_txt.text = ScrMainMenuController.Instance.nowmap.storeRoom.GetCurrency(_type).ToString();
        }
    }

    public void OpenPage()
    {
        // Runs whichever callback the last InitFixedParam or InitParam call stored.
        openPage.Invoke();
    }

    public void SetProgesBar(float _Value)
    {
        progessBar.fillAmount = _Value;
    }

    public void Enable()
    {
        anim.SetBool("Show", true);
        working = true;
    }

    public void Disable()
    {
        anim.SetBool("Show", false);
        working = false;
    }

}
