// Stand-in for the Unibill billing library (not the real library): no store; purchases fail unless a test allows one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

namespace Unibill
{
    public enum UnibillState
    {
        SUCCESS,
        SUCCESS_WITH_ERRORS,
        CRITICAL_ERROR
    }

    public enum PurchaseFailureReason
    {
        BILLER_NOT_READY,
        USER_CANCELLED
    }

    public class PurchasableItem
    {
        public string Id { get; private set; }
        public string name { get; private set; }
        public string description { get; private set; }
        public bool AvailableToPurchase { get { return true; } }
        public string localizedTitle { get { return name; } }
        public string localizedDescription { get { return description; } }
        public string isoCurrencySymbol { get; private set; }
        public decimal priceInLocalCurrency { get; private set; }
        public string localizedPriceString { get; private set; }

        internal PurchasableItem(string id, string name, string description, string price)
        {
            Id = id;
            this.name = name;
            this.description = description;
            localizedPriceString = price;
            // The list gives prices such as "$0.99": a "$" is taken as US dollars.
            isoCurrencySymbol = price.StartsWith("$") ? "USD" : "";
            priceInLocalCurrency = decimal.Parse(price.TrimStart('$'), NumberStyles.Number, CultureInfo.InvariantCulture);
        }
    }

    public class PurchaseEvent
    {
        public PurchasableItem PurchasedItem { get; private set; }
        public string Receipt { get; private set; }

        internal PurchaseEvent(PurchasableItem item, string receipt)
        {
            PurchasedItem = item;
            Receipt = receipt;
        }
    }

    public class PurchaseFailedEvent
    {
        public PurchasableItem PurchasedItem { get; private set; }
        public PurchaseFailureReason Reason { get; private set; }

        internal PurchaseFailedEvent(PurchasableItem item, PurchaseFailureReason reason)
        {
            PurchasedItem = item;
            Reason = reason;
        }
    }

    public static class Unibiller
    {
        private static PurchasableItem[] items; // null until the list loads
        private static bool completeNext;
        private static int receipts;
        private static readonly Dictionary<string, int> counts = new Dictionary<string, int>();
        // Answers to purchases, reported on the next tick.
        private static List<Action> pending = new List<Action>();

        public static event Action<UnibillState> onBillerReady;
        public static event Action<PurchaseFailedEvent> onPurchaseFailed;
        public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
#pragma warning disable CS0414 // never raised: the stand-in has no restores and no deferred purchases
        public static event Action<bool> onTransactionsRestored;
        public static event Action<PurchasableItem> onPurchaseDeferred;
#pragma warning restore CS0414

        static Unibiller()
        {
            EngineLoop.Tick += Answer;
            EngineLoop.Resetting += () =>
            {
                items = null;
                completeNext = false;
                receipts = 0;
                counts.Clear();
                pending.Clear();
                onBillerReady = null;
                onTransactionsRestored = null;
                onPurchaseFailed = null;
                onPurchaseCompleteEvent = null;
                onPurchaseDeferred = null;
            };
        }

        // Empty until Initialise has loaded the product list.
        public static PurchasableItem[] AllPurchasableItems
        {
            get { return items ?? new PurchasableItem[0]; }
        }

        // Loads the product list once, then reports ready at once, on every call.
        public static void Initialise()
        {
            if (items == null)
            {
                items = Load();
            }
            if (onBillerReady != null)
            {
                onBillerReady(items != null ? UnibillState.SUCCESS : UnibillState.CRITICAL_ERROR);
            }
        }

        public static void initiatePurchase(PurchasableItem item)
        {
            if (items == null)
            {
                pending.Add(() => Fail(item, PurchaseFailureReason.BILLER_NOT_READY));
                return;
            }
            // Unless CompleteNextPurchase was called, a purchase here fails as USER_CANCELLED on
            // the next tick without any store being asked, whereas Unibill itself hands the
            // purchase to the platform's store.
            if (!completeNext)
            {
                pending.Add(() => Fail(item, PurchaseFailureReason.USER_CANCELLED));
                return;
            }
            completeNext = false;
            pending.Add(() =>
            {
                int count;
                counts.TryGetValue(item.Id, out count);
                counts[item.Id] = count + 1;
                receipts++;
                if (onPurchaseCompleteEvent != null)
                {
                    onPurchaseCompleteEvent(new PurchaseEvent(item, "stand-in-receipt-" + receipts));
                }
            });
        }

        public static int GetPurchaseCount(PurchasableItem item)
        {
            int count;
            counts.TryGetValue(item.Id, out count);
            return count;
        }

        /// <summary>Test hook: the next purchase started completes, as if paid for.</summary>
        public static void CompleteNextPurchase()
        {
            completeNext = true;
        }

        private static void Fail(PurchasableItem item, PurchaseFailureReason reason)
        {
            if (onPurchaseFailed != null)
            {
                onPurchaseFailed(new PurchaseFailedEvent(item, reason));
            }
        }

        private static void Answer()
        {
            // Swapped out first, so a purchase started by a handler answers on the tick after.
            List<Action> answers = pending;
            pending = new List<Action>();
            foreach (Action answer in answers)
            {
                answer();
            }
        }

        // Reads the "unibillInventory" text resource; null, with an error logged, if it is missing or bad.
        private static PurchasableItem[] Load()
        {
            TextAsset asset = Resources.Load<TextAsset>("unibillInventory");
            if (asset == null)
            {
                Debug.LogError("Unibill: resource unibillInventory not found");
                return null;
            }
            try
            {
                var list = new List<PurchasableItem>();
                using (JsonDocument doc = JsonDocument.Parse(asset.text))
                {
                    foreach (JsonElement e in doc.RootElement.EnumerateArray())
                    {
                        list.Add(new PurchasableItem(
                            e.GetProperty("id").GetString(),
                            e.GetProperty("name").GetString(),
                            e.GetProperty("description").GetString(),
                            e.GetProperty("price").GetString()));
                    }
                }
                return list.ToArray();
            }
            catch (Exception ex) // bad JSON, a missing field or an unreadable price
            {
                Debug.LogError("Unibill: bad unibillInventory: " + ex.Message);
                return null;
            }
        }
    }
}
