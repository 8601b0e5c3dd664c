using Newtonsoft.Json;
using ZalsaZa.DataManager;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bag carried down the mine. It holds rewards (Underground.Rewards indices) up to capecity and
/// is saved when the player leaves the mine; back in the main menu InitMine hands its contents to
/// the area: ore to the store room, gems to the wallet, hidden objects to the area's inventory.
/// </summary>
public class InventoryController : MonoBehaviour
{
    [Serializable]
    public class Item
    {
        public int indexReward;
        public int count;
    }

    private static InventoryController _instance;
    public static InventoryController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<InventoryController>();
            }
            return _instance;
        }
    }

    public int capecity;
    public int nowCount;
    public List<Item> Items = new List<Item>();
    Underground underGround;

    void Awake()
    {
        _instance = this;
        underGround = Resources.Load<Underground>("Underground");
        LoadData();
    }

    void LoadData()
    {
        nowCount = 0;
        if (DataManager.GetString("InventoryBag", "") != string.Empty)
        {
            Items = JsonConvert.DeserializeObject<List<Item>>(DataManager.GetString("InventoryBag"));
        }
        else
        {
            Items = new List<Item>();
        }
        for (int i = 0; i < Items.Count; i++)
        {
            nowCount += Items[i].count;
        }
    }

    public void SaveData()
    {
        DataManager.SetString("InventoryBag", JsonConvert.SerializeObject(Items));
    }

    /// <summary>
    /// True while the whole reward still fits in the bag.
    /// </summary>
    public bool ChekCurrency(int _indexReward)
    {
        if (nowCount + underGround.Rewards[_indexReward].count > capecity)
        {
            return false;
        }
        return true;
    }

    public void AddCurrency(int _indexReward)
    {
        int _count = Mathf.Min(underGround.Rewards[_indexReward].count, capecity - nowCount);
        if (_count <= 0)
        {
            return;
        }
        Item myItem = FindItem(_indexReward);
        if (myItem == null)
        {
            myItem = new Item();
            myItem.indexReward = _indexReward;
            Items.Add(myItem);
        }
        myItem.count += _count;
        nowCount += _count;
    }

    Item FindItem(int _indexReward)
    {
        for (int i = 0; i < Items.Count; i++)
        {
            if (Items[i].indexReward == _indexReward)
            {
                return Items[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Empties the bag into area _index on the next frame, when the area's store room has loaded.
    /// What the store room has no room for stays in the bag.
    /// </summary>
    public void InitMine(int _index)
    {
        StartCoroutine(initMine(_index));
    }

    IEnumerator initMine(int _index)
    {
        yield return null;
        MapManager map = ScrMainMenuController.Instance.Mines[_index].map;
        for (int i = Items.Count - 1; i > -1; i--)
        {
            Underground.Reward reward = underGround.Rewards[Items[i].indexReward];
            switch (reward.type)
            {
                case Underground.TypGrid.HiddenObject:
                    ScrCurrencyManager.Instance.AddCurrency(map.typeInvertory, Items[i].count);
                    Items[i].count = 0;
                    break;
                case Underground.TypGrid.Gem:
                    ScrCurrencyManager.Instance.AddCurrency(reward.currency, Items[i].count);
                    Items[i].count = 0;
                    break;
                default:
                    ScrCurrencyManager.CurrencyName type = new ScrCurrencyManager.CurrencyName();
                    type.index = ScrCurrencyManager.Instance.GetCurrency(reward.currency).index;
                    Items[i].count = map.storeRoom.AddCurrency(type, Items[i].count);
                    break;
            }
            if (Items[i].count == 0)
            {
                Items.RemoveAt(i);
            }
        }
        nowCount = 0;
        for (int i = 0; i < Items.Count; i++)
        {
            nowCount += Items[i].count;
        }
        map.storeRoom.SaveData();
        SaveData();
    }
}
