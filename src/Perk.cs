using System;
using UnityEngine;

/// <summary>
/// One perk of the perks screen. Its level is kept in PlayerPrefs per perk type.
/// </summary>
public class Perk : MonoBehaviour
{
    public enum PerkType
    {
        HackSpeed,
        HackManager,
        DefuseSpeed,
        DefuseKit
    }

    public static event Action<Perk> EPerkUpgraded;

    public PerkType perkType;
    public float[] levelValues;
    /// <summary>
    /// levelPrices[i] is the price of reaching level i.
    /// </summary>
    public float[] levelPrices;

    public int currentLevel
    {
        get { return PlayerPrefs.GetInt("perkLevel" + perkType, 0); }
        private set
        {
            PlayerPrefs.SetInt("perkLevel" + perkType, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The upgrade button: charges the next level's price, stops at the last level.
    /// </summary>
    public void UpgradePerk()
    {
        if (currentLevel >= levelValues.Length - 1)
        {
            return;
        }

        float price = levelPrices[currentLevel + 1];
        if (DataHolder.Money < price)
        {
            string alert = "You don't have enough money to upgrade " + perkType + " for $" + price + ", hack some more cases to get more money or press the shop button to get somemore instantly !";
            ZALVITIAAlertViewController.Instance.PresentAlertView((arg1, arg2) => {
                if (arg2 == 1)
                {
                    ShopViewController.Instance.PresentViewController();
                }
            }, alert, 2, "Not Enough Money", new string[2] { "Cancel", "Shop" });
            return;
        }

        DataHolder.RemoveMoney(price);
        currentLevel++;
        if (EPerkUpgraded != null)
        {
            EPerkUpgraded(this);
        }
    }
}
