using Newtonsoft.Json;
using System;
using UnityEngine;

/// <summary>
/// The mines' data (Resources/Underground): every map, the sprites of the places and the rewards
/// a cell can hold. Maps are in NameMine order, so (int)mineType indexes Maps.
/// </summary>
public class Underground : ScriptableObject
{
    public enum TypGrid { Empety, SmallReward, MediumReward, LargeReward, XLargeReward, XXLargeReward, HP, Gem, Door, HiddenObject, MainItem, Enemy };
    public enum NameMine { Tou_01, Mine_01, Mine_02, Mine_03 };

    [Serializable]
    public class Place
    {
        public Sprite Sprite;
    }

    [Serializable]
    public class Reward
    {
        public Sprite sprite;
        public TypGrid type;
        public int count;
        // Name in the currency table of what the bag holds for this reward.
        public string currency;
    }

    public Model.Map[] Maps;
    public Place[] Placies;
    public Reward[] Rewards;

    /// <summary>
    /// A copy of the map of that name, so digging never changes the loaded data.
    /// </summary>
    public Model.Map FindMap(string _name)
    {
        for (int i = 0; i < Maps.Length; i++)
        {
            if (Maps[i].name == _name)
            {
                return JsonConvert.DeserializeObject<Model.Map>(JsonConvert.SerializeObject(Maps[i]));
            }
        }
        return null;
    }
}
