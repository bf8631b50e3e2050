/*
 * Sets the RectTransform's anchoredPosition directly with SetState, or blends it toward the
 * visible or hidden position from the start that BeginAnimation records.
 */
using UnityEngine;

/// <summary>
/// Slides the object's anchoredPosition between visiblePosition and hiddenPosition.
/// </summary>
public class CustomAnimationPosition : CustomAnimation
{
    [Header("Positions")]
    public Vector2 visiblePosition;
    public Vector2 hiddenPosition;

    Vector2 from;

    protected override void BeginAnimation()
    {
        from = GetComponent<RectTransform>().anchoredPosition;
    }

    protected override void ApplyAnimation(bool show, float p)
    {
        Vector2 to = show ? visiblePosition : hiddenPosition;
        // The blend is linear from the recorded start. For example, going from (0,0) to (100,50)
        // at p 0.5 gives (50,25).
        GetComponent<RectTransform>().anchoredPosition = new Vector2(from.x + (to.x - from.x) * p, from.y + (to.y - from.y) * p);
    }

    protected override void SetState(bool show)
    {
        GetComponent<RectTransform>().anchoredPosition = show ? visiblePosition : hiddenPosition;
    }
}
