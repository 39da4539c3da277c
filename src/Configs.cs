/*
 * Static tables the game reads: global settings, localized strings chosen by language, nicknames,
 * cars and store items. The localization, nickname and car tables are filled by their Init methods
 * and throw before those run; the store table is built when the type loads. Car entries are
 * dictionaries keyed by small field numbers, and GetPlayerSetting turns one entry plus an
 * archive's indexes into a CharacterSetting.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GlobalSetting
{
    public static int RemoveAds_StoreID = 3;
    public static string RemoveAds_SkuID;
    public static float NPCTopSpeed = 6f;
    public static float PlayerInitSpeed = 3f;
    public static string ADS_Banner_ID = "Banner";
}

public static class LocalizationCfg
{
    /// <summary>
    /// Key values index each content array, so the enum order must match the order of the strings
    /// in every entry.
    /// </summary>
    public enum Key
    {
        English,
        Simplified_Chinese,
        Traditional_Chinese
    }

    public static Key CurrentLanguage = Key.English;
    static Dictionary<int, string[]> _contents;

    public static void Init()
    {
        _contents = new Dictionary<int, string[]>();
        _contents[2001] = new[] { "OK", "确定", "確定" };
        _contents[4004] = new[] { "Not enough currency, short by", "货币不足，还差", "貨幣不足，還差" };
        Debug.LogFormat("[LocalizationCfg:Init] {0} contents", _contents.Count);
    }

    /// <summary>
    /// The content in CurrentLanguage.
    /// </summary>
    public static string GetContent(int id)
    {
        // Example: with Simplified_Chinese, value 1, GetContent(2001) returns the second string of
        // that entry; an ID not in the table throws KeyNotFoundException.
        return _contents[id][(int)CurrentLanguage];
    }
}

public static class NicknameCfg
{
    static Dictionary<int, string> _contents;

    public static void Init()
    {
        _contents = new Dictionary<int, string>();
        _contents[1000] = "Driver";
        Debug.LogFormat("[NicknameCfg:Init] {0} nicknames", _contents.Count);
    }

    public static string GetContent(int id)
    {
        return _contents[id];
    }
}

/// <summary>
/// Cars by asset ID: [0] asset ID, [1] asset name, [8] paint colours, [11] train counts, [14] top
/// speeds.
/// </summary>
public static class CarCfg
{
    static List<int> _assetIDs;
    static Dictionary<int, IDictionary<int, object>> _cfgs;

    public static void Init()
    {
        _assetIDs = new List<int>();
        _cfgs = new Dictionary<int, IDictionary<int, object>>();
        // Counts and top speeds are read by position through a car archive's CountIndex and
        // TopSpeedIndex, so an index beyond a list throws ArgumentOutOfRangeException.
        Add(1001, "Car_01", new List<Color> { Color.white, Color.red, Color.yellow }, new List<int> { 5, 6, 7 }, new List<float> { 8f, 9f, 10f });
        Add(1002, "Car_02", new List<Color> { Color.red, Color.green }, new List<int> { 6, 7, 8 }, new List<float> { 9f, 10f, 11f });
        Add(1003, "Car_03", new List<Color> { Color.yellow, Color.white }, new List<int> { 7, 8, 9 }, new List<float> { 10f, 11f, 12f });
        Debug.LogFormat("[CarCfg:Init] {0} cars", _assetIDs.Count);
    }

    static void Add(int assetID, string assetName, List<Color> paintColors, List<int> counts, List<float> topSpeeds)
    {
        _assetIDs.Add(assetID);
        _cfgs[assetID] = new Dictionary<int, object> { { 0, assetID }, { 1, assetName }, { 8, paintColors }, { 11, counts }, { 14, topSpeeds } };
    }

    public static List<int> GetAssetIDs()
    {
        // A copy, so callers cannot change the table's order or contents.
        return new List<int>(_assetIDs);
    }

    public static IDictionary<int, object> GetCfg(int assetID)
    {
        // An unknown asset ID throws KeyNotFoundException.
        return _cfgs[assetID];
    }

    public static CharacterSetting GetPlayerSetting(CarArchive archive)
    {
        return GetPlayerSetting(archive.AssetID, archive.CountIndex, archive.TopSpeedIndex);
    }

    public static CharacterSetting GetPlayerSetting(int assetID)
    {
        return GetPlayerSetting(assetID, 0, 0);
    }

    /// <summary>
    /// Example: asset 1002 with count index 1 and top-speed index 2 gives AssetName
    /// "Character/Player/Car_02", Count 7 and TopSpeed 11, with ControlType Player; the
    /// one-argument overload uses index 0 for both, so 1001 gives Count 5 and TopSpeed 8.
    /// </summary>
    static CharacterSetting GetPlayerSetting(int assetID, int countIndex, int topSpeedIndex)
    {
        IDictionary<int, object> cfg = GetCfg(assetID);
        CharacterSetting setting = new CharacterSetting();
        setting.AssetName = "Character/Player/" + cfg[1];
        setting.ControlType = CharacterSetting.CharacterControlType.Player;
        setting.Attribute.Count = ((List<int>)cfg[11])[countIndex];
        setting.Attribute.TopSpeed = ((List<float>)cfg[14])[topSpeedIndex];
        return setting;
    }
}

/// <summary>
/// Store items by ID: [1] currency type, [2] count, [4] SKU.
/// </summary>
public static class StoreCfg
{
    static Dictionary<int, IDictionary<int, object>> _cfgs = new Dictionary<int, IDictionary<int, object>>
    {
        { 1, new Dictionary<int, object> { { 0, 1 }, { 1, 1 }, { 2, 1000 }, { 4, "coins_1000" } } },
        { 2, new Dictionary<int, object> { { 0, 2 }, { 1, 1 }, { 2, 5000 }, { 4, "coins_5000" } } },
        { 3, new Dictionary<int, object> { { 0, 3 }, { 1, 0 }, { 2, 0 }, { 4, "remove_ads" } } },
    };

    public static IDictionary<int, object> GetCfg(int id)
    {
        return _cfgs[id];
    }

    /// <summary>
    /// The SKU of the smallest item of that currency giving at least count, else string.Empty.
    /// </summary>
    public static string GetSkuIDWithStoreCount(int currencyType, int count, out int storeCount)
    {
        string skuID = string.Empty;
        storeCount = 0;
        foreach (IDictionary<int, object> item in _cfgs.Values)
        {
            // Item 3 has currency type 0 and count 0, so it matches only currency type 0 with a
            // requested count of 0 or less.
            int itemCount = (int)item[2];
            // The first match sets skuID and later ones win only with a smaller count; example:
            // currency 1 with count 800 picks "coins_1000" and storeCount 1000, count 3000 picks
            // "coins_5000", and count 6000 finds none, leaving storeCount 0.
            if ((int)item[1] == currencyType && itemCount >= count && (skuID == string.Empty || itemCount < storeCount))
            {
                skuID = (string)item[4];
                storeCount = itemCount;
            }
        }
        return skuID;
    }
}

/// <summary>
/// Daily rewards: nothing in the game reads them yet.
/// </summary>
public static class DailyRewardCfg
{
    public static void Init()
    {
    }
}

/// <summary>
/// Video rewards: nothing in the game reads them yet.
/// </summary>
public static class VideoRewardCfg
{
    public static void Init()
    {
    }
}
