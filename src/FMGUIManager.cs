/*
 * Keeps a static registry of view controllers and reacts to their opened and closed events.
 * RegisterViewController subscribes to a controller's events. When the opened event arrives, the
 * manager either closes the other active controllers or blocks interaction on them, re-raises the
 * event, and adds the controller to activeViewControllers. When the closed event arrives, it
 * unregisters the controller and restores interaction on the remaining ones. The static lists and
 * flags are shared by every caller.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class FMGUIManager : MonoBehaviour
{
    /// <summary>
    /// Raised from the manager's opened handler before the controller is added to
    /// activeViewControllers.
    /// </summary>
    public static event Action<IViewController> EViewControllerOpened;
    /// <summary>
    /// Raised after the closed controller has been unregistered and interaction has been restored
    /// on the rest.
    /// </summary>
    public static event Action<IViewController> EViewControllerClosed;

    private static bool needToInitCanvases;

    private static CanvasGroup[] otherCanvases = null;

    /// <summary>
    /// Holds the last value passed to SetInteractionForOtherCanvases; setting it changes no canvas
    /// by itself.
    /// </summary>
    public static bool UiInteractionEnabled = true;

    /// <summary>
    /// FMGUIViewController.PresentViewController checks this flag and refuses to present while it
    /// is false.
    /// </summary>
    public static bool CanPresentViewControllers = true;

    /// <summary>
    /// A controller enters this list only when its opened event reaches the manager, and leaves it
    /// when its closed event unregisters it.
    /// </summary>
    public static List<IViewController> activeViewControllers = new List<IViewController>();
    /// <summary>
    /// Collects every controller that has been registered; UnRegisterViewController does not remove
    /// entries from it.
    /// </summary>
    public static List<IViewController> allViewControllers = new List<IViewController>();

    public static int currentViewControllersActive = 0;

    public FMGUIManager()
    {

    }

    /// <summary>
    /// Called on each present. A controller that was closed, and so unsubscribed, gets its handlers
    /// attached again here before its opened event fires.
    /// </summary>
    public static void RegisterViewController(IViewController viewController)
    {

        if (!activeViewControllers.Contains(viewController))
        {
            viewController.EViewControllerOpened += OnViewControllerOpened;
            viewController.EViewControllerClosed += OnViewControllerClosed;
        }

        if (!allViewControllers.Contains(viewController))
        {
            allViewControllers.Add(viewController);
        }

        SortViewControllers();
    }

    /// <summary>
    /// Does nothing for a controller that is not in the active list, and leaves its handlers
    /// attached.
    /// </summary>
    public static void UnRegisterViewController(IViewController viewController)
    {
        if (activeViewControllers.Contains(viewController))
        {
            activeViewControllers.Remove(viewController);
            activeViewControllers.TrimExcess();
            viewController.EViewControllerOpened-= OnViewControllerOpened;
            viewController.EViewControllerClosed-= OnViewControllerClosed;

        }
    }

    /// <summary>
    /// After the closed controller is removed, interaction is re-enabled on all controllers still
    /// active; with none left, only the global flag is reset.
    /// </summary>
    private static void OnViewControllerClosed(IViewController vc)
    {
        UnRegisterViewController(vc);
        if (activeViewControllers.Count > 0)
        {
            SetInteractionForOtherCanvases(true, activeViewControllers.ToArray(), false);
        }
        else
        {
            SetInteractionForOtherCanvases(true, null);
        }

        if (EViewControllerClosed != null)
        {
            EViewControllerClosed(vc);
        }

    }

    private static void OnViewControllerOpened(IViewController vc)
    {
        // If the opening controller closes others, each active controller without StayOpen gets
        // CloseViewController with its own animation setting. Otherwise the others are only made
        // non-interactable, and only when DisableOtherUIElements is set.
        if (vc.CloseOtherActiveViewControllers && activeViewControllers.Count > 0)
        {
            for (int i = 0; i < activeViewControllers.Count; i++)
            {
                if (activeViewControllers[i].StayOpen)
                {
                    continue;
                }
                activeViewControllers[i].CloseViewController();
            }
            if (EViewControllerOpened != null)
            {
                EViewControllerOpened(vc);
            }
            activeViewControllers.Add(vc);
        }
        else
        {
            if (vc.DisableOtherUIElements)
            {
                // The opening controller is added to the list only below, so this passes every
                // controller that is already active.
                SetInteractionForOtherCanvases(false, activeViewControllers.FindAll(x => x != vc).ToArray(), true);
            }
            if (EViewControllerOpened != null)
            {
                EViewControllerOpened(vc);
            }
            activeViewControllers.Add(vc);
        }
    }

    /// <summary>
    /// Compares exact runtime types, so an active subclass of T does not count as present.
    /// </summary>
    public static bool IsViewControllerTypePresent<T>()
    {
        for (int i = 0; i < activeViewControllers.Count; i++)
        {
            if (activeViewControllers[i].GetType() == typeof(T))
            {
                return true;
            }
        }
        return false;
    }

    private static void SortViewControllers()
    {

    }

    public static void SetInteractionForOtherCanvases(bool enable, IViewController[] controllers)
    {
        SetInteractionForOtherCanvases(enable, controllers, true);
    }

    /// <summary>
    /// Passes hide as false, so every listed controller stays drawn and only its CanvasGroup
    /// interactability changes. A null or empty array updates only UiInteractionEnabled.
    /// </summary>
    public static void SetInteractionForOtherCanvases(bool enable, IViewController[] controllers, bool includeLegacy)
    {
        UiInteractionEnabled = enable;
        if (controllers != null && controllers.Length > 0)
        {
            for (int i = 0; i < controllers.Length; i++)
            {
                controllers[i].SetInteraction(enable, false);
            }
        }
    }
}
