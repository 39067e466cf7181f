/*
 * Shows one item: InitWithData keeps the data and writes the weapon and skin labels and the ribbon
 * colour, but leaves itemImage as it is. The four fields must already be wired before that call,
 * as GameScene.Icon does.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemIcon : MonoBehaviour
{
    public Image itemImage;
    public Text weaponTypeLabel;
    public Text skinNameLabel;
    public Image ribbonImage;
    [HideInInspector]
    public ItemData itemData;

    /// <summary>
    /// Shows the weapon (without the "*" of a won knife) and skin name, the ribbon coloured by rarity.
    /// </summary>
    public virtual void InitWithData(ItemData data)
    {
        itemData = data;
        // Replace removes every "*", wherever it is, so "*Bayonet" shows as Bayonet.
        weaponTypeLabel.text = data.weaponType.Replace("*", string.Empty);
        skinNameLabel.text = data.skinName;
        ribbonImage.color = RarityColor(data.rarity);
    }

    private static Color RarityColor(ItemData.ITEMRARITY rarity)
    {
        switch (rarity)
        {
            case ItemData.ITEMRARITY.PURPLE:
                return new Color(0.53f, 0.28f, 1f);
            case ItemData.ITEMRARITY.PINK:
                return new Color(0.83f, 0.18f, 0.9f);
            case ItemData.ITEMRARITY.RED:
                return new Color(0.92f, 0.29f, 0.29f);
            case ItemData.ITEMRARITY.GOLD:
                return new Color(1f, 0.84f, 0f);
            default:
                // Any other rarity gets this blue.
                return new Color(0.29f, 0.41f, 1f);
        }
    }
}
