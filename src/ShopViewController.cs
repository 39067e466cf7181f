/*
 * In-app purchase screen built on Unibill. While enabled, it subscribes to the biller events and
 * initializes Unibiller. PurchaseItem then starts a purchase by catalogue index behind a wait
 * alert. A completed purchase grants money by product id, or stores the remove-ads flag and
 * removes that button. A failed purchase shows the reason. The RemoveAdsBought flag is checked
 * both on enable and on open, so the button stays gone once bought.
 */
using System;
using System.Collections.Generic;
using Unibill;
using UnityEngine;

public class ShopViewController : FMGUIViewController<ShopViewController>
{
    public GameObject removeAdsButton;
    /// <summary>
    /// Static, so every instance shares it; HandleonBillerReady is the only method that sets it.
    /// </summary>
    private static bool canPurchase;
    private static Dictionary<string, int> gm;

    protected override void OnViewControllerOpened()
    {
        base.OnViewControllerOpened();

        // The button check is false once Unity has destroyed the object, so a button that is
        // already gone is not destroyed again.
        if (PlayerPrefs.GetInt("RemoveAdsBought") == 1)
            if (removeAdsButton)
                Destroy(removeAdsButton);
    }

    private void OnDisable()
    {
        Unibiller.onBillerReady -= HandleonBillerReady;
        Unibiller.onTransactionsRestored -= onTransactionsRestored;
        Unibiller.onPurchaseFailed -= onFailed;
        Unibiller.onPurchaseCompleteEvent -= onPurchaseComplete;
        Unibiller.onPurchaseDeferred -= onDeferred;
    }

    private void OnEnable()
    {
        Unibiller.onBillerReady += HandleonBillerReady;
        Unibiller.onTransactionsRestored += onTransactionsRestored;
        Unibiller.onPurchaseFailed += onFailed;
        Unibiller.onPurchaseCompleteEvent += onPurchaseComplete;
        Unibiller.onPurchaseDeferred += onDeferred;

        // The handlers are attached before initializing, so a ready callback raised during
        // Initialise reaches HandleonBillerReady.
        Unibiller.Initialise();

        if (PlayerPrefs.GetInt("RemoveAdsBought") == 1)
            if (removeAdsButton)
                Destroy(removeAdsButton);
    }

    public void PurchaseItem(int index)
    {
        // index is a position in Unibiller.AllPurchasableItems, so the shop buttons depend on that
        // list's order; an index outside it throws before any alert is shown.
        var pi = Unibiller.AllPurchasableItems[index];
        Debug.Log("Initiating purchase of : " + pi.description);
        // The wait alert goes up before the purchase starts; the completion and failure handlers
        // then show their own alerts.
        ZALVITIAAlertViewController.Instance.PresentAlertView(false,
            true,
            null,
            "Purchasing item, Please wait...",
            0,
            "Please Wait",
            null);
        Unibiller.initiatePurchase(pi);
    }

    private void HandleonBillerReady(UnibillState state)
    {
        Debug.Log("onBillerReady:" + state);
        // Both success states allow purchasing; any other state sets canPurchase to false.
        if (state == UnibillState.SUCCESS || state == UnibillState.SUCCESS_WITH_ERRORS)
        {
            canPurchase = true;
        }
        else
        {
            // Unless initialization failed critically, the items that can still be bought are
            // logged, one line each, with their fields joined by " - ".
            if (state != UnibillState.CRITICAL_ERROR)
            {
                Debug.Log("Available items:");
                foreach (var pi in Unibiller.AllPurchasableItems)
                    if (pi.AvailableToPurchase)
                        Debug.Log(string.Join(" - ", new[]
                        {
                            pi.localizedTitle,
                            pi.localizedDescription,
                            pi.isoCurrencySymbol,
                            pi.priceInLocalCurrency.ToString(),
                            pi.localizedPriceString
                        }));
            }
            canPurchase = false;
        }
    }

    private void onTransactionsRestored(bool obj)
    {
        Debug.Log("Transactions restored.");
    }

    private void onFailed(PurchaseFailedEvent e)
    {
        Debug.Log("Purchase failed: " + e.PurchasedItem.Id);
        Debug.Log(e.Reason);

        // The failure alert includes the biller's reason and asks the player to try again.
        ZALVITIAAlertViewController.Instance.PresentAlertView(
            "Purchase failed because of : " + e.Reason + "\nPlease Try Again!", "OK", "Purchase Failed");
    }

    private void onPurchaseComplete(PurchaseEvent e)
    {
        Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
        Debug.Log("Receipt: " + e.Receipt);
        Debug.Log(string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name,
            Unibiller.GetPurchaseCount(e.PurchasedItem)));

        Debug.Log("Alertview is present : " + ZALVITIAAlertViewController.Instance.IsPresent);

        // Products are matched by exact id string; a completed purchase with an id not listed here
        // is logged but grants nothing.
        switch (e.PurchasedItem.Id)
        {
            case "com.casehack.moneypack1":
                ZALVITIAAlertViewController.Instance.PresentAlertView(
                    "You Successfully bought $10 for ingame use!", "OK", "Successful Purchase");
                // Each money pack grants the amount named in its alert: packs 1 to 5 give 10, 25,
                // 50, 100 and 250.
                DataHolder.AddMoney(10);
                break;
            case "com.casehack.moneypack2":
                ZALVITIAAlertViewController.Instance.PresentAlertView(
                    "You Successfully bought $25 for ingame use!", "OK", "Successful Purchase");
                DataHolder.AddMoney(25);
                break;
            case "com.casehack.moneypack3":
                ZALVITIAAlertViewController.Instance.PresentAlertView(
                    "You Successfully bought $50 for ingame use!", "OK", "Successful Purchase");
                DataHolder.AddMoney(50);
                break;
            case "com.casehack.moneypack4":
                ZALVITIAAlertViewController.Instance.PresentAlertView(
                    "You Successfully bought $100 for ingame use!", "OK", "Successful Purchase");
                DataHolder.AddMoney(100);
                break;
            case "com.casehack.moneypack5":
                ZALVITIAAlertViewController.Instance.PresentAlertView(
                    "You Successfully bought $250 for ingame use!", "OK", "Successful Purchase");
                DataHolder.AddMoney(250);
                break;
            case "com.casehack.removeads":
                // The flag is saved at once, and OnEnable and OnViewControllerOpened read it to
                // keep the button removed.
                PlayerPrefs.SetInt("RemoveAdsBought", 1);
                PlayerPrefs.Save();
                ZALVITIAAlertViewController.Instance.PresentAlertView(
                    "You Successfully bought Remove Ads ,ads beetween menus are now disabled!", "OK",
                    "Successful Purchase");
                Destroy(removeAdsButton);
                break;
        }
    }

    private void onDeferred(PurchasableItem item)
    {
        // A deferred purchase is only logged; it grants nothing until a completion event arrives.
        Debug.Log("Purchase deferred blud: " + item.Id);
    }

    /// <summary>
    /// Left empty, so presenting the shop while it is already present does nothing.
    /// </summary>
    protected override void AlreadyPresentedDefaultBehaviour(bool withAnimation, Action callback)
    {
    }
}
