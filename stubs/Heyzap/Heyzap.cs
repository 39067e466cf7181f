// Stand-in for the Heyzap ads SDK (not the real library): ads fill at once and show nothing on screen.
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 1;

        public static void Start(string publisherId, int flags)
        {
        }

        // No ad is ever on screen to take the back press.
        public static bool OnBackPressed()
        {
            return false;
        }
    }

    public static class HZInterstitialAd
    {
        private static bool available;

        static HZInterstitialAd()
        {
            EngineLoop.Resetting += () => available = false;
        }

        public static void Fetch()
        {
            available = true;
        }

        public static bool IsAvailable()
        {
            return available;
        }

        public static void Show()
        {
            Debug.Log(available ? "Heyzap: interstitial shown" : "Heyzap: no interstitial to show");
            available = false;
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        private const string Tag = "default";

        private static bool available;
        private static bool noFill;
        private static bool nextIncomplete;
        private static AdDisplayListener listener;
        // Results of shown videos, reported on the next tick.
        private static List<string> pending = new List<string>();

        static HZIncentivizedAd()
        {
            EngineLoop.Tick += Report;
            EngineLoop.Resetting += () =>
            {
                available = false;
                noFill = false;
                nextIncomplete = false;
                listener = null;
                pending.Clear();
            };
        }

        public static void Fetch()
        {
            if (!noFill)
            {
                available = true;
            }
        }

        public static bool IsAvailable()
        {
            return available;
        }

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            HZIncentivizedAd.listener = listener;
        }

        public static void Show()
        {
            if (!available)
            {
                Debug.Log("Heyzap: no incentivized video to show");
                return;
            }
            Debug.Log("Heyzap: incentivized video shown");
            available = false;
            pending.Add(nextIncomplete ? "incentivized_result_incomplete" : "incentivized_result_complete");
            nextIncomplete = false;
        }

        /// <summary>Test hook: the next video shown is reported as not watched to the end.</summary>
        public static void SetNextResultIncomplete()
        {
            nextIncomplete = true;
        }

        /// <summary>Test hook: while true, Fetch loads nothing; true also drops a loaded ad.</summary>
        public static void SetNoFill(bool value)
        {
            noFill = value;
            if (value)
            {
                available = false;
            }
        }

        private static void Report()
        {
            // Swapped out first, so a video shown by the listener reports on the tick after.
            List<string> results = pending;
            pending = new List<string>();
            foreach (string state in results)
            {
                if (listener != null)
                {
                    listener(state, Tag);
                }
            }
        }
    }
}
