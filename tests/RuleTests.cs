/*
 * This is the exact refusal text for a video asked for before its stored next time. Facts compare
 * it whole.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Heyzap;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules the jobs rest on: reel odds and the knife path, ranks, the daily skin's rarity, the
/// reward videos' limits, not enough money, billing answers, the parser's settings and alerts.
/// </summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// This is a time long past, formatted like every time these facts store, so a stored next time
    /// set to it never holds a video back.
    /// </summary>
    private const string NotTooLongAgo = "You already claimed this reward not too long ago please try again a bit later..";

    /// <summary>
    /// The reel is opened and the draw called directly, so no spin or animation takes part.
    /// </summary>
    private static readonly string Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToString();

    // ---- 1. The reel ----

    [Fact]
    public void Reel_DrawsEachTierAtItsOdds()
    {
        StartAccepted();
        // 5000 draws keep each share near its odds; for example 85% is about 4250 blue.
        var reel = OpenReel("Alpha Case");
        const int draws = 5000;
        var counts = new Dictionary<ItemData.ITEMRARITY, int>();
        foreach (ItemData.ITEMRARITY rarity in Enum.GetValues(typeof(ItemData.ITEMRARITY)))
        {
            counts[rarity] = 0;
        }
        // Gold is checked as a count from 1 to 5000 × 3 / 100 − 1 = 149. At least one gold must
        // show, and gold stays under 3%.
        for (int i = 0; i < draws; i++)
        {
            counts[reel.GetRandomItem().rarity]++;
        }

        // 85%, 5%, 6%, 3% and 1%, with wide bounds.
        Assert.InRange(100.0 * counts[ItemData.ITEMRARITY.BLUE] / draws, 80.0, 90.0);
        Assert.InRange(100.0 * counts[ItemData.ITEMRARITY.PURPLE] / draws, 3.0, 7.0);
        Assert.InRange(100.0 * counts[ItemData.ITEMRARITY.PINK] / draws, 4.0, 8.0);
        Assert.InRange(100.0 * counts[ItemData.ITEMRARITY.RED] / draws, 1.5, 4.5);
        // The Delta row's gold item maps to the ButterflyKnife list. The Alpha row's gold has an
        // empty name, and any knife list will do.
        Assert.InRange(counts[ItemData.ITEMRARITY.GOLD], 1, draws * 3 / 100 - 1);
    }

    [Theory]
    [InlineData("Delta Case", "Butterfly Knife", "ButterflyKnife")]
    [InlineData("Alpha Case", "", null)]
    public void Reel_GoldUnderThePointerAwardsAKnife(string caseName, string goldSkinName, string knifeType)
    {
        StartAccepted();
        var reel = OpenReel(caseName);
        // ScrollingFinished is private, and invoking it does what the end of a spin would.
        reel.scrollSpeed = 0f;
        // With the reel stopped and every pool element made gold, whatever ends under the pointer
        // is the gold item.
        var gold = reel.currentCase.Gold.First(g => g.skinName == goldSkinName);
        foreach (var element in reel.poolElements)
        {
            element.GetComponent<ItemIcon>().InitWithData(gold);
        }
        // The saved skin is marked as a knife and keeps gold rarity.
        typeof(CaseOpeningViewController).GetMethod("ScrollingFinished", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(reel, null);
        Program.Run(0.5f);

        Assert.True(IsOpen<ItemAwardView>());
        var won = ItemAwardView.Instance.itemIcon.itemData;
        Assert.Equal(ItemData.ITEMRARITY.GOLD, won.rarity);
        var saved = JsonConvert.DeserializeObject<LocalSkin>(File.ReadAllText(SavedFiles("LocalInventory/Skins").Single()));
        // Its parent is a key of the knife lists and its name appears in that list. So the award
        // came from a knife list, not from the gold item itself.
        Assert.True(saved.isKnife);
        Assert.Equal(ItemData.ITEMRARITY.GOLD, saved.rarity);
        Assert.Equal(won.skinName, saved.skinName);
        var knives = Inventory.Knives;
        // The knife then shows as the only skin.
        Assert.Contains(saved.parentContainerName, knives.Keys);
        if (knifeType != null)
        {
            Assert.Equal(knifeType, saved.parentContainerName);
        }
        Assert.Contains(knives[saved.parentContainerName], k => k.skinName == won.skinName);

        // The saved knife is listed among the skins.
        Do("close");
        Do("inventory");
        Do("skins");
        var icons = InventoryViewController.Instance.skinContent.GetComponentsInChildren<SkinIcon>();
        Assert.Equal(won.skinName, Assert.Single(icons).skinNameLabel.text);
    }

    [Fact]
    public void Reel_AnAlertAnsweredDuringTheSpinLeavesTheAward()
    {
        SaveCase("Alpha Case");
        StartAccepted();
        // Silver II's money is met: the case counted on Open raises the rank as the reel starts.
        RankSystem.MoneyEarned = 5f;
        Do("inventory");
        Do("open", 0);
        Do("alert", 1);
        // Ten seconds let the reel stop, and exactly one skin is saved.
        Do("spin");
        Assert.StartsWith("Congrats you achieved Rank", Alert.textBody.text);
        Do("alert", 0);
        // This case holds only the blue tier and no other tier, so all 200 draws must fall back to
        // blue.
        Program.Run(10f);

        Assert.True(IsOpen<ItemAwardView>());
        Assert.Single(SavedFiles("LocalInventory/Skins"));
    }

    [Fact]
    public void Reel_ATierWithNoItemsFallsToBlue()
    {
        StartAccepted();
        var reel = OpenReel("Alpha Case");
        // Row one lacks the opened case Silver II needs (see Job12), and row two is 0.01 short of
        // its 5. Row three, at rank 2, has the 15 Silver III asks for but lacks another
        // requirement.
        reel.currentCase = new Case { Blue = Inventory.Cases["Alpha Case"].Blue };
        for (int i = 0; i < 200; i++)
        {
            Assert.Equal(ItemData.ITEMRARITY.BLUE, reel.GetRandomItem().rarity);
        }
    }

    // ---- 2. Ranks ----

    [Theory]
    [InlineData(1, 5f, 0, 0)]
    [InlineData(1, 4.99f, 1, 0)]
    [InlineData(2, 15f, 3, 99)]
    public void Rank_StaysWhileARequirementIsMissing(int rank, float money, int cases, int clicks)
    {
        // Clicks and cases are set before money. Each set runs the rank check, as the next fact
        // shows, yet the rank must not move and no alert may appear.
        PlayerPrefs.SetInt("currentRank", rank);
        StartAccepted();
        // Clicks and cases alone leave rank 1, because nothing is earned yet.
        RankSystem.ClickCount = clicks;
        RankSystem.CaseOpened = cases;
        RankSystem.MoneyEarned = money;

        Assert.Equal(rank, RankSystem.currentRank.rankId);
        Assert.False(Alert.IsPresent);
    }

    [Fact]
    public void Rank_RisesOneRankPerCheckWithAlertAndRanksScreen()
    {
        StartAccepted();
        Do("ranks");
        var ranks = RanksViewController.Instance;
        // A single increment is another check, and it raises exactly one rank, to Silver III,
        // which is also stored.
        RankSystem.ClickCount = 100000;
        RankSystem.CaseOpened = 1000;
        Assert.Equal(1, RankSystem.currentRank.rankId);

        // Every requirement up to high ranks is met, yet one check gains one rank.
        RankSystem.MoneyEarned = 100000f;
        Assert.Equal(2, RankSystem.currentRank.rankId);
        Assert.Equal("Congrats you achieved Rank: \nSilver II", Alert.textBody.text);
        Assert.Equal("Silver II", ranks.currentRankName.text);
        Assert.Equal("Silver III", ranks.nextRankName.text);
        Assert.Contains("100000.00/15", ranks.moneyRequiredLabel.text);
        Do("alert", 0);

        // Sixteen checks from rank 3 reach the top rank, 18, with one to spare.
        RankSystem.CaseOpened++;
        Assert.Equal(3, RankSystem.currentRank.rankId);
        Assert.Equal("Congrats you achieved Rank: \nSilver III", Alert.textBody.text);
        Assert.Equal("Silver III", ranks.currentRankName.text);
        Assert.Equal("Silver IV", ranks.nextRankName.text);
        Assert.Equal(3, PlayerPrefs.GetInt("currentRank"));

        // The top rank is its own next rank, and no check raises it further.
        for (int id = 4; id <= 19; id++)
        {
            // A check at the top raises nothing and shows no alert.
            RankSystem.MoneyEarned = 100000f;
        }
        Assert.Equal("Congrats you achieved Rank: \nThe Global Elite", Alert.textBody.text);
        Do("alert", 0);
        // One case and 3 earned leave Silver II 2 short. Selling Alpha for 2 completes it, and
        // money goes from 10 to 12.
        RankSystem.MoneyEarned = 100000f;
        Assert.False(Alert.IsPresent);
        Assert.Equal(18, RankSystem.currentRank.rankId);
        Assert.Equal("The Global Elite", ranks.nextRankName.text);
    }

    [Fact]
    public void Rank_UpAlertRaisedByASaleStaysOnScreen()
    {
        SaveCase("Alpha Case");
        StartAccepted();
        // The sale's own alert answer must not dismiss the rank-up alert it caused; that alert
        // stays with one OK button.
        RankSystem.CaseOpened = 1;
        RankSystem.MoneyEarned = 3f;
        Do("inventory");
        Do("sellcase", 0);
        // The rows sit where the rarity changes: 6 and 7 split blue from purple, and 16 and 17
        // split pink from red.
        Do("alert", 1);

        Assert.True(Alert.IsPresent);
        Assert.Equal("Congrats you achieved Rank: \nSilver II", Alert.textBody.text);
        Assert.Equal(new[] { "OK" }, ButtonTitles());
        Assert.Equal(12f, DataHolder.Money);
        Assert.Empty(SavedFiles("LocalInventory/Cases"));
    }

    // ---- 3. The daily skin ----

    [Theory]
    [InlineData(6, ItemData.ITEMRARITY.BLUE)]
    [InlineData(7, ItemData.ITEMRARITY.PURPLE)]
    [InlineData(10, ItemData.ITEMRARITY.PINK)]
    [InlineData(16, ItemData.ITEMRARITY.PINK)]
    [InlineData(17, ItemData.ITEMRARITY.RED)]
    public void DailySkin_RarityFollowsTheRank(int rank, ItemData.ITEMRARITY rarity)
    {
        // Reseeding with the found seed makes the first draw inside AwardRandomReward come out as
        // 2 again.
        PlayerPrefs.SetInt("currentRank", rank);
        StartAccepted();
        // A seed whose first Range(0, 3) is 2: the skin reward.
        int seed = 0;
        do
        {
            UnityEngine.Random.InitState(++seed);
        }
        while (UnityEngine.Random.Range(0, 3) != 2);
        // The reward alert must be answered before the skin's award screen opens.
        UnityEngine.Random.InitState(seed);
        UnityEngine.Object.FindObjectOfType<DailyRewardManager>().AwardRandomReward();
        Program.Run(0.5f);
        Assert.StartsWith("Congrats your daily random reward was a", Alert.textBody.text);
        // Each round sets the next time long past, so only the daily count can refuse.
        Do("alert", 0);

        Assert.True(IsOpen<ItemAwardView>());
        Assert.Equal(rarity, ItemAwardView.Instance.itemIcon.itemData.rarity);
        var saved = JsonConvert.DeserializeObject<LocalSkin>(File.ReadAllText(SavedFiles("LocalInventory/Skins").Single()));
        Assert.Equal(rarity, saved.rarity);
    }

    // ---- 4. Reward videos ----

    [Fact]
    public void FreeCaseVideo_SixADaySpacedByTheStoredNextTime()
    {
        StartAccepted();
        for (int i = 1; i <= 6; i++)
        {
            // After six, the limit refuses even though the next time has passed, and no seventh
            // case is saved.
            PlayerPrefs.SetString("freecaseLastTime", Epoch);
            Do("freecase");
            Assert.True(IsOpen<ItemAwardView>());
            Assert.Equal(i, Ads.CasesAwardedToday);
            Do("close");
            if (i < 6)
            {
                // Right after a video, the stored next time (two hours on) holds the next one back.
                Do("freecase");
                Assert.Equal(NotTooLongAgo, Alert.textBody.text);
                Assert.False(IsOpen<ItemAwardView>());
                Do("alert", 0);
            }
        }
        // Each grant says four hours and counts one. A second request while the boost is active
        // gets the active-boost refusal.
        PlayerPrefs.SetString("freecaseLastTime", Epoch);
        Do("freecase");
        Assert.Equal("You already claimed your daily limit, check back tomorrow for more free cases!", Alert.textBody.text);
        Assert.False(IsOpen<ItemAwardView>());
        Assert.Equal(6, Ads.CasesAwardedToday);
        Assert.Equal(6, SavedFiles("LocalInventory/Cases").Length);
    }

    [Fact]
    public void DoubleEarningsVideo_FiveADayNotWhileActiveSpacedByTheStoredNextTime()
    {
        StartAccepted();
        for (int i = 1; i <= 5; i++)
        {
            PlayerPrefs.SetString("freeExtraEarningLastTime", Epoch);
            Do("double");
            // The last round skips this, because the limit refusal below follows.
            Assert.Equal("You are earning 2x amount for each tap for 4 hours!", Alert.textBody.text);
            Assert.True(Ads.isDoubleEarningActive);
            Assert.Equal(i, Ads.DoubleEarningsAwardedToday);
            Do("alert", 0);

            Do("double");
            Assert.Equal("Double Earnings are already active!", Alert.textBody.text);
            Do("alert", 0);

            // Ended, but the stored next time (four hours on) holds the next one back.
            Ads.DoubleEarningTimer = 0f;
            // The stored next time is built from today's UTC midnight plus the row's days and
            // minutes.
            if (i < 5)
            {
                Do("double");
                Assert.Equal(NotTooLongAgo, Alert.textBody.text);
                Assert.False(Ads.isDoubleEarningActive);
                Do("alert", 0);
            }
        }
        PlayerPrefs.SetString("freeExtraEarningLastTime", Epoch);
        Do("double");
        Assert.Equal("You already claimed your daily limit, check back tomorrow for more double earning rewards!", Alert.textBody.text);
        Assert.False(Ads.isDoubleEarningActive);
        Assert.Equal(5, Ads.DoubleEarningsAwardedToday);
    }

    /// <summary>
    /// The stored next time, as days from today's UTC date and minutes into that day: tomorrow
    /// 00:30 is what a video watched at 22:30 (free case) or 20:30 (double) stores; yesterday
    /// 23:30 has passed.
    /// </summary>
    [Theory]
    [InlineData("freecase", "freecaseLastTime", 1, 30, true)]
    [InlineData("double", "freeExtraEarningLastTime", 1, 30, true)]
    [InlineData("freecase", "freecaseLastTime", -1, 23 * 60 + 30, false)]
    [InlineData("double", "freeExtraEarningLastTime", -1, 23 * 60 + 30, false)]
    public void RewardVideo_WaitsUntilTheStoredNextTime(string command, string key, int days, int minutes, bool refused)
    {
        StartAccepted();
        // Refusal is recognised only by this exact text. Otherwise the reward must appear: the
        // award screen for a free case, or an active boost for double earnings.
        PlayerPrefs.SetString(key, DateTime.UtcNow.Date.AddDays(days).AddMinutes(minutes).ToString());
        Do(command);

        // With one second left, half a second keeps the boost. A further second ends it, clears
        // the stored flag and stops the display at 00:00:00.
        Assert.Equal(refused, Alert.IsPresent && Alert.textBody.text == NotTooLongAgo);
        Assert.Equal(!refused, command == "freecase" ? IsOpen<ItemAwardView>() : Ads.isDoubleEarningActive);
    }

    [Fact]
    public void DoubleEarnings_EndWhenTheTimerRunsOut()
    {
        StartAccepted();
        Do("double");
        Do("alert", 0);
        Assert.True(Ads.doubleEarningsButton.activeSelf);
        Assert.StartsWith("DURATION\n03:59:", Ads.durationText.text);

        // With no fill, no video is available, so the message shows and nothing is counted.
        Ads.DoubleEarningTimer = 1f;
        Program.Run(0.5f);
        Assert.True(Ads.isDoubleEarningActive);
        Program.Run(1f);
        Assert.False(Ads.doubleEarningsButton.activeSelf);
        Assert.False(Ads.isDoubleEarningActive);
        Assert.Equal(0, PlayerPrefs.GetInt("isDoubleEarningActive"));
        Assert.Equal("DURATION\n00:00:00", Ads.durationText.text);
    }

    [Fact]
    public void RewardVideo_NoneAvailableSaysSo()
    {
        StartAccepted();
        // The next video ends early, so no case is given and nothing is counted.
        HZIncentivizedAd.SetNoFill(true);
        Do("freecase");
        Assert.Equal("No reward video is available at the moment please check back later !", Alert.textBody.text);
        Assert.Equal(0, Ads.CasesAwardedToday);
    }

    [Fact]
    public void IncompleteVideo_GivesNoRewardNorAnyLaterVideosReward()
    {
        StartAccepted();
        // Today's reset date keeps the stored 6 and 5. With the limit met and a next time two
        // hours ahead, the free case is refused.
        HZIncentivizedAd.SetNextResultIncomplete();
        Do("freecase");
        Assert.Equal("You need to watch the entire video to get the reward", Alert.textBody.text);
        Assert.False(IsOpen<ItemAwardView>());
        Assert.Equal(0, Ads.CasesAwardedToday);
        Do("alert", 0);

        // The next video, a double-earnings one watched to the end, gives double earnings only.
        Do("double");
        Assert.True(Ads.isDoubleEarningActive);
        Assert.False(IsOpen<ItemAwardView>());
        Assert.Equal(0, Ads.CasesAwardedToday);
        Assert.Empty(SavedFiles("LocalInventory/Cases"));
    }

    [Fact]
    public void DailyCounters_KeptAtALaterStartOfTheSameDay()
    {
        // Not a first run, and today's daily reward is taken: no alert at start.
        PlayerPrefs.SetInt("StartUpCount", 1);
        PlayerPrefs.SetString("lastRewardDate", DateTime.UtcNow.ToString());
        // Every route offers Cancel and Shop. Button 1, Shop, closes the case shop or reel and
        // opens the shop.
        PlayerPrefs.SetString("lastResetDate", DateTime.UtcNow.ToString());
        PlayerPrefs.SetInt("freeCasesToday", 6);
        PlayerPrefs.SetInt("doubleEarningsToday", 5);
        PlayerPrefs.SetString("freecaseLastTime", DateTime.UtcNow.AddHours(2).ToString());
        Start();

        Assert.Equal(6, Ads.CasesAwardedToday);
        Assert.Equal(5, Ads.DoubleEarningsAwardedToday);
        Do("freecase");
        Assert.False(IsOpen<ItemAwardView>());
    }

    // ---- 5. Not enough money ----

    [Theory]
    [InlineData("case")]
    [InlineData("key")]
    [InlineData("perk")]
    public void NotEnoughMoney_OffersTheShopAndChargesNothing(string what)
    {
        StartAccepted();
        SaveCase("Alpha Case");
        // Below every case price (2.2+), key price (1.5+) and first perk level (5).
        DataHolder.Money = 1f;
        if (what == "perk")
        {
            Do("perks");
            Do("upgrade", 0);
        }
        else
        {
            Do("inventory");
            if (what == "case")
            {
                Do("caseshop");
                Do("buy", 0);
            }
            else
            {
                Do("open", 0);
            }
        }
        // Nothing is charged, the stored case stays and the perk level stays 0.
        Assert.Equal(new[] { "Cancel", "Shop" }, ButtonTitles());

        Do("alert", 1);
        Assert.False(Alert.IsPresent);
        Assert.True(IsOpen<ShopViewController>());
        Assert.False(IsOpen<CaseShopViewController>());
        Assert.False(IsOpen<CaseOpeningViewController>());
        // 3.3 is Delta's shown price exactly. The buy goes through and leaves 0, so money equal to
        // the price is enough.
        Assert.Equal(1f, DataHolder.Money);
        Assert.Single(SavedFiles("LocalInventory/Cases"));
        Assert.Equal(0, PlayerPrefs.GetInt("perkLevelHackSpeed"));
    }

    [Fact]
    public void CaseShop_MoneyEqualToTheShownPriceBuys()
    {
        StartAccepted();
        // Without CompleteNextPurchase, billing answers USER_CANCELLED. One OK button shows and
        // money stays unchanged.
        DataHolder.Money = 3.3f;
        Do("inventory");
        Do("caseshop");
        Do("buy", 2);
        Do("alert", 1);

        Assert.Equal("Delta Case", ItemAwardView.Instance.itemIcon.weaponTypeLabel.text);
        Assert.Equal(0f, DataHolder.Money);
    }

    // ---- 6. Billing ----

    [Fact]
    public void Purchase_UnpaidAnswerShowsPurchaseFailed()
    {
        StartAccepted();
        Do("shop");
        float money = DataHolder.Money;
        // Four toolbar presses before the purchase include an interstitial.
        Do("purchase", 0);

        Assert.Equal("Purchase Failed", Alert.windowTitleLabel.text);
        Assert.StartsWith("Purchase failed because of : USER_CANCELLED", Alert.textBody.text);
        Assert.Equal(new[] { "OK" }, ButtonTitles());
        Assert.Equal(money, DataHolder.Money);
    }

    [Fact]
    public void Purchase_CompletedRemoveAdsStopsToolbarInterstitials()
    {
        StartAccepted();
        var presses = new[] { "shop", "inventory", "perks", "ranks" };
        // Item 5 stores RemoveAdsBought and removes the shop's remove-ads button.
        Assert.Contains("Heyzap: interstitial shown", Logged(() => Array.ForEach(presses, c => Do(c))));

        Do("shop");
        Unibill.Unibiller.CompleteNextPurchase();
        // Knives holds a list of items per file and Ranks one rank per file, hence the two type
        // arguments.
        Do("purchase", 5);
        Assert.Equal("Successful Purchase", Alert.windowTitleLabel.text);
        Assert.Equal(1, PlayerPrefs.GetInt("RemoveAdsBought"));
        Assert.True(ShopViewController.Instance.removeAdsButton == null);
        Do("alert", 0);

        // The 4th press from the shop one, then four more.
        Assert.DoesNotContain("Heyzap: interstitial shown", Logged(() =>
        {
            Array.ForEach(new[] { "inventory", "perks", "ranks" }, c => Do(c));
            Array.ForEach(presses, c => Do(c));
        }));
    }

    // ---- 7. The parser ----

    [Theory]
    [InlineData("Knives", null, ReserializeSettings.AddDigitsToFileName)]
    [InlineData("Ranks", "rank", ReserializeSettings.ReserializeWithProvidedFilename)]
    public void Parser_NamesTheStoredCopiesBySettings(string folder, string fileName, ReserializeSettings setting)
    {
        // Encrypted copies keep the bundled names with no digits added.
        var names = folder == "Knives"
            ? StoredAndReadBack<List<ItemData>>(folder, fileName, false, setting)
            : StoredAndReadBack<Rank>(folder, fileName, false, setting);

        // name_00, name_01… from the bundled name, or from the provided one as there are several
        // files (18 ranks: up to rank_17).
        var expected = Resources.LoadAll<TextAsset>(folder).Select((a, i) => (fileName ?? a.name) + "_" + i.ToString("00"));
        Assert.Equal(expected.OrderBy(n => n, StringComparer.Ordinal), names);
    }

    [Fact]
    public void Parser_EncryptsTheStoredCopiesAndReadsThemBack()
    {
        var names = StoredAndReadBack<List<ItemData>>("Knives", null, true, ReserializeSettings.EncryptWhenReserializing);

        // Each stored copy is unreadable as JSON. ThrowsAny accepts any JsonException subtype.
        Assert.Equal(Resources.LoadAll<TextAsset>("Knives").Select(a => a.name), names);
        foreach (var file in SavedFiles("Knives"))
        {
            // A folder with no bundled files gives null from both reads, and no storage folder is
            // made.
            Assert.ThrowsAny<JsonException>(() => JToken.Parse(File.ReadAllText(file)));
        }
    }

    [Fact]
    public void Parser_MissingFolderGivesNull()
    {
        // The storage folder is RankCopies, the bundled folder is Ranks and the file name is rank.
        // 18 bundled ranks give 18 parsed and 18 stored.
        var parser = new ZALVITIAJsonParser<Rank>("NoSuchFolder", "rank");

        Assert.Null(parser.ParseJsonData());
        Assert.Null(parser.ParseJsonDataWithoutReserialize());
        Assert.False(Directory.Exists(Path.Combine(dataPath, "NoSuchFolder")));
    }

    [Fact]
    public void Parser_ReadsTheResourcesFolderAndStoresUnderFolderName()
    {
        // Titles beyond the two given default to OK. Counts are clamped, so 0 shows none and 6
        // shows 4.
        var parsed = new ZALVITIAJsonParser<Rank>("RankCopies", "Ranks", "rank").ParseJsonData();

        Assert.NotNull(parsed);
        Assert.Equal(18, parsed.Count);
        Assert.Equal(18, SavedFiles("RankCopies").Length);
    }

    // ---- 8. Alerts ----

    [Theory]
    [InlineData(0, 0)]
    [InlineData(1, 1)]
    [InlineData(6, 4)]
    public void Alert_ShowsClampedButtonsAndCallsBackWithThePressedIndex(int count, int shown)
    {
        StartAccepted();
        var titles = new[] { "First", "Second" };
        // Each pass presents a fresh alert and presses a different button. Math.Max gives the
        // zero-button row one pass, which ends after its checks.
        var expected = Enumerable.Range(0, shown).Select(i => i < titles.Length ? titles[i] : "OK");
        // Invoking onClick stands in for a tap. The callback gets that button's index, and the
        // alert closes.
        for (int i = 0; i < Math.Max(shown, 1); i++)
        {
            var pressed = new List<int>();
            Alert.PresentAlertView((button, index) => pressed.Add(index), "Body", count, "Title", titles);
            Program.Run(0.5f);
            Assert.Equal("Body", Alert.textBody.text);
            Assert.Equal("Title", Alert.windowTitleLabel.text);
            Assert.Equal(expected, ButtonTitles());
            if (shown == 0)
            {
                break;
            }

            // Without animation the callback runs before the call returns, and the panel is at
            // full scale at once.
            Program.AlertButtons(Alert)[i].onClick.Invoke();
            Program.Run(0.5f);
            Assert.Equal(new[] { i }, pressed);
            Assert.False(Alert.IsPresent);
        }
    }

    // ---- 9. Screens ----

    [Fact]
    public void Screen_PresentedWithoutAnimationIsWholeAndCallsBack()
    {
        StartAccepted();
        var inventory = InventoryViewController.Instance;
        Do("inventory");
        Do("close");
        bool called = false;
        // SetInteraction(true) makes the screen count as visible.
        inventory.PresentViewController(false, () => called = true);
        Assert.True(called);
        Assert.Equal(Vector3.one, inventory.ParentUIElement.localScale);
        // Instance itself is therefore not present.
        inventory.SetInteraction(true);
        Assert.True(inventory.IsVisible);

        // With several instances allowed, a clone opens and the original stays closed.
        var shop = ShopViewController.Instance;
        shop.allowMultipleInstances = true;
        shop.PresentViewController();
        // The reel is presented on a parsed case, and half a second lets the presentation end
        // before any draw.
        Assert.False(shop.IsPresent);
        Assert.True(IsOpen<ShopViewController>());
    }

    // ---- Helpers ----

    /// <summary>Started, with the first-run welcome alert accepted.</summary>
    private void StartAccepted()
    {
        Start();
        Do("alert", 0);
    }

    /// <summary>
    /// Each title is the text of the button's first Text child.
    /// </summary>
    private static CaseOpeningViewController OpenReel(string caseName)
    {
        var reel = CaseOpeningViewController.Instance;
        reel.PresentViewController(Inventory.Cases[caseName]);
        Program.Run(0.5f);
        return reel;
    }

    private static string[] ButtonTitles()
    {
        // Reading without storing gives the reference.
        return Program.AlertButtons(Alert).Select(b => b.GetComponentInChildren<Text>().text).ToArray();
    }

    /// <summary>
    /// Parses with the settings, checks the result and a later read of the stored copies equal
    /// the bundled data, and returns the stored file names in order.
    /// </summary>
    private List<string> StoredAndReadBack<T>(string folder, string fileName, bool encrypted, params ReserializeSettings[] settings)
    {
        // Parsing with the settings stores copies under the folder, and the result must equal the
        // reference.
        var bundled = Json(new ZALVITIAJsonParser<T>(folder, null).ParseJsonDataWithoutReserialize());
        // A second parse, told whether the copies are encrypted, must also equal the reference.
        Assert.Equal(bundled, Json(new ZALVITIAJsonParser<T>(folder, folder, fileName, null, settings).ParseJsonData()));
        // Items are compared as JSON text sorted ordinally, so types without value equality and
        // any file order still compare.
        Assert.Equal(bundled, Json(new ZALVITIAJsonParser<T>(folder, null).ParseJsonData(encrypted)));
        return SavedFiles(folder).Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal).ToList();
    }

    private static List<string> Json<T>(List<T> items)
    {
        Assert.NotNull(items);
        return items.Select(x => JsonConvert.SerializeObject(x)).OrderBy(s => s, StringComparer.Ordinal).ToList();
    }
}
