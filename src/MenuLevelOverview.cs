using TMPro;
using UnityEngine;

/// <summary>
/// Map popup: shows the name of the chosen level (1 to 4).
/// </summary>
public class MenuLevelOverview : MonoBehaviour
{
    [Header("Objects")]
    public TextMeshProUGUI txtLevelName;

    [Header("Variables")]
    public int level;

    public void SetLevelInfo(int level)
    {
        this.level = level;
        string[] names = { LString.MP_MAYAN, LString.MP_FROZEN, LString.MP_BERMUDA, LString.MP_UNDERGROUND };
        txtLevelName.text = LocalizationManager.i.GetText(names[level - 1]);
    }
}
