/*
 * Drives one chest slot in the menu, switching its art, texts, clock and effects between four
 * situations: empty, locked, unlocking and unlocked. Init reads the assigned SingleChest and picks
 * one of these paths; StartUnlocking and StartCounting set up a countdown that Update refreshes
 * from the chest's start time and unlock duration. When the remaining time reaches zero,
 * TimePassed marks the chest unlocked and starts the ready effects. SetBeforeDrop and DropToPlace
 * form a pair: the first parks the icon high up, the second animates it down into its resting
 * pose.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

/// <summary>
/// Handles everything regarding chest which is inside a single box, with it's
/// state and all the effects
/// </summary>
public class MenuSingleChest : MonoBehaviour
{
    [Header("Objects")]
    public GameObject objChest;
    public Button btnChest;
    public Image sprChestBackground;
    public Image sprChest;
    public TextMeshProUGUI txtOpen;
    public TextMeshProUGUI txtTime;
    public GameObject objClock;
    public RectTransform trClockHand;
    public ParticleSystem psGlow;
    public GameObject objSpeedBtn;

    [Header("Variables")]
    public SingleChest chest;
    /// <summary>
    /// Recomputed from timeStarted + timeToUnlock - now on each refresh rather than decremented, so
    /// time spent disabled or in the background is still counted.
    /// </summary>
    public TimeSpan timeToFinish;
    public int currPriceInDiamonds;
    public bool counting;
                    
    public string strTime;
    
    /// <summary>
    /// Invoked on every countdown refresh after currPriceInDiamonds is recalculated, so listeners
    /// read the new price.
    /// </summary>
    public Action onTimeTick;

    private Tween iconTween;
    /// <summary>
    /// Set by SetBeforeDrop and cleared by DropToPlace; while true, Init leaves the icon at its
    /// raised drop position instead of snapping it to rest.
    /// </summary>
    private bool goinToDrop;
    private float refreshTimer;
    /// <summary>
    /// Full duration in seconds that the clock hand's sweep is scaled against; set per chest level
    /// in StartCounting.
    /// </summary>
    private float clockMaxTime;

    void Awake()
    {
        // Awake runs before the first OnEnable, so a slot with no chest assigned yet goes down
        // Init's empty branch.
        chest = null;

        onTimeTick = null;
    }

    void OnEnable()
    {
        Init();
    }

    /// <summary>
    /// Initializes UI components depending on the state of the chest
    /// </summary>
    public void Init()
    {
        Log.State("Chest initializing");

        objSpeedBtn.SetActive(false);

        // Empty slot: hide the chest, block taps, and stop the glow and every icon tween so
        // nothing keeps animating.
        if (chest == null || chest.level == CHEST_LEVEL.NONE)
        {
            Log.State("Chest is null!!");

            objChest.SetActive(false);
            btnChest.interactable = false;

            psGlow.Stop();
            iconTween.Kill();
            iconTween = null;
            sprChest.rectTransform.DOKill();

            return;
        }

        objChest.SetActive(true);
        btnChest.interactable = true;

        Log.Var("CHEST " + chest.menuChestPlace + " LEVEL ----> " + chest.level);
        // The icon array is indexed by the level's enum value offset by two.
        sprChest.sprite = X.i.sprChestIcons[(int)chest.level - 2];

        txtOpen.color = Color.white;

        // Indices 1, 3 and 5 are the entries Update's formula picks with a full 1, 2 or 3 hours
        // left (3600, 7200, 10800 seconds), which are the clockMaxTime values for these levels.
        if (chest.level == CHEST_LEVEL.BRONZE)
            currPriceInDiamonds = X.i.chestGemPrices[1];
        else if (chest.level == CHEST_LEVEL.SILVER)
            currPriceInDiamonds = X.i.chestGemPrices[3];
        else if (chest.level == CHEST_LEVEL.GOLD)
            currPriceInDiamonds = X.i.chestGemPrices[5];

        if (!chest.isUnlocking)
        {
            if (chest.isUnlocked)
            {
                ChangeButtonState(2);

                objClock.SetActive(false);
                txtTime.gameObject.SetActive(false);
                txtOpen.gameObject.SetActive(true);

                // Same dark tint that ChangeText applies for the ready state.
                txtOpen.color = Color.HSVToRGB(0.06666667f, 0.66f, 0.22f);
                txtOpen.transform.localScale = Vector3.one;
                txtOpen.text = LocalizationManager.i.GetText(LString.CH_OPEN_TAP);

                psGlow.Play();
                sprChest.rectTransform.DOAnchorPosY(30f, 0.15f);
                // Guarded so repeated Init calls do not stack several pulse tweens; the OnComplete
                // restart keeps the single pulse going.
                if (iconTween == null)
                {
                    iconTween = sprChest.rectTransform.DOScale(0.31f, 2.0f)
                    .SetEase(Ease.InOutFlash, 2f)
                    .OnComplete(() =>
                    {
                        iconTween.Restart(true);
                    });
                }
            }
            else
            {
                ChangeButtonState(0);

                objClock.SetActive(false);
                txtTime.gameObject.SetActive(true);
                // Locked chests show the full unlock duration in hours, for example a 2-hour
                // TimeSpan shows "2h".
                txtTime.text = chest.timeToUnlock.TotalHours.ToString() + "h";
                txtOpen.gameObject.SetActive(true);


                txtOpen.color = Color.white;
                txtOpen.transform.localScale = Vector3.one;
                txtOpen.text = LocalizationManager.i.GetText(LString.CH_UNLOCK_TAP);

                // Any ready-state pulse or raise is finished and killed before the icon is placed
                // at its locked pose.
                iconTween.Kill();
                iconTween = null;
                sprChest.rectTransform.DOComplete();
                sprChest.rectTransform.DOKill();

                if (!goinToDrop)
                {
                    sprChest.rectTransform.anchoredPosition = Vector2.up * 20f;
                    sprChest.rectTransform.localScale = Vector2.one * 0.28f;
                }
            }
        }
        else
        {
            ChangeButtonState(1);

            objClock.SetActive(true);

            // A chest that finished while this object was disabled has a non-positive result and
            // goes straight to TimePassed.
            timeToFinish = chest.timeStarted.Add(chest.timeToUnlock).Subtract(DateTime.Now);

            if (timeToFinish.TotalSeconds > 0)
            {
                counting = false;
                StartCounting();
            }
            else
            {
                TimePassed();
            }
        }
    }

    /// <summary>
    /// Gets the chest ready for drop animation 
    /// </summary>
    public void SetBeforeDrop()
    {
        Log.State("Setting up");
        sprChest.rectTransform.anchoredPosition = Vector2.up * 245f;
        sprChest.rectTransform.localScale = Vector2.one * 0.3f;

        goinToDrop = true;

        Log.State("Chest set to: " + sprChest.rectTransform.anchoredPosition + " " + sprChest.rectTransform.localScale);
    }

    /// <summary>
    /// Plays the chest drop anim
    /// </summary>
    public void DropToPlace()
    {
        Log.State("Dropping down");
        goinToDrop = false;
        Log.State("Old position: " + sprChest.rectTransform.anchoredPosition + " " + sprChest.rectTransform.localScale);

        // Targets the same 20 anchored Y and 0.28 scale used by the locked pose in Init, so the
        // drop lands exactly on the resting state.
        sprChest.rectTransform.DOAnchorPosY(20f, 0.15f)
            .SetEase(Ease.InCubic);

        sprChest.rectTransform.DOScale(0.28f, 0.15f)
            .SetEase(Ease.InCubic)
            .OnComplete(() =>
            {
                // After the fall, the whole slot is shaken, then its anchored position is reset to
                // zero so the shake leaves no offset.
                GetComponent<RectTransform>().DOShakeAnchorPos(0.15f, 5f, 120, 90, false, false)
                    .OnComplete(()=> {
                        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                    });
            });
    }

    /// <summary>
    /// Initialises chest starting time. 
    /// </summary>
    /// <returns>Started time</returns>
    public DateTime StartUnlocking()
    {
        // The chest model records the start time; the timer below reads chest.timeStarted, so this
        // call must come first.
        DateTime start = chest.StartUnlocking();

        // for generic clock coutdown
        objClock.GetComponent<RectTransform>().localScale = Vector3.zero;
        objClock.SetActive(true);
        // The clock pops from zero to full size.
        objClock.GetComponent<RectTransform>().DOScale(1, 0.25f);
        // State 1 is the unlocking background; 0 is locked and 2 is unlocked, as used elsewhere in
        // this class.
        ChangeButtonState(1);

        StartCounting();

        return start;
    }

    /// <summary>
    /// Initialize counting down animation and UI change
    /// </summary>
    private void StartCounting()
    {
        timeToFinish = chest.timeStarted.Add(chest.timeToUnlock).Subtract(DateTime.Now);

        // For generic clock countdown
        refreshTimer = 1f;
        if (chest.level == CHEST_LEVEL.BRONZE)
        {
            clockMaxTime = 3600f;
        }
        else if (chest.level == CHEST_LEVEL.SILVER)
        {
            clockMaxTime = 7200f;
        }
        else if (chest.level == CHEST_LEVEL.GOLD)
        {
            clockMaxTime = 10800f;
        }
        // Animates the label to the "open now" price text, using the price Init set for the level.
        ChangeText(0);

        counting = true;
    }

    /// <summary>
    /// Used for generic clock countdown
    /// </summary>
    void Update()
    {
        if (counting)
        {
            // The refresh runs every frame once refreshTimer passes 0.15, because it is never reset after
            // being set to 1.
            if (refreshTimer > 0.15f)
            {
                timeToFinish = chest.timeStarted.Add(chest.timeToUnlock).Subtract(DateTime.Now);

                // Hours come from total seconds, so times of a day or more are not wrapped: 90000
                // seconds shows 25:00:00.
                strTime = string.Format("{0:00}:{1:00}:{2:00}", Mathf.FloorToInt((float)timeToFinish.TotalSeconds / 3600), timeToFinish.Minutes, timeToFinish.Seconds);

                if (timeToFinish.TotalSeconds <= 0)
                {
                    TimePassed();
                    return;
                }
                txtTime.text = strTime;

                // Price tier is one per started half hour: 2700 seconds left gives ceil(1.5) = 2,
                // so index 1; anything past the end of the table falls back to 99999.
                if (Mathf.CeilToInt(((float)timeToFinish.TotalSeconds / 1800.0f)) > X.i.chestGemPrices.Length)
                {
                    currPriceInDiamonds = 99999;
                }
                else
                {
                    currPriceInDiamonds = X.i.chestGemPrices[Mathf.CeilToInt(((float)timeToFinish.TotalSeconds / 1800.0f)) - 1];
                }
                if (onTimeTick != null)
                {
                    onTimeTick();
                }

                txtOpen.color = Color.white;
                txtOpen.text = LocalizationManager.i.GetText(LString.CH_OPEN_NOW) + Environment.NewLine + currPriceInDiamonds.ToString() + " <sprite index=0>";
                objSpeedBtn.SetActive(false);
                txtOpen.gameObject.SetActive(true);


                // The hand turns in proportion to the time left: a bronze chest with 1800 seconds
                // left is at 0.5 * 360 = 180 degrees.
                trClockHand.localRotation = Quaternion.Euler(Vector3.forward * (float)(timeToFinish.TotalSeconds / clockMaxTime) * 360f);
            }

            refreshTimer += Time.unscaledDeltaTime;
        }
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Used in "Open now for 1 gem" in main menu.
    /// </summary>
    public void InstantUnlock()
    {
        TimePassed();
    }

    /// <summary>
    /// Speeds up the clock counting. Useful for when the time is close to 00:00:00
    /// </summary>
    public void InstantUpdate()
    {
        // Pushes the timer past the 0.15 threshold so the next Update refreshes at once.
        refreshTimer = 1f;
    }

    /// <summary>
    /// Sets chest UI accordingly to remaining time, after that counting stops
    /// </summary>
    private void TimePassed()
    {
        Log.State("----->>>>>>>> CHEST FINISHED: " + gameObject.name);

        // Stopping the counter first keeps Update from calling this again on later frames.
        counting = false;

        chest.isUnlocking = false;
        chest.isUnlocked = true;

        // Lets the UI manager react to the chest becoming ready before the visuals below change.
        UIManager.i.ChestFinished();

        ChangeButtonState(2);

        objSpeedBtn.SetActive(false);

        if (txtTime.gameObject.activeInHierarchy)
        {
            txtTime.rectTransform.DOScale(0f, 0.15f)
                .OnComplete(() =>
                {
                    txtTime.gameObject.SetActive(false);

                    // Scale is restored after hiding so the text appears at full size when it is
                    // next shown.
                    txtTime.rectTransform.localScale = Vector3.one;
                });
        }

        if (objClock.activeInHierarchy)
        {
            // Delayed slightly so the clock shrinks just after the time text.
            objClock.transform.DOScale(0f, 0.15f)
                .SetDelay(0.1f)
                .OnComplete(() =>
                {
                    objClock.SetActive(false);

                    objClock.transform.localScale = Vector3.one;
                });
        }

        ChangeText(1);
        sprChest.rectTransform.DOAnchorPosY(30f, 0.15f);
        // This pulse loops with SetLoops and is stored in iconTween, so Init does not start a
        // second one and can kill it through that field.
        iconTween = sprChest.rectTransform.DOScale(0.31f, 2.0f)
            .SetEase(Ease.InOutFlash, 2f)
            .SetLoops(-1);
        psGlow.Play();
    }

    private void ChangeButtonState(int state)
    {
        // SpriteState is a struct, so it is copied, changed and assigned back for the button to
        // pick up the new pressed sprite.
        SpriteState spriteState = btnChest.spriteState;

        sprChestBackground.sprite = X.i.sprChestBackgrounds[state];

        spriteState.pressedSprite = X.i.sprChestBackgroundsPushed[state];

        btnChest.spriteState = spriteState;
    }

    private void ChangeText(int state)
    {
        // The label must be active for its scale tween to be visible.
        if (!txtOpen.gameObject.activeInHierarchy)
        {
            txtOpen.gameObject.SetActive(true);
        }
        txtOpen.rectTransform.DOScale(0f, 0.15f)
            .OnComplete(() =>
            {
                // Text is chosen inside the completion, so it uses currPriceInDiamonds as it
                // stands when the shrink ends, 0.15 seconds later.
                txtOpen.text = state == 0 ? LocalizationManager.i.GetText(LString.CH_OPEN_NOW) + Environment.NewLine + currPriceInDiamonds.ToString() + " <sprite index=0>" : LocalizationManager.i.GetText(LString.CH_OPEN_TAP);
                txtOpen.color = state == 0 ? Color.white : Color.HSVToRGB(0.06666667f, 0.66f, 0.22f);

                txtOpen.rectTransform
                    .DOScale(1f, 0.2f)
                    .SetEase(Ease.OutBack);
            });
    }
}
