using System;
using TMPro;
using UnityEngine;

/// <summary>
/// In-run notice (new best distance or score): shows the text for showDuration seconds, hides it,
/// and then calls onCompl.
/// </summary>
public class GameDistanceRan : MonoBehaviour
{
    [Header("Objects")]
    public CustomAnimation thisAnim;
    public TextMeshProUGUI txtInfo;

    [Header("Variables")]
    public float showDuration = 2f;
    public Action onCompl;

    public void Show(string text)
    {
        txtInfo.text = text;
        thisAnim.onShowAnimationEnd = () =>
        {
            thisAnim.onShowAnimationEnd = null;
            thisAnim.Hide(showDuration);
        };
        thisAnim.onHideAnimationEnd = () =>
        {
            thisAnim.onHideAnimationEnd = null;
            if (onCompl != null) onCompl();
        };
        thisAnim.Show(0);
    }
}
