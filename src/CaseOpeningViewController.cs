/*
 * Runs the case-opening screen. GetRandomItem rolls a rarity tier and picks an item of that tier
 * from currentCase, and the scroll pool elements call it to refill their icons as they wrap.
 * OpenCaseBtnPressed tweens scrollSpeed from 1000 down to 0, and the pool elements read that speed
 * every frame. When the tween ends, ScrollingFinished awards the item under the indicator,
 * swapping a gold result for a knife from Inventory.Knives. currentCase must be set through
 * PresentViewController(Case) before the screen opens, since the open handler and GetRandomItem
 * both read it.
 */
using System;
using DG.Tweening;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class CaseOpeningViewController : FMGUIViewController<CaseOpeningViewController>
{
    /// <summary>
    /// The four values act as cumulative thresholds, not separate odds. In the ascending order set
    /// in Start, gold covers rolls below 1 (1%), red 1 to 4 (3%), pink 4 to 10 (6%) and purple 10
    /// to 15 (5%), and blue gets the remaining 85%.
    /// </summary>
    public const double purpleDropChance = 15.0;
    public const double pinkDropChance = 10.0;
    public const double redDropChance = 4.0;
    public const double goldDropChance = 1.0;
    private double[] dropchances;
    public ItemIndicator indicator;
    public CaseCollectionView collectionView;
    public AudioClip openingSound;

    public Case currentCase;
    public Text caseNameLabel;
    public GameObject hideOverlay;
    public Transform upperContentContainer;

    public override string ResourceName
    {
        get { return "CaseOpeningViewController"; }
    }

    public ScrollViewPoolElement[] poolElements;
    private AudioSource audiosource;
    public ScrollRect scroller;
    public bool isScrolling;
    private bool slowingDown;
    private Vector2 scrollPreviousPos;
    public float scrollingTime = 7.5f;
    public float scrollSpeed = 150f;
    // One generator for all draws; ones made in the same moment would repeat their rolls.
    private static readonly System.Random random = new System.Random();

    void Start()
    {
        poolElements = transform.GetComponentsInChildren<ScrollViewPoolElement>();
        // This must stay in ascending order, because GetRandomItem takes the first threshold above
        // the roll.
        dropchances = new[] { goldDropChance, redDropChance, pinkDropChance, purpleDropChance };
        audiosource = GetComponent<AudioSource>();
    }

    private void HandleEElementNeedsReset(ScrollViewPoolElement element)
    {
        // Does the same wrap as ScrollViewPoolElement.Update: it moves the element 1050 to the
        // right and shows a freshly rolled item.
        element.transform.GetComponent<RectTransform>().anchoredPosition += new Vector2(1050f, 0f);
        element.GetComponent<ItemIcon>().InitWithData(GetRandomItem());
    }

    public ItemData GetRandomItem()
    {
        ItemData retVal = null;
        double x = random.NextDouble() * 100.0; // (e.g. 25.324%)

        bool found = false;
        // A roll of 7.2 passes 1 and 4 and stops at 10, the pink tier. A roll of 25.3 exceeds no
        // threshold and falls to blue.
        for ( int i = 0; i < dropchances.Length; i++ )
        {
            if ( dropchances[i] > x )
            {
                // The tier is found by comparing threshold values, so the four constants must stay
                // distinct.
                // A tier with no items leaves retVal null, and the roll falls to blue.
                if (dropchances[i] == purpleDropChance && currentCase.Purple.Count > 0)
                {
                    retVal = currentCase.Purple[UnityEngine.Random.Range(0, currentCase.Purple.Count)];
                }
                else if (dropchances[i] == pinkDropChance && currentCase.Pink.Count > 0)
                {
                    retVal = currentCase.Pink[UnityEngine.Random.Range(0, currentCase.Pink.Count)];
                }
                else if (dropchances[i] == goldDropChance && currentCase.Gold.Count > 0)
                {
                    retVal = currentCase.Gold[UnityEngine.Random.Range(0, currentCase.Gold.Count)];
                }
                else if (dropchances[i] == redDropChance && currentCase.Red.Count > 0)
                {
                    retVal = currentCase.Red[UnityEngine.Random.Range(0, currentCase.Red.Count)];
                }

                found = retVal != null;
                break;
            }
        }

        if ( !found )
        {
            // Blue must hold at least one item, or this index throws.
            retVal = currentCase.Blue[UnityEngine.Random.Range(0, currentCase.Blue.Count)];
        }
        return retVal;
    }

    protected override void OnViewControllerOpened()
    {
        base.OnViewControllerOpened();

        caseNameLabel.text = currentCase.caseName;
        collectionView.LoadCaseItems(currentCase.caseName);

        Debug.Log("CaseOpeningViewController Opened -> poolElements length: " + poolElements);
        for (int i = 0; i < poolElements.Length; i++)
        {
            Debug.Log("Poolelement parent name : " + poolElements[i].transform.parent.name);
            // Puts each tile back at the position it held in Awake.
            poolElements[i].Reset();
        }
        // Kills every running tween, so a scroll left over from an earlier opening stops without
        // calling ScrollingFinished.
        DOTween.Clear();
    }

    public void PresentViewController(Case withCaseData)
    {
        currentCase = withCaseData;
        PresentViewController();
    }

    public void OpenCaseBtnPressed()
    {
        // The setter saves the count and may raise the player's rank.
        RankSystem.CaseOpened++;
        audiosource.PlayOneShot(openingSound);
        hideOverlay.SetActive(false);

        // Each opening randomizes within ±1 s of scrollingTime; e.g. 7.5 gives 6.5–8.5.
        float duration = UnityEngine.Random.Range(scrollingTime - 1, scrollingTime + 1);

        isScrolling = true;
        indicator.gameObject.SetActive(true);
        // Speed restarts at 1000 on each opening. With InOutCirc it falls slowly at first, fastest
        // midway and slowly again near 0, and OnComplete then runs ScrollingFinished.
        scrollSpeed = 1000f;
        DOTween.To(() => scrollSpeed, x => scrollSpeed = x, 0f, duration).SetEase(Ease.InOutCirc).OnComplete(ScrollingFinished);
    }

    void ScrollingFinished()
    {
        var item = indicator.GetCurrentItemData();

        Debug.Log("ScrollingFinished item found: " + item.weaponType + " " + item.skinName + " Rarity: " +
                  item.rarity);
        var wasGold = false;
        string knifeType = null;
        // A gold result with no skin name draws a random knife from Inventory.GetRandomKnife. A
        // gold result with a skin name draws from the knife list stored under that name with its
        // spaces removed.
        if (item.rarity == ItemData.ITEMRARITY.GOLD && string.IsNullOrEmpty(item.skinName))
        {
            item = Inventory.GetRandomKnife();
            // knifeType is the knife's weaponType with "? " and all whitespace stripped.
            knifeType = item.weaponType.Replace("? ", string.Empty);
            knifeType = Regex.Replace(knifeType, @"\s+", string.Empty);
            wasGold = true;
        }
        else if (item.rarity == ItemData.ITEMRARITY.GOLD)
        {
            item.skinName = item.skinName.Replace(" ", string.Empty);

            knifeType = item.skinName;

            var knivesInThisCase = Inventory.Knives[item.skinName];
            item = knivesInThisCase[UnityEngine.Random.Range(0, knivesInThisCase.Count)];

            if (item.weaponType.Contains("?"))
            {
                // The "*" mark is what SkinIcon strips from the weapon name in its sell prompt.
                item.weaponType = item.weaponType.Replace("?", "*");
            }

            Debug.Log("Inside item: " + item.weaponType + " " + item.skinName + " Rarity: " +
                      item.rarity);
            wasGold = true;
        }

        if (!wasGold)
        {
            ItemAwardView.Instance.PresentViewController(item, currentCase.caseName);
            Debug.Log("Not Gold item: " + item.weaponType + "currentCase name: " + currentCase.caseName);
        }
        else
        {
            // Knife awards use the overload that takes knifeType, while other items pass the case
            // name instead.
            ItemAwardView.Instance.PresentViewController(knifeType,item);
            Debug.Log("Was Gold item : " + item.weaponType + "knifetype: " + knifeType);
        }
    }

}
