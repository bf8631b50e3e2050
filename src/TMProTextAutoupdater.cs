using TMPro;
using UnityEngine;

/// <summary>
/// Static text: holds a localization key and writes its text on the TMP_Text of this object.
/// </summary>
public class TMProTextAutoupdater : MonoBehaviour
{
    public string key;

    public void RefreshLanguage()
    {
        GetComponent<TMP_Text>().text = LocalizationManager.i.GetText(key);
    }
}
