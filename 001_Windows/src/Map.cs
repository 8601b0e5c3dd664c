using System;
using ZalsaZa.DataManager;

namespace Model
{
    public enum TypeMove { Idle, Up, Down };

    [Serializable]
    public class Cell
    {
        // 0 earth, 1 only dynamite breaks it, 2 can not be broken (Underground.Placies).
        public int numberPlace;
        // Index in Underground.Rewards.
        public int numberReward;
        // 1 once dug.
        public int nowState;
    }

    [Serializable]
    public class Culomn
    {
        public Cell[] row;
    }

    /// <summary>
    /// One mine: x columns of y rows, read as map[column].row[row]. The totals are what the mine
    /// holds; the current counts are what the player has found so far, saved under the map name.
    /// </summary>
    [Serializable]
    public class Map
    {
        public string name;
        public int x;
        public int y;
        public Culomn[] map;

        public int inventory;
        public int item;
        public int enemy;
        public int mine;

        public int currentInventory;
        public int currentItem;
        public int currentEnemy;
        public int currentMine;

        public void Load()
        {
            currentInventory = DataManager.GetInt("CurrentInventory_" + name, 0);
            currentItem = DataManager.GetInt("CurrentItem_" + name, 0);
            currentEnemy = DataManager.GetInt("CurrentEnemy_" + name, 0);
            currentMine = DataManager.GetInt("CurrentMine_" + name, 0);
        }

        public void SaveData()
        {
            DataManager.SetInt("CurrentInventory_" + name, currentInventory);
            DataManager.SetInt("CurrentItem_" + name, currentItem);
            DataManager.SetInt("CurrentEnemy_" + name, currentEnemy);
            DataManager.SetInt("CurrentMine_" + name, currentMine);
        }
    }
}
