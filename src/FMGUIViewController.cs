/*
 * Turns a canvas into a view that can be presented and closed, and that FMGUIManager coordinates.
 * Init caches the canvas components and configures them. PresentViewController initializes lazily,
 * registers with the manager and records the instance in the static subViews list. It then calls
 * SetViewState(true), which raises the opened event the manager handles, and runs a DOTween
 * scale-up. Closing reverses these steps: the subViews entry is removed at once, and the state
 * change follows immediately, one frame later, or after the scale-down tween.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// These five components are the ones CacheComponents reads, so Unity keeps each of them on the
/// same GameObject.
/// </summary>
[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(CanvasScaler))]
[RequireComponent(typeof(GraphicRaycaster))]
public class FMGUIViewController<T> : ZALVITIASingletonBase<T>, IViewController where T : FMGUIViewController<T>, new() {

    /// <summary>
    /// Target of SetViewSize and the scale animations; CacheComponents falls back to this object's
    /// RectTransform when it is left unset.
    /// </summary>
    public RectTransform ParentUIElement;
    public enum ViewControllerPriority
    {
        NORMAL,
        HIGH
    }

    /// <summary>
    /// Uses the runtime type, so each subclass reports its own class name.
    /// </summary>
    public override string ResourceName
    {
        get
        {
            return this.GetType().Name;
        }
    }
    public event Action<IViewController> EViewControllerOpened;
    public event Action<IViewController> EViewControllerClosed;

    /// <summary>
    /// Holds the last size passed to SetViewSize; it keeps its default when Init receives
    /// Vector2.zero.
    /// </summary>
    protected Vector2 viewSize;

    protected CanvasScaler m_canvasScaler;
    protected GraphicRaycaster m_raycaster;
    protected CanvasGroup m_canvasgroup;
    protected Canvas m_canvas;
    protected RectTransform m_transform;

    /// <summary>
    /// Copied from subViews.Count after each toggle. Because subViews is static, the count covers
    /// all open instances of T, but only the calling instance's field is updated.
    /// </summary>
    public int subviewsCount = 0;

    /// <summary>
    /// FMGUIManager reads this through DisableOtherUIElements when this controller opens without
    /// closing the others.
    /// </summary>
    public bool disableOtherUIElements = true;

    public bool IsRootViewController = false;

    /// <summary>
    /// Makes FMGUIManager close the other active controllers when this one opens, and makes a
    /// non-animated close defer its state change by one frame.
    /// </summary>
    public bool closeOtherActiveViewControllers = false;

    /// <summary>
    /// Destroys the GameObject at the end of SetViewState(false), after the closed event and hook
    /// have run.
    /// </summary>
    public bool RemoveInstanceAfterClose = false;

    /// <summary>
    /// Presenting then instantiates a copy and presents the copy, so this object itself is not
    /// presented.
    /// </summary>
    public bool allowMultipleInstances = false;

    public bool AnimateViewController = true;

    /// <summary>
    /// Exempts this controller from being closed by another controller that closes the others when
    /// it opens.
    /// </summary>
    public bool stayOpen = false;

    /// <summary>
    /// Set only at the end of the five-argument Init. It makes repeated Init calls return early and
    /// triggers the default Init from PresentViewController.
    /// </summary>
    private bool wasInitialized;

    /// <summary>
    /// There is one list per closed type T, shared by all of its instances. It holds the instances
    /// that were presented and whose close has not yet started.
    /// </summary>
    protected static List<T> subViews = new List<T>();

    public void SetInteraction(bool enable)
    {
        SetInteraction(enable, !enable);
    }

    /// <summary>
    /// hide is independent of enable. The one-argument overload hides the canvas only when it
    /// disables interaction.
    /// </summary>
    public void SetInteraction(bool enable, bool hide) {
        // The null checks make this callable before Init, unlike IsVisible and IsInteractable,
        // which need the cached components.
        if (m_canvasgroup != null) {
            m_canvasgroup.interactable = enable;
        }
        if (m_canvas != null) {
            m_canvas.enabled = !hide;
        }
    }

    public ViewControllerPriority ViewPriority { get; private set; }
    public bool DisableOtherUIElements {
        get {
            return disableOtherUIElements;
        }
    }
    /// <summary>
    /// Written only by SetViewState, so during an animated close it stays true until the tween
    /// completes.
    /// </summary>
    public bool IsPresent
    {
        get; set;
    }
    public bool CloseOtherActiveViewControllers {
        get {
            return closeOtherActiveViewControllers;
        }
    }
    public bool IsVisible
    {
        get
        {
            return m_canvas.enabled;
        }
        private set
        {
            m_canvas.enabled = value;
        }
    }
    public bool IsInteractable {
        get {
            return m_canvasgroup.interactable;
        }
        set {
            m_canvasgroup.interactable = value;
        }
    }
    public bool StayOpen {
        get {
            return this.stayOpen;
        }
    }


    /// <summary>
    /// A root controller presents itself on Awake. Because wasInitialized is still false at that
    /// point, presenting runs the default Init first.
    /// </summary>
    void Awake() {
        if (this.IsRootViewController) {
            this.PresentViewController();
        }
    }
    /// <summary>
    /// Subclasses override this to supply their own parameters; presenting an uninitialized
    /// controller calls this overload.
    /// </summary>
    protected virtual void Init()
    {
        this.Init(Vector2.zero);
    }

    /// <summary>
    /// Passing Vector2.zero leaves the current size of ParentUIElement unchanged.
    /// </summary>
    protected void Init(Vector2 viewSize)
    {
        this.Init(viewSize, CanvasScaler.ScaleMode.ScaleWithScreenSize, RenderMode.ScreenSpaceOverlay);
    }

    protected void Init(Vector2 viewSize, CanvasScaler.ScaleMode scaleMode, RenderMode rendermode)
    {
        this.Init(viewSize, scaleMode, rendermode, true, ViewControllerPriority.NORMAL);
    }

    /// <summary>
    /// Components must be cached before SetCanvasModes and SetViewSize use them. Once initialized,
    /// later calls return early, so any different parameters they pass are ignored.
    /// </summary>
    protected virtual void Init(Vector2 viewSize, CanvasScaler.ScaleMode scaleMode, RenderMode rendermode, bool pixelPerfect, ViewControllerPriority priority)
    {
        if (wasInitialized) {
            return;
        }

        DOTween.Init(true, true, LogBehaviour.Default);

        CacheComponents();
        SetCanvasModes(scaleMode, rendermode, pixelPerfect);
        ViewPriority = priority;
        if (viewSize != Vector2.zero) {
            SetViewSize(viewSize);
        }

        wasInitialized = true;
        Debug.LogWarning(string.Format("Initialized successfully with params:\nviewsize:{0}\nscaleMode:{1}\nrendermode:{2}\npixelperfect:{3}\npriority:{4}", viewSize, scaleMode, rendermode, pixelPerfect, priority));
    }

    /// <summary>
    /// Closes without animation when the component is disabled; the guard in CloseViewController
    /// makes this a no-op if the controller is already closed.
    /// </summary>
    private void OnDisable()
    {
        this.CloseViewController(false);
    }

    /// <summary>
    /// Toggles membership: with subViews [A], calling this with A gives [] and a count of 0, and
    /// calling it again gives [A] and a count of 1.
    /// </summary>
    protected void AddOrRemoveSubview(T view)
    {
        if (subViews.Contains(view))
        {
            subViews.Remove(view);
        }
        else
        {
            subViews.Add(view);
        }

        this.subviewsCount = subViews.Count;
    }

    public virtual void PresentViewController()
    {
        this.PresentViewController(this.AnimateViewController);
    }
    public virtual void PresentViewController(bool withAnimation)
    {
        this.PresentViewController(withAnimation, null);
    }
    /// <summary>
    /// Only the single-instance branch continues past the checks to SetViewState(true). The
    /// multiple-instance branch hands off to a clone, and the already-present branch hands off to
    /// AlreadyPresentedDefaultBehaviour.
    /// </summary>
    public virtual void PresentViewController(bool withAnimation, Action finishedCallback)
    {
        if (!FMGUIManager.CanPresentViewControllers) {
            Debug.LogWarning("--- WARNING! -- You are trying to present a viewcontroller but CanPresentViewControllers is set to false.\nPlease check if this behaviour is desired, if not then set it to true in FMGUIManager! ");
            return;
        }

        if (!this.wasInitialized) {
            Debug.LogWarning("Was not initialized before calling default Init overload");
            this.Init();
            this.PresentViewController(withAnimation, finishedCallback);
            return;
        }

        // Registration must come before SetViewState(true), so that the manager is subscribed when
        // the opened event fires.
        FMGUIManager.RegisterViewController(this);

        if (!IsPresent && !allowMultipleInstances) {
            AddOrRemoveSubview(this as T);
        }
        else if(allowMultipleInstances){
            // The clone is presented as a single instance, so it joins subViews and gets the state.
            T vc = Instantiate(this) as T;
            vc.allowMultipleInstances = false;
            vc.PresentViewController(withAnimation, finishedCallback);
            return;
        }
        else
        {
            Debug.LogWarning("Viewcontroller"+this.name+ " already open running AlreadyPresentedDefaultBehaviour(), overwrite it if you want a different behaviour when a specific viewcontroller is presented already and allowmultipleinstances is not true");
            AlreadyPresentedDefaultBehaviour(withAnimation, finishedCallback);
            return;
        }

        SetViewState(true);

        // Without animation, the view is set to full scale, which an animated close may have left
        // at zero, and finishedCallback is invoked at once.
        if (withAnimation) {
            DefaultOpenAnimation(() => {
                if (finishedCallback != null) {
                    finishedCallback();
                }
            });
        }
        else {
            ParentUIElement.localScale = Vector3.one;
            if (finishedCallback != null) {
                finishedCallback();
            }
        }
    }

    /// <summary>
    /// The default closes the controller at once without animation, so presenting an already open
    /// controller acts as a toggle.
    /// </summary>
    protected virtual void AlreadyPresentedDefaultBehaviour(bool withAnimation, Action callback)
    {
        this.CloseViewController(false);
    }

    public void CloseViewController()
    {
        this.CloseViewController(AnimateViewController);
    }
    public virtual void CloseViewController(bool withAnimation)
    {
        this.CloseViewController(withAnimation, null);
    }
    /// <summary>
    /// Whichever path runs, the subViews entry is removed right away. IsPresent and the closed
    /// event follow immediately, one frame later, or after the 0.25 second tween.
    /// </summary>
    public virtual void CloseViewController(bool withAnimation, Action finishedCallback) {
        // Closing a controller that is not present, or whose close is already under way, does
        // nothing, so OnDisable after a close is a no-op.
        if (!IsPresent || !subViews.Contains(this as T)) {
            return;
        }

        if (withAnimation) {
            DefaultCloseAnimation(()=> {
                this.SetViewState(false);

                if (finishedCallback != null)
                {
                    finishedCallback();
                }
            });
        }
        else {
            // StartCoroutine needs an active and enabled component, so the one-frame deferral is
            // used only in that case and an immediate close is used otherwise.
            if (CloseOtherActiveViewControllers && this.isActiveAndEnabled)
            {
                // --- DO NOT TOUCH --- //
                StartCoroutine(closevc(false));
                // -------------------- //
            }
            else
            {
                SetViewState(false);
            }
        }
        AddOrRemoveSubview(this as T);
    }

    /// <summary>
    /// Waits one frame, then applies e as the view state; the only caller passes false.
    /// </summary>
    IEnumerator closevc(bool e)
    {
        yield return null;
        SetViewState(e);
    }
    /// <summary>
    /// For canvases of the same kind, a higher sortingOrder draws above a lower one; this needs
    /// m_canvas, which Init caches.
    /// </summary>
    public void SetSortOrder(int sortOrder) {
        m_canvas.sortingOrder = sortOrder;
    }

    void CacheComponents() {
        m_transform = this.transform.GetComponent<RectTransform>();
        m_canvasScaler = this.transform.GetComponent<CanvasScaler>();
        m_raycaster = this.transform.GetComponent<GraphicRaycaster>();
        m_canvasgroup = this.transform.GetComponent<CanvasGroup>();
        m_canvas = this.transform.GetComponent<Canvas>();

        if (ParentUIElement == null) {
            ParentUIElement = this.transform.GetComponent<RectTransform>();
            if (ParentUIElement == null) {
                Debug.LogError("ParentUIElement can't be null!");
            }
        }
    }

    /// <summary>
    /// Called from Init after the components are cached; overrides can add further canvas setup.
    /// </summary>
    protected virtual void SetCanvasModes(CanvasScaler.ScaleMode scalemode, RenderMode rendermode, bool pixelPerfect)
    {
        m_canvasScaler.uiScaleMode = scalemode;
        m_canvas.renderMode = rendermode;
        m_canvas.pixelPerfect = pixelPerfect;
    }

    /// <summary>
    /// Visibility, interactability and IsPresent are set before the events, so listeners see the
    /// final state. On close, the event makes FMGUIManager unregister this controller before the
    /// hook runs; the optional Destroy then takes effect at the end of the frame, as Unity defers
    /// it.
    /// </summary>
    protected virtual void SetViewState(bool enabled) {
        this.IsVisible = enabled;
        this.IsInteractable = enabled;
        this.IsPresent = enabled;

        if (enabled) {
            if (EViewControllerOpened != null) {
                EViewControllerOpened(this);
            }
            OnViewControllerOpened();
        }
        else {
            if (EViewControllerClosed != null) {
                EViewControllerClosed(this);
            }
            OnViewControllerClosed();
            if (this.RemoveInstanceAfterClose) {
                Destroy(this.gameObject);
            }
        }
    }

    protected virtual void OnViewControllerOpened() { }
    protected virtual void OnViewControllerClosed() { }

    /// <summary>
    /// For example, a size of (800, 600) sets width 800 and height 600 relative to the current
    /// anchors.
    /// </summary>
    protected virtual void SetViewSize(Vector2 size) {
        ParentUIElement.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
        ParentUIElement.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
        viewSize = size;
    }

    protected virtual void DefaultOpenAnimation()
    {
        this.DefaultOpenAnimation(null);
    }
    /// <summary>
    /// Always restarts from zero scale and tweens to one over 0.25 seconds; the callback runs when
    /// the tween completes.
    /// </summary>
    protected virtual void DefaultOpenAnimation(TweenCallback finishedCallback) {

        // Ends every running tween, including other controllers' animations: each jumps to its end
        // and runs its OnComplete, so a closing controller is still set closed.
        DOTween.KillAll(true);

        if (ParentUIElement.localScale != Vector3.zero)
        {
            ParentUIElement.localScale = Vector3.zero;
        }
        
        var tween = DOTween.To(() => { return ParentUIElement.localScale;},
            x => ParentUIElement.localScale = x, Vector3.one, .25f);

        if (finishedCallback != null) {
            tween.OnComplete(finishedCallback);
        }
    }

    protected virtual void DefaultCloseAnimation()
    {
        DefaultCloseAnimation(null);
    }
    /// <summary>
    /// Shrinks from the current scale to zero over 0.25 seconds. Only the caller's callback marks
    /// the view closed; the parameterless overload just shrinks it.
    /// </summary>
    protected virtual void DefaultCloseAnimation(TweenCallback finishedCallback) {

        // Ends every running tween as the opening animation does.
        DOTween.KillAll(true);

        var tween = DOTween.To(() => { return ParentUIElement.localScale; },
            x => ParentUIElement.localScale = x, Vector3.zero, .25f);
        if (finishedCallback != null) {
            tween.OnComplete(finishedCallback);
        }
    }
}
