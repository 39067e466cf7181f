using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Parses the bundled case and knife data at Start, then raises EInventoryParseFinished. Cases and
/// Knives hand out copies, so each lookup gets its own objects to set dataFullPath on.
/// </summary>
public class Inventory : MonoBehaviour
{
    public static event Action EInventoryParseFinished;

    private static Dictionary<string, Case> cases = new Dictionary<string, Case>();
    private static Dictionary<string, List<ItemData>> knives = new Dictionary<string, List<ItemData>>();

    /// <summary>
    /// The case definitions by caseName, in name order.
    /// </summary>
    public static Dictionary<string, Case> Cases
    {
        get { return Copy(cases); }
    }

    /// <summary>
    /// The knife skins by knife type: weaponType without '?', '*' and spaces ("? M9 Bayonet" → "M9Bayonet").
    /// </summary>
    public static Dictionary<string, List<ItemData>> Knives
    {
        get { return Copy(knives); }
    }

    void Start()
    {
        cases = new ZALVITIAJsonParser<Case>("Cases", null).ParseJsonData()
            .OrderBy(c => c.caseName, StringComparer.Ordinal).ToDictionary(c => c.caseName);
        knives = new ZALVITIAJsonParser<List<ItemData>>("Knives", null).ParseJsonData()
            .OrderBy(k => k[0].weaponType, StringComparer.Ordinal).ToDictionary(k => KnifeType(k[0].weaponType));

        if (EInventoryParseFinished != null)
        {
            EInventoryParseFinished();
        }
    }

    private static string KnifeType(string weaponType)
    {
        return weaponType.Replace("?", string.Empty).Replace("*", string.Empty).Replace(" ", string.Empty);
    }

    private static T Copy<T>(T data)
    {
        return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(data));
    }

    public static Case GetRandomCase()
    {
        var all = Cases.Values.ToList();
        return all[UnityEngine.Random.Range(0, all.Count)];
    }

    public static ItemData GetRandomKnife()
    {
        var all = Knives.Values.SelectMany(k => k).ToList();
        return all[UnityEngine.Random.Range(0, all.Count)];
    }

    public static ItemData GetRandomSkinByRarity(ItemData.ITEMRARITY rarity, out Case parentCase)
    {
        var withRarity = Cases.Values.Where(c => Tier(c, rarity).Count > 0).ToList();
        parentCase = withRarity[UnityEngine.Random.Range(0, withRarity.Count)];
        var tier = Tier(parentCase, rarity);
        return tier[UnityEngine.Random.Range(0, tier.Count)];
    }

    private static List<ItemData> Tier(Case c, ItemData.ITEMRARITY rarity)
    {
        switch (rarity)
        {
            case ItemData.ITEMRARITY.BLUE:
                return c.Blue;
            case ItemData.ITEMRARITY.PURPLE:
                return c.Purple;
            case ItemData.ITEMRARITY.PINK:
                return c.Pink;
            case ItemData.ITEMRARITY.RED:
                return c.Red;
            default:
                return c.Gold;
        }
    }

    /// <summary>
    /// Deletes the saved inventory entry at that path.
    /// </summary>
    public static void RemoveLocalInventoryData(string dataFullPath)
    {
        if (File.Exists(dataFullPath))
        {
            File.Delete(dataFullPath);
        }
    }
}
