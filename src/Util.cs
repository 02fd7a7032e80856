/*
 * Shortens an integer with W for each ten thousand and K for the remaining thousands; values below
 * 1000 print in full.
 */
using UnityEngine;

public static class Util
{
    public static string IntToUnit(int value)
    {
        string str = string.Empty;
        bool iswan = false;
        bool isqian = false;
        if (value >= 10000)
        {
            // For example, 25300 gives "2W", the remainder 5300 adds "5K", and the result is
            // "2W5K".
            str += value / 10000;
            str += "W";
            value = value % 10000;
            iswan = true;
        }

        if (value >= 1000)
        {
            isqian = true;
            str += value / 1000;
            str += "K";
            value /= 1000;
            if (!iswan && value > 100)
            {
                str += value / 100;
            }
        }
        if (value < 1000 && !isqian && !iswan)
        {
            str = value.ToString();
        }
        return str;
    }
}
