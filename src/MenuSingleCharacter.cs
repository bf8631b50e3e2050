/*
 * Drives one character card in a character menu. It reads the entry at X.i.characters[charID] and
 * shows that character's rarity tint, locked or unlocked art, ability text, card-collection
 * progress and selected marker. Init must run first, because it caches that character and the
 * card's sibling index; later calls to Init, and the Refresh methods, repaint from that cached
 * state. A first click runs a coroutine that calls UIManager.i.MenuCharDeselectCharacters, raises
 * this card to the top and tweens it larger with a glow and its action buttons. A click after that
 * opening finishes opens the info panel, and DeselectCharacter reverses the opening.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuSingleCharacter : MonoBehaviour
{
    [Header("Objects")]
    public Image sprCardGlow;
    public RectTransform sprCardStroke, tr;
    [Space]
    public GameObject sprChar, sprCharSelected, sprCharLocked;
    public Image sprCharRarity;
    public TextMeshProUGUI txtCharacterPower;
    public Image sprCharacterPower;
    public Image sprCollectedCards;
    public RectTransform progCollectedCards;
    public TextMeshProUGUI txtCollectedCards;
    public RectTransform trUpgradeReady;
    public ParticleSystem psUpgradeReady;
    [Space]
    public RectTransform trTxtSelected;
    public RectTransform trInfoButton;
    public Image sprInfoBg;
    public Image sprInfoIco;
    [Space]
    public Button btnUnlock;
    public Button btnSelect;
    public Button btnUpgrade;
    [Header("Variables")]
    public int charID;
    public Color[] clrInfoBackgrounds; // 0 = locked / 1 = unlocked / 2 = selected
    public Color[] clrInfoIcons;       // 0 = locked / 1 = unlocked / 2 = selected
    /// <summary>
    /// Stays -1 until the first Init records the card's place among its siblings. DeselectCharacter
    /// restores that place after the opening moved the card to the end.
    /// </summary>
    int siblingIndex = -1;
    /// <summary>
    /// After the first Init, later Init calls only repaint through RefreshInfo and keep the cached
    /// character and sibling index.
    /// </summary>
    private bool WAS_INITIALIZED = false;

    private SingleCharacter character;
    /// <summary>
    /// Becomes true only in the OnComplete of the opening sequence, so a click during the opening
    /// tween starts another opening instead of showing info.
    /// </summary>
    private bool isSelected;

    /// <summary>
    /// Must run before any Refresh, Deselect or click method, because they all dereference the
    /// cached character.
    /// </summary>
    public void Init()
    {
        if (WAS_INITIALIZED)
        {
            RefreshInfo();
            return;
        }
        character = X.i.characters[charID];
        siblingIndex = tr.GetSiblingIndex();

        // Checks are made in order, so the first match wins. For example, charID 7 fails the
        // common test (not below 6 and not 17) and passes the uncommon test, which gives
        // characterColors[1]. Each branch then sets the alpha of that colour to half.
        if (this.charID < 6 || this.charID == 17) // common
        {
            sprCharRarity.color = X.i.characterColors[0];
            sprCharRarity.color = new Color(sprCharRarity.color.r, sprCharRarity.color.g, sprCharRarity.color.b, .5f);
        }
        else if (this.charID < 10 || this.charID == 19 || this.charID == 21) // uncommon
        {
            sprCharRarity.color = X.i.characterColors[1];
            sprCharRarity.color = new Color(sprCharRarity.color.r, sprCharRarity.color.g, sprCharRarity.color.b, .5f);
        }
        else if (this.charID < 14 || this.charID == 23 || this.charID == 25) // rare
        {
            sprCharRarity.color = X.i.characterColors[2];
            sprCharRarity.color = new Color(sprCharRarity.color.r, sprCharRarity.color.g, sprCharRarity.color.b, .5f);
        }
        else // super-rare
        {
            sprCharRarity.color = X.i.characterColors[3];
            sprCharRarity.color = new Color(sprCharRarity.color.r, sprCharRarity.color.g, sprCharRarity.color.b, .5f);
        }

        // Hides the glow by tweening its alpha to 0 over zero duration. The glow and stroke are
        // reset to their closed size of 610x770 and 616x775.
        DOTween.ToAlpha(() => sprCardGlow.color, x => sprCardGlow.color = x, 0, 0);
        sprCardGlow.rectTransform.sizeDelta = new Vector2(610, 770);
        sprCardStroke.sizeDelta = new Vector2(625 - 9, 784 - 9);
        sprCardGlow.gameObject.SetActive(true);
        sprCharSelected.SetActive(false);
        // The info colours are set here by lock state and are overwritten further down when this
        // card is the selected one, so this order must stay.
        if (this.character.unlocked)
        {
            sprCharLocked.SetActive(false);
            sprChar.SetActive(true);
            this.sprInfoBg.color = this.clrInfoBackgrounds[1];
            this.sprInfoIco.color = this.clrInfoIcons[1];
        }
        else
        {
            sprCharLocked.SetActive(true);
            sprChar.SetActive(false);
            this.sprInfoBg.color = this.clrInfoBackgrounds[0];
            this.sprInfoIco.color = this.clrInfoIcons[0];
        }
        // Casts mainAbil to an int and subtracts 1, so an ability value of 1 maps to
        // sprAbilityIcons[0]. This sprite is set only on the first Init, not in RefreshInfo.
        this.sprCharacterPower.sprite = X.i.sprAbilityIcons[(int)this.character.mainAbil - 1];
        sprCharacterPower.SetNativeSize();
        this.txtCharacterPower.text = this.character.GetShortAbilityText();
        // The hue is given in degrees and divided by 360 because Color.HSVToRGB takes values from
        // 0 to 1. One hue is used when the character is ready to upgrade and the other when it is
        // not.
        this.sprCollectedCards.color = this.character.ReadyToUpgrade ? Color.HSVToRGB(84.0f / 360.0f, .7f, .78f) : Color.HSVToRGB(210.0f / 360.0f, .79f, .74f);
        this.progCollectedCards.anchoredPosition = Vector2.zero;
        // The bar's x position is the fraction of collected cards times 515. For example, 3 of 10
        // cards gives 154.5, and the bar is set to the full 515 once ReadyToUpgrade is true.
        this.progCollectedCards.DOAnchorPosX(this.character.ReadyToUpgrade ? 515 : (float)this.character.currCards / (float)this.character.RequiredCards * 515, 0f);
        this.txtCollectedCards.text = this.character.currCards + "/" + this.character.RequiredCards;
        this.trUpgradeReady.localScale = this.character.ReadyToUpgrade ? Vector2.one : Vector2.zero;
        if (this.character.ReadyToUpgrade)
        {
            this.psUpgradeReady.Play();
        }
        else
        {
            this.psUpgradeReady.Stop();
        }
        this.trTxtSelected.localScale = Vector2.zero;
        this.trInfoButton.localScale = Vector2.zero;
        if (X.i.selectedCharacter == this.charID)
        {
            this.trTxtSelected.localScale = Vector2.one;
            this.sprCharSelected.SetActive(true);
            this.sprInfoBg.color = this.clrInfoBackgrounds[2];
            this.sprInfoIco.color = this.clrInfoIcons[2];
        }
        // The closed card sits at 92% scale. Opening the card tweens it to 1 and DeselectCharacter
        // tweens it back to 0.92.
        tr.localScale = Vector2.one * .92f;
        WAS_INITIALIZED = true;
    }

    /// <summary>
    /// Repeats the Init repaint without reloading the character or the ability sprite. It ends with
    /// an immediate DeselectCharacter, which snaps the card closed and clears isSelected.
    /// </summary>
    public void RefreshInfo()
    {
        DOTween.ToAlpha(() => sprCardGlow.color, x => sprCardGlow.color = x, 0, 0);
        sprCardGlow.rectTransform.sizeDelta = new Vector2(610, 770);
        sprCardStroke.sizeDelta = new Vector2(625 - 9, 784 - 9);
        sprCardGlow.gameObject.SetActive(true);
        sprCharSelected.SetActive(false);
        if (this.character.unlocked)
        {
            sprCharLocked.SetActive(false);
            sprChar.SetActive(true);
            this.sprInfoBg.color = this.clrInfoBackgrounds[1];
            this.sprInfoIco.color = this.clrInfoIcons[1];
        }
        else
        {
            sprCharLocked.SetActive(true);
            sprChar.SetActive(false);
            this.sprInfoBg.color = this.clrInfoBackgrounds[0];
            this.sprInfoIco.color = this.clrInfoIcons[0];
        }
        this.txtCharacterPower.text = this.character.GetShortAbilityText();
        this.sprCollectedCards.color = this.character.ReadyToUpgrade ? Color.HSVToRGB(84.0f / 360.0f, .7f, .78f) : Color.HSVToRGB(210.0f / 360.0f, .79f, .74f);
        this.progCollectedCards.anchoredPosition = Vector2.zero;
        this.progCollectedCards.DOAnchorPosX(this.character.ReadyToUpgrade ? 515 : (float)this.character.currCards / (float)this.character.RequiredCards * 515, 0f);
        this.txtCollectedCards.text = this.character.currCards + "/" + this.character.RequiredCards;
        this.trUpgradeReady.localScale = this.character.ReadyToUpgrade ? Vector2.one : Vector2.zero;
        if (this.character.ReadyToUpgrade)
        {
            this.psUpgradeReady.Play();
        }
        else
        {
            this.psUpgradeReady.Stop();
        }
        this.trTxtSelected.localScale = Vector2.zero;
        this.trInfoButton.localScale = Vector2.zero;
        if (X.i.selectedCharacter == this.charID)
        {
            this.trTxtSelected.localScale = Vector2.one;
            this.sprCharSelected.SetActive(true);
            this.sprInfoBg.color = this.clrInfoBackgrounds[2];
            this.sprInfoIco.color = this.clrInfoIcons[2];
        }

        // With immediate set, the close sequence completes at once, so the card is at closed scale
        // and size and its buttons are hidden before this method returns.
        DeselectCharacter(true);
    }

    /// <summary>
    /// Repaints only the lock state. If the unlock button is visible because the card is open, it
    /// is swapped for the upgrade button, so a newly unlocked card can be upgraded without closing
    /// it.
    /// </summary>
    public void RefreshLockedStatus()
    {
        if (this.character.unlocked)
        {
            sprCharLocked.SetActive(false);
            sprChar.SetActive(true);
            this.sprInfoBg.color = this.clrInfoBackgrounds[1];
            this.sprInfoIco.color = this.clrInfoIcons[1];

            if (btnUnlock.gameObject.activeInHierarchy)
            {
                btnUnlock.gameObject.SetActive(false);
                btnUpgrade.gameObject.SetActive(true);
            }
        }
        else
        {
            sprCharLocked.SetActive(true);
            sprChar.SetActive(false);
            this.sprInfoBg.color = this.clrInfoBackgrounds[0];
            this.sprInfoIco.color = this.clrInfoIcons[0];
        }
    }

    /// <summary>
    /// Repeats the progress repaint from Init and also enables the upgrade button only when
    /// ReadyToUpgrade is true.
    /// </summary>
    public void RefreshCardCount()
    {
        this.sprCollectedCards.color = this.character.ReadyToUpgrade ? Color.HSVToRGB(84.0f / 360.0f, .7f, .78f) : Color.HSVToRGB(210.0f / 360.0f, .79f, .74f);
        this.progCollectedCards.anchoredPosition = Vector2.zero;
        this.progCollectedCards.DOAnchorPosX(this.character.ReadyToUpgrade ? 515 : (float)this.character.currCards / (float)this.character.RequiredCards * 515, 0f);
        this.txtCollectedCards.text = this.character.currCards + "/" + this.character.RequiredCards;
        this.trUpgradeReady.localScale = this.character.ReadyToUpgrade ? Vector2.one : Vector2.zero;
        if (this.character.ReadyToUpgrade)
        {
            this.psUpgradeReady.Play();
        }
        else
        {
            this.psUpgradeReady.Stop();
        }
        btnUpgrade.interactable = character.ReadyToUpgrade;
    }

    /// <summary>
    /// The marker, selected art and info colours follow whether X.i.selectedCharacter equals
    /// charID.
    /// </summary>
    public void RefreshSelectedStatus()
    {
        this.trTxtSelected.localScale = X.i.selectedCharacter == this.charID ? Vector2.one : Vector2.zero;
        this.sprCharSelected.SetActive(X.i.selectedCharacter == this.charID);
        if (X.i.selectedCharacter == this.charID)
        {
            this.sprInfoBg.color = this.clrInfoBackgrounds[2];
            this.sprInfoIco.color = this.clrInfoIcons[2];

            // When this card is open and has just become the selected one, the select button is
            // scaled to zero and then deactivated. The glow and stroke shrink to the one-row
            // height of 770+111, because only the upgrade button remains.
            if (isSelected)
            {
                btnSelect.transform.DOScale(0, 0).OnComplete(() => btnSelect.gameObject.SetActive(false));
                sprCardGlow.rectTransform.DOSizeDelta(new Vector2(610, 770 + 111), 0);
                sprCardStroke.DOSizeDelta(new Vector2(625 - 9, 784 - 9 + 111), 0);
                return;
            }
        }
        else
        {
            if (this.character.unlocked)
            {
                this.sprInfoBg.color = this.clrInfoBackgrounds[1];
                this.sprInfoIco.color = this.clrInfoIcons[1];
            }
            else
            {
                this.sprInfoBg.color = this.clrInfoBackgrounds[0];
                this.sprInfoIco.color = this.clrInfoIcons[0];
            }
        }
    }

    public void RefreshCharLevel()
    {
        this.txtCharacterPower.text = this.character.GetShortAbilityText();
    }

    /// <summary>
    /// The click sound always plays. The first click opens the card and a click after the opening
    /// finishes opens the info panel.
    /// </summary>
    public void OnCharacterClicked()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);
        if (isSelected)
        {
            UIManager.i.MenuCharShowInfo(charID);
        }
        else
        {
            StartCoroutine(enOnCharacterClicked());
        }
    }

    public void OpenCharacterInfo()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);
        UIManager.i.MenuCharShowInfo(charID);
    }

    /// <summary>
    /// The panel receives the number of missing cards, RequiredCards minus currCards, so 4 of 10
    /// collected passes 6. The character info is then opened.
    /// </summary>
    public void OpenCharacterFromBlockedBtn()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);
        UIManager.i.menuNotEnoughPanel.Show(character.RequiredCards - character.currCards);
        UIManager.i.MenuCharShowInfo(charID);
    }

    /// <summary>
    /// Can be called on a card that is already closed; it then plays the shrink tween again from
    /// the current values.
    /// </summary>
    public void DeselectCharacter(bool immediate = false)
    {
        isSelected = false;
        // A pending open sequence is killed so it cannot grow the card back and select it.
        DOTween.Kill(this);
        // Puts the card back at the sibling index recorded by Init, undoing SetAsLastSibling from
        // the opening.
        tr.SetSiblingIndex(siblingIndex);
        var seq = DOTween.Sequence();


        // The buttons are hidden first, then the glow fades, and the card, glow, stroke and info
        // button shrink together. The info button shrinks over 0.15 s while the rest take 0.05 s.
        seq.AppendCallback(() =>
        {
            btnUnlock.gameObject.SetActive(false);
            btnSelect.gameObject.SetActive(false);
            btnUpgrade.gameObject.SetActive(false);
        }).
        Append(DOTween.ToAlpha(() => sprCardGlow.color, x => sprCardGlow.color = x, 0, .05f)).
        Join(tr.DOScale(.92f, .05f)).
        Join(sprCardGlow.rectTransform.DOSizeDelta(new Vector2(610, 770), .05f)).
        Join(sprCardStroke.DOSizeDelta(new Vector2(625 - 9, 784 - 9), .05f)).
        Join(trInfoButton.DOScale(0, .15f));

        if (immediate == true)
            seq.Complete();
    }

    /// <summary>
    /// Builds the opening animation for this card, called from OnCharacterClicked when the card is
    /// not yet open.
    /// </summary>
    private IEnumerator enOnCharacterClicked()
    {
        // Only for charID 3, the tutorial phase is shown when CheckTutorialPhase(false) returns
        // true.
        if (charID == 3)
        {
            if (UIManager.i.CheckTutorialPhase(false))
                UIManager.i.ShowTutorialPhase();
        }

        UIManager.i.MenuCharDeselectCharacters();
        int[] sizes = new int[2];
        // Heights are chosen by how many buttons will show. A locked card shows only unlock, and
        // the selected card shows only upgrade, so both add 111 (881 and 886). Any other card
        // shows select and upgrade, which adds 111+116 (997 and 1002).
        if (character.unlocked == false || character.ID == X.i.selectedCharacter)
        {
            sizes[0] = 770 + 111;
            sizes[1] = 784 - 9 + 111;
        }
        else
        {
            sizes[0] = 770 + 111 + 116;
            sizes[1] = 784 - 9 + 111 + 116;
        }
        // Moving the card to the last sibling draws it over its neighbours while it grows.
        tr.SetAsLastSibling();
        yield return new WaitForEndOfFrame();

        // Targeting this sequence at this card lets DOTween.Kill(this) in DeselectCharacter stop
        // it before its OnComplete sets isSelected.
        var seq = DOTween.Sequence().SetTarget(this);

        seq.AppendInterval(.05f);
        seq.AppendCallback(() =>
        {
            if (character.unlocked == false)
            {
                btnUnlock.transform.localScale = Vector2.zero;
                btnUnlock.gameObject.SetActive(true);
                btnUnlock.transform.DOScale(1f, .15f);
            }
            else
            {
                if (character.ID == X.i.selectedCharacter)
                {
                    this.btnUpgrade.transform.localScale = Vector2.zero;
                    this.btnUpgrade.interactable = character.ReadyToUpgrade;
                    this.btnUpgrade.gameObject.SetActive(true);
                    this.btnUpgrade.transform.DOScale(1f, .15f);
                }
                else
                {
                    // The select and upgrade buttons each scale in over 0.075 s, with the upgrade
                    // button delayed by 0.075 s. Together they take the same 0.15 s as a single
                    // button.
                    this.btnSelect.transform.localScale = Vector2.zero;
                    this.btnSelect.gameObject.SetActive(true);
                    this.btnSelect.transform.DOScale(1f, .075f);
                    this.btnUpgrade.transform.localScale = Vector2.zero;
                    this.btnUpgrade.interactable = character.ReadyToUpgrade;
                    this.btnUpgrade.gameObject.SetActive(true);
                    this.btnUpgrade.transform.DOScale(1f, .075f).SetDelay(.075f);
                }
            }
        }).
        Append(DOTween.ToAlpha(() => sprCardGlow.color, x => sprCardGlow.color = x, 1, .15f)).
        Join(tr.DOScale(1f, .15f)).
        Join(sprCardGlow.rectTransform.DOSizeDelta(new Vector2(610, sizes[0]), .15f)).
        Join(sprCardStroke.DOSizeDelta(new Vector2(625 - 9, sizes[1]), .15f)).
        Join(trInfoButton.DOScale(1, .15f)).
        OnComplete(() => isSelected = true);
    }

    /// <summary>
    /// Does nothing for a locked character apart from the click sound. Otherwise it stores the new
    /// selection, saves, refreshes the power-ups, and only then asks UIManager to refresh the
    /// selected state of the cards.
    /// </summary>
    public void OnSelectCharacterClicked()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);
        if (character.unlocked == true) //Unlocked
        {
            X.i.selectedCharacter = charID;
            X.i.SaveSmall();
            X.i.RefreshCharacterPowerUps();
            UIManager.i.MenuCharRefreshSelectedCharacters();
        }
    }
}
