/*
 * Shows the bottom toolbar and selects the hack button each time inventory parsing finishes,
 * listening only while enabled. Each public method presents one singleton screen: inventory,
 * perks, shop or ranks.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomToolbar : FMGUIViewController<BottomToolbar>
{
	public Button hackBtn;

	/// <summary>
	/// Removing the handler here pairs with OnEnable, so a parse that finishes while the toolbar is
	/// disabled does not present it.
	/// </summary>
	void OnDisable() {
		Inventory.EInventoryParseFinished -= HandleEInventoryParseFinished;
	}
	
	void OnEnable() {
		Inventory.EInventoryParseFinished += HandleEInventoryParseFinished;
	}
	
	private void HandleEInventoryParseFinished ()
	{
		PresentViewController ();
        hackBtn.Select();
	}
	
	public void OpenInventory(){
		InventoryViewController.Instance.PresentViewController ();
	}
	
	public void OpenPerks(){
        PerksViewController.Instance.PresentViewController();
	}
	
	public void OpenShop(){
		ShopViewController.Instance.PresentViewController ();
	}
	public void OpenRanks()
	{
		RanksViewController.Instance.PresentViewController();
	}
}
