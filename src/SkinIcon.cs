/*
 * Inventory icon for an owned skin, showing a sell-price label. SellSkin asks for confirmation
 * before selling.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinIcon : ItemIcon
{
    public Text priceLabel;
    private ItemData m_data;

    public override void InitWithData(ItemData data)
    {
        base.InitWithData(data);
        m_data = data;
        priceLabel.text = "Sell for $" + data.skinPrice;
    }

    public void SellSkin()
    {
        ZALVITIAAlertViewController.Instance.PresentAlertView((arg1, arg2) =>
        {
            // A second argument of 1 is taken as the confirmation, matching "Sell" at index 1 of
            // the button titles. The sale adds the price to money and to MoneyEarned, which may
            // raise the rank, then removes the saved entry and the icon.
            if (arg2 == 1)
            {
                DataHolder.AddMoney(itemData.skinPrice);
                RankSystem.MoneyEarned += itemData.skinPrice;
                Inventory.RemoveLocalInventoryData(itemData.dataFullPath);
                Destroy(gameObject);
            }

        }        
        ,              
        "Are you sure want to sell \n\n" + m_data.weaponType.Replace("*",string.Empty) + "\n " + m_data.skinName + "\n\nfor $" + m_data.skinPrice + " ?", 2,
            "Selling Skin",
            new []
        {
            "Cancel",
            "Sell"
        });
    }
}
