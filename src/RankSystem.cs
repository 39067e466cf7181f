/*
 * Static store of the player's rank progress. The rank list is loaded from the "Ranks" JSON on
 * first access and sorted by rankId. The current rank, money earned, clicks and cases opened are
 * each read lazily from PlayerPrefs and saved on every set. Setting money or cases opened checks
 * the next rank's requirements. If all are met, it shows an alert, advances one rank and raises
 * ERankUpgraded.
 */
using System;
using UnityEngine;

public class RankSystem : MonoBehaviour
{
	public enum RankName
	{
        SilverI,
        SilverII,
        SilverIII,
        SilverIV,
        SilverElite,
        SilverEliteMaster,
        GoldNovaI,
        GoldNovaII,
        GoldNovaIII,
        GoldNovaMaster,
        MasterGuardianI,
        MasterGuardianII,
        MasterGuardianElite,
        DistinguishedMasterGuardian,
        LegendaryEagle,
        LegendaryEagleMaster,
        SupremeMasterFirstClass,
        TheGlobalElite,
	}

    private static Rank _currentRank;
    public int maximumRank = 15;
	
    public static Rank currentRank
    {
        get
        {
            if (_currentRank == null)
            {
                // PlayerPrefs stores a 1-based rankId with a default of 1, so a stored 3 reads
                // Ranks[2]. This relies on the ids running 1..N after the sort.
                int index = PlayerPrefs.GetInt("currentRank", 1);
                _currentRank = Ranks[ index - 1 ];
            }
            return _currentRank;
        }
        private set
        {
            _currentRank = value; 
            // Stores rankId, which the getter turns back into an index by subtracting 1.
            PlayerPrefs.SetInt("currentRank", _currentRank.rankId);
            PlayerPrefs.Save();
        }
    }
	
    public static Rank NextRank
    {
        // With 1-based ids, slot rankId holds the rank after the current one; the top rank is its
        // own next rank.
        get { return Ranks[ Math.Min(currentRank.rankId, Ranks.Length - 1) ]; }
    }

    public static event Action<Rank> ERankUpgraded;

    /// <summary>
    /// -1 marks a value not yet read from PlayerPrefs, and the same scheme backs ClickCount and
    /// CaseOpened.
    /// </summary>
    private static float _moneyEarned = -1f;
    public static float MoneyEarned
    {
        get
        {
            if (_moneyEarned == -1f)
            {
                _moneyEarned = PlayerPrefs.GetFloat("MoneyEarned", 0f);
            }
            return _moneyEarned;
        }
        set
        {
            _moneyEarned = value;
            PlayerPrefs.SetFloat("MoneyEarned", _moneyEarned);
            PlayerPrefs.Save();
            CheckForRankUpgrade();
        }
    }

    private static int _clickCount = -1;
    public static int ClickCount
    {
        get
        {
            if (_clickCount == -1)
            {
                _clickCount = PlayerPrefs.GetInt("ClickCount", 0);
            }
            return _clickCount;
        }
        // Unlike money and cases opened, a click change does not check for an upgrade, so clicks
        // only count at the next money or case change.
        set
        {
            _clickCount = value;
            PlayerPrefs.SetInt("ClickCount", _clickCount);
            PlayerPrefs.Save();                  
        }
    }

    private static int _caseOpened = -1;

    public static int CaseOpened
    {
        get
        {
            if (_caseOpened == -1)
            {
                _caseOpened = PlayerPrefs.GetInt("CaseOpened", 0);
            }
            return _caseOpened;
        }
        set
        {
            _caseOpened = value;
            PlayerPrefs.SetInt("CaseOpened", _caseOpened);
            PlayerPrefs.Save();
            CheckForRankUpgrade();
        }
    }

    public static Rank[] Ranks
    {
        get
        {
            if (!initialized)
            {
                // This is a lazy load, so any caller of Ranks, currentRank or NextRank triggers
                // the JSON parse first.
                InitRankSystem();
            }
            return _ranks;
        }
    }

    public static void UpgradeRank()
    { 
        // The setter saves the new rank before listeners are told.
        currentRank = NextRank;
        if ( ERankUpgraded != null )
            ERankUpgraded(currentRank); 
    }

    private static void CheckForRankUpgrade()
    {
        // All three requirements of the next rank must be met; one call gains at most one rank
        // even if several are satisfied. The top rank has none left to gain.
        if (NextRank != currentRank && ClickCount >= NextRank.clicksCountRequirement && CaseOpened >= NextRank.casesOpenedRequirement && MoneyEarned >= NextRank.moneyRequirement)
        {
            // Runs before UpgradeRank, so NextRank still names the rank being reached.
            ZALVITIAAlertViewController.Instance.PresentAlertView("Congrats you achieved Rank: \n" + NextRank.name);
            UpgradeRank();
        }
    }
	
	/* PRIVATE */
	private static bool initialized = false;		
	private static Rank[] _ranks;

    public static void InitRankSystem()
    {
        if (!initialized)
        {
            var ranks = new ZALVITIAJsonParser<Rank>("Ranks", "rank");
            var parsed = ranks.ParseJsonDataWithoutReserialize();

            // Sorting puts each rank in array slot rankId - 1, which currentRank and NextRank both
            // index by.
            parsed.Sort(delegate(Rank x, Rank y) { return x.rankId.CompareTo(y.rankId); });
            _ranks = parsed.ToArray();
            Debug.LogWarning("@InitRankSystem parsed stuff length: " + _ranks.Length);
            initialized = true;
        }
    }		
}
