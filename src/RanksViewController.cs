/*
 * Rank progress screen that shows the current and next rank with their images and names, plus
 * progress toward the next rank's money, tap and case requirements. It rebuilds everything when
 * opened, when a rank is upgraded and when the inventory finishes parsing; it subscribes to those
 * events only while enabled. A progress label turns green once its requirement is met.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RanksViewController : FMGUIViewController<RanksViewController>
{
    public Image currentRankImage;
    public Text currentRankName;
    public Image nextRankImage;
    public Text nextRankName;
    public Text moneyRequiredLabel;
    public Text tapcountRequiredLabel;
    public Text casesOpenedLabel;

    private void OnDisable()
    {
        RankSystem.ERankUpgraded -= HandleERankUpgraded;
        Inventory.EInventoryParseFinished -= HandleEInventoryParseFinished;
    }

    private void OnEnable()
    {
        RankSystem.ERankUpgraded += HandleERankUpgraded;
        Inventory.EInventoryParseFinished += HandleEInventoryParseFinished;
    }

    private void HandleEInventoryParseFinished()
    {
        SetRanks();
    }

    private void HandleERankUpgraded(Rank currentRank)
    {
        SetRanks();
    }

    protected override void AlreadyPresentedDefaultBehaviour(bool withAnimation, Action callback)
    {
    }

    protected override void OnViewControllerOpened()
    {
        base.OnViewControllerOpened();

        SetRanks();
    }

    private void SetRanks()
    {
        // A new sprite is created on every refresh from the whole rank texture, with a centered
        // pivot.
        currentRankImage.sprite = Sprite.Create(RankSystem.currentRank.image,
            new Rect(0f, 0f, RankSystem.currentRank.image.width, RankSystem.currentRank.image.height), Vector2.one/2f);
        currentRankName.text = RankSystem.currentRank.name;

        nextRankImage.sprite = Sprite.Create(RankSystem.NextRank.image,
            new Rect(0f, 0f, RankSystem.NextRank.image.width, RankSystem.NextRank.image.height), Vector2.one/2f);
        nextRankName.text = RankSystem.NextRank.name;

        // Money
        var greenColor = "<color=#66BB55>";
        var whiteColor = "<color=#ffffff>";

        // The comparison is >=, so meeting the requirement exactly counts: 100 earned against 100
        // required is shown green.
        var colorToUse = RankSystem.MoneyEarned >= RankSystem.NextRank.moneyRequirement ? greenColor : whiteColor;
        // Money earned is shown with two decimals and the requirement with its default text, so
        // 12.3 earned against 50 shows "12.30/50".
        moneyRequiredLabel.text = colorToUse + string.Format("{0:0.00}", RankSystem.MoneyEarned) + "/"
                                  + RankSystem.NextRank.moneyRequirement + "</color>";
        colorToUse = RankSystem.ClickCount >= RankSystem.NextRank.clicksCountRequirement
            ? greenColor
            : whiteColor;
        // Tap count and requirement appear as plain numbers, for example "40/100" in white until
        // the count reaches 100.
        tapcountRequiredLabel.text = colorToUse + RankSystem.ClickCount + "/"
                                     + RankSystem.NextRank.clicksCountRequirement + "</color>";

        colorToUse = RankSystem.CaseOpened >= RankSystem.NextRank.casesOpenedRequirement ? greenColor : whiteColor;
        // The cases-opened label follows the same rule, colored green from the moment CaseOpened
        // reaches the requirement.
        casesOpenedLabel.text = colorToUse + RankSystem.CaseOpened + "/" + RankSystem.NextRank.casesOpenedRequirement +
                                "</color>";
    }
}
