/*
 * Perk screen that reacts to Perk.EPerkUpgraded only while it is enabled. On each upgrade, it
 * shows an alert and copies the upgraded perk's value for its new level into the matching
 * DataHolder rate.
 */
using System;
using UnityEngine;

public class PerksViewController : FMGUIViewController<PerksViewController>
{
    public Perk[] perks;

    public override string ResourceName
    {
        get { return "PerksViewController"; }
    }

    public override void PresentViewController()
    {
        base.PresentViewController();
    }

    private void OnDisable()
    {
        Perk.EPerkUpgraded -= HandleEPerkUpgraded;
    }

    private void OnEnable()
    {
        Perk.EPerkUpgraded += HandleEPerkUpgraded;
    }

    /// <summary>
    /// Left empty, so presenting an already present perk screen does nothing.
    /// </summary>
    protected override void AlreadyPresentedDefaultBehaviour(bool withAnimation, System.Action callback)
    {
    }

    private void HandleEPerkUpgraded(Perk perk)
    {
        ZALVITIAAlertViewController.Instance.PresentAlertView(perk.perkType + "was Upgraded successfully to lvl" +
                                                             perk.currentLevel);

        switch (perk.perkType)
        {
            case Perk.PerkType.HackSpeed:
                // levelValues is indexed by currentLevel, so it needs an entry for every reachable
                // level; reaching level 2, for example, needs at least three values.
                DataHolder.HackClickStep = perk.levelValues[perk.currentLevel];
                break;
            case Perk.PerkType.HackManager:
                DataHolder.HackManagerStep = perk.levelValues[perk.currentLevel];
                break;
            case Perk.PerkType.DefuseSpeed:
                DataHolder.DefuseClickStep = perk.levelValues[perk.currentLevel];
                break;
            case Perk.PerkType.DefuseKit:
                DataHolder.DefuseKitStep = perk.levelValues[perk.currentLevel];
                break;
            default:
                // A perk type outside the four handled ones throws, and by then the alert has
                // already been shown.
                throw new ArgumentOutOfRangeException();
        }
    }
}
