/*
 * Rate-game prompt. Rating or choosing never stores the "rate" flag, which makes the main menu
 * drop its rate button. Rating also opens the store page and adds 5 money.
 */
using UnityEngine;

public class RateGameViewController : FMGUIViewController<RateGameViewController>
{
    public const string iosappnumid = "";
    public const string androidappnumid = "YOUR_APP_ID";

    public void RateGame()
    {
        NeverShowAgain();

        CloseViewController();
        Application.OpenURL("market://details?id=" + androidappnumid);

        DataHolder.AddMoney(5f);
    }

    public void Later()
    {
        CloseViewController();
    }

    public void NeverShowAgain()
    {
        PlayerPrefs.SetInt("rate", 1);
        PlayerPrefs.Save();
        CloseViewController();
    }
}
