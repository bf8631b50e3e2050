using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup for a locked chest in a menu slot: start unlocking it (one chest at a time) or open it
/// now for its current gem price. Either choice is saved and closes the popup.
/// </summary>
public class MenuChestPopup : MonoBehaviour
{
    [Header("Objects")]
    public CustomAnimation thisAnim;
    public Image sprBackground;
    public Image sprChest;
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtTime;
    public TextMeshProUGUI txtPrice;
    public Button btnUnlock;

    private MenuSingleChest chest;
    /// <summary>
    /// Called once when the popup has closed; may be null.
    /// </summary>
    private Action onClosed;

    public void Init(MenuSingleChest chest, bool canUnlock, Action onClosed)
    {
        this.chest = chest;
        this.onClosed = onClosed;

        // Sprite lists are indexed by the level minus 2, bronze first.
        int level = (int)chest.chest.level - 2;
        sprBackground.sprite = X.i.sprChestPopupBg[level];
        sprChest.sprite = X.i.sprChestIcons[level];
        txtTitle.text = LocalizationManager.i.GetText(level == 0 ? LString.CH_LVL_BRONZE : level == 1 ? LString.CH_LVL_SILVER : LString.CH_LVL_GOLD);
        txtTime.text = chest.chest.timeToUnlock.TotalHours.ToString() + "h";
        btnUnlock.interactable = canUnlock && !chest.chest.isUnlocking;

        RefreshPrice();
        // While the slot counts down, its price and time follow each tick.
        chest.onTimeTick = RefreshPrice;
    }

    void RefreshPrice()
    {
        txtPrice.text = chest.currPriceInDiamonds.ToString();
        if (chest.counting) txtTime.text = chest.strTime;
    }

    public void Show()
    {
        UIManager.i.ShowBrownOverlay();
        thisAnim.Show(0);
    }

    /// <summary>
    /// Does nothing when not shown, so UIManager.ChestFinished can call it for any slot.
    /// </summary>
    public void Hide()
    {
        if (!thisAnim.visible) return;
        chest.onTimeTick = null;
        UIManager.i.HideBrownOverlay();
        thisAnim.onHideAnimationEnd = () =>
        {
            thisAnim.onHideAnimationEnd = null;
            gameObject.SetActive(false);
            Action closed = onClosed;
            onClosed = null;
            if (closed != null) closed();
        };
        thisAnim.Hide(0);
    }

    /// <summary>
    /// Only while the unlock button is interactable, so one chest unlocks at a time.
    /// </summary>
    public void OnUnlockClicked()
    {
        if (!btnUnlock.interactable) return;
        AudioManager.i.PlaySound(SND_UI.BTN);
        chest.StartUnlocking();
        X.i.SaveChests();
        Hide();
    }

    /// <summary>
    /// Refused with the not-enough-gems popup when the balance is below the price. InstantUnlock
    /// finishes the chest, which closes this popup through UIManager.ChestFinished.
    /// </summary>
    public void OnOpenNowClicked()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);
        int price = chest.currPriceInDiamonds;
        if (X.i.currentGemsCount < price)
        {
            UIManager.i.menuNotEnoughPanel.Show(false);
            return;
        }
        X.i.currentGemsCount -= price;
        UIManager.i.MenuUpdateGemsCount();
        chest.InstantUnlock();
        X.i.SaveChests();
        Hide();
    }
}
