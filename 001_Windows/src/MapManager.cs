/*
 * Sets up one map's shared game state when the object is enabled and keeps its oxygen and light
 * meters refilling over time. On enable it either applies or resets the menu parameters for the
 * current place, recomputes bag capacity, initialises the mine inventory and restores oxygen. On
 * disable or pause it writes oxygen and a timestamp, and on resume it reads them back so time
 * spent away still refills oxygen. The public methods open the mine selector and inventory panels,
 * add inventory currency and toggle the item-area objects.
 */
using UnityEngine;
using ZalsaZa.DataManager;
using System;
using UnityEngine.SceneManagement;

public class MapManager : MonoBehaviour
{
    public string mainMine;
    public string platformerName;
    public string secondMine;

    [Foldout("Item Area", true)]
    public GameObject[] itemShow;

    public StoreRoomController storeRoom;

    public CarController car;

    public FactoryController factory;

    public MineManager mine;

    public SecondFactoryController secondFactory;

    public UpgradeController heart;

    public UpgradeController o2;

    public UpgradeController pockets;

    public AddItemManager addItem;

    public GameObject inventory;
    [Foldout("Invertory", true)]
    public ScrCurrencyManager.CurrencyName typeInvertory;
    public ScrMainMenuController.InvertoryItem[] items;

    private void OnEnable()
    {
        // A stored 1 under this place's Reset_ key selects ResetParam; a missing key reads as 0
        // and selects SetParam.
        if (
           DataManager.GetInt("Reset_" + Helper.Data.indexPlace, 0) != 1
        )
        {
            ScrMainMenuController.Instance.SetParam();
        }
        else
        {
            ScrMainMenuController.Instance.ResetParam();
        }
        // Bag capacity is the base capacity plus the per-place BAG bonus, stored as a float and
        // truncated, so a bonus of 3.9 adds 3.
        InventoryController.Instance.capecity = Helper.Data.CapecityBag + (int)DataManager.GetFloat("BAG" + Helper.Data.indexPlace, 0);

        ScrMainMenuController.Instance.inventory.InitMine(Helper.Data.indexPlace);

        // Passing false makes LoadO2 skip the restore while Helper.Data.InGame is set.
        LoadO2(false);
    }

    private void OnDisable()
    {
        SaveO2();
    }

    private void LateUpdate()
    {
        // Both meters move toward their fill targets by rate times frame time without
        // overshooting; with the speed-up flag the rate is 100 times larger, e.g. rate 2 at 0.02 s
        // per frame moves 0.04 normally and 4 boosted.
        if (ScrMainMenuController.Instance.allowSpeedUpO2)
        {
            Helper.Data.nowLigth = Mathf.MoveTowards(Helper.Data.nowLigth, Helper.Data.FillcountLigth, Helper.Data.speedFillcountLigth * 100 * Time.deltaTime);
            Helper.Data.nowO2 = Mathf.MoveTowards(Helper.Data.nowO2, Helper.Data.FillcountO2, Helper.Data.speedFillcountO2 * 100 * Time.deltaTime);
        }
        else
        {
            Helper.Data.nowLigth = Mathf.MoveTowards(Helper.Data.nowLigth, Helper.Data.FillcountLigth, Helper.Data.speedFillcountLigth * Time.deltaTime);
            Helper.Data.nowO2 = Mathf.MoveTowards(Helper.Data.nowO2, Helper.Data.FillcountO2, Helper.Data.speedFillcountO2 * Time.deltaTime);
        }
    }

    /// <summary>
    /// Unity passes true when the application pauses, so pausing saves, and resuming reloads with
    /// the in-game check bypassed.
    /// </summary>
    private void OnApplicationPause(bool focus)
    {
        if (focus)
        {
            SaveO2();
        }
        else
        {
            LoadO2(true);
        }
    }

    /// <summary>
    /// Stores the current UTC time as seconds since a fixed epoch, plus the current oxygen, under
    /// keys built from this GameObject's name so each map keeps its own pair.
    /// </summary>
    public void SaveO2()
    {
        DateTime date0 = new DateTime(2018, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        var ts = DateTime.Now.ToUniversalTime() - date0;
        DataManager.SetFloat("nowO2_" + name, (float)ts.TotalSeconds);
        DataManager.SetFloat("CountnowO2_" + name, Helper.Data.nowO2);
    }

    private void LoadO2(bool _chekGame = false)
    {
        if (!_chekGame && Helper.Data.InGame)
        {
            return;
        }

        Helper.Data.nowO2 = DataManager.GetFloat("CountnowO2_" + name, 0);
        float _timeBefore = DataManager.GetFloat("nowO2_" + name, 0);

        DateTime date0 = new DateTime(2018, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        var ts = DateTime.Now.ToUniversalTime() - date0;
        // Offline refill is the seconds since the last save times the refill rate, clamped to
        // 0..FillcountO2; e.g. oxygen 50, rate 0.5 and 60 s away gives 80 when the cap is 100.
        double _timePassed = ts.TotalSeconds - _timeBefore;
        Helper.Data.nowO2 = Mathf.Clamp(
            Helper.Data.nowO2 + Helper.Data.speedFillcountO2 * (float)_timePassed,
            0,
            Helper.Data.FillcountO2);
        print(Helper.Data.speedFillcountO2 * (float)_timePassed + "---------------");
    }

    public void ShowSelectMine()
    {
        mine.ShowSelectMinePanel();
    }

    public void ShowInvertory()
    {
        // Slots whose index is below the owned amount of typeInvertory get type(true), so owning 2
        // marks slots 0 and 1; items needs at least as many entries as there are UI slots.
        int _count = ScrCurrencyManager.Instance.CountCurrency(typeInvertory);

        for (int i = 0; i < ScrMainMenuController.Instance.invertoryItem.Length; i++)
        {
            ScrMainMenuController.Instance.invertoryItem[i].Show(
                items[i].name,
                items[i].type(i < _count),
                items[i].detail);
        }
        ScrMainMenuController.Instance.invertoryPanel.SetActive(true);
    }

    public void AddInventory()
    {
        ScrCurrencyManager.Instance.AddCurrency(typeInvertory, 1);
    }

    public void SetItem(bool _type)
    {
        // Sets every item-area object active or inactive, walking the array from the end.
        for (int i = itemShow.Length - 1; i > -1; i--)
        {
            print(itemShow[i].name);
            itemShow[i].SetActive(_type);
        }
    }

    public void ShowPalce()
    {
        SetItem(true);
    }

    public void HidePalce()
    {
        SetItem(false);
    }

}
