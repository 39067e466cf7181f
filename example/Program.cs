// The host: runs the scene frame by frame and turns typed commands into the player's taps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A console host: Main builds the scene, lets it run, then reads one command per line until quit,
/// end of input, or the game quits. Each line goes through Command, and its answer or the screen
/// listing is printed.
/// </summary>
public static class Program
{
    const string Help = @"Commands:
  hack | inventory | perks | shop | ranks   toolbar buttons
  cases | skins | caseshop                  inventory: filters, case shop button
  buy N | sellcase N | open N | sellskin N  by position in the list (from 0)
  spin                                      the case reel's Open button
  upgrade N                                 perk N's upgrade button
  purchase N                                shop item N (0-4 money packs, 5 remove ads)
  freecase | double                         free case / double earnings videos
  rate | ratenow | later | never            rate button, then the rate screen's buttons
  alert N | close                           alert button N / close the alert, else the top screen
  download                                  the download screen
  back | wait N | quit                      back key, run N seconds, quit";

    public static void Main()
    {
        GameScene.Build();
        // Half a second of frames lets the scene start up before the first listing.
        Run(0.5f);
        Console.WriteLine(Screen());
        string line;
        // ReadLine gives null at end of input, which ends the loop as quit does.
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words[0] == "quit")
            {
                break;
            }
            string answer;
            try
            {
                // A missing or non-numeric second word gives -1, which every numbered command
                // treats as out of range: "buy x" answers No case -1.
                answer = Command(words[0], words.Length > 1 && int.TryParse(words[1], out int n) ? n : -1);
            }
            catch (Exception e)
            {
                // An exception from game code becomes the answer and is logged, and the loop goes
                // on.
                answer = "Error: " + e.Message;
                Debug.LogException(e);
            }
            Console.WriteLine("> " + line.Trim());
            Console.WriteLine(answer ?? Screen());
        }
        EngineLoop.Shutdown();
    }

    /// <summary>Runs frames for that many seconds, or until the game quits.</summary>
    public static void Run(float seconds)
    {
        // Steps are 0.02 s, so half a second is about 25 frames; t is a float sum and may give one
        // more. Stops early once the game asks to quit.
        for (float t = 0f; t < seconds && !EngineLoop.QuitRequested; t += GameScene.Step)
        {
            EngineLoop.Frame(GameScene.Step);
        }
    }

    /// <summary>
    /// Does what the player's tap does, then runs half a second of frames. Returns null, or why the
    /// command does not fit (nothing changed then).
    /// </summary>
    public static string Command(string name, int n)
    {
        string why;
        switch (name)
        {
            case "hack":
            case "inventory":
            case "perks":
            case "shop":
            case "ranks":
                var toolbar = Tappable<BottomToolbar>("toolbar", out why);
                if (toolbar == null) return why;
                // Hack presents the main menu itself rather than calling the toolbar.
                if (name == "hack") MainMenuViewController.Instance.PresentViewController();
                if (name == "inventory") toolbar.OpenInventory();
                if (name == "perks") toolbar.OpenPerks();
                if (name == "shop") toolbar.OpenShop();
                if (name == "ranks") toolbar.OpenRanks();
                // Every toolbar tap is also reported to the AdManager and plays the button sound.
                AdManager.Instance.ToolbarButtonPressed();
                SFXManager.Instance.PlayButtonSound();
                break;
            case "cases":
            case "skins":
            case "caseshop":
                var inventory = Tappable<InventoryViewController>("inventory", out why);
                if (inventory == null) return why;
                if (name == "cases") inventory.FilterCases();
                if (name == "skins") inventory.FilterSkins();
                if (name == "caseshop") inventory.OpenCaseShop();
                break;
            case "buy":
                var caseShop = Tappable<CaseShopViewController>("case shop", out why);
                if (caseShop == null) return why;
                // The index counts active CaseShopButtons under the grid, in hierarchy order from
                // 0.
                var shopButton = Pick(caseShop, n, s => s.content.GetComponentsInChildren<CaseShopButton>());
                if (shopButton == null) return "No case " + n + " in the case shop.";
                shopButton.BuyCase();
                break;
            case "sellcase":
            case "open":
                var caseList = Tappable<InventoryViewController>("inventory", out why);
                if (caseList == null) return why;
                var caseIcon = Pick(caseList, n, v => v.caseContent.GetComponentsInChildren<CaseIcon>());
                if (caseIcon == null) return "No case " + n + " in the inventory's case list.";
                if (name == "open") caseIcon.OpenCase(); else caseIcon.SellCase();
                break;
            case "sellskin":
                var skinList = Tappable<InventoryViewController>("inventory", out why);
                if (skinList == null) return why;
                var skinIcon = Pick(skinList, n, v => v.skinContent.GetComponentsInChildren<SkinIcon>());
                if (skinIcon == null) return "No skin " + n + " in the inventory's skin list.";
                skinIcon.SellSkin();
                break;
            case "spin":
                var opening = Tappable<CaseOpeningViewController>("case reel", out why);
                if (opening == null) return why;
                // The overlay with the Open button marks a case that is waiting. activeSelf reads
                // the overlay's own flag, not its parents'.
                if (!opening.hideOverlay.activeSelf) return "No case is waiting to be opened.";
                opening.OpenCaseBtnPressed();
                break;
            case "upgrade":
                var perks = Tappable<PerksViewController>("perks screen", out why);
                if (perks == null) return why;
                // perks is the array GameScene filled, so 0 is HackSpeed and 3 is DefuseKit.
                var perk = Pick(perks, n, p => p.perks);
                if (perk == null) return "No perk " + n + " on the perks screen.";
                perk.UpgradePerk();
                break;
            case "purchase":
                var shop = Tappable<ShopViewController>("shop", out why);
                if (shop == null) return why;
                // Bounded by Unibill's product list, which is empty until Initialise loads it, so
                // every purchase is refused before that.
                if (n < 0 || n >= Unibill.Unibiller.AllPurchasableItems.Length) return "No item " + n + " in the shop.";
                // Item 5 is remove ads; once its button is gone, buying it is refused.
                if (n == 5 && shop.removeAdsButton == null) return "There is no remove ads button: ads were removed.";
                shop.PurchaseItem(n);
                break;
            case "freecase":
            case "double":
            case "rate":
                var menu = Tappable<MainMenuViewController>("main menu", out why);
                if (menu == null) return why;
                if (name == "rate" && menu.rateGameBtn == null) return "There is no rate button.";
                if (name == "freecase") AdManager.Instance.WatchVideoForCase();
                if (name == "double") AdManager.Instance.WatchVideoForExtraEarning();
                if (name == "rate") menu.OpenRateGame();
                break;
            case "ratenow":
            case "later":
            case "never":
                var rate = Tappable<RateGameViewController>("rate screen", out why);
                if (rate == null) return why;
                if (name == "ratenow") rate.RateGame();
                if (name == "later") rate.Later();
                if (name == "never") rate.NeverShowAgain();
                break;
            case "alert":
                // With no alert open, Present gives null and Pick then gives null, so one message
                // covers both cases.
                var button = Pick(Present<ZALVITIAAlertViewController>(), n, AlertButtons);
                if (button == null) return "No button " + n + " on an alert.";
                // Invoking onClick runs the button's listeners as a tap would.
                button.onClick.Invoke();
                break;
            case "close":
                var alertShown = Present<ZALVITIAAlertViewController>();
                if (alertShown != null && !alertShown.closeBtn.gameObject.activeSelf) return "This alert has no close button: answer it.";
                // An open alert closes first; otherwise the last entry of activeViewControllers
                // that does not stay open and is not the main menu.
                var top = (IViewController)alertShown
                    ?? FMGUIManager.activeViewControllers.LastOrDefault(v => !v.StayOpen && !(v is MainMenuViewController));
                if (top == null) return "There is no screen to close.";
                top.CloseViewController();
                break;
            case "download":
                DownloadVC.Instance.PresentViewController();
                break;
            case "back":
                EngineLoop.PressKey(KeyCode.Escape);
                break;
            case "wait":
                if (n < 0) return "wait takes a number of seconds.";
                // Returns straight after its own frames, so no extra half second follows.
                Run(n);
                return null;
            case "help":
                return Help;
            default:
                return "Unknown command. Type help.";
        }
        Run(0.5f);
        return null;
    }

    /// <summary>The open screen of that type, else null.</summary>
    private static T Present<T>() where T : FMGUIViewController<T>, new()
    {
        return FMGUIManager.activeViewControllers.OfType<T>().FirstOrDefault();
    }

    /// <summary>
    /// The open screen of that type if the player can tap it, else null and why: not open, or
    /// turned off under a screen over it (an alert, the reel, the award).
    /// </summary>
    private static T Tappable<T>(string title, out string why) where T : FMGUIViewController<T>, new()
    {
        var view = Present<T>();
        // why stays null only for an open, interactable screen, and only then is the view
        // returned.
        why = view == null ? "The " + title + " is not open." : view.IsInteractable ? null : "The " + title + " is under another screen.";
        return why == null ? view : null;
    }

    /// <summary>
    /// A null view and any index outside the list, negative or past the end, give null instead of
    /// throwing, so callers answer with one message.
    /// </summary>
    private static TItem Pick<TView, TItem>(TView view, int index, Func<TView, TItem[]> items) where TView : class where TItem : class
    {
        if (view == null || index < 0)
        {
            return null;
        }
        var all = items(view);
        return index < all.Length ? all[index] : null;
    }

    /// <summary>The alert's active buttons: the master button and the ones made beside it.</summary>
    public static Button[] AlertButtons(ZALVITIAAlertViewController alert)
    {
        // GameScene puts only the master button under this parent, and the buttons made beside it
        // share that parent. GetComponentsInChildren leaves out inactive ones.
        return alert.masterButtonPrefab.transform.parent.gameObject.GetComponentsInChildren<Button>();
    }

    /// <summary>
    /// Each open screen with its labels and button titles, then money, rank and cases opened.
    /// </summary>
    public static string Screen()
    {
        // One section per open screen, in activeViewControllers order, then the status line. Money
        // has two decimals, so 12.5 prints $12.50.
        var lines = new List<string>();
        foreach (var vc in FMGUIManager.activeViewControllers.OfType<MonoBehaviour>())
        {
            lines.Add("== " + vc.GetType().Name + " ==");
            Describe(vc.transform, lines);
        }
        lines.Add(string.Format("Money: ${0:0.00} | Rank: {1} | Cases opened: {2}",
            DataHolder.Money, RankSystem.currentRank.name, RankSystem.CaseOpened));
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>
    /// Each active child is classed by its first matching kind: a control gives one bracketed line
    /// of its texts, an item a numbered line, a text its own lines, and any other node is searched
    /// further down. Numbering restarts at #0 for each node.
    /// </summary>
    private static void Describe(Transform node, List<string> lines)
    {
        int item = 0;
        foreach (var child in Enumerable.Range(0, node.childCount).Select(node.GetChild).ToList())
        {
            var go = child.gameObject;
            if (!go.activeInHierarchy)
            {
                continue;
            }
            // Rich-text tags such as <b> are removed and line breaks become spaces. Empty texts
            // are dropped, so GameScene's blank labels never print.
            var texts = go.GetComponentsInChildren<Text>().Select(t => Regex.Replace(t.text, "<[^>]+>", string.Empty).Replace("\n", " ").Trim())
                .Where(t => t.Length > 0).ToArray();
            if (go.GetComponent<Selectable>() != null)
            {
                // Texts inside a control or item are all gathered here, and their nodes are not
                // walked again.
                lines.Add("  [" + string.Join(" ", texts) + "]");
            }
            else if (go.GetComponent<ItemIcon>() != null || go.GetComponent<CaseIcon>() != null || go.GetComponent<CaseShopButton>() != null || go.GetComponent<Perk>() != null)
            {
                lines.Add("  #" + item++ + " " + string.Join(" | ", texts));
            }
            else if (go.GetComponent<Text>() != null)
            {
                lines.AddRange(texts.Select(t => "  " + t));
            }
            else
            {
                Describe(child, lines);
            }
        }
    }
}
