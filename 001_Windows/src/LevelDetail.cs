/*
 * Serializable per-level settings for upgrade price, production speed and item capacity; the
 * second type adds an item requirement for upgrading.
 */
using System;
using UnityEngine;


[Serializable]
public class LevelDetail
{
    public int priceUpgrade;
    public float speedMake;
    public int capecityItem;
}

[Serializable]
public class LevelDetailWorkTower
{
    public int priceUpgrade;
    public ScrCurrencyManager.CurrencyNeeded neededItemForUpgrade;
    public float speedMake;
    public int capecityItem;
}
