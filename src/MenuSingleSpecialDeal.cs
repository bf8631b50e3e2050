using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class MenuSingleSpecialDeal : MonoBehaviour
{
    [Header("Objects")]
    public TextMeshProUGUI txtTitle;
    public GameObject objChest;
    public RectTransform trChest;
    public GameObject objGems;
    public GameObject objCoins;
    public GameObject objCommonCards;
    public GameObject objOtherCards;
    public Image sprOtherCards;
    public TextMeshProUGUI txtOtherCardCount;
    public TextMeshProUGUI txtTime;
    public GameObject objLocked;
    public GameObject objOpen;
    [Space]
    public Image sprSpecialBg;
    public GameObject objSpecialComplete;
    public Sprite[] sprSpecialBackgrounds;

    [Space]
    public string strId;
    public SPECIAL_GIFT type;
    public DateTime timeFinished;
    public bool COUNTING;
    public bool IS_FINISHED;
    public bool LOCKED;
    public bool OPENING;
    public bool OPEN;



    /// <summary>
    /// Sets the component to starting state and calls CheckData and CheckTime 
    /// </summary>
    private void Start()
    {
        objSpecialComplete.SetActive(false);
        // Background index 0 is the normal look and index 1 the reward-ready look; IS_FINISHED is
        // cleared until CheckTime finds the timer done.
        sprSpecialBg.sprite = sprSpecialBackgrounds[0];

        IS_FINISHED = false;

        CheckData();
        CheckTime();
    }

    /// <summary>
    /// Sets the component to starting state and calls CheckData and CheckTime 
    /// </summary>
    void OnEnable()
    {
        objSpecialComplete.SetActive(false);
        sprSpecialBg.sprite = sprSpecialBackgrounds[0];

        IS_FINISHED = false;

        CheckData();
        CheckTime();
    }

    void OnDisable()
    {
        COUNTING = false;
    }

    /// <summary>
    /// Used for refreshing data after offline time. Sets the component to starting state and calls CheckData and CheckTime 
    /// </summary>
    public void Refresh()
    {
        objSpecialComplete.SetActive(false);
        sprSpecialBg.sprite = sprSpecialBackgrounds[0];

        IS_FINISHED = false;

        CheckData();
        CheckTime();

        // check if it's time for reward, so the notification appears
        if (IS_FINISHED && !OPEN && UIManager.i != null)
        {
            UIManager.i.menuBottomShopNewStuff.Show();
        }
    }

    /// <summary>
    /// Sets the reward type. Calls check data if it's enabled
    /// </summary>
    /// <param name="type">Reward Type</param>
    public void SetGiftContent(SPECIAL_GIFT type)
    {
        this.type = type;

        // The type is saved under the id plus "_tt" so CheckData can reload it after a restart.
        PlayerPrefs.SetInt(strId + "_tt", (int)type);

        if (gameObject.activeInHierarchy)
        {
            CheckData();
        }
    }

    /// <summary>
    /// Used after reward has been unlocked to generate new reward 
    /// </summary>
    public void ResetGiftContent()
    {
        // The loop never ends if the stored list holds all six values 0 to 5.
        List<int> current = new List<int>(PlayerPrefsX.GetIntArray("specKsaiGfi")); // Specials = Chest, Coin, Gem, Epic,  Common, Rare;
        int chosenSpecial = -1;
        do
        {
            chosenSpecial = UnityEngine.Random.Range(0, 6);
        } while (current.Contains(chosenSpecial));
        type = (SPECIAL_GIFT)chosenSpecial;


        PlayerPrefs.SetInt(strId + "_tt", (int)type);

        UIManager.i.MenuDealsSaveSpecialGifts();

        if (gameObject.activeInHierarchy)
        {
            CheckData();
        }
    }

    /// <summary>
    /// Updates the gift data when it's time to rewrad has come  
    /// </summary>
    public void UnlockOpening()
    {
        LOCKED = false;
        OPENING = true;

        ResetGiftTime();
        UIManager.i.MenuDealsSaveSpecialGifts();
    }

    /// <summary>
    /// Resets the gift time after it has been unlocked
    /// </summary>
    public void ResetGiftTime()
    {
        TimeSpan timeToUnlock = TimeSpan.FromHours(4f);

        timeFinished = DateTime.Now.Add(timeToUnlock);

        // Stored in the invariant round-trip format and read back with it in CheckTime, so a change
        // of the device's language or region does not break the parse.
        PlayerPrefs.SetString(strId + "_t", timeFinished.ToString("o", CultureInfo.InvariantCulture));

        if (gameObject.activeInHierarchy)
        {
            CheckTime();
        }
    }

    /// <summary>
    /// Enables and disabled visuals depending on gift type
    /// </summary>
    private void CheckData()
    {
        // Without a saved type the current visuals are left unchanged.
        if (!PlayerPrefs.HasKey(strId + "_tt"))
        {
            return;
        }

        type = (SPECIAL_GIFT)PlayerPrefs.GetInt(strId + "_tt");

        txtTime.gameObject.SetActive(false);
        txtTitle.gameObject.SetActive(false);
        objChest.SetActive(false);
        objCoins.SetActive(false);
        objGems.SetActive(false);
        objCommonCards.SetActive(false);
        objOtherCards.SetActive(false);
        objLocked.SetActive(false);
        objOpen.SetActive(false);


        // A locked gift shows only the lock; type visuals stay hidden.
        if (LOCKED)
        {
            objLocked.SetActive(true);

            return;
        }

        // if it's not locked it means the gift has been unlocked, so enabled text.
        // if the reward has been claimed, it has special animation
        txtTime.gameObject.SetActive(true);
        txtTitle.gameObject.SetActive(true);

        switch (type)
        {
            case SPECIAL_GIFT.CHEST:
                objChest.SetActive(true);
                // The title was activated just above, so this holds whenever its parents are
                // active.
                if (txtTitle.gameObject.activeInHierarchy)
                {
                    txtTitle.text = LocalizationManager.i.GetText(LString.CH_LVL_SILVER);
                }
                break;
            case SPECIAL_GIFT.COINS:
                objCoins.SetActive(true);
                if (txtTitle.gameObject.activeInHierarchy)
                {
                    txtTitle.text = LocalizationManager.i.GetText(LString.CMN_COINS);
                }
                break;
            case SPECIAL_GIFT.GEM:
                objGems.SetActive(true);
                if (txtTitle.gameObject.activeInHierarchy)
                {
                    txtTitle.text = LocalizationManager.i.GetText(LString.CMN_GEMS);
                }
                break;
            case SPECIAL_GIFT.EPIC:
                objOtherCards.SetActive(true);
                if (txtTitle.gameObject.activeInHierarchy)
                {
                    txtTitle.text = LocalizationManager.i.GetText(LString.CA_EPIC);
                }
                // Epic and rare share one card object and are told apart only by tint.
                sprOtherCards.color = Color.HSVToRGB(0.76944444f, 1, 0.98f);
                txtOtherCardCount.color = Color.HSVToRGB(0.76944444f, 1, 0.98f);
                break;
            case SPECIAL_GIFT.COMM:
                objCommonCards.SetActive(true);
                if (txtTitle.gameObject.activeInHierarchy)
                {
                    txtTitle.text = LocalizationManager.i.GetText(LString.CA_COMMON);
                }
                break;
            case SPECIAL_GIFT.RARE:
                objOtherCards.SetActive(true);
                if (txtTitle.gameObject.activeInHierarchy)
                {
                    txtTitle.text = LocalizationManager.i.GetText(LString.CA_RARE);
                }
                sprOtherCards.color = Color.HSVToRGB(0.08611111f, 0.85f, 0.97f);
                txtOtherCardCount.color = Color.HSVToRGB(0.08611111f, 0.85f, 0.97f);
                break;
        }

        // A claimed gift hides the countdown and shows the open mark.
        if (OPEN)
        {
            txtTime.gameObject.SetActive(false);
            objOpen.SetActive(true);
        }

    }

    /// <summary>
    /// Checks the time when the gift will be ready for unlocking 
    /// </summary>
    private void CheckTime()
    {
        if (!OPENING)
        {
            // Coroutines keep running during an opening so its countdown is not cut.
            StopAllCoroutines();
        }

        if (!PlayerPrefs.HasKey(strId + "_t"))
        {
            return;
        }

        // A time saved before in the device's own culture is still read with that culture.
        if (!DateTime.TryParseExact(PlayerPrefs.GetString(strId + "_t"), "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out timeFinished))
            timeFinished = DateTime.Parse(PlayerPrefs.GetString(strId + "_t"));

        // Time is measured against the saved end, so offline time counts.
        float remainTime = (float)(timeFinished.Subtract(DateTime.Now).TotalSeconds);

        if (remainTime <= 0)
        {
            IsFinished();
        }
        else
        {
            // COUNTING is cleared because CountTime returns at once while it is set.
            COUNTING = false;
            StopAllCoroutines();
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(CountTime(remainTime));
            }
        }
    }

    /// <summary>
    /// Sets the component in time from PlayerPref at starting time. Useful for when time is offline 
    /// </summary>
    /// <param name="secondsUntilDone">Time has not passed since last active</param>
    /// <returns></returns>
    private IEnumerator CountTime(float secondsUntilDone)
    {
        if (COUNTING)
        {
            yield break;
        }

        COUNTING = true;

        while (secondsUntilDone > 0)
        {
            TimeSpan remainingTime = TimeSpan.FromSeconds(secondsUntilDone);

            // Hours from TotalSeconds, so over a day shows e.g. 26:00:00.
            txtTime.text = string.Format("{0:00}:{1:00}:{2:00}", Mathf.FloorToInt((float)remainingTime.TotalSeconds / 3600), remainingTime.Minutes, remainingTime.Seconds);

            // The countdown steps down once per real second and does not re-read the clock, so it
            // can drift; CheckTime corrects it on enable or Refresh.
            secondsUntilDone -= 1f;

            yield return new WaitForSecondsRealtime(1);
        }

        IsFinished();
        COUNTING = false;
    }

    /// <summary>
    /// Updates the component so reward can be unlocked 
    /// </summary>
    private void IsFinished()
    {

        // A claimed or locked gift cannot be ready, so the ready look is removed.
        if (OPEN || LOCKED)
        {
            IS_FINISHED = false;

            objSpecialComplete.GetComponent<RectTransform>().DOKill();
            objSpecialComplete.SetActive(false);
            sprSpecialBg.sprite = sprSpecialBackgrounds[0];

            return;
        }

        objSpecialComplete.GetComponent<RectTransform>().localScale = Vector3.zero;
        objSpecialComplete.SetActive(true);

        objSpecialComplete.GetComponent<RectTransform>().DOScale(1, 0.15f).SetEase(Ease.OutBack);

        sprSpecialBg.sprite = sprSpecialBackgrounds[1];
        txtTime.text = "FREE!";

        IS_FINISHED = true;
    }

    /// <summary>
    /// Based on type of reward plays specific reward effect which loads new data for component and sets new time for unlocking. If it's not time to unlock - return 
    /// </summary>
    public void TapOnSpecial()
    {
        // Taps count only when the reward is ready, which stops a second grant.
        if (!IS_FINISHED)
        {
            return;
        }

        switch (type)
        {
            case SPECIAL_GIFT.CHEST:
                UIManager.i.menuMainChestOpening.Init(new SingleChest(CHEST_LEVEL.SILVER), trChest);
                UIManager.i.menuMainChestOpening.Show();
                break;
            case SPECIAL_GIFT.COINS:
                X.i.currentCoinCount += 1500;
                UIManager.i.MenuUpdateCoinCount(1f);
                break;
            case SPECIAL_GIFT.GEM:
                X.i.currentGemsCount += 10;
                UIManager.i.MenuUpdateGemsCount(1f);
                break;
            case SPECIAL_GIFT.EPIC:
                // A random epic character gets 5 cards; an empty list would make the index throw.
                X.i.characters[X.i.epicCharacters[UnityEngine.Random.Range(0, X.i.epicCharacters.Count)]].currCards += 5;
                X.i.SaveCharacters();
                UIManager.i.MenuUpdateCards(false, true, false, true, false, false);
                break;
            case SPECIAL_GIFT.COMM:
                X.i.characters[X.i.commonCharacters[UnityEngine.Random.Range(0, X.i.commonCharacters.Count)]].currCards += 10;
                X.i.SaveCharacters();
                UIManager.i.MenuUpdateCards(false, true, false, true, false, false);
                break;
            case SPECIAL_GIFT.RARE:
                X.i.characters[X.i.rareCharacters[UnityEngine.Random.Range(0, X.i.rareCharacters.Count)]].currCards += 5;
                X.i.SaveCharacters();
                UIManager.i.MenuUpdateCards(false, true, false, true, false, false);
                break;
        }

        objSpecialComplete.SetActive(false);
        sprSpecialBg.sprite = sprSpecialBackgrounds[0];

        IS_FINISHED = false;

        txtTime.gameObject.SetActive(false);
        objOpen.SetActive(true);
        OPENING = false;
        OPEN = true;

        // LEAVE DOWN HERE!
        UIManager.i.MenuDealsSaveSpecialGifts();
        UIManager.i.MenuDealsRefreshPage();
    }
}
