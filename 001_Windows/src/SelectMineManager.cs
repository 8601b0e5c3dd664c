/*
 * Fills a pool of mine-selection slots from a mine array. On the first Init it caches every
 * SelectMineController child of itemPool and loads the Underground asset. Each Init then sets how
 * many mines to show, binds that many slots to a mine and its map, and hides the remaining slots.
 * When the currency check fails and the one-time flag is already set, the count keeps its value
 * from the previous call.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ZalsaZa.DataManager;

public class SelectMineManager : MonoBehaviour
{

    public Transform itemPool;


    private int countMineis = 1;

    private SelectMineController[] items;
    public Underground underGround;
    public ScrCurrencyManager.CurrencyNeeded notShowOtherMine;

    private void SetFirst()
    {
        int count = itemPool.childCount;

        items = new SelectMineController[count];

        for (int a = 0; a < count; a++)
        {
            items[a] = itemPool.GetChild(a).GetComponent<SelectMineController>();
        }

        underGround = Resources.Load<Underground>("Underground");
    }

    public void Init(MineManager.Mine[] _mineis)
    {
        gameObject.SetActive(true);

        // A null underGround marks the first run, so SetFirst also builds items before the loops
        // below index into it.
        if (underGround == null)
        {
            SetFirst();
        }

        if (ScrCurrencyManager.Instance.ChekCount(notShowOtherMine, true))
        {
            countMineis = _mineis.Length;
        }
        else
        {
            if (DataManager.GetInt("ShowFirstOneMine", 0) != 1)
            {
                countMineis = 1;
                DataManager.SetInt("ShowFirstOneMine", 1);
            }
        }

        for (int a = 0; a < countMineis; a++)
        {
            // The map is picked by using the mine's mineType, cast to int, as an index into
            // underGround.Maps.
            items[a].Init(a, _mineis[a], underGround.Maps[(int)_mineis[a].mineType]);
        }
        // Hides the slots from the last one down to countMineis. The activeSelf check skips slots
        // that are already hidden.
        for (int a = items.Length - 1; a >= countMineis; a--)
        {
            if (items[a].gameObject.activeSelf)
                items[a].gameObject.SetActive(false);
        }

    }
}
