/*
 * Inventory screen with a cases tab and a skins tab. Rebuilding a tab shows its container and
 * destroys the old icons. It then rereads the saved entries from the "LocalInventory" JSON, looks
 * each one up in Inventory's catalog and stamps it with the saved dataFullPath. Finally it creates
 * one icon per entry and resizes the container. Presenting the screen always rebuilds the cases
 * tab first, and a present call while the screen is already shown does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryViewController : FMGUIViewController<InventoryViewController>
{
    public override string ResourceName
    {
        get { return "InventoryViewController"; }
    }

    public RectTransform skinContent;
    public RectTransform caseContent;
    public Toggle caseFilterButton;
    public Toggle skinFilterButton;
    public SkinIcon skinIconPrefab;
    public CaseIcon casIconPrefab;
    public ScrollRect scrollView;
    private List<Case> localCases = new List<Case>();
    private List<ItemData> localSkins = new List<ItemData>();

    protected override void OnViewControllerOpened()
    {
        base.OnViewControllerOpened();

    }

    protected override void AlreadyPresentedDefaultBehaviour(bool withAnimation, Action callback)
    {
      
    }

    public override void PresentViewController()
    {
        FilterCases();
        base.PresentViewController();
    }

    public void OpenCaseShop()
    {
        CaseShopViewController.Instance.PresentViewController();
    }

    public void FilterCases()
    {
        caseContent.gameObject.SetActive(true);
        skinContent.gameObject.SetActive(false);
       
        localCases.Clear();
        localCases.TrimExcess();

        for (int i = 0; i < caseContent.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so the children stay in place and
            // indexing by i still reaches each one.
            Destroy(caseContent.GetChild(i).gameObject);
        }

        var localCasesParser = new ZALVITIAJsonParser<LocalCase>( "LocalInventory/Cases", null );
        var parsedLocalCases = localCasesParser.ParseJsonData(false);

        if (parsedLocalCases != null)
        {
            for (int i = 0; i < parsedLocalCases.Count; i++)
            {
                // Each saved name must be a key of Inventory.Cases. The catalog entry is what gets
                // shown, and only its dataFullPath comes from the save.
                var savedCase = Inventory.Cases[parsedLocalCases[i].name];

                savedCase.dataFullPath = parsedLocalCases[i].dataFullPath;

                localCases.Add(savedCase);
            }
        }

        // Points the shared ScrollRect at whichever container this tab fills.
        scrollView.content = caseContent;

        if (localCases != null)
        {
            for (int i = 0; i < localCases.Count; i++)
            {
                var iconInstance = Instantiate<CaseIcon>(casIconPrefab);
                iconInstance.InitWithData(localCases[i]);
                iconInstance.GetComponent<RectTransform>().SetParent(caseContent, false);
            }

            // The integer math runs left to right, so 7 cases give 720 + 2800 / 3 = 720 + 933 =
            // 1653.
            caseContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 720 + 400 * localCases.Count / 3);
        }
        // 1 is the top of a ScrollRect, so every rebuild starts scrolled to the top.
        scrollView.verticalNormalizedPosition = 1f;
    }

    public void FilterSkins()
    {      
        caseContent.gameObject.SetActive(false);
        skinContent.gameObject.SetActive(true);
      
        for (int i = 0; i < skinContent.childCount; i++)
        {
            Destroy(skinContent.GetChild(i).gameObject);
        }


        localSkins.Clear();
        localSkins.TrimExcess();

        var localSkinsParser = new ZALVITIAJsonParser<LocalSkin>( "LocalInventory/Skins", null );

        var parsedLocalSkins = localSkinsParser.ParseJsonData(false);

        if (parsedLocalSkins != null)
        {
            for (int i = 0; i < parsedLocalSkins.Count; i++)
            {
                var ls = parsedLocalSkins[i];
                // Knives are looked up in Inventory.Knives under the container name, not in a
                // case's rarity lists.
                if (ls.isKnife)
                {                 
                    // The match is by skinName. The saved dataFullPath is what SkinIcon.SellSkin
                    // later passes to Inventory.RemoveLocalInventoryData.
                    var dat = Inventory.Knives[ls.parentContainerName].Find(x => x.skinName == ls.skinName);
                    dat.dataFullPath = ls.dataFullPath;
                    localSkins.Add(dat);
                    continue;
                }

                ItemData data;
                // The saved rarity chooses which list of the parent case is searched.
                switch (ls.rarity)
                {
                    case ItemData.ITEMRARITY.BLUE:
                        data = Inventory.Cases[ls.parentContainerName].Blue.Find(x => x.skinName == ls.skinName);
                        data.dataFullPath = ls.dataFullPath;
                        break;
                    case ItemData.ITEMRARITY.PURPLE:
                        data = Inventory.Cases[ls.parentContainerName].Purple.Find(x => x.skinName == ls.skinName);
                        data.dataFullPath = ls.dataFullPath;
                        break;
                    case ItemData.ITEMRARITY.PINK:
                        data = Inventory.Cases[ls.parentContainerName].Pink.Find(x => x.skinName == ls.skinName);
                        data.dataFullPath = ls.dataFullPath;
                        break;
                    case ItemData.ITEMRARITY.RED:
                        data = Inventory.Cases[ls.parentContainerName].Red.Find(x => x.skinName == ls.skinName);
                        Debug.Log("dat.dataFullPath: " + data);
                        Debug.Log("ls.dataFullPath: " + ls.dataFullPath);
                        data.dataFullPath = ls.dataFullPath;
                        break;
                    case ItemData.ITEMRARITY.GOLD:
                         data = Inventory.Cases[ls.parentContainerName].Gold.Find(x => x.skinName == ls.skinName);
                        data.dataFullPath = ls.dataFullPath;
                        break;
                    default:
                        // A rarity outside the five stops the rebuild with an exception, after the
                        // old icons have already been queued for destruction.
                        throw new ArgumentOutOfRangeException();
                }

                localSkins.Add(data);

            }
        }

        scrollView.content = skinContent;

        if (localSkins != null)
        {
            for (int i = 0; i < localSkins.Count; i++)
            {
               
                var iconInstance = Instantiate(skinIconPrefab);
            
                iconInstance.InitWithData(localSkins[i]);
                Debug.Log("localskins fullpath: " + localSkins[i].dataFullPath);
                iconInstance.GetComponent<RectTransform>().SetParent(skinContent, false);
            }
            // Uses the same height rule as the cases tab.
            skinContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 720 + 400 * localSkins.Count / 3);
        }
        scrollView.verticalNormalizedPosition = 1f;
    }
}

/// <summary>
/// One saved skin entry as read from "LocalInventory/Skins"; isKnife switches the lookup to
/// Inventory.Knives.
/// </summary>
public class LocalSkin
{
  public ItemData.ITEMRARITY rarity;
  public string skinName;
  public string parentContainerName;
  public bool isKnife;
  public string dataFullPath;
}

/// <summary>
/// One saved case entry from "LocalInventory/Cases", matched to the catalog by name.
/// </summary>
public class LocalCase
{
    public string name;
    public string dataFullPath;
}
