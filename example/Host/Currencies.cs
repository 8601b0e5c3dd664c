// The currency table every scene's ScrCurrencyManager holds (inspector data). The code's fixed
// indices and names: 0 COIN, 1 GEM, 2 health, 3 dynamite, 5 O2 ("fire"), 6 door, 17 Video,
// 18 light; "tuturial", "Min_01".."Min_03", "Athar_01".."Athar_03"; the ores of Underground.json's
// rewards (Coal, Copper, Iron, Silver, Gold) and the areas' hidden objects (Inventory_01..03).
using UnityEngine;

public static class Currencies
{
    static readonly string[,] Rows =
    {
        // name, persian name, price (coins), seconds to make
        { "COIN", "سکه", "1", "0" },
        { "GEM", "الماس", "100", "0" },
        { "health", "سلامتی", "0", "0" },
        { "dynamite", "دینامیت", "0", "0" },
        { "Coal", "زغال سنگ", "5", "10" },
        { "fire", "اکسیژن", "0", "0" },
        { "door", "در", "0", "0" },
        { "Copper", "مس", "10", "20" },
        { "Iron", "آهن", "20", "30" },
        { "Silver", "نقره", "40", "45" },
        { "Gold", "طلا", "80", "60" },
        { "Min_01", "معدن یک", "0", "0" },
        { "Min_02", "معدن دو", "0", "0" },
        { "Min_03", "معدن سه", "0", "0" },
        { "Athar_01", "اثر یک", "0", "0" },
        { "Athar_02", "اثر دو", "0", "0" },
        { "Athar_03", "اثر سه", "0", "0" },
        { "Video", "ویدیو", "0", "0" },
        { "light", "روشنایی", "0", "0" },
        { "tuturial", "آموزش", "0", "0" },
        { "Inventory_01", "گنجینه یک", "0", "0" },
        { "Inventory_02", "گنجینه دو", "0", "0" },
        { "Inventory_03", "گنجینه سه", "0", "0" },
    };

    /// <summary>A fresh copy of the table (each scene's manager holds its own).</summary>
    public static ScrCurrencyManager.Currency[] Table()
    {
        int n = Rows.GetLength(0);
        ScrCurrencyManager.Currency[] table = new ScrCurrencyManager.Currency[n];
        for (int i = 0; i < n; i++)
        {
            ScrCurrencyManager.Currency c = new ScrCurrencyManager.Currency();
            c.name = Rows[i, 0];
            c.persianName = System.Collections.Fa.faConvert(Rows[i, 1]);
            c.price = float.Parse(Rows[i, 2], System.Globalization.CultureInfo.InvariantCulture);
            c.timeNeedTomake = float.Parse(Rows[i, 3], System.Globalization.CultureInfo.InvariantCulture);
            c.sprite = Build.Sprite("Currency_" + c.name);
            c.showCount = new UnityEngine.UI.Text[0];
            table[i] = c;
        }
        return table;
    }

    /// <summary>Index of the named currency in the table, -1 when absent.</summary>
    public static int Index(string name)
    {
        for (int i = 0; i < Rows.GetLength(0); i++)
        {
            if (Rows[i, 0] == name) return i;
        }
        return -1;
    }
}
