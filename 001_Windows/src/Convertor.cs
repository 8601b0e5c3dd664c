/*
 * Shortens large counts; for example, 1,250,000 becomes "1.2 M" through truncating integer
 * division.
 */
using UnityEngine;

public class Convertor
{
    public static string ConvertIntToMoney(int _count)
    {
        if (_count > 1000000)
            return (_count / 100000 / 10f).ToString() + " M";
        if (_count > 1000)
            return (_count / 100 / 10f).ToString() + " K";
        return _count.ToString();
    }
}
