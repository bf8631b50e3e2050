using TMPro;
using UnityEngine;

/// <summary>
/// Popup telling what is missing for a purchase: cards (with how many), coins or gems.
/// </summary>
public class MenuNotEnoughtStuff : MonoBehaviour
{
    [Header("Objects")]
    public CustomAnimation thisAnim;
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtInfo;

    [Header("Variables")]
    public bool isVisible;
    /// <summary>
    /// Set by a purchase; every Show in the same frame is ignored, so the tap that bought something
    /// does not also report the next level's shortfall. Cleared at the end of the frame.
    /// </summary>
    public bool BLOCKED;

    public void Show(int missingCards)
    {
        if (BLOCKED) return;
        txtTitle.text = LocalizationManager.i.GetText(LString.POP_NO_CARDS);
        txtInfo.text = string.Format(LocalizationManager.i.GetText(LString.POP_COLL_MORE), missingCards);
        Open();
    }

    /// <summary>
    /// true: coins are short; false: gems are short.
    /// </summary>
    public void Show(bool coinsNotGems)
    {
        if (BLOCKED) return;
        txtTitle.text = LocalizationManager.i.GetText(coinsNotGems ? LString.POP_NO_MONEY : LString.POP_NO_GEMS);
        txtInfo.text = LocalizationManager.i.GetText(LString.POP_VISIT_SHOP);
        Open();
    }

    public void Hide()
    {
        isVisible = false;
        thisAnim.Hide(0);
    }

    void Open()
    {
        isVisible = true;
        thisAnim.Show(0);
    }

    void LateUpdate()
    {
        BLOCKED = false;
    }
}
