using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens a chest. Its rewards are credited and saved, and it leaves X.chests, as soon as the panel
/// shows; the chest then flies in from where it was tapped, a tap opens it, each further tap reveals
/// the next card (coins, gems if any, then the chest's cards) and a last tap closes the panel.
/// </summary>
public class MenuChestOpening : MonoBehaviour
{
    [Header("Objects")]
    public CustomAnimation thisAnim;
    public RectTransform trChest;
    public Image sprChest;
    public TextMeshProUGUI txtTap;
    /// <summary>
    /// Card slots in reveal order; a chest fills at most two plus its card count.
    /// </summary>
    public MenuSingleCard[] cards;

    [Header("Variables")]
    public CHEST_STATE state;

    private SingleChest chest;
    private RectTransform trFrom;
    private Vector3 chestHome;
    private int cardCount, revealed;
    private bool art, chars, fullArt, fullChar;

    void Awake()
    {
        chestHome = trChest.position;
    }

    /// <summary>
    /// The slot's chest is kept here, because the caller empties the slot right after.
    /// </summary>
    public void Init(MenuSingleChest menuChest)
    {
        Init(menuChest.chest, menuChest.sprChest.rectTransform);
    }

    public void Init(SingleChest chest, RectTransform from)
    {
        this.chest = chest;
        trFrom = from;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        Credit();

        cardCount = 0;
        revealed = 0;
        for (int i = 0; i < cards.Length; i++) cards[i].Reset();
        cards[cardCount++].SetCoinCard(chest.coinAmm);
        if (chest.gemsAmm > 0) cards[cardCount++].SetGemCard(chest.gemsAmm);
        for (int i = 0; i < chest.cards.Count; i++) cards[cardCount++].SetCard(chest.cards[i]);

        sprChest.sprite = X.i.sprChestIcons[(int)chest.level - 2];
        trChest.position = trFrom.position;
        trChest.DOMove(chestHome, 0.35f);
        txtTap.text = LocalizationManager.i.GetText(LString.CH_OPEN_TAP);

        state = CHEST_STATE.ANIMATING;
        thisAnim.onShowAnimationEnd = () =>
        {
            thisAnim.onShowAnimationEnd = null;
            state = CHEST_STATE.CAN_OPEN;
        };
        thisAnim.Show(0);
    }

    /// <summary>
    /// The panel's tap: opens the chest, then reveals one card per tap, then closes.
    /// </summary>
    public void Tap()
    {
        switch (state)
        {
            case CHEST_STATE.CAN_OPEN:
                AudioManager.i.PlaySound(SND_UI.CHEST_OPEN);
                sprChest.sprite = X.i.sprChestOpenedIcons[(int)chest.level - 2];
                txtTap.text = LocalizationManager.i.GetText(LString.CH_COLLECT_TAP);
                state = CHEST_STATE.CAN_RETRIEVE;
                break;
            case CHEST_STATE.CAN_RETRIEVE:
                AudioManager.i.PlaySound(SND_UI.CARD_SWIPE);
                MenuSingleCard card = cards[revealed++];
                card.gameObject.SetActive(true);
                card.ShowContent();
                card.tr.localScale = Vector3.zero;
                card.tr.DOScale(1f, 0.25f).SetEase(Ease.OutBack);
                if (revealed == cardCount)
                {
                    txtTap.text = LocalizationManager.i.GetText(LString.CH_CONT_TAP);
                    state = CHEST_STATE.DONE;
                }
                break;
            case CHEST_STATE.DONE:
                Hide();
                break;
        }
    }

    /// <summary>
    /// Closes the panel and shows the new balances and card counters on the menu; during the menu
    /// tutorial its next step follows.
    /// </summary>
    void Hide()
    {
        state = CHEST_STATE.NONE;
        thisAnim.onHideAnimationEnd = () =>
        {
            thisAnim.onHideAnimationEnd = null;
            gameObject.SetActive(false);
        };
        thisAnim.Hide(0);

        if (!UIManager.i.menuUpperPanel.visible) UIManager.i.menuUpperPanel.Show(0);
        UIManager.i.MenuUpdateCoinCount();
        UIManager.i.MenuUpdateGemsCount();
        UIManager.i.MenuUpdateCards(art, chars, art, chars, fullArt, fullChar);
        if (UIManager.i.CheckTutorialPhase()) UIManager.i.ShowTutorialPhase();
    }

    /// <summary>
    /// Coins and gems go to the balances, runner cards to their characters, artifact pieces to the
    /// collected artifacts (the chest-side counts were raised when the chest was rolled).
    /// </summary>
    void Credit()
    {
        art = chars = fullArt = fullChar = false;
        X.i.currentCoinCount += chest.coinAmm;
        X.i.currentGemsCount += chest.gemsAmm;
        foreach (Card c in chest.cards)
        {
            if (c.type == CARD_TYPE.RUNNER)
            {
                SingleCharacter character = X.i.characters[c.cardID];
                character.currCards += c.cardAmmount;
                chars = true;
                fullChar |= character.ReadyToUpgrade;
            }
            else if (c.type == CARD_TYPE.ARTIFACT)
            {
                SingleArtifact artifact = X.i.artifacts.Find(a => a.sprID == c.cardID);
                if (artifact == null)
                {
                    artifact = new SingleArtifact(c.cardID);
                    X.i.artifacts.Add(artifact);
                }
                artifact.collected += c.cardAmmount;
                art = true;
                fullArt |= artifact.collected >= artifact.requierd;
            }
        }
        X.i.chests.Remove(chest);
        X.i.SaveChests();
        X.i.SaveArtifacts();
        X.i.SaveCharacters();
    }
}
