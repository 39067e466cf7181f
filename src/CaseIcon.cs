/*
 * Card for one owned case. InitWithData fills its labels and sprite and keeps the Case that
 * SellCase and OpenCase later use. Both actions ask for confirmation through the alert view. On
 * the second button they credit or charge money, remove the case's local inventory entry by
 * dataFullPath and destroy this card.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaseIcon : MonoBehaviour
{
	[HideInInspector]
	public Case caseData;
	
	public Image itemImage;
	public Text openCaseLabel;
	public Text caseNameLabel;
	public Text casePriceLabel;
	
	public void InitWithData (Case caseData)
	{
		// The labels are filled by what they show, not by their names: openCaseLabel gets the case
		// name, caseNameLabel the key price and casePriceLabel the sell price.
		openCaseLabel.text = caseData.caseName;
		caseNameLabel.text = "Buy key : $"+caseData.keyPrice.ToString();
		casePriceLabel.text = "Sell for : $"+caseData.casePrice.ToString();
		itemImage.sprite = Sprite.Create(caseData.icons.CaseIconImage,new Rect(0,0,caseData.icons.CaseIconImage.width,caseData.icons.CaseIconImage.height),Vector2.one/2); 
		this.caseData = caseData;
	}

	public void SellCase(){
		string alert = "Are you sure you want to sell "+caseData.caseName+" for $"+caseData.casePrice+"?";
		ZALVITIAAlertViewController.Instance.PresentAlertView((arg1, arg2) => {
			// Index 1 is the second title in the array, "Sell". "Cancel" at index 0 leaves the
			// money and the card as they are.
			if(arg2 == 1){
                DataHolder.AddMoney(caseData.casePrice);
                RankSystem.MoneyEarned += caseData.casePrice;
				Inventory.RemoveLocalInventoryData(caseData.dataFullPath);
				Destroy(gameObject);
				}
		},alert,2,"Selling Case",new string[2]{"Cancel","Sell"});

	}

	public void OpenCase(){

		// With enough money, confirming charges keyPrice and presents the opening view with this
		// case before removing the inventory entry. Without enough money, the second button opens
		// the shop instead.
		if(DataHolder.Money >= caseData.keyPrice){
			string alert = "Are you sure you want to buy a key and open "+caseData.caseName+" for $"+caseData.keyPrice+"?";
			ZALVITIAAlertViewController.Instance.PresentAlertView((arg1, arg2) => {
				if(arg2 == 1){
					DataHolder.RemoveMoney(caseData.keyPrice);
					CaseOpeningViewController.Instance.PresentViewController(caseData);
					Inventory.RemoveLocalInventoryData(caseData.dataFullPath);
					Destroy(gameObject);
				}},alert,2,"Opening Case",new string[2]{"Cancel","Open"});
		}else{
			string alert = "You don't have enough money to buy a key for and open "+caseData.caseName+", hack some more cases to get more money or press the shop button to get somemore instantly !";
			ZALVITIAAlertViewController.Instance.PresentAlertView((arg1, arg2) => {
				if(arg2 == 1){
					ShopViewController.Instance.PresentViewController();
					}
			},alert,2,"Not Enough Money",new string[2]{"Cancel","Shop"});
			}
	}
}
