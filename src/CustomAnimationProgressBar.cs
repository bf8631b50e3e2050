using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Progress bar: trBar is the fill, drawn as its localScale.x. Shown, the bar fills from its
/// current width to percProgress over showTime with showEase; hidden, it is empty.
/// </summary>
public class CustomAnimationProgressBar : CustomAnimation
{
    [Header("Bar")]
    public RectTransform trBar;
    public float percProgress;

    float from;

    /// <summary>
    /// Redraws the bar at percProgress: at once when immediate, otherwise animated like Show but
    /// without changing visible or firing the show callbacks.
    /// </summary>
    public void UpdateBar(bool immediate)
    {
        DOTween.Kill(this);
        if (immediate)
        {
            Draw(percProgress);
            return;
        }
        float start = trBar.localScale.x;
        DOTween.To(() => 0f, p => Draw(start + (percProgress - start) * p), 1f, showTime).SetEase(showEase).SetTarget(this);
    }

    /// <summary>
    /// Tints the fill's Image.
    /// </summary>
    public void SetColor(Color color)
    {
        trBar.GetComponent<Image>().color = color;
    }

    protected override void BeginAnimation()
    {
        from = trBar.localScale.x;
    }

    protected override void ApplyAnimation(bool show, float p)
    {
        Draw(from + ((show ? percProgress : 0f) - from) * p);
    }

    protected override void SetState(bool show)
    {
        Draw(show ? percProgress : 0f);
    }

    void Draw(float fill)
    {
        Vector3 scale = trBar.localScale;
        scale.x = fill;
        trBar.localScale = scale;
    }
}
