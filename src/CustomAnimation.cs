using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Show/hide animation of a UI element, run with DOTween. This base class fades the Graphic on its
/// own object between visibleAlpha and 0; CustomAnimationPosition, CustomAnimationScale and
/// CustomAnimationProgressBar animate other values through the same calls. The object's active
/// state is never changed here: callers activate a panel before Show and deactivate it themselves.
/// </summary>
public class CustomAnimation : MonoBehaviour
{
    [Header("Child Animations")]
    public CustomAnimation[] childAnimations = new CustomAnimation[0];

    [Header("Variables")]
    public bool visibleOnStart;
    public bool visible;
    public float showTime = 0.25f;
    public Ease showEase = Ease.OutBack;
    public float hideTime = 0.15f;
    public Ease hideEase = Ease.InCubic;
    public float visibleAlpha = 1f;

    /// <summary>
    /// Fired when a show animation starts, after its delay.
    /// </summary>
    public Action onShowAnimation;
    /// <summary>
    /// Fired when a show animation ends, or at once by ShowImmediate.
    /// </summary>
    public Action onShowAnimationEnd;
    /// <summary>
    /// Fired when a hide animation ends, or at once by HideImmediate.
    /// </summary>
    public Action onHideAnimationEnd;

    bool stateSet;
    Graphic graphic;
    float fromAlpha;

    /// <summary>
    /// visibleOnStart decides the first state, unless Show or Hide was already called.
    /// </summary>
    protected void Start()
    {
        if (stateSet) return;
        visible = visibleOnStart;
        SetState(visible);
    }

    public void Show(float delay = 0f)
    {
        Play(true, delay);
    }

    public void Hide(float delay = 0f)
    {
        Play(false, delay);
    }

    public void ShowAllChildren(float delay = 0f)
    {
        for (int i = 0; i < childAnimations.Length; i++) childAnimations[i].Show(delay);
    }

    public void HideAllChildren(float delay = 0f)
    {
        for (int i = 0; i < childAnimations.Length; i++) childAnimations[i].Hide(delay);
    }

    public void ShowImmediate()
    {
        SetImmediate(true);
    }

    public void HideImmediate()
    {
        SetImmediate(false);
    }

    public void ResetEvents()
    {
        onShowAnimation = null;
        onShowAnimationEnd = null;
        onHideAnimationEnd = null;
    }

    /// <summary>
    /// visible changes at the call; the running animation of this object is killed and the new one
    /// starts from the current look after delay. The tweens target this component, so DOKill on it
    /// stops or completes them.
    /// </summary>
    void Play(bool show, float delay)
    {
        stateSet = true;
        visible = show;
        DOTween.Kill(this);

        Sequence seq = DOTween.Sequence();
        seq.SetTarget(this);
        seq.AppendInterval(delay);
        seq.AppendCallback(() =>
        {
            BeginAnimation();
            if (show && onShowAnimation != null) onShowAnimation();
        });
        seq.Append(DOTween.To(() => 0f, p => ApplyAnimation(show, p), 1f, show ? showTime : hideTime).SetEase(show ? showEase : hideEase));
        seq.OnComplete(() =>
        {
            SetState(show);
            FireEnd(show);
        });
    }

    void SetImmediate(bool show)
    {
        stateSet = true;
        DOTween.Kill(this);
        visible = show;
        SetState(show);
        if (show && onShowAnimation != null) onShowAnimation();
        FireEnd(show);
    }

    void FireEnd(bool show)
    {
        Action end = show ? onShowAnimationEnd : onHideAnimationEnd;
        if (end != null) end();
    }

    /// <summary>
    /// Takes the current look as the start of the animation.
    /// </summary>
    protected virtual void BeginAnimation()
    {
        graphic = GetComponent<Graphic>();
        if (graphic != null) fromAlpha = graphic.color.a;
    }

    /// <summary>
    /// Draws the eased progress p (0 to 1, may overshoot) from the start toward the shown or
    /// hidden look.
    /// </summary>
    protected virtual void ApplyAnimation(bool show, float p)
    {
        if (graphic == null) return;
        Color c = graphic.color;
        c.a = Mathf.Clamp01(fromAlpha + ((show ? visibleAlpha : 0f) - fromAlpha) * p);
        graphic.color = c;
    }

    /// <summary>
    /// Draws the shown or hidden look at once.
    /// </summary>
    protected virtual void SetState(bool show)
    {
        Graphic g = GetComponent<Graphic>();
        if (g == null) return;
        Color c = g.color;
        c.a = show ? visibleAlpha : 0f;
        g.color = c;
    }
}
