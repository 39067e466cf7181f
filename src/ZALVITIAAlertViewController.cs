using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ZALVITIAAlertViewController : FMGUIViewController<ZALVITIAAlertViewController>
{
	public Text textBody;
	public Text windowTitleLabel;
	public Button masterButtonPrefab;
	public Button closeBtn;

	public string defaultButtonTitle = "OK";
	List<Button> createdButtons = new List<Button>();

	public override string ResourceName{
		get {
			return "AlertViewController";
		}
	}
		
	/// <summary>
	/// Empty override; a repeat present performs no default behaviour, and the alert methods close
	/// and reopen instead.
	/// </summary>
	protected override void AlreadyPresentedDefaultBehaviour (bool withAnimation,System.Action callback)
	{
	}

	public void PresentAlertView (string message){
		PresentAlertView (message, defaultButtonTitle);
	}

	public void PresentAlertView (string message, string buttonTitle){
		PresentAlertView (message, buttonTitle, defaultButtonTitle);
	}

	public void PresentAlertView (string message, string buttonTitle, string windowTitle){
		// Short overloads use one button, and the two-string form reuses the default button title
		// as the window title.
		PresentAlertView (message, 1, windowTitle, buttonTitle);
	}

	public void PresentAlertView (string message, int buttonCount, string windowTitle, params string[] buttonTitle){
		PresentAlertView (null, message, buttonCount, windowTitle, buttonTitle);
	}
	
	public void PresentAlertView (System.Action<Button,int> callback, string message, int buttonCount, string windowTitle, params string[] buttonTitle){
		// Callback overload forces canvas cache and keeps the close button visible.
		PresentAlertView (true,false,callback, message, buttonCount, windowTitle, buttonTitle);
	}

	public void PresentAlertView (bool forceCanvasCache,bool hideCloseBtn,System.Action<Button,int> callback, string message, int buttonCount, string windowTitle, params string[] buttonTitle){

		// An alert already on screen is closed without animation, then rebuilt with the new
		// content.
		if (IsPresent) {
			CloseViewController(false);
			PresentAlertView(forceCanvasCache,hideCloseBtn,callback, message, buttonCount, windowTitle, buttonTitle);
			return;
		}
		base.PresentViewController ();
		// The reused master button drops the listeners of the alert before.
		masterButtonPrefab.onClick.RemoveAllListeners ();
		closeBtn.gameObject.SetActive (!hideCloseBtn);
		// Button count is limited to 0 through 4; a larger count is cut to 4.
		buttonCount = Mathf.Clamp (buttonCount, 0, 4);
		textBody.text = message; //always set the message first because the script needs a layout calculation
		if (windowTitle != null) {
			windowTitleLabel.text = windowTitle;
		}

		if (!masterButtonPrefab.gameObject.activeSelf) {
			masterButtonPrefab.gameObject.SetActive(true);
		}
		if (buttonCount == 0) {
			masterButtonPrefab.gameObject.SetActive (false);
		}
		//if there is just one button its the master prefab (you cant delete the master prefab or it will return null references)
		else if (buttonCount == 1) {
			// The single master button also closes the view on click, without the animation that
			// would kill other tweens; this listener is added on every one-button call.
			masterButtonPrefab.onClick.AddListener (() => {CloseViewController (false);});
		}
	
	
		if (buttonTitle != null && buttonTitle.Length != buttonCount) {
			Debug.LogWarning ("You didn't provide title for the same count of buttons you initialized!");
		}

		// Extra buttons from the previous alert are destroyed; the master prefab is never
		// destroyed, only reused.
		if (createdButtons.Count > 0) {
			foreach (Button btn in createdButtons) {
				Destroy (btn.gameObject);
			}
			createdButtons = new List<Button>();
		}

		Button[] createdBtns = new Button[buttonCount];
		for (int i=0; i<buttonCount; ++i) {
			if (i == 0) {
				createdBtns [i] = masterButtonPrefab; //only reuse master prefab once
			} else {
				createdBtns [i] = Instantiate (masterButtonPrefab);
				createdButtons.Add(createdBtns[i]);
				createdBtns [i].transform.SetParent (masterButtonPrefab.transform.parent, false);
			}

			//assign button titles if provided
			if (buttonTitle.Length > i && buttonTitle [i] != null) {
					createdBtns [i].GetComponentInChildren<Text> ().text = buttonTitle [i];
			} else {
					createdBtns [i].GetComponentInChildren<Text> ().text = defaultButtonTitle;
			}

			//assign on touch events if provided
			if (callback != null) {
					Button btn = createdBtns [i];
					// Index copied so each closure keeps its own value instead of the loop
					// variable.
					int btnIndex = i;
					
					UnityEngine.Events.UnityAction del = null;
					// The view closes before the callback, so an alert the callback presents stays;
					// the listener then removes itself so a reused master button does not fire old
					// callbacks.
					del = () => {
						CloseViewController (false);
						callback (btn, btnIndex);
						btn.onClick.RemoveListener (del);
					};
				
					btn.onClick.AddListener (del);
			}
		}
	}
}
