/*
 * Runs the main menu scene. On start it sets up analytics, restores health, refreshes the locked
 * or buyable state of every mine area and places the walking character; each frame it moves the
 * character toward the last tapped x and updates the oxygen and light bars. Nested serializable
 * classes hold per-mine and per-item inspector data, and their purchase, selection and upgrade
 * levels are saved through DataManager keys built from their names. Entering an area goes through
 * LoadPlace, which on first entry waits on the loading overlay's close callback; BackToSelectPlace
 * reverses this and rechecks every area. Spending, gift rewards, oxygen speed-ups and the health
 * refill all check ScrCurrencyManager first, then send a GameAnalytics design event and a Metrix
 * event with the same name.
 */
using System.Collections;
using System.Runtime.InteropServices;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ir.metrix.unity;
using ZalsaZa.DataManager;
using GameAnalyticsSDK;

public class ScrMainMenuController : MonoBehaviour
{
    public delegate void Update();
    public static event Update UpdateItem;
    private static ScrMainMenuController _instance;
    /// <summary>
    /// Finds the scene object on first access and caches it; it stays null while no such component
    /// exists in the scene.
    /// </summary>
    public static ScrMainMenuController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ScrMainMenuController>();
            }
            return _instance;
        }
    }
    public GameObject selectorPlace;
    public MapManager nowmap;
    public Mine[] Mines;
    [SerializeField]
    public GameObject pageRate;
    public bool showLogs;
    #region Progess
    [Foldout("ProgessBar", true)]
    public Button fullHp_btn;

    public Animator fillO2_Ani;
    /// <summary>
    /// Mirrors the oxygen animator's "Show" bool, so LateUpdate sets the bool only when the state
    /// changes rather than every frame.
    /// </summary>
    bool showBtnO2;
    public GameObject fillO2_Page;

    /// <summary>
    /// Set by both oxygen speed-up purchases and cleared by LateUpdate once oxygen is back within
    /// 10 of full.
    /// </summary>
    public bool allowSpeedUpO2;

    public Image showHp;
    public Image showO2;
    public Image showLigth;
    #endregion
    #region Mahdiyar
    /// <summary>
    /// World units per second for the character's walk; limitX is the lowest and highest world x a
    /// tap can send it to.
    /// </summary>
    public float speedMove = 5;
    public Vector2 limitX = new Vector2(-7, 7);

    [Foldout("Mahdiyar Config", true)]
    private bool moving;
    public Transform mahdiyar;
    /// <summary>
    /// World point the character walks toward; ResetMahdiyar also snaps the character to its x.
    /// </summary>
    public Vector2 targetMahdiyar;
    public Animator mahdiyarAni;

    /// <summary>
    /// Write-only facing: true gives a positive x scale and false a negative one. Only the sign
    /// changes, so setting the same value twice keeps the size.
    /// </summary>
    public bool side
    {
        set
        {
            if (value)
            {
                mahdiyar.localScale = new Vector2(Mathf.Abs(mahdiyar.localScale.x), mahdiyar.localScale.y);
            }
            else
            {
                mahdiyar.localScale = new Vector2(-Mathf.Abs(mahdiyar.localScale.x), mahdiyar.localScale.y);
            }
        }
    }
    #endregion
    #region Controller Invertory
    [Foldout("Invertory", true)]
    public GameObject invertoryPanel;

    public InvertoryShow[] invertoryItem;
    #endregion
    #region UIOut
    [Foldout("UI", true)]
    public StateItemPageController pageDetail;

    public UpgradePageController upgradeFactoryPanel;
    public UpgradePageController upgradeStoreRoomPanel;

    public UnlockNewItemController unLockShowPanel;

    public SelectMineManager mineSelector;

    public SellPageManager sellPage;

    public ProgessBarCar progesBarCar;

    public ShowCapecityStoreRoom storeRoomDetail;

    public AddItemManager giveItemUI;

    public Transform gemLoactionHUD;

    public InventoryController inventory;
    #endregion
    #region Gift Bag
    [Foldout("Bag", true)]
    public Animator bag_ani;
    public Text bagCountGift_txt;
    public Button bag_btn;
    public int countCoinGift;
    public int countSmallCoinGift;
    public int countGemGift;
    #endregion
    void Awake()
    {
        // Runs before the rest of Awake so every later Debug log in the scene obeys the inspector
        // switch.
        Debug.unityLogger.logEnabled = showLogs;
        var a = ScrLoadingManager.Instance;
        // With 30 of 100 HP the bar fills to 0.3.
        showHp.fillAmount = Helper.Data.nowHp / Helper.Data.countHp;
    }
    // Use this for initialization
    void Start()
    {
        Metrix.Initialize("YOUR_METRIX_APP_ID");
        print("Submit Metrixxxxxx");
        SetParam();

        #region Ads
        initAds();
        #endregion Ads

        // The rating page opens only when the scene counter is exactly 5 before this visit
        // increments it, and only if "RateCafe" is not saved as 1.
        if (Helper.Data.counShowScene == 5)
        {
            if (DataManager.GetInt("RateCafe") != 1)
            {
                pageRate.SetActive(true);
            }
        }
        Helper.Data.counShowScene++;
        // Clearing first keeps listeners from piling up each time the scene loads.
        fullHp_btn.onClick.RemoveAllListeners();
        fullHp_btn.onClick.AddListener(FillHP);
        if (ScrTimerManager.Instance != null)
        {
            // A saved place index skips the selector. Because indexPlace is not -1, LoadPlace
            // takes its direct branch, so no overlay transition or sound plays.
            if (Helper.Data.indexPlace != -1)
            {
                selectorPlace.SetActive(false);
                LoadPlace(Helper.Data.indexPlace);
            }
            // Reopens the loading overlay after two seconds of unscaled time, so it runs even if
            // timeScale is 0.
            ScrTimerManager.Instance.AddTimeUnScaleTime(2, () => { ScrLoadingManager.Instance.Open(null); });
        }
        // "FristInit" marks the first launch, which starts at full HP; later launches load the
        // saved HP through SetProgesBar(false).
        if (DataManager.GetInt("FristInit", 0) != 1)
        {
            DataManager.SetInt("FristInit", 1);
            SetProgesBar(true);
        }
        else
        {
            SetProgesBar(false);
        }
        ScrSoundController.AllowPlay = true;
        #region Chek Pocket
        for (int a = Mines.Length - 1; a > -1; a--)
        {
            Mines[a].ChekOpenAndBuy();
        }
        #endregion
        // At this point targetMahdiyar still holds its serialized value, so the character starts
        // at that x.
        ResetMahdiyar();
        ChekBag();
    }
    private void LateUpdate()
    {
        if (moving)
        {
            // targetMahdiyar is a Vector2, so the Vector3 it converts to has z = 0 and the
            // character is moved toward z = 0 as well as toward the target x and y.
            mahdiyar.transform.position = Vector3.MoveTowards(mahdiyar.transform.position, targetMahdiyar, speedMove * Time.deltaTime);
            // Only x decides arrival: within 0.1 units the walk stops and the walk animation turns
            // off.
            if (Mathf.Abs(targetMahdiyar.x - mahdiyar.transform.position.x) < 0.1f)
            {
                moving = false;
                mahdiyarAni.SetBool(Helper.Data.Walk_Bool, false);
            }
        }
        // With a full value of 100, oxygen at 85 shows the button; once it climbs to 95 the button
        // hides and the speed-up flag is cleared.
        if (Mathf.Abs(Helper.Data.nowO2 - Helper.Data.FillcountO2) > 10)
        {
            if (!showBtnO2)
            {
                fillO2_Ani.SetBool("Show", true);
                showBtnO2 = true;
            }
        }
        else
        {
            if (showBtnO2)
            {
                fillO2_Ani.SetBool("Show", false);
                showBtnO2 = false;
                allowSpeedUpO2 = false;
            }
        }
        showO2.fillAmount = Helper.Data.nowO2 / Helper.Data.FillcountO2;
        showLigth.fillAmount = Helper.Data.nowLigth / Helper.Data.FillcountLigth;

    }
    private void OnApplicationPause(bool focus)
    {
    }
    public void OnApplicationQuit()
    {
    }
    #region Mahdiyar
    public void Click()
    {
        // Starts from the current position so a tap changes only x and keeps the current y.
        targetMahdiyar = mahdiyar.transform.position;
        targetMahdiyar.x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
        // Facing is chosen before clamping. With the character at x = 2 and a tap at world x 9, it
        // faces the positive side and walks to 7 when limitX is (-7, 7).
        side = targetMahdiyar.x >= mahdiyar.position.x;
        targetMahdiyar.x = Mathf.Clamp(targetMahdiyar.x, limitX.x, limitX.y);
        mahdiyarAni.SetBool(Helper.Data.Walk_Bool, true);
        moving = true;
    }
    #endregion
    #region Controlling Map
    public void LoadPlace(int _index)
    {
        // Both analytics services get the same "Place:Place_<index>" event each time an area is
        // entered.
        GameAnalytics.NewDesignEvent("Place:Place_" + _index, 1);
        Metrix.NewEvent("Place:Place_" + _index);
        ResetMahdiyar();
        // -1 means no area is open. On this path the index is saved first, and ShowPlace runs only
        // after the loading overlay finishes closing.
        if (Helper.Data.indexPlace == -1)
        {
            Helper.Data.indexPlace = _index;
            nowmap = Mines[_index].map;
            ScrLoadingManager.Instance.Close(() => { Instance.ShowPlace(_index); });
        }
        else
        {
            // Direct path used when a place index is already stored, for example the restore in
            // Start: the area shows at once with no overlay or sound.
            nowmap = Mines[_index].map;
            Mines[_index].ShowPalce();
            selectorPlace.SetActive(false);
        }
        print(_index);
    }
    void ShowPlace(int _index)
    {
        // Runs inside the overlay's close callback, so the sound, the area swap and hiding the
        // selector happen behind the closed overlay, which is then reopened.
        ScrSoundController.Instance.Play(ScrSoundController.NameClip.Play);
        Mines[_index].ShowPalce();
        selectorPlace.SetActive(false);
        ScrLoadingManager.Instance.Open(null);
    }
    public void BackToSelectPlace()
    {
        // InGame is cleared at once, but the area swap waits for the overlay to close.
        Helper.Data.InGame = false;
        ScrLoadingManager.Instance.Close(() =>
        {
            ScrLoadingManager.Instance.Open(null);
            selectorPlace.SetActive(true);
            // Must run before the index is reset: Mines[-1] would throw.
            Mines[Helper.Data.indexPlace].HidePalce();
            Helper.Data.indexPlace = -1;

            #region Chek Pocket
            // Every area is rechecked because currencies earned while playing may now meet unlock
            // requirements.
            for (int a = Mines.Length - 1; a > -1; a--)
            {
                Mines[a].ChekOpenAndBuy();
            }
            #endregion

        });
    }
    public void SetParam()
    {
        // Full oxygen is base × (1 + upgrade fraction): a base of 100 with 0.5 saved under
        // "POWER<place>" gives 150. The key uses the current place index, so it ends in -1 when no
        // area is open. Light works the same way with "LIGTH".
        Helper.Data.FillcountO2 = Helper.Data.firstCountO2 + (Helper.Data.firstCountO2 * DataManager.GetFloat("POWER" + Helper.Data.indexPlace, 0));
        Helper.Data.FillcountLigth = Helper.Data.firstCountLigth + (Helper.Data.firstCountLigth * DataManager.GetFloat("LIGTH" + Helper.Data.indexPlace, 0));
        showHp.fillAmount = Helper.Data.nowHp / Helper.Data.countHp;
    }
    public void ResetParam()
    {
        // Same formulas as SetParam, but this also refills current oxygen and light to the new
        // full values.
        Helper.Data.nowO2 = Helper.Data.FillcountO2 = Helper.Data.firstCountO2 + (Helper.Data.firstCountO2 * DataManager.GetFloat("POWER" + Helper.Data.indexPlace, 0));
        Helper.Data.nowLigth = Helper.Data.FillcountLigth = Helper.Data.firstCountLigth + (Helper.Data.firstCountLigth * DataManager.GetFloat("LIGTH" + Helper.Data.indexPlace, 0));
    }
    public void ShowMinies()
    {
        // nowmap is null until LoadPlace has set it.
        Instance.nowmap.ShowSelectMine();
    }
    public void ResetMahdiyar()
    {
        // Keeps y and z and snaps only x to the target, then faces the positive side.
        mahdiyar.position = new Vector3(targetMahdiyar.x, mahdiyar.position.y, mahdiyar.position.z);
        side = true;
    }
    public void BuyArea(int _index)
    {
        Mines[_index].BuyArea();
    }
    #endregion
    #region Invertory
    public void ShowInvertory()
    {
        Instance.nowmap.ShowInvertory();
    }
    #endregion
    [Serializable]
    public class TrueAndFalseItem
    {
        public Image item;
        public Sprite trueSprite;
        public Sprite falseSprite;
        /// <summary>
        /// True shows trueSprite and false shows falseSprite, giving a two-state image such as lit
        /// or unlit.
        /// </summary>
        public void Set(bool _type)
        {
            item.sprite = _type ? trueSprite : falseSprite;
        }
    }
    [Serializable]
    public class Mine
    {
        /// <summary>
        /// All of this mine's saved keys are built from name, so names must be unique among mines
        /// and stay unchanged to keep progress.
        /// </summary>
        public string name;
        [Foldout("-> Price Open Area", false)]
        public ScrCurrencyManager.CurrencyNeeded needOpenArea;
        public ScrCurrencyManager.CurrencyNeeded priceBuy;
        public GameObject lockArea;
        public GameObject buyArea;
        public TrueAndFalseItem[] itemArea;
        public TrueAndFalseItem[] showCountAthar;
        [Header("-> Items")]
        public MapManager map;
        [Foldout("-> Upgrade", false)]
        public Item heart;
        public Item o2;
        public Item[] pockets;
        public bool isBuy
        {
            get
            {
                return DataManager.GetInt("isBuy" + name, 0) == 1;
            }
            set
            {
                DataManager.SetInt("isBuy" + name, value ? 1 : 0);
            }
        }
        public Item nowpocket
        {
            get
            {
                // Throws if the saved pocket index is not below pockets.Length.
                return pockets[numberPocket];
            }
        }
        public int numberPocket
        {
            get
            {
                return DataManager.GetInt("NumberPocket_" + name, 0);
            }
            set
            {
                DataManager.SetInt("NumberPocket_" + name, value);
            }
        }
        public void ShowPalce()
        {
            map.SetItem(true);
            InitItems();
        }
        public void HidePalce()
        {
            map.SetItem(false);
        }
        /// <summary>
        /// Three outcomes. If the open requirement is not met, the area stays locked with no buy
        /// button. If it is met and the area is bought or free (price 0), the area is marked bought
        /// and fully unlocked. If it is met but not bought, both the lock and the buy button show
        /// along with the price.
        /// </summary>
        public void ChekOpenAndBuy()
        {
            if (ScrCurrencyManager.Instance.ChekCount(needOpenArea, true))
            {
                if (isBuy || (priceBuy.count == 0))
                {
                    isBuy = true;
                    lockArea.SetActive(false);
                    buyArea.SetActive(false);
                    SetitemArea(true);
                    return;
                }
                buyArea.SetActive(true);
                lockArea.SetActive(true);
                setCountAthar();
                SetitemArea(true);
                return;
            }

            buyArea.SetActive(false);
            lockArea.SetActive(true);
            setCountAthar();
            SetitemArea(false);
        }
        void setCountAthar()
        {
            // The price goes into the first Text found under buyArea; areas without one skip the
            // label.
            if (buyArea.GetComponentInChildren<Text>() != null)
            {
                buyArea.GetComponentInChildren<Text>().text = Convertor.ConvertIntToMoney(priceBuy.count);
            }
            for (int a = 0; a < showCountAthar.Length; a++)
            {
                // Indicator a lights when a < the amount held: with 3 indicators and 2 held,
                // indicators 0 and 1 light and 2 does not.
                showCountAthar[a].Set(a <= ScrCurrencyManager.Instance.CountCurrency(needOpenArea) - 1);
            }
        }
        void SetitemArea(bool _type)
        {
            for (int a = itemArea.Length - 1; a > -1; a--)
            {
                itemArea[a].Set(_type);
            }
        }
        public void BuyArea()
        {
            // Money is taken only after the check passes. The area shows as unlocked only if the
            // open requirement is still met when ChekOpenAndBuy reruns.
            if (ScrCurrencyManager.Instance.ChekCount(priceBuy, true))
            {
                ScrCurrencyManager.Instance.UseCurrency(priceBuy);
                isBuy = true;
                ChekOpenAndBuy();
                GameAnalytics.NewDesignEvent("Buy:" + name, 1);
                Metrix.NewEvent("Buy:" + name);
            }
        }
        public void InitItems()
        {
            // On the first call per mine, pocket 0 starts at level 0 and pockets 1 and 2 at -1,
            // which Item treats as not yet bought.
            if (DataManager.GetInt("FirstSetItems_" + name, 0) != 1)
            {
                DataManager.SetInt("FirstSetItems_" + name, 1);
                // parent must be set before numberLvl is written, because the level key includes
                // parent.name.
                pockets[0].parent = this;
                pockets[0].numberLvl = 0;
                pockets[1].parent = this;
                pockets[1].numberLvl = -1;
                pockets[2].parent = this;
                pockets[2].numberLvl = -1;
            }
            heart.parent = this;
            o2.parent = this;
            heart.Init();
            o2.Init();
            // Assumes at least three pockets. All selection marks are cleared, then only the saved
            // pocket is marked.
            for (int a = 0; a < 3; a++)
            {
                pockets[a].parent = this;
                pockets[a].SetSelect(false);
                pockets[a].Init();
            }
            nowpocket.SetSelect(true);
            Helper.Data.indexpocket = numberPocket;
            Helper.Data.levelUpPotckt = nowpocket.numberLvl > 0;
        }
    }
    [Serializable]
    public class Item
    {
        public string name;
        [HideInInspector]
        public Mine parent;
        public ScrCurrencyManager.CurrencyNeeded[] currencyneded;
        public Image progessBarImg;
        public Text priceTxt;
        public Text lvlTxt;
        public Button upgradeBtn;
        public Button selectBtn;
        public Image selectShowImg;

        public int[] counts;
        /// <summary>
        /// Saved per item and per mine under "ItemLvl_&lt;item&gt;_&lt;mine&gt;", with a default of
        /// 0; -1 means not owned.
        /// </summary>
        public int numberLvl
        {
            get
            {
                return DataManager.GetInt("ItemLvl_" + name + "_" + parent.name, 0);
            }
            set
            {
                DataManager.SetInt("ItemLvl_" + name + "_" + parent.name, value);

            }
        }
        public void Init()
        {
            // An unowned item shows level 0, an empty bar and the price of entry 0, and its button
            // buys that entry.
            if (numberLvl < 0)
            {
                lvlTxt.text = "0";
                priceTxt.text = currencyneded[0].count + "";
                progessBarImg.fillAmount = 0;
                upgradeBtn.onClick.RemoveAllListeners();
                upgradeBtn.onClick.AddListener(() => { Upgrade(0); });
                return;
            }
            // Below the top level, the button buys the next level. The lambda reads numberLvl when
            // clicked, so it always charges the level after the current one.
            if (numberLvl < counts.Length - 1)
            {
                priceTxt.text = currencyneded[numberLvl + 1].count + "";
                upgradeBtn.gameObject.SetActive(true);
                upgradeBtn.onClick.RemoveAllListeners();
                upgradeBtn.onClick.AddListener(() => { Upgrade(numberLvl + 1); });
            }
            else
            {
                priceTxt.text = "--";
                upgradeBtn.gameObject.SetActive(false);
            }
            lvlTxt.text = (numberLvl + 1) + "";
            // With counts {10, 20, 40} at level 1 the bar is 20 / 40 = 0.5; the label shows 2,
            // because the shown level is numberLvl + 1.
            progessBarImg.fillAmount = (float)counts[numberLvl] / (float)counts[counts.Length - 1];

        }
        /// <summary>
        /// Charges currencyneded[_index] but always raises the level by exactly one. Callers pass
        /// numberLvl + 1, so -1 goes to 0 and n goes to n + 1. Init then refreshes the text and
        /// rebinds the button.
        /// </summary>
        public void Upgrade(int _index)
        {
            if (ScrCurrencyManager.Instance.ChekCount(currencyneded[_index], true))
            {
                ScrCurrencyManager.Instance.UseCurrency(currencyneded[_index]);
                numberLvl++;
                Init();
            }
        }
        public void SetSelect(bool _type)
        {
            selectShowImg.gameObject.SetActive(_type);
            // Rebinding on every call keeps a single Select listener.
            selectBtn.onClick.RemoveAllListeners();
            selectBtn.onClick.AddListener(() => { Select(); });
        }
        public void Select()
        {
            // Only owned items can be selected. The item name is parsed as the pocket index, so
            // pocket names must be numeric strings such as "0"; anything else throws
            // FormatException. InitItems then moves the selection mark.
            if (numberLvl >= 0)
            {
                parent.numberPocket = int.Parse(name);
                parent.InitItems();
            }
        }
    }
    [Serializable]
    public class ShopCar
    {
        public GameObject panel;
        public Text lvlShow;
        public Text price;
        public Image progesBarSpeed;
        public Image progesBarCapecity;
        public Button btn;
        /// <summary>
        /// _speed and _capecity are used directly as 0–1 fill fractions; _call runs each time the
        /// button is clicked.
        /// </summary>
        public void ShowPanel(int _lvl, int _price, float _speed, float _capecity, Action _call)
        {
            panel.SetActive(true);
            lvlShow.text = _lvl + "";
            price.text = _price + "";
            progesBarSpeed.fillAmount = _speed;
            progesBarCapecity.fillAmount = _capecity;
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() => { _call(); });
        }
    }
    [Serializable]
    public class InvertoryItem
    {
        public string name;
        public Sprite empety;
        public Sprite fill;
        [Multiline(10)]
        public string detail;
        /// <summary>
        /// Returns the empty sprite for false and the filled one for true.
        /// </summary>
        public Sprite type(bool _type)
        {
            if (_type == false)
            {
                return empety;
            }
            return fill;
        }
    }
    [Serializable]
    public class InvertoryShow
    {
        public Text nameShow_txt;
        public Image showSprite_img;
        public Button info_btn;
        public void Show(string _name, Sprite _sprite, string _info)
        {
            nameShow_txt.text = _name;
            showSprite_img.sprite = _sprite;
            info_btn.onClick.RemoveAllListeners();
            // The closure keeps this item's name and detail, so each info button opens its own
            // message.
            info_btn.onClick.AddListener(() =>
            {
                ScrMessageController.Instance.ShowMessage(_name, _info, ScrMessageController.type.Normal);
            });
        }
    }
    #region Gift Bag
    void ChekBag()
    {
    }
    /// <summary>
    /// All gift methods follow the same order: show the amount, disable the bag button, add the
    /// currency, close the bag animation, then call ChekBag after 1.5 seconds.
    /// </summary>
    public void GiveSmallCoinGiftBag()
    {
        bagCountGift_txt.text = "+" + countSmallCoinGift;
        bag_btn.interactable = false;
        ScrCurrencyManager.Instance.AddCurrency("COIN", countSmallCoinGift);
        bag_ani.SetBool("Open", false);
        DelayCall(1.5f, ChekBag);
    }
    public void GiveCoinGiftBag()
    {
        bagCountGift_txt.text = "+" + countCoinGift;
        bag_btn.interactable = false;
        ScrCurrencyManager.Instance.AddCurrency("COIN", countCoinGift);
        bag_ani.SetBool("Open", false);
        DelayCall(1.5f, ChekBag);
    }
    public void GiveGemGiftBag()
    {
        bagCountGift_txt.text = "+" + countGemGift;
        bag_btn.interactable = false;
        ScrCurrencyManager.Instance.AddCurrency("GEM", countGemGift);
        bag_ani.SetBool("Open", false);
        DelayCall(1.5f, ChekBag);
    }
    public void GiveAtharGiftBag(int _index)
    {
        bagCountGift_txt.text = "+1";
        bag_btn.interactable = false;
        // Indexes 0 to 2 pick one of three "Athar" currencies; any other index adds nothing while
        // the label still reads "+1".
        switch (_index)
        {
            case 0:
                ScrCurrencyManager.Instance.AddCurrency("Athar_01", 1);
                break;
            case 1:
                ScrCurrencyManager.Instance.AddCurrency("Athar_02", 1);
                break;
            case 2:
                ScrCurrencyManager.Instance.AddCurrency("Athar_03", 1);
                break;
        }
        bag_ani.SetBool("Open", false);
        DelayCall(1.5f, ChekBag);
    }
    #endregion
    #region Test Controller
    public void DelayCall(float _time, Action _call)
    {
        // Runs as a coroutine on this component, so it stops if the component's object is disabled
        // or destroyed.
        StartCoroutine(delayCall(_time, _call));
    }
    public IEnumerator delayCall(float _time, Action _call)
    {
        // WaitForSeconds uses scaled time, so a timeScale of 0 holds the callback.
        yield return new WaitForSeconds(_time);
        _call();
    }
    /// <summary>
    /// Inspector context-menu command that adds 1000 coins.
    /// </summary>
    [ContextMenu("Add Money")]
    void Add()
    {
        ScrCurrencyManager.Instance.AddCurrency(ScrCurrencyManager.nameCurrencyRun.COIN, 1000);
    }
    #endregion
    #region Progess Panel
    public void SetProgesBar(bool setDefault)
    {
        // true saves full HP to "HP". false loads "HP", and a value of 0 or below (including a
        // missing key, which reads as 0) is refilled and saved, with "Reset" set to 1.
        if (setDefault)
        {
            Helper.Data.nowHp = Helper.Data.countHp;
            DataManager.SetFloat("HP", Helper.Data.nowHp);
        }
        else
        {
            Helper.Data.nowHp = DataManager.GetFloat("HP", 0);
            if (Helper.Data.nowHp <= 0)
            {
                Helper.Data.nowHp = Helper.Data.countHp;
                DataManager.SetFloat("HP", Helper.Data.nowHp);
                DataManager.SetInt("Reset", 1);
            }
        }
        showHp.fillAmount = Helper.Data.nowHp / Helper.Data.countHp;
    }
    void FillHP()
    {
        // Refill is refused at full HP. Otherwise it costs 1000 coins, checked first. The refill
        // is saved before the coins are deducted, and both happen only when the check passes.
        if (Helper.Data.nowHp != Helper.Data.countHp)
        {
            if (ScrCurrencyManager.Instance.ChekCount(ScrCurrencyManager.nameCurrencyRun.COIN, 1000))
            {
                SetProgesBar(true);
                ScrCurrencyManager.Instance.UseCurrency(ScrCurrencyManager.nameCurrencyRun.COIN, 1000);
                GameAnalytics.NewDesignEvent("PowerUps:Heart", 1);
                Metrix.NewEvent("PowerUps:Heart");
            }
            else
            {
                // The message's button starts the coin currency's no-currency flow.
                ScrMessageMiniController.Instance.ShowMessage("سکه کافی نداری", "خرید سکه", () => { ScrCurrencyManager.Instance.GetCurrency(ScrCurrencyManager.CurrencyName.COIN).noCurrency(); });
            }
        }
        else
        {
            ScrMessageMiniController.Instance.ShowMessage("سلامتی شما پر است");
        }
    }
    #endregion
    #region Giving Rewards
    public void ShowVideo()
    {
        ChekInternet(() =>
        {
        });
    }
    public void OnRewardReadyListener(string _callBack)
    {
        // Each finished video adds one "Video" credit, which SpeedUpO2ByVideo spends later;
        // GiveReward does the same and sends the same events.
        ScrCurrencyManager.Instance.AddCurrency("Video", 1);
        GameAnalytics.NewDesignEvent("Video:GiveGift", 1);
        Metrix.NewEvent("Video:GiveGift");

    }
    public void GiveReward()
    {
        ScrCurrencyManager.Instance.AddCurrency("Video", 1);
        GameAnalytics.NewDesignEvent("Video:GiveGift", 1);
        Metrix.NewEvent("Video:GiveGift");

    }
    void LoadTapsell()
    {
        // Sends analytics events only.
        GameAnalytics.NewDesignEvent("Video:LoadTapsell", 1);
        Metrix.NewEvent("Video:LoadTapsell");
    }
    void ErrorShowAds(string _value)
    {
    }
    #endregion
    #region Ads
    private void initAds()
    {
    }
    private void ShowTapligh()
    {
        TaplighAdManager.Instance.PlayVideo();
    }
    #endregion
    #region SpeedUpO2
    public void SpeedUpO2ByGem()
    {
        // Costs one gem. Closing the animator here leaves showBtnO2 true, so the button does not
        // come back until oxygen returns within 10 of full and then drops again.
        if (ScrCurrencyManager.Instance.ChekCount("GEM", 1))
        {
            ScrCurrencyManager.Instance.UseCurrency("GEM", 1);
            allowSpeedUpO2 = true;
            fillO2_Page.SetActive(false);
            fillO2_Ani.SetBool("Show", false);
            GameAnalytics.NewDesignEvent("SpeedUp:Gem", 1);
            Metrix.NewEvent("SpeedUp:Gem");
        }
    }
    public void SpeedUpO2ByVideo()
    {
        // Spends one saved video credit in place of a gem. Without a credit, only a prompt is
        // shown.
        if (ScrCurrencyManager.Instance.ChekCount("Video", 1))
        {
            ScrCurrencyManager.Instance.UseCurrency("Video", 1);
            fillO2_Page.SetActive(false);
            allowSpeedUpO2 = true;
            fillO2_Ani.SetBool("Show", false);
            GameAnalytics.NewDesignEvent("SpeedUp:Video", 1);
            Metrix.NewEvent("SpeedUp:Video");
        }
        else
        {
            ScrMessageMiniController.Instance.ShowMessage("ویدیو میبنی؟", "میبینم");
        }
    }
    #endregion
    #region Rate
    public void RateCafeBazar()
    {
        // Builds a store comment URI for this app's package id and opens it through an Android
        // ACTION_VIEW intent started from Unity's current activity over JNI.
        string _url = "myket://comment?id=" + Application.identifier;
        try
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");

            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_VIEW"));
            intentObject.Call<AndroidJavaObject>("setData", uriClass.CallStatic<AndroidJavaObject>("parse", _url));
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            unity.GetStatic<AndroidJavaObject>("currentActivity").Call("startActivity", intentObject);
        }
        catch
        {
            print("bazaar or myket nasb nist!");
        }

    }
    #endregion
    #region Show Ads
    void ChekInternet(UnityAction _unityAction)
    {
        // Unity's reachability reports only whether a network type is available, not that the
        // internet actually answers, so the action may still run without real access.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            _unityAction();
        }
        else
        {
            ScrMessageMiniController.Instance.ShowMessage("اینترنت قطع است");
        }
    }
    #endregion
}
