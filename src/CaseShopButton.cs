/*
 * Shop entry for buying one case. InitWithData must run before BuyCase, because it stores the Case
 * and computes the marked-up price that BuyCase checks and charges. When money is short, BuyCase
 * offers to close the case shop and open the shop; otherwise it asks for confirmation, then
 * charges and shows the case in ItemAwardView.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaseShopButton : MonoBehaviour
{
	public Image caseImage;
	public Text nameLabel;
	public Text priceLabel;
	Case cdata;
	double roundedPrice;

	public void InitWithData(Case data){
		cdata = data;
		caseImage.sprite = Sprite.Create(data.icons.CaseIconImage,new Rect(0,0,data.icons.CaseIconImage.width,data.icons.CaseIconImage.height),Vector2.one/2); 
		nameLabel.text = data.caseName;
		 // The price is casePrice plus 10%, rounded to two decimals: 2.5 becomes 2.75 and is shown
		 // as "$2.75".
		 roundedPrice = System.Math.Round((data.casePrice *1.1f),2);
		priceLabel.text = "$"+roundedPrice.ToString();
	}

	public void BuyCase(){
		// Affordability is compared against the rounded price that is charged below.
		if(DataHolder.Money < (float)roundedPrice){
			ZALVITIAAlertViewController.Instance.PresentAlertView((arg1, arg2) => {
				if(arg2 == 1){
					CaseShopViewController.Instance.CloseViewController();
					ShopViewController.Instance.PresentViewController();	
				}
			},"You don't have enough money to purchase this case ! Press the Shop Button to get some more !",2,"Case Purchase Failed",new string[2]{"Cancel","Shop"});
			return;
		}

		ZALVITIAAlertViewController.Instance.PresentAlertView((arg1, arg2) => {
			if(arg2 == 1){
				DataHolder.RemoveMoney((float)roundedPrice);
				ItemAwardView.Instance.PresentViewController(cdata);
			}
		},"Are you sure you want to purchase "+cdata.caseName+" for ingame money $"+roundedPrice.ToString(),2,"Purchasing Case",new string[2]{"Cancel","Buy"});

	}
}
