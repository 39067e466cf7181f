/*
 * Fills a content container with one ItemIcon for each item of a case named in Inventory.Cases, in
 * Blue, Purple, Pink, Red and then Gold order. It then sets the container's height to fit the
 * icons.
 */
using UnityEngine;

public class CaseCollectionView : MonoBehaviour
{
	public ItemIcon itemiconPrefab;
	public Transform contentContainer;
	
	public void LoadCaseItems (string caseName)
	{
		//load items into the contentcontainer

		Case myCase = Inventory.Cases[caseName];
		// count adds up the icons from all five tiers, and only the height formula below uses it.
		int count = 0;
		for(int i = 0; i < myCase.Blue.Count;i++){
			ItemIcon icon = Instantiate(itemiconPrefab);
			icon.transform.SetParent(contentContainer,false);
			ItemData itemData = myCase.Blue[i];
			icon.InitWithData(itemData);
			count ++;
		}
		
		for(int i = 0; i < myCase.Purple.Count;i++){
			ItemIcon icon = Instantiate(itemiconPrefab);
			icon.transform.SetParent(contentContainer,false);
			ItemData itemData = myCase.Purple[i];
			icon.InitWithData(itemData);
			count ++;
		}
		
		for(int i = 0; i < myCase.Pink.Count;i++){
			ItemIcon icon = Instantiate(itemiconPrefab);
			icon.transform.SetParent(contentContainer,false);
			ItemData itemData = myCase.Pink[i];
			icon.InitWithData(itemData);
			count ++;
		}
		for(int i = 0; i < myCase.Red.Count;i++){
			ItemIcon icon = Instantiate(itemiconPrefab);
			icon.transform.SetParent(contentContainer,false);
			ItemData itemData = myCase.Red[i];
			icon.InitWithData(itemData);
			count ++;
		}
		
		for(int i = 0; i < myCase.Gold.Count;i++){
			ItemIcon icon = Instantiate(itemiconPrefab);
			icon.transform.SetParent(contentContainer,false);
			ItemData itemData = myCase.Gold[i];
			icon.InitWithData(itemData);
			count ++;
		}

		// count/2 is integer division, so an odd icon is not counted: 5 icons give 350 + 175*2 +
		// 75*2 = 850, and an empty case gives 350.
		float height = 350+(175 * (count/2)) +(75 * (count/2));
		contentContainer.transform.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,height);
	}
}
