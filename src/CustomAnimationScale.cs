using UnityEngine;

/// <summary>
/// Scales the object from zero up to visibleScale when shown, and back to zero when hidden.
/// </summary>
public class CustomAnimationScale : CustomAnimation
{
    [Header("Scale")]
    public Vector3 visibleScale = Vector3.one;

    Vector3 from;

    protected override void BeginAnimation()
    {
        from = transform.localScale;
    }

    protected override void ApplyAnimation(bool show, float p)
    {
        transform.localScale = from + ((show ? visibleScale : Vector3.zero) - from) * p;
    }

    protected override void SetState(bool show)
    {
        transform.localScale = show ? visibleScale : Vector3.zero;
    }
}
