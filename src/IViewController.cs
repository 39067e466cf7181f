/*
 * Contract for a screen that can be presented and closed, with optional animation and a completion
 * callback. It raises opened and closed events that pass the controller itself, exposes flags that
 * govern other UI while it is open, and lets callers set its sort order and toggle or hide its
 * interaction.
 */
using System;

public interface IViewController
{
	bool DisableOtherUIElements { get; }
	bool IsPresent { get; set; }
	bool StayOpen { get; }
	bool CloseOtherActiveViewControllers { get; }

	event Action<IViewController> EViewControllerOpened;
	event Action<IViewController> EViewControllerClosed;

	void PresentViewController();

	void PresentViewController(bool withAnimation);

	void PresentViewController(bool withAnimation, Action finishedCallback);

	void CloseViewController();

	void CloseViewController(bool withAnimation);

	void CloseViewController(bool withAnimation, Action finishedCallback);

	void SetSortOrder(int sortOrder);

	void SetInteraction(bool enable);

	void SetInteraction(bool enable, bool hide);
}
