/*
 * Runs the game's Heyzap ads and the rewards tied to them, and saves counters, cooldowns and the
 * double-earnings timer in PlayerPrefs. Most of these values are also cached in fields that load
 * lazily. When the inventory finishes parsing, the SDK starts and both ad types are fetched. Daily
 * counts reset if the stored reset date is earlier than today's UTC date. The WatchVideoFor
 * methods check limits and cooldowns, show a rewarded video and set a watching flag, which
 * OnIncentivizedComplete later reads to pick the reward. Update counts the timer down each frame,
 * and OnApplicationFocus subtracts the time spent away.
 */
using UnityEngine;
using UnityEngine.UI;
using Heyzap;
using System;
using DG.Tweening;

public class AdManager : ZALVITIASingletonBase<AdManager>
{
	private const string publisherID = "YOUR_HEYZAP_PUBLISHER_ID";

	public GameObject doubleEarningsButton;
	public Text durationText;

	/// <summary>
	/// Counts toolbar presses. The setter puts it back to 0 after the fourth press.
	/// </summary>
	private int _menuClickCount = 0;

	private bool _isDoubleEarningActive = false;

	/// <summary>
	/// A value of -1 means the field is not loaded yet, so the getter reads PlayerPrefs on first
	/// use and uses the cached value after that.
	/// </summary>
	private int _doubleEarningsAwardedToday = -1;
	private int _casesOpened = -1;
	private float _doubleEarningTimer = -1;
	private int _casesAwardedToday = -1;
	private bool watchingExtraEarning = false;
	private bool watchingFreeCase = false;

	private DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	// Only for reference in code
	public override string ResourceName
	{
		get { return null; }
	}

	public int MenuClickCount
	{	get
		{
			return _menuClickCount;
		}
		set
		{
			_menuClickCount = value;
			
			if (PlayerPrefs.GetInt("RemoveAdsBought") == 1)
			{
				return;
			}

			// Unless RemoveAdsBought is 1, every fourth press shows an interstitial if one is
			// loaded, then fetches the next one. The count returns to 0 even when no ad was
			// available.
			if (_menuClickCount == 4)
			{
				if (HZInterstitialAd.IsAvailable())
				{
					HZInterstitialAd.Show();
					HZInterstitialAd.Fetch();
				}
				_menuClickCount = 0;
			}
		}
	}

	public int DoubleEarningsAwardedToday
	{
		get
		{
			if(_doubleEarningsAwardedToday == -1)
			{
				_doubleEarningsAwardedToday = PlayerPrefs.GetInt("doubleEarningsToday");
			}
			return _doubleEarningsAwardedToday;
		}
		set
		{
			_doubleEarningsAwardedToday = value;
			PlayerPrefs.SetInt("doubleEarningsToday", _doubleEarningsAwardedToday);
			PlayerPrefs.Save();
		}
	}

	public bool isDoubleEarningActive
	{
		get
		{
			// Reads PlayerPrefs on every call and matches the button's visibility to the stored
			// flag. If the key holds neither 0 nor 1, the cached field is returned unchanged.
			if(PlayerPrefs.GetInt("isDoubleEarningActive") == 0)
			{
				_isDoubleEarningActive = false;
				if(doubleEarningsButton.activeSelf)
				{
					doubleEarningsButton.SetActive(false);
				}
			}
			else if (PlayerPrefs.GetInt("isDoubleEarningActive") == 1)
			{
				if(!doubleEarningsButton.activeSelf)
				{
					doubleEarningsButton.SetActive(true);
					MainMenuViewController.Instance.UpdateUI();
				}
				_isDoubleEarningActive = true;
			}
			return _isDoubleEarningActive;
		}
		set
		{
			_isDoubleEarningActive = value; 
			if(_isDoubleEarningActive)
			{
				PlayerPrefs.SetInt("isDoubleEarningActive", 1);
				PlayerPrefs.Save();

				MainMenuViewController.Instance.UpdateUI();
			}
			else
			{
				PlayerPrefs.SetInt("isDoubleEarningActive", 0);
				PlayerPrefs.Save();

				MainMenuViewController.Instance.UpdateUI();
			}
		}
	}

	public int CasesOpened
	{
		get
		{
			if (_casesOpened == -1)
			{
				_casesOpened = PlayerPrefs.GetInt("casesOpened");
			}
			return _casesOpened;
		}
		set
		{
			_casesOpened = value;
			PlayerPrefs.SetInt("casesOpened", _casesOpened);
			PlayerPrefs.Save();

			// Every fifth case opened (5, 10, 15) shows an interstitial. Because 0 % 5 is 0,
			// setting the count to 0 also triggers one.
			if (_casesOpened % 5 == 0)
			{
				WatchVideoForCaseOpenings();
			}

		}
	}

	void OnApplicationFocus(bool focusStatus)
	{
		if(focusStatus)
		{
			if(isDoubleEarningActive)
			{
				// With no stored time the default is now, so secondsAway is about zero. Example: a
				// timer of 3600 with 600 seconds away becomes 3000.
				string lastTimeOpenDate = PlayerPrefs.GetString("lastTimeOpenDate", DateTime.UtcNow.ToString());
				DateTime currentLastOpenTime = DateTime.Parse( lastTimeOpenDate );
				double secondsAway = (DateTime.UtcNow - currentLastOpenTime).TotalSeconds;
				DoubleEarningTimer -= (float)secondsAway;
			}
		}
		else
		{
			PlayerPrefs.SetString("lastTimeOpenDate", DateTime.UtcNow.ToString());
			PlayerPrefs.Save();
		}
	}

	public float DoubleEarningTimer
	{
		get
		{
			// The setter clamps values to 0 or more, so only the initial -1 causes a reload. After
			// that the cached value is kept, including 0.
			if(_doubleEarningTimer < 0)
			{
				_doubleEarningTimer = PlayerPrefs.GetFloat("DoubleEarningTimer", 0f);
			}
			return _doubleEarningTimer;
		}
		set
		{
			_doubleEarningTimer = value;
			// Negative results become 0. Example: 3725 seconds gives a TimeSpan of 1h 2m 5s, shown
			// as DURATION 01:02:05.
			_doubleEarningTimer = Mathf.Clamp(_doubleEarningTimer, 0f, float.MaxValue);
			TimeSpan t = TimeSpan.FromSeconds(_doubleEarningTimer);
			
			durationText.text = string.Format("DURATION\n{0:00}:{1:00}:{2:00}",
			                    t.Hours,
			                    t.Minutes,
			                    t.Seconds);
			// When the timer reaches zero, the button is hidden and the active flag is cleared.
			// Clearing the flag saves 0 and refreshes the main menu UI.
			if(_doubleEarningTimer <= 0)
			{
				doubleEarningsButton.SetActive(false);
				isDoubleEarningActive = false;
			}
			PlayerPrefs.SetFloat("DoubleEarningTimer", _doubleEarningTimer);
			PlayerPrefs.Save();
		}
	}

	public int CasesAwardedToday
	{
		get
		{
			if(_casesAwardedToday == -1)
			{
				_casesAwardedToday = PlayerPrefs.GetInt("freeCasesToday");
			}
			return _casesAwardedToday;
		}
		set
		{
			_casesAwardedToday = value;
			PlayerPrefs.SetInt("freeCasesToday", _casesAwardedToday);
			PlayerPrefs.Save();
		}
	}

	void OnDisable()
	{
		// Unsubscribes when the object is disabled, matching the subscription in OnEnable.
		Inventory.EInventoryParseFinished -= HandleEInventoryParseFinished;
	}

	void OnEnable()
	{
		Inventory.EInventoryParseFinished += HandleEInventoryParseFinished;
	}

	public void ToolbarButtonPressed()
	{
		MenuClickCount++;
	}

	/// <summary>
	/// The SDK only starts after the inventory has parsed, and the display listener is registered
	/// before any rewarded video can be shown.
	/// </summary>
	void HandleEInventoryParseFinished ()
	{
		// Setup HeyZap
		HeyzapAds.Start(publisherID, HeyzapAds.FLAG_NO_OPTIONS);

		HZIncentivizedAd.Fetch();

		HZIncentivizedAd.SetDisplayListener(OnIncentivizedComplete);

		HZInterstitialAd.Fetch();

		// If lastResetDate is missing, it defaults to the epoch, so the first run always resets.
		// Only the date parts are compared, so a reset happens at most once per UTC day.
		if(DateTime.Parse(PlayerPrefs.GetString("lastResetDate", epoch.ToString())).Date < DateTime.UtcNow.Date)
		{
			Debug.Log("@AdManager: Reset Day");
			ResetDay();
		}
	}

	public void Update()
	{
		if ( Input.GetKeyUp(KeyCode.Escape) )
		{
			if (HeyzapAds.OnBackPressed()) 
			{
				return;
			}
			else
			{
				Application.Quit();
			}
		}
		// The getter reads PlayerPrefs each frame. The timer loses Time.deltaTime per frame until
		// the setter deactivates it at 0.
		if(isDoubleEarningActive)
		{
			DoubleEarningTimer -= Time.deltaTime;
		}
		if ( Input.GetKeyUp(KeyCode.Escape) )
		{
			if (HeyzapAds.OnBackPressed()) 
			{
				return;
			}
			else
			{
				Application.Quit();
			}
		}
	}

	private void OnIncentivizedComplete(string adState, string adTag)
	{
		// The watching flags decide which reward is granted, and the free case is checked first.
		// Each flag is set only after Show has been called, and it is cleared once its reward is
		// granted or the video was not watched to the end.
		if(adState.Equals("incentivized_result_complete"))
		{
			if(watchingFreeCase)
			{
				watchingFreeCase = false;
				ItemAwardView.Instance.PresentViewController(Inventory.GetRandomCase());

				// Set next time
				DateTime nextFreeCaseTime = DateTime.UtcNow.AddHours(2);

				// This stores the earliest time the next free case is allowed, two hours ahead,
				// not the time of the claim. WatchVideoForCase blocks until the current time
				// passes it.
				PlayerPrefs.SetString("freecaseLastTime", nextFreeCaseTime.ToString());

				PlayerPrefs.Save();

				CasesAwardedToday ++;
				Debug.Log("@AdManager: User was rewarded for watching a case video! Cases awarded today: " + CasesAwardedToday);
			}
			else if(watchingExtraEarning)
			{
				watchingExtraEarning = false;
				ZALVITIAAlertViewController.Instance.PresentAlertView("You are earning 2x amount for each tap for 4 hours!");

				// Save the moment the player got the reward
				PlayerPrefs.SetString("doubleEarningStartTime", DateTime.UtcNow.ToString());
				PlayerPrefs.Save();
				
				// Set timer
				DoubleEarningTimer = 60*60*4; // 4 hours
				
				// Set next time for 4 hours ahead
				DateTime nextExtraEarningTime = DateTime.UtcNow.AddHours(4);

				// Sets a four-hour cooldown, which WatchVideoForExtraEarning reads the same way.
				PlayerPrefs.SetString("freeExtraEarningLastTime", nextExtraEarningTime.ToString());
				PlayerPrefs.Save();
				
				DoubleEarningsAwardedToday ++;
				// This runs after the timer is set to 14400. A positive timer does not deactivate,
				// so the flag stays on.
				isDoubleEarningActive = true;
				Debug.Log("@AdManager: User was rewarded for watching the extra earning video! Cases awarded today: " + DoubleEarningsAwardedToday);
			}
		}
		else if(adState.Equals("incentivized_result_incomplete"))
		{
			// Both flags are cleared so a later completed video cannot grant a reward left over
			// from this one.
			watchingFreeCase = false;
			watchingExtraEarning = false;
			ZALVITIAAlertViewController.Instance.PresentAlertView("You need to watch the entire video to get the reward");
		}
	}

	private void ResetDay()
	{
		// Setting both cooldown timestamps to the epoch puts them in the past, so both rewards are
		// available right away after a reset.
		PlayerPrefs.SetString("freecaseLastTime", epoch.ToString());
		CasesAwardedToday = 0;

		PlayerPrefs.SetString("freeExtraEarningLastTime", epoch.ToString());
		PlayerPrefs.SetString("lastResetDate", DateTime.UtcNow.ToString());
		PlayerPrefs.Save();
		
		DoubleEarningsAwardedToday = 0;	
	}
	
	public void WatchVideoForExtraEarning()
	{
		if(isDoubleEarningActive)
		{
			ZALVITIAAlertViewController.Instance.PresentAlertView("Double Earnings are already active!");
			return;
		}

		string extraEarningStr = PlayerPrefs.GetString("freeExtraEarningLastTime", epoch.ToString());
		DateTime lastdate = DateTime.Parse(extraEarningStr);
		Debug.Log("Watch video for extra earning lastdate: " + lastdate.ToString());
		Debug.Log("Watch video for extra earning now: " + DateTime.UtcNow.ToString());
		Debug.Log("Watch video extra earning awarded today: " + CasesAwardedToday);
		
		// Double earnings are limited to 5 grants per day, counted through
		// DoubleEarningsAwardedToday.
		if(DoubleEarningsAwardedToday >= 5)
		{
			Debug.Log("Admanager DoubleEarningsAwardedToday maximum reached");
			ZALVITIAAlertViewController.Instance.PresentAlertView("You already claimed your daily limit, check back tomorrow for more double earning rewards!");
			return;
		}
		// lastdate is the earliest next allowed time, so a future value means the cooldown is
		// still running.
		if(lastdate > DateTime.UtcNow)
		{
			ZALVITIAAlertViewController.Instance.PresentAlertView("You already claimed this reward not too long ago please try again a bit later..");
		}
		else
		{
			if (HZIncentivizedAd.IsAvailable())
			{
				// Fetch runs right after Show to queue the next video. The watching flag is what
				// OnIncentivizedComplete uses to pick the reward.
				HZIncentivizedAd.Show();
				HZIncentivizedAd.Fetch();
				watchingExtraEarning = true;
			}
			else
			{
				ZALVITIAAlertViewController.Instance.PresentAlertView("No reward video is available at the moment please check back later !");
			}
		}
	}

	public void WatchVideoForCase()
	{
		string caseLastTime = PlayerPrefs.GetString("freecaseLastTime", epoch.ToString());
		DateTime lastdate = DateTime.Parse(caseLastTime);
		Debug.Log("Watch video for case lastdate: " + lastdate.ToString());
		Debug.Log("Watch video for case now: " + DateTime.UtcNow.ToString());
		Debug.Log("Watch video case awarded today: " + CasesAwardedToday);
		
		// Free cases stop once CasesAwardedToday equals 6. The count goes up in
		// OnIncentivizedComplete and goes back to 0 in ResetDay.
		if(CasesAwardedToday == 6)
		{
			Debug.Log("Admanager CasesAwardedToday maximum reached");
			ZALVITIAAlertViewController.Instance.PresentAlertView("You already claimed your daily limit, check back tomorrow for more free cases!");
			return;
		}
		if(lastdate > DateTime.UtcNow)
		{
			ZALVITIAAlertViewController.Instance.PresentAlertView("You already claimed this reward not too long ago please try again a bit later..");
		}
		else
		{
			if (HZIncentivizedAd.IsAvailable())
			{
				HZIncentivizedAd.Show();
				HZIncentivizedAd.Fetch();
				watchingFreeCase = true;
			}
			else
			{
				ZALVITIAAlertViewController.Instance.PresentAlertView("No reward video is available at the moment please check back later !");
			}
		}
	}

	public void WatchVideoForCaseOpenings()
	{
		// The CasesOpened setter calls this. If no interstitial is loaded, nothing happens.
		if (HZInterstitialAd.IsAvailable())
		{
			HZInterstitialAd.Show();
			HZInterstitialAd.Fetch();
		}
	}
}
