// Stand-in for Tea, the game's wrapper of the outside analytics service (custom events and
// virtual-currency tracking). There is no analytics service here: each call logs its event with
// Debug.Log and returns.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Tea
{
    public static void onEvent(string name, Dictionary<string, object> properties)
    {
        Debug.Log("Tea onEvent " + name + " " + Describe(properties));
    }

    public static void getCoins(string currency, string method, int amount, Dictionary<string, object> extra)
    {
        Debug.Log("Tea getCoins " + currency + " " + method + " " + amount);
    }

    public static void costCoins(string currency, string method, int amount, Dictionary<string, object> extra)
    {
        Debug.Log("Tea costCoins " + currency + " " + method + " " + amount);
    }

    public static void AddBattleData(string key, object value)
    {
        Debug.Log("Tea AddBattleData " + key + " = " + value);
    }

    public static void SendBattleEnd(bool win, bool clickBoss)
    {
        Debug.Log("Tea SendBattleEnd win = " + win + ", clickBoss = " + clickBoss);
    }

    static string Describe(Dictionary<string, object> properties)
    {
        if (properties == null)
            return "{}";
        return "{" + string.Join(", ", properties.Select(pair => pair.Key + "=" + pair.Value)) + "}";
    }
}
