using TMPro;
using UnityEngine;

/// <summary>
/// Keeps a group of texts at one size: Refresh gives every active text of the group the smallest
/// font size among them.
/// </summary>
public class TMProTextAutosizer : MonoBehaviour
{
    public TMP_Text[] texts = new TMP_Text[0];

    public void Refresh()
    {
        float size = -1f;
        for (int i = 0; i < texts.Length; i++)
        {
            if (!texts[i].gameObject.activeInHierarchy) continue;
            if (size < 0f || texts[i].fontSize < size) size = texts[i].fontSize;
        }
        if (size < 0f) return;
        for (int i = 0; i < texts.Length; i++) texts[i].fontSize = size;
    }
}
