/*
 * Widens or narrows a bottom menu button and shows or hides its CustomAnimation children to match.
 * Awake copies visibleOnStart two levels down, into each child and its own childAnimations, and
 * sets the size at once. Show and Hide tween the size over 0.25 seconds and return early when
 * already in the requested state.
 */
using DG.Tweening;
using UnityEngine;

public class MenuButtonBottom : MonoBehaviour
{
    [Header("Child Animations")]
    public CustomAnimation[] childAnimations;

    [Header("Variables")]
    public bool visibleOnStart;
    public bool isVisible;
    RectTransform tr;

    private void Awake()
    {
        for (int a = 0; a < childAnimations.Length; a++)
        {
            for (int b = 0; b < childAnimations[a].childAnimations.Length; b++) 
            {
                childAnimations[a].childAnimations[b].visibleOnStart = visibleOnStart;
            }

            childAnimations[a].visibleOnStart = visibleOnStart;
        }

        isVisible = visibleOnStart;
        tr = GetComponent<RectTransform>();

        // Sets sizeDelta directly rather than tweening, so the button starts at its final size.
        if (isVisible)
        {
            tr.sizeDelta = new Vector2(300f, 160f);
        }
        else
        {
            tr.sizeDelta = new Vector2(195f, 160f);
        }
    }

    public void Show()
    {
        if (isVisible == true)
        {
            return;
        }

        isVisible = true;
        // Only the width changes, from 195 to 300; height stays 160.
        tr.DOSizeDelta(new Vector2(300f, 160f), 0.25f);

        for (int a = 0; a < childAnimations.Length; a++)
        {
            // Inactive children are skipped and keep their old state, though isVisible still
            // flips.
            if (childAnimations[a].gameObject.activeInHierarchy == true)
            {
                childAnimations[a].Show();
                childAnimations[a].ShowAllChildren();
            }
        }
    }

    public void Hide()
    {
        if (isVisible == false)
        {
            return;
        }

        isVisible = false;
        tr.DOSizeDelta(new Vector2(195f, 160f), 0.25f);

        for (int a = 0; a < childAnimations.Length; a++)
        {
            if (childAnimations[a].gameObject.activeInHierarchy == true)
            {
                childAnimations[a].Hide();
                childAnimations[a].HideAllChildren();
            }
        }
    }
}
