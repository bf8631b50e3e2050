/*
 * Displays one reward card that starts face down: SetCoinCard, SetGemCard or SetCard choose the
 * content, store its kind in type and set colours, while leaving that content hidden. ShowContent
 * then flips the card to its face and activates the content object matching type; Reset marks the
 * card empty and deactivates it. Colour slots 0 and 1 belong to coins and gems, and slots 2 to 5
 * to artifact and runner cards by ID, so both colour arrays need at least six entries.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuSingleCard : MonoBehaviour
{
    #region NATURE

	[Header("Objects")]
    public RectTransform tr;
    public GameObject cardBack;
    public GameObject cardFace;
    public Image sprCardFace;
    public Image sprCardCount;
    public Image sprCardStroke;
    public ParticleSystem psTrail;

    [Header("Coins")]
    public GameObject objCoins;
    public TextMeshProUGUI txtCoinAmmount;

    [Header("Gems")]
    public GameObject objGems;
    public TextMeshProUGUI txtGemAmmount;

    [Header("Special")]
    public GameObject objSpecial;
    public Image sprSpecial;
    public Image sprSpecialShadow;
    public TextMeshProUGUI txtSpecAmmount;

    [Header("Variables")]
    public int type = -1;
    public Card _card;
    public  Color[] colCardColors;
    public  Color[] colCardStrokeColors;

    public void Reset()
    {
        type = -1;
        gameObject.SetActive(false);
    }

    public void SetCoinCard(int coinAmmount)
    {
        type = 1;
        // Switched on and, once the text is set, off again, so the coins stay hidden until
        // ShowContent.
        objCoins.SetActive(true);
        objGems.SetActive(false);
        objSpecial.SetActive(false);

        txtCoinAmmount.text = "" + coinAmmount;
        objCoins.SetActive(false);

        sprCardFace.color = colCardColors[0];
        sprCardStroke.color = colCardStrokeColors[0];
    }

    public void SetGemCard(int gemAmmount)
    {
        type = 2;
        objCoins.SetActive(false);
        objGems.SetActive(true);
        objSpecial.SetActive(false);

        txtGemAmmount.text = "" + gemAmmount;
        objGems.SetActive(false);

        sprCardFace.color = colCardColors[1];
        sprCardStroke.color = colCardStrokeColors[1];

    }

    public void SetCard(Card card)
    {
        type = 3;
        _card = card;
        objCoins.SetActive(false);
        objGems.SetActive(false);
        objSpecial.SetActive(true);

        if (card.type == CARD_TYPE.ARTIFACT)
        {
            sprSpecial.sprite = X.i.sprArtifacts[card.cardID];
            sprSpecial.SetNativeSize();
            sprSpecial.rectTransform.localScale = Vector3.one * 0.65f;
            sprSpecialShadow.gameObject.SetActive(false);


            sprCardFace.color = colCardColors[2];
            sprCardStroke.color = colCardStrokeColors[2];
            float h,s,v;
            Color.RGBToHSV(sprCardFace.color, out h, out s, out v);
            // The count badge keeps the face hue with value lowered by 0.3, e.g. a value of 0.9
            // becomes 0.6.
            sprCardCount.color = Color.HSVToRGB(h, s, v - 0.3f);

        }
        else if (card.type == CARD_TYPE.RUNNER)
        {
            // Integer division makes two runner IDs share one character sprite: IDs 4 and 5 both
            // use index 2.
            sprSpecial.sprite = X.i.sprCardCharacters[card.cardID / 2];
            sprSpecial.SetNativeSize();
            sprSpecial.rectTransform.localScale = Vector3.one;
            sprSpecialShadow.sprite = X.i.sprCardCharShadows[Mathf.FloorToInt((float)card.cardID / 2)];
            sprSpecialShadow.SetNativeSize();
            sprSpecialShadow.gameObject.SetActive(true);

            // Colour tier by ID: below 6 and 17 use slot 2; 6 to 9, 19 and 21 slot 3; 10 to 13, 23
            // and 25 slot 4; the rest slot 5, e.g. 15 falls through to slot 5.
            if (card.cardID < 6 || card.cardID == 17)
            {
                sprCardFace.color = colCardColors[2];
                sprCardStroke.color = colCardStrokeColors[2];
            }
            else if (card.cardID < 10 || card.cardID == 19 || card.cardID == 21)
            {
                sprCardFace.color = colCardColors[3];
                sprCardStroke.color = colCardStrokeColors[3];
            }
            else if (card.cardID < 14 || card.cardID == 23 || card.cardID == 25)
            {
                sprCardFace.color = colCardColors[4];
                sprCardStroke.color = colCardStrokeColors[4];
            }
            else
            {
                sprCardFace.color = colCardColors[5];
                sprCardStroke.color = colCardStrokeColors[5];
            }
            float h, s, v;
            Color.RGBToHSV(sprCardFace.color, out h, out s, out v);
            sprCardCount.color = Color.HSVToRGB(h, s, v - 0.3f);
        }

        // Set for artifact and runner cards alike; the special object is then hidden until
        // ShowContent.
        txtSpecAmmount.text = "x" + _card.cardAmmount;
        objSpecial.SetActive(false);
    }

    public void ShowFace()
    {
        cardBack.SetActive(false);
        cardFace.SetActive(true);
    }

    public void ShowBack()
    {
        cardBack.SetActive(true);
        cardFace.SetActive(false);
    }

    public void ShowContent()
    {
        ShowFace();
        // Type -1, left by Reset or by no Set call, reaches the default branch, which only logs.
        switch (type)
        {
            case 1:
                objCoins.SetActive(true);
                break;

            case 2:
                objGems.SetActive(true);
                break;

            case 3:
                objSpecial.SetActive(true);
                break;

            default:
                Log.Error("Somethings fucky with this card");
                break;
        }
    }
    #endregion NATURE
}
