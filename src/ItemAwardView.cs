/*
 * Shows an awarded case or item and records the award in local inventory storage. Each
 * PresentViewController overload first presents the view and fills itemIcon. It then builds a
 * LocalCase or LocalSkin and writes it with ORJsonSerializer under "LocalInventory/Cases" or
 * "LocalInventory/Skins", using a name derived from the data. Closing the view also closes a
 * present case-opening screen and counts one opened case.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemAwardView : FMGUIViewController<ItemAwardView>
{
    public ItemIcon itemIcon;

    public override string ResourceName
    {
        get { return "ItemAwardView"; }
    }

    public override void PresentViewController()
    {
        base.PresentViewController();
    }

    public void PresentViewController(Case withCaseData)
    {
        base.PresentViewController();

        // The sprite covers the whole case texture, and its pivot of one half on each axis centers
        // it.
        itemIcon.itemImage.sprite = Sprite.Create(withCaseData.icons.CaseIconImage,
            new Rect(0f, 0f, withCaseData.icons.CaseIconImage.width, withCaseData.icons.CaseIconImage.height),
            Vector2.one / 2f);

        itemIcon.weaponTypeLabel.text = withCaseData.caseName;
        // This overload does not call InitWithData, so the skin label and ribbon tint are reset
        // here explicitly.
        itemIcon.skinNameLabel.text = string.Empty;
        itemIcon.ribbonImage.color = Color.white;

        LocalCase caseToWrite = new LocalCase();
        caseToWrite.name = withCaseData.caseName;

        var localCaseSerializer = new ORJsonSerializer<LocalCase>();
        // The case name is the record name, so awarding the same case twice writes under the same
        // name; what happens to an existing record is decided by SerializeData.
        localCaseSerializer.SerializeData(withCaseData.caseName, "LocalInventory/Cases", caseToWrite);
    }

    protected override void OnViewControllerClosed()
    {
        base.OnViewControllerClosed();

        // Only when a case-opening screen is present does closing this view close it too and
        // increment CasesOpened; otherwise closing counts nothing.
        if (FMGUIManager.IsViewControllerTypePresent<CaseOpeningViewController>())
        {
            CaseOpeningViewController.Instance.CloseViewController();

            AdManager.Instance.CasesOpened++;
        }
    }

    public void PresentViewController(string knifeTypeName, ItemData withItemData)
    {
        base.PresentViewController();

        itemIcon.InitWithData(withItemData);

        var skinToWrite = new LocalSkin();
        skinToWrite.isKnife = true;
        skinToWrite.parentContainerName = knifeTypeName;
        // Spaces, asterisks and question marks are stripped in turn, so "M9 Bayonet *" becomes
        // "M9Bayonet".
        skinToWrite.parentContainerName = skinToWrite.parentContainerName.Replace(" ", string.Empty);
        skinToWrite.parentContainerName = skinToWrite.parentContainerName.Replace("*", string.Empty);
        skinToWrite.parentContainerName = skinToWrite.parentContainerName.Replace("?", string.Empty);
        skinToWrite.skinName = withItemData.skinName;
        Debug.Log("PresentViewController knife knifetypename: " + knifeTypeName);
        skinToWrite.rarity = withItemData.rarity;

        var localSkinSerializer = new ORJsonSerializer<LocalSkin>();
        // Knife records are named "Knife_" plus the skin name, so knives of different types with
        // the same skin name share a record name; the cleaned type name is kept only inside the
        // record.
        localSkinSerializer.SerializeData("Knife_" + withItemData.skinName, "LocalInventory/Skins", skinToWrite);
    }

    public void PresentViewController(ItemData withItemData, string parentCaseName)
    {
        base.PresentViewController();

        itemIcon.InitWithData(withItemData);

        LocalSkin skinToWrite = new LocalSkin();
        skinToWrite.isKnife = false;
        skinToWrite.skinName = withItemData.skinName;
        // Unlike the knife path, the parent case name is stored unchanged.
        skinToWrite.parentContainerName = parentCaseName;
        skinToWrite.rarity = withItemData.rarity;

        var localSkinSerializer = new ORJsonSerializer<LocalSkin>();
        // The record name joins weapon type and skin name with an underscore, for example
        // "AK47_Redline".
        localSkinSerializer.SerializeData(withItemData.weaponType + "_" + withItemData.skinName,
            "LocalInventory/Skins", skinToWrite);
    }
}
