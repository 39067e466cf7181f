/*
 * Scrolling strip tile that moves left each frame at CaseOpeningViewController's scrollSpeed. Once
 * it passes x = -230, it jumps 1050 to the right and takes a new random item, so a fixed set of
 * tiles loops endlessly. Reset restores its Awake position.
 */
using System;
using UnityEngine;

public class ScrollViewPoolElement : MonoBehaviour
{
    public event Action<ScrollViewPoolElement> EElementNeedsReset;
    private RectTransform rtrans;
    private ItemIcon icon;
    private Vector2 startingPosition;

    // In Awake, since the screen's OnViewControllerOpened calls Reset before the first Start.
    void Awake()
    {
        rtrans = GetComponent<RectTransform>();
        startingPosition = rtrans.anchoredPosition;
        icon = GetComponent<ItemIcon>();
    }

    void Start()
    {
        icon.InitWithData(CaseOpeningViewController.Instance.GetRandomItem());
    }

    public void Reset()
    {
		Debug.Log("@INSIDE RESET scroll pool element position BEFORE: " + rtrans.anchoredPosition.ToString());
        rtrans.anchoredPosition = startingPosition;
		Debug.Log("@INSIDE RESET scroll pool element position AFTER: " + rtrans.anchoredPosition.ToString());
    }


    public void Update()
    {
        transform.Translate(new Vector3(-CaseOpeningViewController.Instance.scrollSpeed * Time.deltaTime, 0f, 0f));

        // A tile at -232 moves to 818 and gets a fresh icon.
        if (rtrans.anchoredPosition.x <= -230f)
        {
            rtrans.anchoredPosition += new Vector2(1050f, 0f);
            
            icon.InitWithData(CaseOpeningViewController.Instance.GetRandomItem());
        }
    }
}
