/*
 * Gives a startup reward once the inventory has been parsed, then raises ERewardManagerFinished. A
 * first run gets a fixed $10 gift. Otherwise a reward is given only when the stored lastRewardDate
 * is on an earlier UTC day, chosen at random: a case, money, or a skin based on rank. For money,
 * and when no reward is due, the event is raised directly; case and skin rewards raise it only
 * after ItemAwardView closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardManager : MonoBehaviour
{

	public static event Action ERewardManagerFinished;

	void OnDisable ()
	{
		
		Inventory.EInventoryParseFinished -= HandleEInventoryParseFinished;
		
	}
	
	void OnEnable ()
	{
		
		Inventory.EInventoryParseFinished += HandleEInventoryParseFinished;	
	}
	

	private void HandleEInventoryParseFinished ()
	{
		// The first-run branch returns before CheckForReward, so lastRewardDate is neither read
		// nor written on this path.
		if(DataHolder.isFirstRun){
			ZALVITIAAlertViewController.Instance.PresentAlertView(false,true,(arg1, arg2) => {
				ZALVITIAAlertViewController.Instance.CloseViewController(false);
				DataHolder.AddMoney(10);
				if(ERewardManagerFinished != null){
					ERewardManagerFinished();
				}
			},
			   " Thank you for downloading the game here is $10 you can use to buy stuff in the game!\nEnjoy!"
			   ,1,"Thank You for playing!",new string[1]{"Accept"});
			return;
		}
		if(CheckForReward()){
			AwardRandomReward();
		}
		else
		{
			if(ERewardManagerFinished != null){
				ERewardManagerFinished();
				}			
		}
	}

	/// <summary>
	/// Checks for reward.
	/// </summary>
	/// <returns><c>true</c>, if award random reward was checked, <c>false</c> otherwise.</returns>
	bool CheckForReward(){

		// A missing key falls back to the 1970 date, which counts as an earlier day. The current
		// time is saved right away, so a second check on the same UTC day returns false.
		DateTime defaultDate = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);
		DateTime lastRewardDate = DateTime.Parse(PlayerPrefs.GetString("lastRewardDate",defaultDate.ToString()));		

		if(lastRewardDate.Date < DateTime.UtcNow.Date){
			PlayerPrefs.SetString("lastRewardDate",DateTime.UtcNow.ToString());
			PlayerPrefs.Save();
			return true;
		}
		return false;
	}

	public void AwardRandomReward(){
		// The int overload of Range excludes the upper bound, so rndReward is 0, 1 or 2, one value
		// for each case below.
		int rndReward = UnityEngine.Random.Range(0,3);


		switch(rndReward){
		case 0:
			Case caseDat = Inventory.GetRandomCase();
			ZALVITIAAlertViewController.Instance.PresentAlertView(true,true,(arg1,arg2) => {
				ZALVITIAAlertViewController.Instance.CloseViewController();
				ItemAwardView.Instance.PresentViewController(caseDat);
				// The finished event is raised later by HandleEViewControllerClosed, which removes
				// itself after one call.
				ItemAwardView.Instance.EViewControllerClosed += HandleEViewControllerClosed;},
			   "Your daily random reward was a "+caseDat.caseName+" crack it Open in the Cases and Skins menu ! Enjoy!"
			   ,1,"Your Daily Reward",new string[1]{"Accept"}); 
		break;
		case 1:
			// The money reward equals the rank id, so rankId 5 pays $5.
			int rewardMoney = RankSystem.currentRank.rankId;
			ZALVITIAAlertViewController.Instance.PresentAlertView(false,true,(arg1,arg2) =>{
				ZALVITIAAlertViewController.Instance.CloseViewController(false);
				DataHolder.AddMoney(rewardMoney);
				if(ERewardManagerFinished != null){
					ERewardManagerFinished();
					}
				},"Your daily random reward was "+rewardMoney+" $ ! You can receive more and more daily reward money once you rank up so make sure you track your progress at the Ranks menu !\nEnjoy!"
			   ,1,"Your Daily Reward",new string[1]{"Accept"});
		break;
		case 2:
			ItemData dat = new ItemData();
			Case parentCase = new Case();

			// Traced through the checks below, rank ids map to rarity as follows: below 7 Blue, 7
			// to 9 Purple, 10 to 16 Pink, 17 and up Red. Each matching check overwrites dat and
			// parentCase.
			if(RankSystem.currentRank.rankId < 7)
				dat = Inventory.GetRandomSkinByRarity(ItemData.ITEMRARITY.BLUE,out parentCase);

			if(RankSystem.currentRank.rankId >= 7 && RankSystem.currentRank.rankId < 10)
				dat = Inventory.GetRandomSkinByRarity(ItemData.ITEMRARITY.PURPLE,out parentCase);
			
			if(RankSystem.currentRank.rankId >= 10 && RankSystem.currentRank.rankId < 15)
				dat = Inventory.GetRandomSkinByRarity(ItemData.ITEMRARITY.PINK,out parentCase);

			if(RankSystem.currentRank.rankId >= 10 && RankSystem.currentRank.rankId < 17)
				dat = Inventory.GetRandomSkinByRarity(ItemData.ITEMRARITY.PINK,out parentCase);

			if(RankSystem.currentRank.rankId >= 17)
				dat = Inventory.GetRandomSkinByRarity(ItemData.ITEMRARITY.RED,out parentCase);

			ZALVITIAAlertViewController.Instance.PresentAlertView(true, true, (arg1, arg2) => {
				ZALVITIAAlertViewController.Instance.CloseViewController();
				ItemAwardView.Instance.PresentViewController(dat,parentCase.caseName);
				ItemAwardView.Instance.EViewControllerClosed += HandleEViewControllerClosed;
			},
			                        "Congrats your daily random reward was a "+dat.weaponType+" "+dat.skinName+" skin! Remember you can receive rarer items once you rank up so make sure you track your progress at the Ranks menu !\nEnjoy"
			                        ,1,"Your Daily Reward",new string[1]{"Accept"});
		break;
		}
	}	

	/// <summary>
	/// Raises the finished event once and then unsubscribes itself from the alert's closed event.
	/// </summary>
	private void alertviewClosed (IViewController obj)
	{
		if(ERewardManagerFinished != null){
			ERewardManagerFinished();
		}
		ZALVITIAAlertViewController.Instance.EViewControllerClosed -= alertviewClosed;
	}

	private void HandleEViewControllerClosed (IViewController obj)
	{
		if(ERewardManagerFinished != null){
			ERewardManagerFinished();
		}
		ItemAwardView.Instance.EViewControllerClosed -= HandleEViewControllerClosed;
	}
}
