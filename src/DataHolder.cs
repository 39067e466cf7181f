/*
 * Money and the four perk steps share one path: getters call Load and setters call Store with
 * their cache field passed by reference, so each value is read from PlayerPrefs only on first use
 * and every write is saved at once. StartUpCount follows the same pattern by hand with
 * PlayerPrefs' int calls, and isFirstRun is worked out from it.
 */
using UnityEngine;

/// <summary>
/// The player's money, start-up count and perk values. Each is read from PlayerPrefs once (-1
/// means not read yet) and written on each set, as RankSystem keeps its counters.
/// </summary>
public static class DataHolder
{
    /// <summary>
    /// A property can also be given -1 as a real value. It is then stored and returned correctly,
    /// but PlayerPrefs is read again on every get.
    /// </summary>
    private static float _money = -1f;
    private static float _hackClickStep = -1f;
    private static float _hackManagerStep = -1f;
    private static float _defuseClickStep = -1f;
    private static float _defuseKitStep = -1f;
    private static int _startUpCount = -1;

    public static float Money
    {
        get { return Load(ref _money, "Money", 0f); }
        set { Store(ref _money, "Money", value); }
    }

    public static void AddMoney(float amount)
    {
        // Goes through the Money property, so the new sum is written to PlayerPrefs and saved like
        // any other set.
        Money += amount;
    }

    public static void RemoveMoney(float amount)
    {
        Money -= amount;
    }

    // The defaults are the perks' first-level values.
    public static float HackClickStep
    {
        get { return Load(ref _hackClickStep, "HackClickStep", 0.05f); }
        set { Store(ref _hackClickStep, "HackClickStep", value); }
    }

    public static float HackManagerStep
    {
        get { return Load(ref _hackManagerStep, "HackManagerStep", 0f); }
        set { Store(ref _hackManagerStep, "HackManagerStep", value); }
    }

    public static float DefuseClickStep
    {
        get { return Load(ref _defuseClickStep, "DefuseClickStep", 1f); }
        set { Store(ref _defuseClickStep, "DefuseClickStep", value); }
    }

    public static float DefuseKitStep
    {
        get { return Load(ref _defuseKitStep, "DefuseKitStep", 0f); }
        set { Store(ref _defuseKitStep, "DefuseKitStep", value); }
    }

    /// <summary>Counted each time the start-up reward flow ends.</summary>
    public static int StartUpCount
    {
        get
        {
            if (_startUpCount == -1)
            {
                _startUpCount = PlayerPrefs.GetInt("StartUpCount", 0);
            }
            return _startUpCount;
        }
        set
        {
            _startUpCount = value;
            PlayerPrefs.SetInt("StartUpCount", _startUpCount);
            PlayerPrefs.Save();
        }
    }

    public static bool isFirstRun
    {
        // True while the count is 0, including a fresh install where PlayerPrefs has no key yet.
        get { return StartUpCount == 0; }
    }

    private static float Load(ref float cache, string key, float defaultValue)
    {
        if (cache == -1f)
        {
            cache = PlayerPrefs.GetFloat(key, defaultValue);
        }
        return cache;
    }

    private static void Store(ref float cache, string key, float value)
    {
        cache = value;
        // Save writes to storage on every set, not only when the game quits.
        PlayerPrefs.SetFloat(key, cache);
        PlayerPrefs.Save();
    }
}
