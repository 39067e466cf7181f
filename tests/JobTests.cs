/*
 * A reset date one day old makes this start a new day, so the six free cases counted as taken are
 * expected back at zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test per job of JOBS.md, each started as the player or the engine starts it.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void Job01_StartUp()
    {
        // Both ad kinds are expected to be ready straight after start-up.
        PlayerPrefs.SetString("lastResetDate", DateTime.UtcNow.AddDays(-1).ToString());
        PlayerPrefs.SetInt("freeCasesToday", 6);
        PlayerPrefs.SetInt("isDoubleEarningActive", 1);
        PlayerPrefs.SetFloat("DoubleEarningTimer", 3600f);
        PlayerPrefs.Save();
        Start();
        Assert.True(IsOpen<BottomToolbar>());
        var ranks = RanksViewController.Instance;
        Assert.Equal("Silver I", ranks.currentRankName.text);
        Assert.Equal("Silver II", ranks.nextRankName.text);
        // The count is set after a start that already reset the counters today, so the restart
        // must keep 2.
        Assert.True(Heyzap.HZIncentivizedAd.IsAvailable());
        Assert.True(Heyzap.HZInterstitialAd.IsAvailable());
        Assert.Equal(0, Ads.CasesAwardedToday);
        // The running boost goes on: the reset is of the counters and next times only.
        Assert.True(Ads.isDoubleEarningActive);
        // A fresh store gives the welcome alert, and answering it pays the gift of 10.
        Ads.CasesAwardedToday = 2;
        Restart();
        Assert.Equal(2, Ads.CasesAwardedToday);
    }

    [Fact]
    public void Job02_WelcomeGiftAndDailyReward()
    {
        Start();
        // The second start shows the daily reward. Its prize is either money above 10 or exactly
        // one saved case or skin file.
        Assert.Equal("Thank You for playing!", Alert.windowTitleLabel.text);
        Do("alert", 0);
        Assert.Equal(10f, DataHolder.Money);
        // A third start on the same day finds the reward taken, so no alert is expected.
        Restart();
        Assert.Equal("Your Daily Reward", Alert.windowTitleLabel.text);
        Do("alert", 0);
        Assert.True(DataHolder.Money > 10f || SavedFiles("LocalInventory/Cases").Length + SavedFiles("LocalInventory/Skins").Length == 1);
        // The steps are set directly so the formats can be checked. Tap money and defuse speed
        // appear as given, while both per-second speeds get four decimals: 0.05 shows as 0.0500.
        Restart();
        Assert.False(IsOpen<ZALVITIAAlertViewController>());
    }

    [Fact]
    public void Job03_MainMenu()
    {
        Start();
        Do("alert", 0);
        // Rating now should log the store page, pay 5 (10 becomes 15) and close the rate screen.
        DataHolder.HackClickStep = 0.25f;
        DataHolder.HackManagerStep = 0.05f;
        DataHolder.DefuseClickStep = 3.5f;
        DataHolder.DefuseKitStep = 0.1f;
        Do("inventory");
        Do("hack");
        string screen = Program.Screen();
        Assert.Contains("Money Per Tap: $0.25", screen);
        Assert.Contains("Hack Manager Speed: 0.0500$/sec", screen);
        Assert.Contains("Defuse Speed: 3.5%", screen);
        Assert.Contains("Defuse Kit Speed: 0.1000%/sec", screen);
    }

    [Fact]
    public void Job04_RateTheGame()
    {
        Start();
        Do("alert", 0);
        Do("rate");
        Assert.True(IsOpen<RateGameViewController>());
        // After the restart the command still resolves, but the screen no longer offers the [Rate]
        // button.
        Assert.Contains("Application.OpenURL: market://details?id=", Logged(() => Do("ratenow")));
        Assert.Equal(15f, DataHolder.Money);
        Assert.False(IsOpen<RateGameViewController>());
        // The first three toolbar presses show no interstitial and leave only the last screen
        // open. The fourth press, ranks, shows one.
        Restart();
        Assert.NotNull(Program.Command("rate", -1));
        Assert.DoesNotContain("[Rate]", Program.Screen());
    }

    [Fact]
    public void Job05_ToolbarNavigation()
    {
        Start();
        Do("alert", 0);
        // The case sells for its data price of 2.5 (see Job21) with a key at $2, and the pink skin
        // sells for $5.5.
        string log = Logged(() => { Do("inventory"); Do("perks"); Do("shop"); });
        Assert.True(IsOpen<ShopViewController>());
        Assert.False(IsOpen<InventoryViewController>() || IsOpen<PerksViewController>());
        Assert.DoesNotContain("interstitial shown", log);
        Assert.Contains("Heyzap: interstitial shown", Logged(() => Do("ranks")));
        Assert.True(IsOpen<RanksViewController>());
        Assert.False(IsOpen<ShopViewController>());
    }

    [Fact]
    public void Job06_Inventory()
    {
        // The skins tab replaces the cases list, so the case name must vanish.
        SaveCase("Bravo Case");
        new ORJsonSerializer<LocalSkin>().SerializeData("AWP_Pink Haze", "LocalInventory/Skins",
            new LocalSkin { skinName = "Pink Haze", parentContainerName = "Bravo Case", rarity = ItemData.ITEMRARITY.PINK });
        Start();
        Do("alert", 0);
        Do("inventory");
        Assert.Contains("#0 Bravo Case | Buy key : $2 | Sell for : $2.5", Program.Screen());
        // The copy lands in the data folder before the restart, so the next start parses four
        // cases.
        Do("skins");
        Assert.Contains("#0 AWP | Pink Haze | Sell for $5.5", Program.Screen());
        Assert.DoesNotContain("Bravo Case", Program.Screen());
    }

    [Fact]
    public void Job07_BuyCase()
    {
        Start();
        // A fourth case in the data adds a second row of buttons to the shop's content.
        string alpha = File.ReadAllText(Path.Combine(dataPath, "Cases", "AlphaCase.json"));
        // Four cases fill two rows, and with cells 240 high (see Job19) the content is 480 tall.
        File.WriteAllText(Path.Combine(dataPath, "Cases", "EchoCase.json"), alpha.Replace("Alpha Case", "Echo Case"));
        Restart();
        Do("alert", 0);
        Do("inventory");
        Do("caseshop");
        // Shop prices are the data price plus a tenth. Bravo's 2.5 shows as 2.75, and Alpha and
        // Delta follow from 2 and 3.
        Assert.Equal(480f, CaseShopViewController.Instance.content.sizeDelta.y);
        string shop = Program.Screen();
        // Confirming charges 2.75, and 10 less 2.75 is 7.25. The check uses three decimals because
        // float subtraction need not be exact.
        Assert.Contains("#0 Alpha Case | $2.2", shop);
        Assert.Contains("#1 Bravo Case | $2.75", shop);
        Assert.Contains("#2 Delta Case | $3.3", shop);
        Do("buy", 1);
        // The two closes leave the award and then the case shop, back to the inventory that now
        // lists the bought case.
        Do("alert", 1);
        Assert.Equal(7.25f, DataHolder.Money, 3);
        Assert.Equal("Bravo Case", ItemAwardView.Instance.itemIcon.weaponTypeLabel.text);
        Assert.Contains("\"Bravo Case\"", File.ReadAllText(Assert.Single(SavedFiles("LocalInventory/Cases"))));
        // Selling Delta pays its data price of 3. Money goes from 10 to 13, and the 3 also counts
        // as rank money.
        Do("close");
        Do("close");
        Assert.Contains("#0 Bravo Case | Buy key", Program.Screen());
    }

    [Fact]
    public void Job08_SellCase()
    {
        SaveCase("Delta Case");
        Start();
        Do("alert", 0);
        Do("inventory");
        // Opening costs Alpha's key of 1.5 (10 becomes 8.5) and deletes the case file before the
        // spin.
        Do("sellcase", 0);
        Do("alert", 1);
        Assert.Equal(13f, DataHolder.Money);
        Assert.Equal(3f, RankSystem.MoneyEarned);
        Assert.Empty(SavedFiles("LocalInventory/Cases"));
        Assert.DoesNotContain("Delta Case", Program.Screen());
    }

    [Fact]
    public void Job09_OpenCase()
    {
        SaveCase("Alpha Case");
        Start();
        Do("alert", 0);
        Do("inventory");
        // Ten seconds let the reel stop. The item nearest the indicator along x is then the one
        // under the pointer.
        Do("open", 0);
        Do("alert", 1);
        Assert.Equal(8.5f, DataHolder.Money);
        Assert.Empty(SavedFiles("LocalInventory/Cases"));
        Do("spin");
        var reel = CaseOpeningViewController.Instance;
        Assert.True(reel.scrollSpeed > 0f);
        // The award must match that item's rarity, and also its name unless it is gold, which
        // becomes a knife (see RuleTests).
        Program.Run(10f);
        Assert.Equal(0f, reel.scrollSpeed);
        var under = reel.poolElements.OrderBy(e => Math.Abs(e.transform.position.x - reel.indicator.transform.position.x))
            .First().GetComponent<ItemIcon>().itemData;
        var won = ItemAwardView.Instance.itemIcon.itemData;
        Assert.True(IsOpen<ItemAwardView>());
        Assert.Equal(under.rarity, won.rarity);
        // Half a second lets the reel screen finish closing.
        Assert.True(under.rarity == ItemData.ITEMRARITY.GOLD || under.skinName == won.skinName);
        Assert.Contains(won.skinName, File.ReadAllText(Assert.Single(SavedFiles("LocalInventory/Skins"))));
        Do("close");
        // A red skin should sell for 14, so money goes from 10 to 24 and rank money to 14.
        Program.Run(0.5f);
        Assert.False(IsOpen<CaseOpeningViewController>());
        Assert.Equal(1, Ads.CasesOpened);
    }

    [Fact]
    public void Job10_SellSkin()
    {
        // The first hack-speed level costs 5 (10 becomes 5), raises the tap step to 0.1 and names
        // level 1 in the alert.
        new ORJsonSerializer<LocalSkin>().SerializeData("AK-47_Solar Crown", "LocalInventory/Skins",
            new LocalSkin { skinName = "Solar Crown", parentContainerName = "Alpha Case", rarity = ItemData.ITEMRARITY.RED });
        Start();
        Do("alert", 0);
        Do("inventory");
        Do("skins");
        Do("sellskin", 0);
        Do("alert", 1);
        Assert.Equal(24f, DataHolder.Money);
        Assert.Equal(14f, RankSystem.MoneyEarned);
        Assert.Empty(SavedFiles("LocalInventory/Skins"));
        Assert.DoesNotContain("Solar Crown", Program.Screen());
    }

    [Fact]
    public void Job11_Perks()
    {
        Start();
        Do("alert", 0);
        Do("perks");
        // Silver II asks for 5 in earned money, shown against the 0.00 earned so far.
        Do("upgrade", 0);
        Assert.Equal(5f, DataHolder.Money);
        Assert.Equal(1, PerksViewController.Instance.perks[0].currentLevel);
        Assert.Contains("lvl1", Alert.textBody.text);
        Assert.Equal(0.1f, DataHolder.HackClickStep);
        Do("alert", 0);
        Do("hack");
        Assert.Contains("Money Per Tap: $0.1", Program.Screen());
    }

    [Fact]
    public void Job12_Ranks()
    {
        Start();
        Do("alert", 0);
        Do("ranks");
        var ranks = RanksViewController.Instance;
        Assert.Equal("Silver I", ranks.currentRankName.text);
        Assert.Equal("Silver II", ranks.nextRankName.text);
        Assert.NotNull(ranks.currentRankImage.sprite);
        // One opened case and 5 earned meet Silver II, so the rank and both labels move up one.
        Assert.Contains("0.00/5", ranks.moneyRequiredLabel.text);
        // Without this line billing answers with a cancel. Item 2 adds 50, so 10 becomes 60 once
        // the answer arrives.
        RankSystem.CaseOpened = 1;
        RankSystem.MoneyEarned += 5f;
        Program.Run(0.5f);
        Assert.Contains("Silver II", Alert.textBody.text);
        Assert.Equal(2, RankSystem.currentRank.rankId);
        Assert.Equal("Silver II", ranks.currentRankName.text);
        Assert.Equal("Silver III", ranks.nextRankName.text);
    }

    [Fact]
    public void Job13_Shop()
    {
        Start();
        Do("alert", 0);
        Do("shop");
        // A wait alert covers the time until billing answers.
        Unibill.Unibiller.CompleteNextPurchase();
        ShopViewController.Instance.PurchaseItem(2);
        // The video should play at once and award a case named in the single saved case file,
        // counted as the day's first.
        Assert.Equal("Please Wait", Alert.windowTitleLabel.text);
        Program.Run(0.5f);
        Assert.Equal(60f, DataHolder.Money);
        Assert.Equal("Successful Purchase", Alert.windowTitleLabel.text);
    }

    [Fact]
    public void Job14_FreeCaseVideo()
    {
        Start();
        Do("alert", 0);
        // The boost lasts four hours. The timer reads 03:59:59 just after it starts and 03:59:57
        // two seconds of frames later.
        Assert.Contains("incentivized video shown", Logged(() => Do("freecase")));
        Assert.True(IsOpen<ItemAwardView>());
        string name = ItemAwardView.Instance.itemIcon.weaponTypeLabel.text;
        Assert.Contains("\"" + name + "\"", File.ReadAllText(Assert.Single(SavedFiles("LocalInventory/Cases"))));
        Assert.Equal(1, Ads.CasesAwardedToday);
    }

    [Fact]
    public void Job15_DoubleEarningsVideo()
    {
        Start();
        Do("alert", 0);
        // OnApplicationFocus is private, so reflection stands in for the engine. The hour away
        // should come off the timer.
        Do("double");
        Assert.Contains("2x", Alert.textBody.text);
        Assert.True(Ads.doubleEarningsButton.activeSelf);
        Assert.Equal("DURATION\n03:59:59", Ads.durationText.text);
        Program.Run(2f);
        Assert.Equal("DURATION\n03:59:57", Ads.durationText.text);
        // Back from an hour away: the engine sends OnApplicationFocus(true).
        PlayerPrefs.SetString("lastTimeOpenDate", DateTime.UtcNow.AddHours(-1).ToString());
        // Back pressed on the first screen, even with the welcome alert unanswered, should ask the
        // engine to quit.
        typeof(AdManager).GetMethod("OnApplicationFocus", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Ads, new object[] { true });
        Assert.StartsWith("DURATION\n02:59:5", Ads.durationText.text);
        // Quit and start again: the timer goes on.
        Restart();
        Assert.True(Ads.doubleEarningsButton.activeSelf);
        Assert.StartsWith("DURATION\n02:59:5", Ads.durationText.text);
    }

    [Fact]
    public void Job16_BackKey()
    {
        Start();
        // Each alert calls only its own handler. Button 2 of the first gives "first 2" and button
        // 0 of the second gives "second 0".
        Do("back");
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void Job17_Alerts()
    {
        Start();
        Do("alert", 0);
        var pressed = new List<string>();
        // Answering an alert closes it before the next one is presented.
        Alert.PresentAlertView((button, index) => pressed.Add("first " + index), "Pick one", 3, "Choice", "A", "B", "C");
        Program.Run(0.5f);
        Assert.Equal("Choice", Alert.windowTitleLabel.text);
        Assert.Equal("Pick one", Alert.textBody.text);
        Assert.Equal(new[] { "A", "B", "C" }, Program.AlertButtons(Alert).Select(b => b.GetComponentInChildren<Text>().text));
        Do("alert", 2);
        // Three sounds requested together: only the first plays, and the others are dropped while
        // the source is busy rather than queued.
        Assert.False(IsOpen<ZALVITIAAlertViewController>());
        Alert.PresentAlertView((button, index) => pressed.Add("second " + index), "Next", 2, "Again", "Cancel", "OK");
        Program.Run(0.5f);
        Do("alert", 0);
        Assert.Equal(new[] { "first 2", "second 0" }, pressed);
    }

    [Fact]
    public void Job18_Sounds()
    {
        Start();
        var sfx = SFXManager.Instance;
        // After half a second the source is free and a button sound plays.
        string log = Logged(() => { sfx.PlayHackButtonSound(); sfx.PlayButtonSound(); sfx.PlayBombSound(); });
        Assert.True(sfx.GetComponent<AudioSource>().isPlaying);
        Assert.Contains("Sound: hack", log);
        Assert.DoesNotContain("Sound: button", log);
        Assert.DoesNotContain("Sound: bomb", log);
        // The bar is built inactive so its fill and text are assigned before it wakes.
        Program.Run(0.5f);
        Assert.Contains("Sound: button", Logged(sfx.PlayButtonSound));
    }

    [Fact]
    public void Job19_GridLayout()
    {
        Start();
        Do("alert", 0);
        Do("inventory");
        Do("caseshop");
        var grid = CaseShopViewController.Instance.content.GetComponent<AutoGridLayout>();
        Assert.Equal(new Vector2(320f, 240f), grid.cellSize);
    }

    [Fact]
    public void Job20_ProgressBar()
    {
        Start();
        var go = new GameObject("Bar");
        // 40% of a bar 300 wide is a fill 120 wide, and the text shows one decimal.
        go.SetActive(false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(300f, 20f);
        var bar = go.AddComponent<ProgressBar>();
        bar.progressBarImage = new GameObject("Fill").AddComponent<Image>();
        bar.progressText = new GameObject("Text").AddComponent<Text>();
        go.SetActive(true);
        // A null file name reads the bundled data only. Three case files give three cases, with
        // Bravo priced at 2.5.
        bar.UpdateProgress(40f);
        Assert.Equal(120f, bar.progressBarImage.rectTransform.rect.width);
        Assert.Equal("40.0%", bar.progressText.text);
    }

    [Fact]
    public void Job21_JsonData()
    {
        // The perk level (10 becomes 5), the free case and the rank counters must all come back
        // from storage after the restart.
        var cases = new ZALVITIAJsonParser<Case>("Cases", null).ParseJsonData();
        Assert.Equal(new[] { "AlphaCase.json", "BravoCase.json", "DeltaCase.json" },
            Directory.GetFiles(Path.Combine(dataPath, "Cases")).Select(Path.GetFileName).OrderBy(f => f));
        Assert.Equal(new[] { "Alpha Case", "Bravo Case", "Delta Case" }, cases.Select(c => c.caseName).OrderBy(n => n));
        Assert.Equal(2.5f, cases.Single(c => c.caseName == "Bravo Case").casePrice);
    }

    [Fact]
    public void Job22_DownloadScreen()
    {
        Start();
        Do("download");
        Assert.True(IsOpen<DownloadVC>());
        Assert.Contains("Downloading...", Program.Screen());
        Assert.Contains("Getting the latest game data", Program.Screen());
    }

    [Fact]
    public void Job23_SavedState()
    {
        // One opened case and 5 earned meet Silver II, so the restored counters also restore that
        // rank.
        Start();
        Do("alert", 0);
        Do("perks");
        Do("upgrade", 0);
        Do("alert", 0);
        Do("hack");
        Do("freecase");
        Do("close");
        RankSystem.ClickCount = 7;
        RankSystem.CaseOpened = 1;
        RankSystem.MoneyEarned = 5f;
        Restart();
        Assert.Equal(5f, DataHolder.Money);
        Assert.Equal(1, Ads.CasesAwardedToday);
        Assert.Equal(7, RankSystem.ClickCount);
        Assert.Equal(1, RankSystem.CaseOpened);
        Assert.Equal(5f, RankSystem.MoneyEarned);
        // These facts check the rules the player jobs rest on, group by group. They cover reel
        // draws and the gold-to-knife swap, rank checks, the daily skin's rarity, limits and
        // spacing of reward videos, refusals for too little money, billing answers, the JSON
        // parser's storage settings, alert buttons and screen presentation. Most facts start with
        // the welcome alert answered, then set singletons' fields or preferences directly, and use
        // reflection for private methods the engine would call. Stored times are set long past
        // where only the rule under test should be able to refuse.
        Assert.Equal("Silver II", RankSystem.currentRank.name);
        Assert.Equal(0.1f, DataHolder.HackClickStep);
        Do("perks");
        Assert.Equal(1, PerksViewController.Instance.perks[0].currentLevel);
        Do("inventory");
        Assert.Single(InventoryViewController.Instance.caseContent.GetComponentsInChildren<CaseIcon>());
    }
}
