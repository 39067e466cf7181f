/*
 * Shop screen that creates one CaseShopButton per Inventory.Cases entry in Start. When it closes,
 * it has the inventory screen reload its saved case list before the base close runs.
 */
using UnityEngine;

public class CaseShopViewController : FMGUIViewController<CaseShopViewController>
{
    public RectTransform content;
    public CaseShopButton caseShopBtnPrefab;

    protected override void OnViewControllerClosed()
    {
       InventoryViewController.Instance.FilterCases();
        base.OnViewControllerClosed();
    }

    void Start() {

        foreach ( var e in Inventory.Cases )
        {
            var btn = Instantiate(caseShopBtnPrefab);
            btn.InitWithData(e.Value);
            btn.transform.SetParent(content,false);
        }

        // Three buttons per 240-high row, a partial row counted; e.g. 7 cases gives 3 rows,
        // height 720.
        content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 240 * ((Inventory.Cases.Count + 2) / 3));

    }   
}
