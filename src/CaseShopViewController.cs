using UnityEngine;

public class CaseShopViewController : FMGUIViewController<CaseShopViewController>
{
    public RectTransform content;
    public CaseShopButton caseShopBtnPrefab;

    protected override void OnViewControllerClosed()
    {
       // Rebuilds the inventory case list on close so bought cases show up.
       ZALVITIASingletonBase<InventoryViewController>.Instance.FilterCases();
        base.OnViewControllerClosed();
    }

    void Start() {

        foreach ( var e in Inventory.Cases )
        {
            var btn = Instantiate(caseShopBtnPrefab);
            btn.InitWithData(e.Value);
            btn.transform.SetParent(content,false);
        }

        // Three buttons per 240-high row in integer math; e.g. 7 cases gives 7 / 3 = 2 rows,
        // height 480.
        content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 240 * (Inventory.Cases.Count / 3));

    }   
}
