/*
 * Main menu screen that shows the four upgrade rates from DataHolder and offers a rate-game
 * button. While enabled, it listens for the daily reward manager finishing and counts one start-up
 * each time. It refreshes its labels on Start and every time the view opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuViewController : FMGUIViewController<MainMenuViewController>
{
    public Text hackManagerSpeedLabel;
    public Text defuseKitSpeedLabel;
    public Text defuseSpeedLabel;
    public Text hackingSpeedLabel;
    public GameObject rateGameBtn;

    public override string ResourceName
    {
        get { return "MainMenuViewController"; }
    }

    private void OnDisable()
    {
        DailyRewardManager.ERewardManagerFinished -= OnRewardManagerFinished;
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps exactly one handler attached for
        // each enabled period.
        DailyRewardManager.ERewardManagerFinished += OnRewardManagerFinished;

        // RateGameViewController.NeverShowAgain writes 1 under "rate", and after that the button
        // is destroyed every time the menu enables.
        if (PlayerPrefs.GetInt("rate") == 1)
            Destroy(rateGameBtn);
    }

    private void OnRewardManagerFinished()
    {
        Debug.Log("@OnRewardManagerFinished");

        DataHolder.StartUpCount++;
    }

    void Start()
    {
        UpdateUI();
    }

    public void OpenRateGame()
    {
        RateGameViewController.Instance.PresentViewController();
    }

    protected override void OnViewControllerOpened()
    {
        base.OnViewControllerOpened();

        UpdateUI();
    }

    /// <summary>
    /// Left empty, so presenting the menu while it is already present does nothing.
    /// </summary>
    protected override void AlreadyPresentedDefaultBehaviour(bool withAnimation, System.Action callback)
    {
    }

    public void UpdateUI()
    {
        // The rates are formatted with fixed decimals: a defuse step of 3 shows "3.0%", and a kit
        // step of 0.05 shows "0.0500%/sec".
        defuseSpeedLabel.text = string.Format("Defuse Speed: <color=#25d250>{0:0.0}%</color>",
            DataHolder.DefuseClickStep);
        hackingSpeedLabel.text = "Money Per Tap: <color=#25d250>$" + DataHolder.HackClickStep + "</color>";
        defuseKitSpeedLabel.text = string.Format("Defuse Kit Speed: <color=#25d250>{0:0.0000}%/sec</color>",
            DataHolder.DefuseKitStep);
        hackManagerSpeedLabel.text = string.Format("Hack Manager Speed: <color=#25d250>{0:0.0000}$/sec</color>",
            DataHolder.HackManagerStep);
    }
}
