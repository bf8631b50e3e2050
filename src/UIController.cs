/*
 * Drives the game's menu screens through one Animator. It also keeps the per-run and lifetime
 * numbers, sells upgrades, skins, assets and weathers for coins, and stores all of it in
 * PlayerPrefs. Buttons call public methods that enable the right panel and fire an animator
 * trigger. A run's result flows from ScoreMenuIn into a coroutine that counts the numbers up,
 * banks the coins and saves. Upgrade levels become static GameController values in two places,
 * LoadSavedProgress and each Upgrade method, so those two tables must stay in step. Start hides
 * the panels, then loads progress, and saving on focus loss waits for that load.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using DG.Tweening;
using System;

/// <summary>
/// Scene singleton that other scripts reach through Instance. It owns the coin wallet (totalCoins)
/// and is the only place in this class where upgrade levels, owned items and weather are read from
/// or written to PlayerPrefs.
/// </summary>
public class UIController : MonoBehaviour
{
    /// <summary>
    /// Recomputed in LoadSavedProgress by comparing the stored LastRatedDay with today's day of the
    /// year. NewResultTimingCoroutine clears it after showing the prompt, so the prompt appears at
    /// most once per session.
    /// </summary>
    public bool canShowRateUs = true;
    public bool canShowCrossPromo = true;

    #region references
    /// <summary>
    /// LoadSavedProgress only deactivates the unselected character and its bundle, chosen by
    /// GameController.CURRENT_PLAYER (1 keeps the lara pair). The selected pair therefore has to be
    /// active in the scene already. SelectWomanCharacter and SelectManCharater swap the pairs at
    /// runtime.
    /// </summary>
    [Header("Characters")]
    public GameObject laraCharacter;
    public GameObject andyCharacter;
    public GameObject andyAssetsBundle;
    public GameObject laraAssetsBundle;


    /// <summary>
    /// The *On methods activate one of these panels and deactivate the others before firing the
    /// animator trigger, so the shared animation shows only that panel. The *Off methods only fire
    /// MenuOut and leave the panel active until another *On hides it.
    /// </summary>
    [Header("References to options, score, pause, store, achievements")]
    public GameObject optionsMenu;
    public GameObject scoreMenu;
    public GameObject pauseMenu;
    public GameObject storeMenu;
    public GameObject achievementsMenu;

    public GameObject statsMenu;
    public GameObject informationsMenu;
    public GameObject aboutMenu;

    [Header("Items in store")]
    public GameObject storeInside;
    public GameObject upgradesMenu;
    public GameObject skinsMenu;

    public GameObject weatherMenu;


    public GameObject storeScroll;
    /// <summary>
    /// Kept equal to totalCoinsInRevive. Every path here that changes totalCoins in the store
    /// writes both labels.
    /// </summary>
    public TextMeshPro totalCoinsInStore;

    /// <summary>
    /// Tab highlights for the store. UpgradesMenu, SkinsMenu and WeatherMenu each turn one on and
    /// the other two off.
    /// </summary>
    public GameObject upgradesSelectedIcon;
    public GameObject skinsSelectedIcon;
    public GameObject weathersSelectedIcon;

    /// <summary>
    /// Character selection marks, toggled together with the character objects so exactly one of the
    /// two is on after each select call.
    /// </summary>
    public GameObject womanSelected;
    public GameObject manSelected;

    public GameObject watchAdInStorebutton;

    [Header("Camera on player")]
    public Camera playerCamera;

    [Header("Textures of Andy")]
    public Texture[] andyTextures;
    public Material andyMaterial;
    [Header("Textures of Lara")]
    public Texture[] laraTextures;
    public Material laraMaterial;

    [Header("Andy assets")]
    public GameObject[] andyAssets;
    [Header("Lara assets")]
    public GameObject[] laraAssets;

    [Header("Skins scroll in store")]
    public ScrollInStoreForSkinsScript skinsScroll;
    public ScrollInStoreForSkinsScript assetsScroll;

    [Header("Transform for parent of options, score & paused")]
    public Transform groupOfAll;

    [Header("Text mesh of coins & score in game")]
    public TextMeshPro coinsInGame;
    public TextMeshPro scoreInGame;

    [Header("Distance, score, coins & multiplier in score menu")]
    public TextMeshPro coinsInScore;
    public TextMeshPro scoreInScore;
    public TextMeshPro multiplierInScore;
    public TextMeshPro multiplierNextInScore;
    public TextMeshPro distanceInScore;
    public TextMeshPro distanceInDistanceBar;
    public TextMeshPro bestScoreInScore;
    public TextMeshPro bestDistanceInScore;
    public GameObject doubleCoinsResultButton;
    public ParticleSystem doubleCoinResult;

    /// <summary>
    /// Slid from x 2.5 to x 0.42 when a run beats the best score, as the new-best text fades in.
    /// </summary>
    public Transform scoreItemsPosition;
    public TextMeshPro newBestScoreText;

    [Header("Distance, score, coins & multiplier in pause menu")]
    public TextMeshPro coinsInPause;
    public TextMeshPro scoreInPause;
    public TextMeshPro multiplierInPause;
    public TextMeshPro distanceInPause;

    [Header("Achievement ingame bar")]
    public TextMeshPro achievementName;
    public TextMeshPro achievementTextInside;

    [Header("Count Down after resuming game")]
    public TextMeshPro countDownAfterResuming;
    /// <summary>
    /// Seconds left in the resume countdown. PauseMenuOut and RevivePlayerCoins set it back to 3
    /// before starting a countdown coroutine, which lowers it once per real second.
    /// </summary>
    private int _iCountDownToStart = 3;
    /// <summary>
    /// PauseMenuIn sets this false and the resume paths set it true. The countdown loops keep
    /// ticking only while it is true, so pausing again mid-countdown ends the old loop without
    /// setting Time.timeScale back to 1.
    /// </summary>
    private bool _bCanPause = true;
    /// <summary>
    /// Makes DailyOut pay out only once per DailyIn, even if the claim button is pressed several
    /// times.
    /// </summary>
    private bool _bCanClickDaily = true;


    [Header("Reference to runningScript")]
    public PlayerController_1 playerController;
    [Header("Collected coins, distance run & score")]
    public int coinsCollected;
    public float distanceRun;
    /// <summary>
    /// Recomputed from distance, coins and ObjectivesController's multiplier by PauseMenuIn and
    /// ScoreMenuIn rather than accumulated during the run.
    /// </summary>
    public int score;
    public int multiplier;
    /// <summary>
    /// Derived from the magnet upgrade level: levels 0 to 2 give 1, levels 3 and 4 give 2, and
    /// level 5 gives 3, both at load and when upgrading.
    /// </summary>
    public int currentBonusToCoinValue;
    [Header("Collected coins, distance run lifetime")]
    public int coinsCollectedLifetime;
    public float distanceRunLifetime;
    [Header("Total coins")]
    public int totalCoins;

    [Header("Ingame UI")]
    public GameObject[] ingameUI;

    [Header("Reference to camera movement script")]
    public CameraMovementScript cameraMovementScript;

    #endregion
    #region upgrades
    [Header("PowerUps in UI")]
    public GameObject invulnerabilityInUI;
    public GameObject magnetInUI;
    public GameObject idolInUI;
    public GameObject coinUpgradeInUI;
    public GameObject immortalityInUI;

    [Header("Items in Uprades menu")]
    public TextMeshPro idolUpgradeCost;
    public TextMeshPro magnetUpgradeCost;
    public TextMeshPro invulnerabilityUpgradeCost;
    public TextMeshPro coinUpgradesUpgradeCost;
    public TextMeshPro idolUpgradeText;
    public TextMeshPro magnetUpgradeText;
    public TextMeshPro invulnerabilityUpgradeText;
    public TextMeshPro coinUpgradesUpgradeText;
    /// <summary>
    /// For resurrection and headstart, the bought state is shown by the bought icon, the hidden
    /// cost text and a disabled BoxCollider on the button, which blocks buying twice. SaveProgress
    /// reads ressurecionBoughtIcon.activeSelf as the stored state.
    /// </summary>
    public GameObject ressurectionButton;
    public GameObject headstartButton;
    public TextMeshPro resurrectionCost;
    public TextMeshPro headStartCost;
    public GameObject ressurecionBoughtIcon;
    public GameObject headstartBoughtIcon;
    public GameObject ressurectionIconInGame;

    [Header("Items in Skins menu")]
    public GameObject skinsBar;
    public GameObject assetsBar;
    public TextMeshPro skinCost;
    public TextMeshPro assetCost;
    public TextMeshPro skinBonus;
    public TextMeshPro assetBonus;

    /// <summary>
    /// Cost tables indexed by the current level, 0 to 4, giving the price of the next level. For
    /// example, idol level 2 costs 2500 to reach level 3. Level 5 is the cap, and every lookup is
    /// guarded by a check that the level is below 5.
    /// </summary>
    int[] upgradeCostIdolValues =
        {
            250,
            1000,
            2500,
            5000,
            7500
        };

    int[] upgradeCostMagnetValues =
        {
            350,
            1500,
            3000,
            5500,
            8000
        };
    int[] upgradeCostInvulnerabilityValues =
        {
            450,
            2000,
            3500,
            9000,
            13000
        };

    int[] upgradeCostCoinsValues =
        {
            500,
            1500,
            3000,
            6500,
            10000

        };
    /// <summary>
    /// Upgrade levels from 0 to 5, persisted under IdolUpgrade, MagnetUpgrade,
    /// InvulnerabilityUpgrade and CoinsUpgrade.
    /// </summary>
    int _iLevelUpgradeOfIdol;
    int _iLevelUpgradeOfMagnet;
    int _iLevelUpgradeOfInvulnerability;
    int _iLevelUpgradeOfCoins;

    /// <summary>
    /// Follows 50 + 50 × idol level, so level 3 gives 200. LoadSavedProgress sets it directly and
    /// UpgradeIdol adds 50 per level.
    /// </summary>
    int _iValueOfIdol = 50;

    /// <summary>
    /// The equipped skin index, persisted as AndyTexture. It also decides the player's ability in
    /// ChangeAndyTexture.
    /// </summary>
    int _iCurrentAndyTexture;
    /// <summary>
    /// The equipped asset index, persisted as AndyAsset. ScoreMenuIn uses it to pick the score and
    /// coin bonus.
    /// </summary>
    int _iCurrentAndyAsset;

    /// <summary>
    /// A cost of 0 means owned. BuySkin zeroes the entry, and SaveProgress stores the whole array
    /// as a space-separated string, so ownership survives restarts. Index 0 starts free.
    /// </summary>
    int[] skinsCostValues =
        {
            0,//0
            7500,//1
            15000,//2
            25000,//3
            50000 //4
        };
    /// <summary>
    /// Same rule as skinsCostValues for assets: index 0 is no asset and is free, and a bought
    /// asset's entry becomes 0 and is saved under AssetsCost.
    /// </summary>
    int[] assetsCostValues =
        {
            0,//0
            5000,//1 
            10000,//2 
            15000,//3
            20000,//4
            35000,//5
            50000 //6
        };

    /// <summary>
    /// Ownership of normal, night and rainy weather. SaveProgress encodes each as 0 (not owned), 1
    /// (owned) or 2 (owned and active), and LoadSavedProgress decodes it.
    /// </summary>
    bool[] weatherAvailability =
        {
            true,//normal
            false,//night
            false //rainy
        };

    float _doubleTapTimeD;

    /// <summary>
    /// Set by AreYouSureInMenu (true) or AreYouSureInNewGame (false). YesIAmSure reads it to decide
    /// between the main menu and a new run.
    /// </summary>
    bool _bToMainMenu;

    #endregion

    [Header("Tutorial")]
    public GameObject tutorialObject;
    public Animator tutorialAnimator;
    public TextMeshPro tutorialText;
    public TextMeshPro tutorialText2;

    [Header("Idol particle")]
    public ParticleSystem[] idolParticles;

    [Header("Weather")]
    public Light directionalLight;
    public GameObject rainParticles;

    public GameObject nightCost;
    public GameObject rainyCost;

    public TextMeshPro normalWeatherText;
    public TextMeshPro nightWeatherText;
    public TextMeshPro rainyWeatherText;

    public GameObject normalWeaterActivated;
    public GameObject nightWeaterActivated;
    public GameObject rainyWeaterActivated;

    public Material normalWeatherMaterial;
    public Material nightWeatherMaterial;
    public Material rainyWeatherMaterial;
    public Material[] gameMaterials;

    public Material waterMaterial;


    /// <summary>
    /// Index 0, 1 or 2 choosing the ChangeWeather case. It stays 0 unless the stored weather string
    /// marks another index with "2".
    /// </summary>
    int _iActiveWeather;

    [Header("Daily particles")]
    public ParticleSystem dailyParticles;
    public TextMeshPro dailyRewardText;
    public TextMeshPro dailyRewardCountText;
    public TextMeshPro claimText;

    /// <summary>
    /// Called with the same argument after each daily reward close or claim.
    /// </summary>
    public NotificationSender notificationSender;

    public TextMeshPro showCoinsInDaily;
    public GameObject dailyDoubleButton;

    [Header("Rate us")]
    public Animator rateAnimator;
    public TextMeshPro rateUsText;
    public TextMeshPro thankYouText;
    public TextMeshPro giveUsStarsText;
    public GameObject[] buttonsInRateus;

    /// <summary>
    /// wasRated is persisted as WasRated. playForFirstDay is true only while no LastRatedDay has
    /// been stored yet.
    /// </summary>
    public bool wasRated;
    public bool playForFirstDay;

    [Header("Revive window")]
    public GameObject reviveScreen;
    public TextMeshPro reviveText;
    /// <summary>
    /// Set true when a run starts (PlayGame, RunAgain) and false after a paid revive.
    /// </summary>
    public bool canCallRevive;
    public TextMeshPro totalCoinsInRevive;
    public TextMeshPro reviveCostText;

    [Header("CrossPromo")]
    public GameObject crossPromoWindow;

    [Header("Skip window")]
    public GameObject skipWindow;
    public GameObject skipForAd;
    public GameObject skipForCoin;
    public TextMeshPro coinCountInSkip;

    public TextMeshPro[] skipCostTexts;

    /// <summary>
    /// Persisted as Tutorial with a default of 1, so a first launch starts with the tutorial on.
    /// </summary>
    public bool tutorialOn;
    public int tutorialStage;

    /// <summary>
    /// Set in Awake. Methods here call through it too, for example Instance.SaveProgress.
    /// </summary>
    public static UIController Instance;
    /// <summary>
    /// Set by ChangeAndyTexture to the icon of the ability tied to the current skin.
    /// </summary>
    [HideInInspector] public PowerUpsRotation currentActivePowerUp;
    /// <summary>
    /// One Animator runs almost all panel transitions through named triggers. Several methods reset
    /// the opposite trigger (MenuIn and MenuOut, QuitIn and QuitOut) so a leftover trigger does not
    /// fire on the next state.
    /// </summary>
    public Animator _uiAnimator;


    /// <summary>
    /// When true, each counting loop in NewResultTimingCoroutine jumps its counter to the end,
    /// shows the final value and moves on without waiting.
    /// </summary>
    public bool canSkipScoreAnim;

    /// <summary>
    /// True while the run result screen is open. StoreOn and StoreOff read it to switch between the
    /// score and store triggers instead of the main menu ones.
    /// </summary>
    private bool _bScoreMenuIn;

    /// <summary>
    /// Sets Instance in Awake so scripts that look it up in their own Start find it assigned.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Asks the engine for 50 frames per second.
        Application.targetFrameRate = 50;
        // Hides every panel before loading, so only what LoadSavedProgress switches on from saved
        // state (tutorial, bought icons, selection marks) starts visible.
        reviveScreen.SetActive(false);
        optionsMenu.SetActive(false);
        scoreMenu.SetActive(false);
        pauseMenu.SetActive(false);
        storeMenu.SetActive(false);
        achievementsMenu.SetActive(false);
        statsMenu.SetActive(false);
        informationsMenu.SetActive(false);
        playerCamera.gameObject.SetActive(false);
        skinsMenu.SetActive(false);
        countDownAfterResuming.gameObject.SetActive(false);


        for (int i = 0; i < ingameUI.Length; i++)
        {
            ingameUI[i].SetActive(false);
        }
        magnetInUI.SetActive(false);
        coinUpgradeInUI.SetActive(false);
        idolInUI.SetActive(false);
        invulnerabilityInUI.SetActive(false);
        immortalityInUI.SetActive(false);

                
        // Loading must come after the hiding above, because it reactivates some of the same
        // objects from saved values.
        LoadSavedProgress();

        // The cross promo window opens on every start. Its close and install handlers fire the
        // camera animator's Start trigger.
        OpenCrossPromo();

    }


    public void OptionsOff()
    {
        _uiAnimator.SetTrigger("MenuOut");
        AudioControllerScript.Instance.PlayClickButton();
    }

    public void OptionsOn()
    {
        // Same pattern as the other *On methods: activate one panel, deactivate the rest, then
        // leave the main menu with the shared trigger.
        optionsMenu.SetActive(true);
        achievementsMenu.SetActive(false);
        pauseMenu.SetActive(false);
        storeInside.SetActive(false);
        informationsMenu.SetActive(false);
        statsMenu.SetActive(false);
        scoreMenu.SetActive(false);
        aboutMenu.SetActive(false);
        _uiAnimator.SetTrigger("MainMenuOutForMenuItems");
        AudioControllerScript.Instance.PlayClickButton();
    }

    public void AchievementsOff()
    {
        _uiAnimator.SetTrigger("MenuOut");
        AudioControllerScript.Instance.PlayClickButton();
    }
    public void AchievementsOn()
    {
        achievementsMenu.SetActive(true);
        optionsMenu.SetActive(false);
        pauseMenu.SetActive(false);
        storeInside.SetActive(false);
        informationsMenu.SetActive(false);
        statsMenu.SetActive(false);
        scoreMenu.SetActive(false);
        aboutMenu.SetActive(false);
        _uiAnimator.SetTrigger("MainMenuOutForMenuItems");
        AudioControllerScript.Instance.PlayClickButton();
    }

    public void StatsOn()
    {
        statsMenu.SetActive(true);
        optionsMenu.SetActive(false);
        pauseMenu.SetActive(false);
        storeInside.SetActive(false);
        achievementsMenu.SetActive(false);
        informationsMenu.SetActive(false);
        scoreMenu.SetActive(false);
        aboutMenu.SetActive(false);
        // Truncates to two decimals by scaling by 100, casting to int and scaling back. For
        // example, 123.456 becomes 12345 and then 123.45. Lifetime distance is shown the same way
        // below.
        var shownDistance = (float)((int)(_fLifetimeBestDistance * 100) * 0.01);
        scoreSingleGameInStats.text = _fLifetimeBestScore.ToString();
        distanceSingleGameInStats.text = shownDistance+ "m";
        coinsSingleGameInStats.text = _iLifetimeMostCoins.ToString();
        totalGamesInStats.text = ObjectivesController.i.numberOfGames.ToString();
        shownDistance = (float)((int)(distanceRunLifetime * 100) * 0.01);
        distanceLifetimeInStats.text = shownDistance + "m";
        coinsLifetimeInStats.text = coinsCollectedLifetime.ToString();

        // The multiplier text comes from LanguageControllerScript for the current multiplier
        // value, not from the multiplier field of this class.
        multiplierInStats.text = LanguageControllerScript.Instance.GetMultiplierInfo(ObjectivesController.i.currentMultiplier);
        _uiAnimator.SetTrigger("MainMenuOutForMenuItems");
        abilitiesUsedInStats.text = ObjectivesController.i.abilitiesUsed.ToString();
        headstartsUsedInStats.text = ObjectivesController.i.headStartUse.ToString();
        ressurectionsUsedInStats.text = ObjectivesController.i.reviveUsed.ToString();
        AudioControllerScript.Instance.PlayClickButton();
    }

    [Header("Items in stats")]
    public TextMeshPro scoreSingleGameInStats;
    public TextMeshPro distanceSingleGameInStats;
    public TextMeshPro coinsSingleGameInStats;
    public TextMeshPro totalGamesInStats;
    public TextMeshPro distanceLifetimeInStats;
    public TextMeshPro coinsLifetimeInStats;
    public TextMeshPro multiplierInStats;
    public TextMeshPro abilitiesUsedInStats;
    public TextMeshPro headstartsUsedInStats;
    public TextMeshPro ressurectionsUsedInStats;

    public void StatsOff()
    {
        _uiAnimator.SetTrigger("MenuOut");
        AudioControllerScript.Instance.PlayClickButton();
    }

    public void InformationsOn()
    {
        statsMenu.SetActive(false);
        optionsMenu.SetActive(false);
        pauseMenu.SetActive(false);
        storeInside.SetActive(false);
        achievementsMenu.SetActive(false);
        informationsMenu.SetActive(true);
        scoreMenu.SetActive(false);
        aboutMenu.SetActive(false);
        _uiAnimator.SetTrigger("MainMenuOutForMenuItems");
        AudioControllerScript.Instance.PlayClickButton();
    }

    public void InformationsOff()
    {
        _uiAnimator.SetTrigger("MenuOut");
        AudioControllerScript.Instance.PlayClickButton();
    }

    public void AboutOn()
    {
        statsMenu.SetActive(false);
        optionsMenu.SetActive(false);
        pauseMenu.SetActive(false);
        storeInside.SetActive(false);
        achievementsMenu.SetActive(false);
        informationsMenu.SetActive(false);
        scoreMenu.SetActive(false);
        aboutMenu.SetActive(true);
        _uiAnimator.SetTrigger("MainMenuOutForMenuItems");
        AudioControllerScript.Instance.PlayClickButton();

    }
    public void AboutOff()
    {
        _uiAnimator.SetTrigger("MenuOut");
        AudioControllerScript.Instance.PlayClickButton();
    }

    public void PauseMenuIn()
    {
        // A dead player cannot pause, so the death and result flow is not interrupted.
        if (PlayerController_1.PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.DEAD) return;
        // Clearing this stops any countdown already running, so it cannot set timeScale back to 1
        // while the pause menu is open.
        _bCanPause = false;
        storeInside.SetActive(false);
        // Freezes scaled time, which covers gameplay, WaitForSeconds and fixed updates. The
        // countdowns therefore wait with WaitForSecondsRealtime.
        Time.timeScale = 0;
        pauseMenu.SetActive(true);
        optionsMenu.SetActive(false);
        scoreMenu.SetActive(false);
        storeMenu.SetActive(false);
        achievementsMenu.SetActive(false);
        statsMenu.SetActive(false);
        informationsMenu.SetActive(false);
        aboutMenu.SetActive(false);
        _uiAnimator.SetTrigger("MenuIn");
        // Clears a MenuOut still queued from an earlier close, which would otherwise close the
        // pause menu at once.
        _uiAnimator.ResetTrigger("MenuOut");
        coinsInPause.text = coinsCollected.ToString();
        distanceInPause.text = (int)(distanceRun * 100) * 0.01 + " m";
        // Score is (int)(distance × multiplier) + coins × 4 × multiplier. Example: 250.7 m, 40
        // coins, multiplier 3 gives 752 + 480 = 1232.
        score = ((int)(distanceRun * (ObjectivesController.i.currentMultiplier))) + ((coinsCollected * 4) * ObjectivesController.i.currentMultiplier);
        scoreInPause.text = score.ToString();
        multiplierInPause.text = ObjectivesController.i.currentMultiplier + "x";
        AudioControllerScript.Instance.PlayClickButton();

    }

    /// <summary>
    /// Resumes through a 3-second countdown. Time.timeScale stays 0 here and the CountDown
    /// coroutine sets it back to 1.
    /// </summary>
    public void PauseMenuOut()
    {
        _bCanPause = true;
        _iCountDownToStart = 3;
        _uiAnimator.SetTrigger("MenuOut");
        _uiAnimator.ResetTrigger("MenuIn");
        countDownAfterResuming.gameObject.SetActive(true);

        // Stops an earlier countdown so two coroutines do not lower the shared _iCountDownToStart
        // together and finish early.
        if (_coroutineTimer != null)
        {
            print(_coroutineTimer);
            StopCoroutine(_coroutineTimer);
        }

        _coroutineTimer = CountDown();
        StartCoroutine(_coroutineTimer);
        AudioControllerScript.Instance.PlayClickButton();
    }

    /// <summary>
    /// Resumes immediately: sets timeScale to 1 and hides the countdown text instead of starting a
    /// coroutine.
    /// </summary>
    public void PauseMenuOutWithoutCountDown()
    {
        _bCanPause = true;
        Time.timeScale = 1;
        _iCountDownToStart = 3;
        _uiAnimator.SetTrigger("MenuOut");
        _uiAnimator.ResetTrigger("MenuIn");
        countDownAfterResuming.gameObject.SetActive(false);
        AudioControllerScript.Instance.PlayClickButton();
    }

    public void DailyIn()
    {
        // Re-arms the claim so the next DailyOut can pay out once.
        _bCanClickDaily = true;
        showCoinsInDaily.text = "500";
        dailyRewardText.text = LanguageControllerScript.Instance.GetDailyBonus();
        claimText.text = LanguageControllerScript.Instance.GetClaim();
        _uiAnimator.SetTrigger("DailyIn");
    }
    /// <summary>
    /// Claims the daily reward: plays particles, closes the panel, adds 500 coins and saves at once
    /// so the reward is stored even if the app is closed right after.
    /// </summary>
    public void DailyOut()
    {
        if (_bCanClickDaily)
        {
            _bCanClickDaily = false;
            dailyParticles.Play();
            _uiAnimator.SetTrigger("DailyOut");

            totalCoins += 500;
            notificationSender.SendNotification(81800);
            SaveProgress();
        }
    }

    /// <summary>
    /// Closes the daily panel without adding coins, but still sends the notification and saves.
    /// </summary>
    public void CloseDaily()
    {
        _uiAnimator.SetTrigger("DailyOut");
        notificationSender.SendNotification(81800);
        SaveProgress();
    }

    /// <summary>
    /// Handle to the running countdown coroutine, kept so the next resume or revive can stop it
    /// with StopCoroutine.
    /// </summary>
    IEnumerator _coroutineTimer;

    /// <summary>
    /// Shows 3, 2, 1, each for one real second. Only when the counter reaches 0 with _bCanPause
    /// still true does it hide the text and set timeScale to 1.
    /// </summary>
    IEnumerator CountDown()
    {
        while (_iCountDownToStart > 0 && _bCanPause)
        {
            countDownAfterResuming.text = _iCountDownToStart + "";
            yield return new WaitForSecondsRealtime(1f);
            _iCountDownToStart--;
        }

        if (_iCountDownToStart == 0 && _bCanPause)
        {
            countDownAfterResuming.gameObject.SetActive(false);
            Time.timeScale = 1;
        }
    }
    /// <summary>
    /// Same countdown as CountDown, used after a paid revive. It first lets the current frame and
    /// one fixed step pass, then sets timeScale to 0, so the game is frozen during the count.
    /// </summary>
    IEnumerator CountDownRevive()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForFixedUpdate();
        Time.timeScale = 0;
        while (_iCountDownToStart > 0 && _bCanPause)
        {
            countDownAfterResuming.text = _iCountDownToStart + "";
            yield return new WaitForSecondsRealtime(1f);
            _iCountDownToStart--;
        }

        if (_iCountDownToStart == 0 && _bCanPause)
        {
            countDownAfterResuming.gameObject.SetActive(false);
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Waits 0.7 scaled seconds before firing MenuIn. It uses WaitForSeconds, so it waits longer if
    /// timeScale is below 1.
    /// </summary>
    IEnumerator DelayAfterDeathCoroutine()
    {
        yield return new WaitForSeconds(0.7F);
        _uiAnimator.SetTrigger("MenuIn");
    }

    /// <summary>
    /// Plays the distance bar animation and writes the given text into it.
    /// </summary>
    public void DistanceBarIn(string text)
    {
        _uiAnimator.SetTrigger("DistanceIn");
        distanceInDistanceBar.text = text;

    }

    public void AreYouSureInMenu()
    {
        _uiAnimator.SetTrigger("AreYouSureIn");
        _bToMainMenu = true;
        AudioControllerScript.Instance.PlayClickButton();
    }

    public void AreYouSureInNewGame()
    {
        _uiAnimator.SetTrigger("AreYouSureIn");
        _bToMainMenu = false;
        AudioControllerScript.Instance.PlayClickButton();
    }

    public void AreYouSureOut()
    {
        _uiAnimator.SetTrigger("AreYouSureOut");
        AudioControllerScript.Instance.PlayClickButton();
    }

    /// <summary>
    /// Records the best score and distance before leaving, because ReturnToMainMenu and RunAgain
    /// both set score and distanceRun back to 0.
    /// </summary>
    public void YesIAmSure()
    {
        AudioControllerScript.Instance.PlayClickButton();
        if (score > _fLifetimeBestScore)
        {
            _fLifetimeBestScore = score;
        }
        if (distanceRun > _fLifetimeBestDistance)
        {
            _fLifetimeBestDistance = distanceRun;
        }
        if (_bToMainMenu)
        {
            ReturnToMainMenu();
            countDownAfterResuming.gameObject.SetActive(false);
        }    
        else
        {
           RunAgain();
            countDownAfterResuming.gameObject.SetActive(false);
        }

    }

    public void ScoreMenuIn()
    {
        print("toto sa dajak spustilo?");
        canSkipScoreAnim = false;
        // Computed with the same formula as the pause screen, before the bonuses below add to it.
        score = ((int)(distanceRun * (ObjectivesController.i.currentMultiplier))) + ((coinsCollected * 4) * ObjectivesController.i.currentMultiplier);
        // Bonus by equipped asset, applied to the base score and to coinsCollected, truncated to
        // whole numbers. Asset 1 adds 10% score, 2 adds 10% coins, 4 adds 5% to both, 5 adds 10%
        // to both and 6 adds 15% to both. Assets 0 and 3 add nothing. Example with asset 5, score
        // 1000 and 19 coins: score 1100, coins 20.
        switch (_iCurrentAndyAsset)
        {
            case 0:
                break;
            case 1:
                score += (int)(score * 0.1f);
                break;
            case 2:
                coinsCollected += (int)(coinsCollected * 0.1f);
                break;
            case 3:
                break;
            case 4:
                coinsCollected += (int)(coinsCollected * 0.05f);
                score += (int)(score * 0.05f);
                break;
            case 5:
                coinsCollected += (int)(coinsCollected * 0.1f);
                score += (int)(score * 0.1f);
                break;
            case 6:
                coinsCollected += (int)(coinsCollected * 0.15f);
                score += (int)(score * 0.15f);
                break;
        }        
        // Marks the result screen as open before the store can be entered from it, so StoreOn uses
        // the ScoreToStore trigger.
        _bScoreMenuIn = true;
        scoreMenu.SetActive(true);
        optionsMenu.SetActive(false);
        pauseMenu.SetActive(false);
        storeInside.SetActive(false);
        informationsMenu.SetActive(false);
        achievementsMenu.SetActive(false);
        statsMenu.SetActive(false);
        aboutMenu.SetActive(false);
        // Both coroutines run side by side: the menu slides in after 0.7 s, and the result
        // counters start after 1.3 s.
        StartCoroutine(DelayAfterDeathCoroutine());
        StartCoroutine(NewResultTimingCoroutine());
    }

    /// <summary>
    /// Runs the result sequence: zeroes the labels, waits, counts score, distance and coins up over
    /// 30 fixed steps each, shows the final values, banks coins, records bests, plays the new-best
    /// animation if earned, then updates lifetime values and saves.
    /// </summary>
    IEnumerator NewResultTimingCoroutine()
    {
        print("Ideme do coroutiny na score");
        ObjectivesController.i.ObjectivesInScoreStarter();
        // Puts the score block back at its start position, since an earlier new-best animation
        // left it at the end position.
        scoreItemsPosition.localPosition = new Vector3(2.5f, 6.23f, 0f);
        distanceInScore.text = "0 m";
        scoreInScore.text = "0";
        coinsInScore.text = "0";
        yield return new WaitForSeconds(1.3f);
        playerController.PutPlayerToIdle();        
        multiplierInScore.text = "x" + ObjectivesController.i.currentMultiplier;
        multiplierNextInScore.text = "x" + (ObjectivesController.i.currentMultiplier + 1);
        // Each step shows score × i/30, so a score of 1200 shows 600 at i = 15. A skip sets i to
        // 30, which writes the full value before the loop exits.
        for (int i = 0; i < 30; i++)
        {
            if (!canSkipScoreAnim)
            {
                yield return new WaitForFixedUpdate();
            }
            else
            {
                i = 30;
            }
            scoreInScore.text = (int)(score * (i / 30f)) + "";
        }
        // Truncated to two decimals. The counter below shows whole metres, and the decimals appear
        // only in the final label.
        var distance = (int)(distanceRun * 100) * 0.01f;
        for (int i = 0; i < 30; i++)
        {
            if (!canSkipScoreAnim)
            {
                yield return new WaitForFixedUpdate();
            }
            else
            {
                i = 30;
            }
            distanceInScore.text = (int)(distance * (i / 30f)) + " m";
        }
        for (int i = 0; i < 30; i++)
        {
            if (!canSkipScoreAnim)
            {
                yield return new WaitForFixedUpdate();
            }
            else
            {
                i = 30;
            }
            coinsInScore.text = (int)(coinsCollected * (i / 30f)) + "";
        }

        distanceInScore.text = distance + " m";
        scoreInScore.text = score.ToString();
        coinsInScore.text = coinsCollected.ToString();

        // Coins are banked only after counting. coinsCollected is set to 0 at the end of this
        // coroutine, so RunAgain or ReturnToMainMenu adding it later adds nothing more.
        totalCoins += coinsCollected;
        coinsCollectedLifetime += coinsCollected;
        // Best distance is updated before the best-score branch so its label below already shows
        // the new value.
        if (distanceRun > _fLifetimeBestDistance)
        {
            _fLifetimeBestDistance = distanceRun;
        }
        if (score > _fLifetimeBestScore)
        {   

            // The rate prompt appears only on a new best score, not on the first day, and only if
            // the player has not rated yet; once shown, not again until a later day's start.
            if (canShowRateUs && !playForFirstDay && !wasRated)
            {
                OpenRateUs();
                canShowRateUs = false;
            }

            // Stores today's day of the year if no rating day is recorded yet. SaveProgress at the
            // end of this coroutine writes today's day as well.
            if (PlayerPrefs.GetInt("LastRatedDay", 0) == 0)
            {
                PlayerPrefs.SetInt("LastRatedDay", DateTime.Now.DayOfYear);
                PlayerPrefs.Save();
            }

            _fLifetimeBestScore = score;
            totalCoinsInStore.text = totalCoins.ToString();
            totalCoinsInRevive.text = totalCoins.ToString();
            bestDistanceInScore.text = (int)_fLifetimeBestDistance + " m";
            bestScoreInScore.text = _fLifetimeBestScore.ToString();

            scoreItemsPosition.localPosition = new Vector3(2.5f, 6.23f, 0f);
            // Each step moves the block i/40 of the remaining gap toward endPos, so it speeds up
            // and ends very close to the target. A skip sets i to 40, which gives a factor of 1
            // and lands exactly on it. The new-best text alpha fades from 0 toward 1 the same way.
            var endPos = new Vector3(0.42f, 6.23f, 0f);
            newBestScoreText.color = new Color(newBestScoreText.color.r, newBestScoreText.color.g, newBestScoreText.color.b, 0);
            AudioControllerScript.Instance.PlayStamp();
            for (int i = 0; i < 40; i++)
            {
                if (!canSkipScoreAnim)
                {
                    yield return new WaitForFixedUpdate();
                }
                else
                {
                    i = 40;
                }
                scoreItemsPosition.localPosition = Vector3.Lerp(scoreItemsPosition.localPosition, endPos, i / 40f);
                newBestScoreText.color = Color.Lerp(newBestScoreText.color, new Color(newBestScoreText.color.r, newBestScoreText.color.g, newBestScoreText.color.b, 1), i / 40f);
            }
        }

        // Started, not awaited: objective results load while the totals below are written.
        StartCoroutine(ObjectivesController.i.ObjectivesInScoreLoad());
        totalCoinsInStore.text = totalCoins.ToString();
        totalCoinsInRevive.text = totalCoins.ToString();

        distanceRunLifetime += distanceRun;
        bestDistanceInScore.text = (int)_fLifetimeBestDistance + " m";
        bestScoreInScore.text = _fLifetimeBestScore.ToString();

        // Must run before coinsCollected is set to 0, because it compares this run's coins with
        // the most-coins record.
        UpdateMaxLifetimeValues();
        coinsCollected = 0;
        SaveProgress();
    }

    public void ScoreMenuOut()
    {
        _bScoreMenuIn = false;
        _uiAnimator.SetTrigger("MenuOut");
        AudioControllerScript.Instance.PlayClickButton();
    }

    /// <summary>
    /// Leaves the store toward the score screen or the main menu, depending on where it was opened.
    /// It then restores the equipped skin and asset, so an unbought item left in preview is not
    /// kept on the character.
    /// </summary>
    public void StoreOff()
    {
        AudioControllerScript.Instance.PlayClickButton();
        if (_bScoreMenuIn)
        {
            _uiAnimator.SetTrigger("StoreToScore");
            playerCamera.gameObject.SetActive(false);
        }
        else
        {
            playerCamera.gameObject.SetActive(false);
            _uiAnimator.SetTrigger("MenuOut");
        }
        _iAndyAssetInPreview = _iCurrentAndyAsset;
        _iAndySkinInPreview = _iCurrentAndyTexture;
        ChangeAndyAsset(_iCurrentAndyAsset);
        ChangeAndyTexture(_iCurrentAndyTexture);
    }

    public void TurnOffStoreInside()
    {
        storeInside.SetActive(false);
        AudioControllerScript.Instance.PlayClickButton();
    }

    /// <summary>
    /// Opens the store on the upgrades tab. It refreshes coins and upgrade labels, sets every
    /// player material to opaque white and reapplies the weather. Then it uses the score-to-store
    /// or main-menu-to-store transition depending on _bScoreMenuIn, and finally applies the
    /// equipped skin and asset.
    /// </summary>
    public void StoreOn()
    {   
        totalCoinsInStore.text = totalCoins.ToString();
        totalCoinsInRevive.text = totalCoins.ToString();
        SetUpgrades();
        AudioControllerScript.Instance.PlayClickButton();
        upgradesSelectedIcon.SetActive(true);
        skinsSelectedIcon.SetActive(false);
        weathersSelectedIcon.SetActive(false);

        for (int i = 0; i < playerController.playerMaterials.Length; i++)
        {
            playerController.playerMaterials[i].color = new Color(1, 1, 1, 1);
        }     
        ChangeWeather();

        if (_bScoreMenuIn)
        {
            storeInside.SetActive(true);
            _uiAnimator.SetTrigger("ScoreToStore");
            playerController.PutPlayerToIdle();
            pauseMenu.SetActive(false);
            upgradesMenu.SetActive(true);
            skinsMenu.SetActive(false);
            weatherMenu.SetActive(false);
            informationsMenu.SetActive(false);
            statsMenu.SetActive(false);
            aboutMenu.SetActive(false);
            // Puts the store scroll back at its top position each time the store opens.
            storeScroll.transform.localPosition = new Vector3(0, 0f, -0.7f);

        }
        else
        {
            scoreMenu.SetActive(false);
            storeInside.SetActive(true);
            upgradesMenu.SetActive(true);
            skinsMenu.SetActive(false);
            weatherMenu.SetActive(false);
            achievementsMenu.SetActive(false);
            optionsMenu.SetActive(false);
            pauseMenu.SetActive(false);
            informationsMenu.SetActive(false);
            statsMenu.SetActive(false);
            aboutMenu.SetActive(false);

            storeScroll.transform.localPosition = new Vector3(0, 0f, -0.7f);
            playerController.PutPlayerToIdle();
            _uiAnimator.SetTrigger("MainMenuOutForStore");
        }
        ChangeAndyTexture(_iCurrentAndyTexture);
        ChangeAndyAsset(_iCurrentAndyAsset);
    }

    /// <summary>
    /// Tab switches only toggle their own panel and the three highlight icons, so exactly one
    /// highlight is on after each call.
    /// </summary>
    public void UpgradesMenu()
    {
        upgradesMenu.SetActive(true);
        upgradesSelectedIcon.SetActive(true);
        skinsSelectedIcon.SetActive(false);
        weathersSelectedIcon.SetActive(false);
        AudioControllerScript.Instance.PlayClickButton();
        playerCamera.gameObject.SetActive(false);
    }

    public void SkinsMenu()
    {
        skinsMenu.SetActive(true);
        upgradesSelectedIcon.SetActive(false);
        skinsSelectedIcon.SetActive(true);
        weathersSelectedIcon.SetActive(false);
        AudioControllerScript.Instance.PlayClickButton();
    }

    public void WeatherMenu()
    {
        weatherMenu.SetActive(true);
        playerCamera.gameObject.SetActive(false);
        upgradesSelectedIcon.SetActive(false);
        skinsSelectedIcon.SetActive(false);
        weathersSelectedIcon.SetActive(true);
        AudioControllerScript.Instance.PlayClickButton();

    }

    /// <summary>
    /// Clears the result-screen flag so a later StoreOn takes the main-menu branch.
    /// </summary>
    public void MainMenuIn()
    {
        _bScoreMenuIn = false;
        _uiAnimator.SetTrigger("MainMenuIn");
    }


    public void NextTutorialStage()
    {
    }

    /// <summary>
    /// Clears the pending tutorial triggers so only AnimIn plays with the failure text, and sends
    /// the tutorial back to stage 0.
    /// </summary>
    public void TutorialFailMessage()
    {
        tutorialText.text = LanguageControllerScript.Instance.GetTutorialFailMessage();
        tutorialAnimator.ResetTrigger("TiltIn");
        tutorialAnimator.ResetTrigger("LastIn");
        tutorialAnimator.ResetTrigger("SwipeDown");
        tutorialAnimator.ResetTrigger("SwipeUp");
        tutorialAnimator.ResetTrigger("SwipeIn");
        tutorialAnimator.SetTrigger("AnimIn");
        tutorialStage = 0;
    }

    /// <summary>
    /// Starts a new run from the result or pause screen. It banks leftover coins, resets the run
    /// numbers and labels, closes menus, sets timeScale to 1, saves, respawns the level, stops
    /// power-up sounds, resets objectives, counts a played game and moves the player back to the
    /// start.
    /// </summary>
    public void RunAgain()
    {
        canCallRevive = true;
        totalCoins += coinsCollected;
        coinsCollected = 0;
        distanceRun = 0;
        score = 0;

        scoreInGame.text = score.ToString();
        coinsInGame.text = coinsCollected.ToString();
        CameraMovementScript.IS_UNDER_OBSTACLE = false;
        CoinBarController.Instance.ResetBar();
        _uiAnimator.ResetTrigger("MenuIn");
        _uiAnimator.SetTrigger("MenuOut");
        ScoreMenuOut();
        Time.timeScale = 1;
        AudioControllerScript.Instance.PlayClickButton();
        if (tutorialOn)
        {
            tutorialStage = 0;
        }
        // Saves after banking and before respawning, so the credited coins are stored before the
        // next run begins.
        SaveProgress();
        SpawningController.i.SpawnStarter();
        AudioControllerScript.Instance.StopInvulnerabilityActive();
        AudioControllerScript.Instance.StopMagnetActive();
        ObjectivesController.i.objectivesAnimator.SetTrigger("In");
        ObjectivesController.i.SetObjectivesOnStart();
        ObjectivesController.i.numberOfGames++;

        ObjectivesController.i.AddValue(ObjectiveType.PLAY_GAME, 1);
        playerController.MovePlayerToStarterPos(true);


    }

    /// <summary>
    /// Starts a run from the main menu. The objectives panel animation is skipped while the
    /// tutorial is on, but objectives are still set and the game is still counted.
    /// </summary>
    public void PlayGame()
    {
        canCallRevive = true;
        AudioControllerScript.Instance.PlayGameMusic();
        achievementsMenu.SetActive(false);
        optionsMenu.SetActive(false);
        _uiAnimator.SetTrigger("MainMenuOutToGame");
        _uiAnimator.SetBool("MenuOutInMainMenu", false);
        _uiAnimator.ResetTrigger("MenuIn");
        if (!tutorialOn)
        {
            ObjectivesController.i.objectivesAnimator.SetTrigger("In");
        }        
        ObjectivesController.i.SetObjectivesOnStart();
        ObjectivesController.i.numberOfGames++;
        ObjectivesController.i.AddValue(ObjectiveType.PLAY_GAME, 1);
        AudioControllerScript.Instance.PlayClickButton();
        playerController.collidersInChildren[0].enabled = true;
        X.i.CURRENT_PLATFORM_THEME = PlatformTheme.NORMAL;
    }

    /// <summary>
    /// Passes the start of running on to the camera script's PlayGame.
    /// </summary>
    public void TriggerPlayerRunning()
    {
        cameraMovementScript.PlayGame();
        print("PLayerController " + PlayerController_1.PLAYER_MOVEMENT_VAR);
    }

    /// <summary>
    /// Each quit screen method resets the opposite trigger, so quickly opening and closing does not
    /// leave both queued.
    /// </summary>
    public void QuitGameScreenIn()
    {
        _uiAnimator.SetTrigger("QuitIn");
        _uiAnimator.ResetTrigger("QuitOut");
    }

    public void QuitGameScreenOut()
    {
        _uiAnimator.SetTrigger("QuitOut");
        _uiAnimator.ResetTrigger("QuitIn");
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Leaves a run for the main menu. It banks coins, resets the run numbers and labels, enables
    /// the camera animator before sending it ToMenu, switches the music, resets the coin bar and
    /// sounds, saves and respawns the starting level.
    /// </summary>
    public void ReturnToMainMenu()
    {
        totalCoins += coinsCollected;
        coinsCollected = 0;
        distanceRun = 0;
        score = 0;

        scoreInGame.text = score.ToString();
        coinsInGame.text = coinsCollected.ToString();

        cameraMovementScript.animator.enabled = true;
        cameraMovementScript.animator.SetTrigger("ToMenu");
        _uiAnimator.SetBool("MenuOutInMainMenu", true);
        _uiAnimator.SetTrigger("MenuOut");
        _uiAnimator.SetTrigger("MainMenuIn");
        playerController.MovePlayerToStarterPos(false);
        AudioControllerScript.Instance.PlayMenuMusic();
        AudioControllerScript.Instance.PlayClickButton();
        CoinBarController.Instance.ResetBar();
        AudioControllerScript.Instance.StopInvulnerabilityActive();
        AudioControllerScript.Instance.StopMagnetActive();
        Instance.SaveProgress();
        SpawningController.i.SpawnStarter();
    }

    #region Adding value
    /// <summary>
    /// Keeps running maximums of score, distance and coins in one run. The best score is stored as
    /// a float and compared with the int score.
    /// </summary>
    public void UpdateMaxLifetimeValues()
    {
        if (score > _fLifetimeBestScore)
        {
            _fLifetimeBestScore = score;
        }
        if (distanceRun > _fLifetimeBestDistance)
        {
            _fLifetimeBestDistance = distanceRun;
        }
        if (coinsCollected > _iLifetimeMostCoins)
        {
            _iLifetimeMostCoins = coinsCollected;
        }
    }
    #endregion

    #region Saving progress

    /// <summary>
    /// Set at the start of loading. OnApplicationFocus saves only once this is true, so losing
    /// focus before Start has loaded cannot write default values over the saved ones.
    /// </summary>
    bool _bProgressLoaded;

    /// <summary>
    /// Reads every persisted value first. It then turns upgrade levels into GameController
    /// settings, restores bought items, owned skins and assets, the spawn pools, tutorial, weather,
    /// rating state and character, and finally applies the visuals and upgrade labels that depend
    /// on those values.
    /// </summary>
    public void LoadSavedProgress()
    {
        print("load progress");
        _bProgressLoaded = true;
        _iCurrentAndyTexture = PlayerPrefs.GetInt("AndyTexture", 0);
        _iCurrentAndyAsset = PlayerPrefs.GetInt("AndyAsset", 0);
        _iLevelUpgradeOfIdol = PlayerPrefs.GetInt("IdolUpgrade", 0);
        _iLevelUpgradeOfMagnet = PlayerPrefs.GetInt("MagnetUpgrade", 0);
        _iLevelUpgradeOfInvulnerability = PlayerPrefs.GetInt("InvulnerabilityUpgrade", 0);
        _iLevelUpgradeOfCoins = PlayerPrefs.GetInt("CoinsUpgrade", 0);
        distanceRunLifetime = PlayerPrefs.GetFloat("DistanceLifetime", 0f);
        coinsCollectedLifetime = PlayerPrefs.GetInt("CoinsLifetime", 0);
        _iLifetimeMostCoins = PlayerPrefs.GetInt("MostCoins", 0);
        _fLifetimeBestDistance = PlayerPrefs.GetFloat("BestDistance", 0);
        _fLifetimeBestScore = PlayerPrefs.GetFloat("BestScore", 0);
        totalCoins = PlayerPrefs.GetInt("TotalCoins", 0);
        // ObjectivesController is initialised here, after the lifetime values are read and before
        // anything below uses it.
        ObjectivesController.i.Init();

        // Invulnerability distance is 100 + 50 × level, so level 0 gives 100 and level 3 gives
        // 250. UpgradeInvulnerability's steps give the same values.
        GameController.DISTANCE_WITH_INVULNERABILITY_STARTER = (100 + _iLevelUpgradeOfInvulnerability * 50);

        // Magnet distance is 150 at level 0 and 200 + 50 × (level − 1) from level 1, so level 4
        // gives 350. The coin bonus is set alongside it.
        GameController.DISTANCE_WITH_MAGNET_STARTER = 150;
        if (_iLevelUpgradeOfMagnet == 1)
        {
            GameController.DISTANCE_WITH_MAGNET_STARTER = 200;
            currentBonusToCoinValue = 1;

        }
        else if (_iLevelUpgradeOfMagnet == 2)
        {
            GameController.DISTANCE_WITH_MAGNET_STARTER = 250;
            currentBonusToCoinValue = 1;
        }
        else if (_iLevelUpgradeOfMagnet == 3)
        {
            GameController.DISTANCE_WITH_MAGNET_STARTER = 300;
            currentBonusToCoinValue = 2;
        }
        else if (_iLevelUpgradeOfMagnet == 4)
        {
            GameController.DISTANCE_WITH_MAGNET_STARTER = 350;
            currentBonusToCoinValue = 2;
        }
        else if (_iLevelUpgradeOfMagnet == 5)
        {
            GameController.DISTANCE_WITH_MAGNET_STARTER = 400;
            currentBonusToCoinValue = 3;
        }
        else
        {
            currentBonusToCoinValue = 1;
        }

        // Coin upgrade table, the same one UpgradeCoins builds step by step. Level 1 enables
        // double coins every 1500 and level 2 every 1000. Levels 3 to 5 also enable triple coins
        // every 3000, 2500 and 2000. Level 0 leaves these GameController values unchanged.
        if (_iLevelUpgradeOfCoins == 1)
        {
            GameController.CAN_SPAWN_DOUBLE = true;
            GameController.DISTANCE_FOR_ADDING_DOUBLE = 1500;
        }
        else if (_iLevelUpgradeOfCoins == 2)
        {
            GameController.CAN_SPAWN_DOUBLE = true;
            GameController.DISTANCE_FOR_ADDING_DOUBLE = 1000;
        }
        else if (_iLevelUpgradeOfCoins == 3)
        {
            GameController.CAN_SPAWN_DOUBLE = true;
            GameController.DISTANCE_FOR_ADDING_DOUBLE = 1000;
            GameController.CAN_SPAWN_TRIPPLE = true;
            GameController.DISTANCE_FOR_ADDING_TRIPPLE = 3000;
        }
        else if (_iLevelUpgradeOfCoins == 4)
        {
            GameController.CAN_SPAWN_DOUBLE = true;
            GameController.DISTANCE_FOR_ADDING_DOUBLE = 1000;
            GameController.CAN_SPAWN_TRIPPLE = true;
            GameController.DISTANCE_FOR_ADDING_TRIPPLE = 2500;
        }
        else if (_iLevelUpgradeOfCoins == 5)
        {
            GameController.CAN_SPAWN_DOUBLE = true;
            GameController.DISTANCE_FOR_ADDING_DOUBLE = 1000;
            GameController.CAN_SPAWN_TRIPPLE = true;
            GameController.DISTANCE_FOR_ADDING_TRIPPLE = 2000;
        }

        _iValueOfIdol = 50 + (50 * (_iLevelUpgradeOfIdol));

        // A stored 0 means not bought: the cost shows and the button collider is active. Any other
        // value shows the bought icons and disables buying.
        if (PlayerPrefs.GetInt("RessurectionAvailable", 0) == 0)
        {
            ressurectionIconInGame.gameObject.SetActive(false);
            ressurecionBoughtIcon.gameObject.SetActive(false);
            resurrectionCost.gameObject.SetActive(true);
            ressurectionButton.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            ressurectionIconInGame.gameObject.SetActive(true);
            ressurecionBoughtIcon.gameObject.SetActive(true);
            resurrectionCost.gameObject.SetActive(false);
            ressurectionButton.GetComponent<BoxCollider>().enabled = false;
        }
        if (PlayerPrefs.GetInt("HeadStartAvailable", 0) == 0)
        {
            GameController.HEADSTART_AVAILABLE = false;
            headstartBoughtIcon.gameObject.SetActive(false);
            headStartCost.gameObject.SetActive(true);
            headstartButton.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            GameController.HEADSTART_AVAILABLE = true;
            headstartBoughtIcon.gameObject.SetActive(true);
            headStartCost.gameObject.SetActive(false);
            headstartButton.GetComponent<BoxCollider>().enabled = false;
        }

        // Each stored number overwrites the entry at the same index. The default strings equal the
        // arrays' starting values, so a missing key changes nothing.
        string[] storedSkinsCost = PlayerPrefs.GetString("SkinsCost", "0 7500 15000 25000 50000").Split(' ');

        for (int i = 0; i < storedSkinsCost.Length; i++)
        {
            skinsCostValues[i] = int.Parse(storedSkinsCost[i]);
        }
        string[] storedAssetsCost = PlayerPrefs.GetString("AssetsCost", "0 5000 10000 15000 20000 35000 50000").Split(' ');

        for (int i = 0; i < storedAssetsCost.Length; i++)
        {
            assetsCostValues[i] = int.Parse(storedAssetsCost[i]);
        }

        _iAndySkinInPreview = _iCurrentAndyTexture;
        _iAndyAssetInPreview = _iCurrentAndyAsset;
        // The idol always enters the spawn pool. Magnet and invulnerability enter only once their
        // level is above 0, as at their first purchase in UpgradeMagnet and
        // UpgradeInvulnerability.
        SpawningController.i.AddIdolToPool();
        if (_iLevelUpgradeOfMagnet > 0)
        {
            SpawningController.i.AddMagnetToSpawnPool();
        }
        if (_iLevelUpgradeOfInvulnerability > 0)
        {
            SpawningController.i.AddInvulnerabilityToSpawnPool();
        }

        if (PlayerPrefs.GetInt("Tutorial", 1) == 1)
        {
            tutorialObject.SetActive(true);
            tutorialOn = true;
            tutorialStage = 0;
        }
        else
        {

            tutorialObject.SetActive(false);
            tutorialOn = false;
        }

        // Three tokens, one for each weather index: "1" means owned, "2" means owned and active,
        // anything else means not owned. For example, "1 2 0" selects night and leaves rainy
        // unowned.
        string[] storedAvailability = PlayerPrefs.GetString("Weather", "1 0 0").Split(' ');
        
        for (int i = 0; i < 3; i++)
        {
            if (storedAvailability[i].Equals("1"))
            {
                weatherAvailability[i] = true;
            }
            else if (storedAvailability[i].Equals("2"))
            {
                weatherAvailability[i] = true;
                _iActiveWeather = i;
            }
            else
            {
                weatherAvailability[i] = false;
            }
        }

        wasRated = PlayerPrefs.GetInt("WasRated", 0) == 0 ? false : true;

        // lastDay 0 means no day was ever stored, so this is the first day. A value of 365 or more
        // is treated as 0 so a late-December day does not block the new year. The prompt is
        // allowed when lastDay is below today's day. Because SaveProgress stamps today on every
        // save, that holds only when nothing was saved yet today.
        int lastDay = PlayerPrefs.GetInt("LastRatedDay", 0);

        if (lastDay == 0)
        {
            playForFirstDay = true;
        }
        else
        {
            playForFirstDay = false;
        }
        if (lastDay >= 365)
        {
            lastDay = 0;
        }
        if (lastDay < DateTime.Now.DayOfYear)
        {
            canShowRateUs = true;
        }
        else
        {
            canShowRateUs = false;
        }


        // Defaults to 1, the lara pair, when nothing is stored.
        GameController.CURRENT_PLAYER = PlayerPrefs.GetInt("CurrentCharacter", 1);

        if (GameController.CURRENT_PLAYER == 1)
        {
            andyCharacter.SetActive(false);
            andyAssetsBundle.SetActive(false);
            print("womanSelected");
            womanSelected.SetActive(true);
            manSelected.SetActive(false);
        }
        else
        {
            laraCharacter.SetActive(false);
            laraAssetsBundle.SetActive(false);
            print("manSelected");
            womanSelected.SetActive(false);
            manSelected.SetActive(true);
        }
        // Applied last, because these read the weather index, skin, asset, upgrade levels and
        // GameController distances loaded above.
        ChangeWeather();
        ChangeAndyTexture(_iCurrentAndyTexture);
        ChangeAndyAsset(_iCurrentAndyAsset);
        SetUpgrades();
    }

    /// <summary>
    /// Applies the active weather: ambient and directional light, fog, skybox, water colour, scene
    /// material colours, rain and the activated marks. It also writes the Select or Buy labels and
    /// cost badges from weatherAvailability. An index outside 0 to 2 changes nothing.
    /// </summary>
    public void ChangeWeather()
    {
        switch (_iActiveWeather)
        {
            case 0:
                RenderSettings.ambientIntensity = 1f;
                directionalLight.intensity = 0.95f;
                RenderSettings.fogColor = new Color32(151, 169, 174, 255);
                normalWeatherText.text = LanguageControllerScript.Instance.GetSelect();
                normalWeaterActivated.gameObject.SetActive(true);
                nightWeaterActivated.gameObject.SetActive(false);
                rainyWeaterActivated.gameObject.SetActive(false);
                RenderSettings.skybox = normalWeatherMaterial;
                waterMaterial.color = new Color32(101, 138, 148, 0);
                if (weatherAvailability[1])
                {
                    nightWeatherText.text = LanguageControllerScript.Instance.GetSelect();
                    nightCost.SetActive(false);
                }
                else
                {
                    nightWeatherText.text = LanguageControllerScript.Instance.GetBuy();
                    nightCost.SetActive(true);
                }

                if (weatherAvailability[2])
                {
                    rainyWeatherText.text = LanguageControllerScript.Instance.GetSelect();
                    rainyCost.SetActive(false);
                }
                else
                {
                    rainyWeatherText.text = LanguageControllerScript.Instance.GetBuy();
                    rainyCost.SetActive(true);
                }

                for (int i = 0; i < SpawningController.i.materialsInScene.Length; i++)
                {
                    SpawningController.i.materialsInScene[i].color = new Color32(133, 133, 133, 255);
                }
                RenderSettings.ambientLight = new Color(0.4779412f, 0.4779412f, 0.4779412f);
                rainParticles.SetActive(false);
                break;
            case 1:
                nightCost.SetActive(false);
                directionalLight.intensity = 0.4f;
                RenderSettings.ambientIntensity = 0.4f;

                RenderSettings.fogColor = new Color32(15, 29, 43, 255);
                nightWeatherText.text = LanguageControllerScript.Instance.GetSelect();
                normalWeaterActivated.gameObject.SetActive(false);
                nightWeaterActivated.gameObject.SetActive(true);
                rainyWeaterActivated.gameObject.SetActive(false);
                RenderSettings.skybox = nightWeatherMaterial;
                waterMaterial.color = new Color32(1, 5, 6, 0);
                for (int i = 0; i < SpawningController.i.materialsInScene.Length; i++)
                {
                    SpawningController.i.materialsInScene[i].color = new Color32(98, 102, 116, 255);

                }

                RenderSettings.ambientLight = new Color(0.2949499f, 0.2949499f, 0.3235294f);
                if (weatherAvailability[2])
                {
                    rainyWeatherText.text = LanguageControllerScript.Instance.GetSelect();
                    rainyCost.SetActive(false);
                }
                else
                {
                    rainyWeatherText.text = LanguageControllerScript.Instance.GetBuy();
                    rainyCost.SetActive(true);
                }

                normalWeatherText.text = LanguageControllerScript.Instance.GetSelect();
                rainParticles.SetActive(false);
                break;
            case 2:
                RenderSettings.ambientIntensity = 0.7f;
                directionalLight.intensity = 0.8f;
                RenderSettings.fogColor = new Color32(179, 179, 179, 255);
                rainyCost.SetActive(false);
                normalWeaterActivated.gameObject.SetActive(false);
                nightWeaterActivated.gameObject.SetActive(false);
                rainyWeaterActivated.gameObject.SetActive(true);
                RenderSettings.skybox = rainyWeatherMaterial;
                waterMaterial.color = new Color32(51, 104, 129, 0);
                for (int i = 0; i < SpawningController.i.materialsInScene.Length; i++)
                {
                    SpawningController.i.materialsInScene[i].color = new Color32(133, 133, 133, 255);
                }
                RenderSettings.ambientLight = new Color(0.4779412f, 0.4779412f, 0.4779412f);
                rainyWeatherText.text = LanguageControllerScript.Instance.GetSelect();
                if (weatherAvailability[1])
                {
                    nightWeatherText.text = LanguageControllerScript.Instance.GetSelect();
                    nightCost.SetActive(false);
                }
                else
                {
                    nightWeatherText.text = LanguageControllerScript.Instance.GetBuy();
                    nightCost.SetActive(true);
                }
                normalWeatherText.text = LanguageControllerScript.Instance.GetSelect();
                rainParticles.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Switches to the lara pair and moves it to the andy position, so the swap keeps the character
    /// in place. The choice is persisted at the next SaveProgress.
    /// </summary>
    public void SelectWomanCharacter()
    {
        GameController.CURRENT_PLAYER = 1;
        laraCharacter.SetActive(true);
        laraAssetsBundle.SetActive(true);
        andyCharacter.SetActive(false);
        andyAssetsBundle.SetActive(false);
        print("womanSelected");
        womanSelected.SetActive(true);
        manSelected.SetActive(false);
        playerController.PutPlayerToIdle();
        laraCharacter.transform.position = andyCharacter.transform.position;
    }
    /// <summary>
    /// Mirror of SelectWomanCharacter for the andy pair, setting CURRENT_PLAYER to 0.
    /// </summary>
    public void SelectManCharater()
    {
        GameController.CURRENT_PLAYER = 0;
        andyCharacter.SetActive(true);
        laraCharacter.SetActive(false);
        laraAssetsBundle.SetActive(false);
        andyAssetsBundle.SetActive(true);
        print("manSelected");
        womanSelected.SetActive(false);
        manSelected.SetActive(true);
        playerController.PutPlayerToIdle();
        andyCharacter.transform.position = laraCharacter.transform.position;
    }

    /// <summary>
    /// Normal weather is always owned, so selecting it never costs coins. Nothing happens if it is
    /// already active.
    /// </summary>
    public void SelectNormalWeather()
    {
        if (_iActiveWeather != 0)
        {
            _iActiveWeather = 0;
            ChangeWeather();
        }
    }

    /// <summary>
    /// Selects night if owned. Otherwise it buys it for 10000 coins and activates it at once, or
    /// blinks the cost badge if the wallet is short. Ownership is stored at the next SaveProgress.
    /// </summary>
    public void SelectNightWeather()
    {
        if (weatherAvailability[1])
        {
            if (_iActiveWeather != 1)
            {
                _iActiveWeather = 1;
                ChangeWeather();
            }
        }
        else
        {
            if (totalCoins >= 10000)
            {
                weatherAvailability[1] = true;
                totalCoins -= 10000;
                totalCoinsInStore.text = totalCoins.ToString();
                totalCoinsInRevive.text = totalCoins.ToString();
                _iActiveWeather = 1;
                ChangeWeather();
            }
            else
            {
                StartCoroutine(nightCost.GetComponentInChildren<InsufficientScript>().TextBlik());
            }
        }
    }

    /// <summary>
    /// Same flow as SelectNightWeather for rainy weather, at the same 10000-coin price.
    /// </summary>
    public void SelectRainyWeather()
    {
        if (weatherAvailability[2])
        {
            if (_iActiveWeather != 2)
            {
                _iActiveWeather = 2;
                ChangeWeather();
            }
        }
        else
        {
            if (totalCoins >= 10000)
            {
                weatherAvailability[2] = true;
                totalCoins -= 10000;
                totalCoinsInStore.text = totalCoins.ToString();
                totalCoinsInRevive.text = totalCoins.ToString();
                _iActiveWeather = 2;
                ChangeWeather();
            }
            else
            {
                StartCoroutine(rainyCost.GetComponentInChildren<InsufficientScript>().TextBlik());
            }
        }
    }

    /// <summary>
    /// Charges the cost for the current level, then raises the level. For example, at level 0 with
    /// 300 coins it takes 250, moves to level 1 and adds 50 to the idol value. At level 5 the call
    /// does nothing, and reaching 5 reports a fully upgraded power-up to the objectives.
    /// </summary>
    public void UpgradeIdol()
    {
        if (_iLevelUpgradeOfIdol < 5)
        {
            if (totalCoins >= upgradeCostIdolValues[_iLevelUpgradeOfIdol])
            {
                AudioControllerScript.Instance.PlayClickButton();
                totalCoins -= upgradeCostIdolValues[_iLevelUpgradeOfIdol];
                _iLevelUpgradeOfIdol++;
                _iValueOfIdol = _iValueOfIdol + 50;
                SetUpgrades();

                if (_iLevelUpgradeOfIdol == 5)
                {
                    //achievement
                    ObjectivesController.i.AddBoughtPowerUp(true);
                }
            }
            else
            {
                StartCoroutine(idolUpgradeCost.GetComponent<InsufficientScript>().TextBlik());
            }
        }
    }
    /// <summary>
    /// Looks up the cost before the level rises. For example, at level 2 with 3000 coins it takes
    /// 3000, moves the distance from 250 to 300, sets the coin bonus to 2 and ends at level 3, as
    /// LoadSavedProgress would derive.
    /// </summary>
    public void UpgradeMagnet()
    {
        if (_iLevelUpgradeOfMagnet < 5)
        {
            if (totalCoins >= upgradeCostMagnetValues[_iLevelUpgradeOfMagnet])
            {
                totalCoins -= upgradeCostMagnetValues[_iLevelUpgradeOfMagnet];
                // Branches use the level before the increment, matching LoadSavedProgress's table: 0
                // adds the magnet to the pool at 200, each later level adds 50 distance, and 2 and 4
                // also raise the coin bonus to 2 and 3.
                if (_iLevelUpgradeOfMagnet == 0)
                {
                    SpawningController.i.AddMagnetToSpawnPool();
                    GameController.DISTANCE_WITH_MAGNET_STARTER = 200;
                }
                else if (_iLevelUpgradeOfMagnet != 2 && _iLevelUpgradeOfMagnet != 4)
                {
                    GameController.DISTANCE_WITH_MAGNET_STARTER += 50;

                }
                else if (_iLevelUpgradeOfMagnet == 2)
                {
                    GameController.DISTANCE_WITH_MAGNET_STARTER += 50;
                    currentBonusToCoinValue = 2;

                }
                else
                {
                    GameController.DISTANCE_WITH_MAGNET_STARTER += 50;
                    currentBonusToCoinValue = 3;
                }

                AudioControllerScript.Instance.PlayClickButton();
                _iLevelUpgradeOfMagnet++;
                SetUpgrades();
                if (_iLevelUpgradeOfMagnet == 5)
                {
                    //achievement
                    ObjectivesController.i.AddBoughtPowerUp(true);
                }
            }
            else
            {
                StartCoroutine(magnetUpgradeCost.GetComponent<InsufficientScript>().TextBlik());
            }
        }
    }
    /// <summary>
    /// Example: at level 1 (150) it takes 2000, moves the distance to 200 and ends at level 2,
    /// which equals 100 + 50 × 2. The new starter distance is also copied into
    /// DISTANCE_WITH_INVULNERABILITY for use straight away.
    /// </summary>
    public void UpgradeInvulnerability()
    {
        if (_iLevelUpgradeOfInvulnerability < 5)
        {
            if (totalCoins >= upgradeCostInvulnerabilityValues[_iLevelUpgradeOfInvulnerability])
            {

                totalCoins -= upgradeCostInvulnerabilityValues[_iLevelUpgradeOfInvulnerability];
                // Level 0 enters the spawn pool at 150, as 100 + 50 × level in LoadSavedProgress;
                // each later level adds 50.
                if (_iLevelUpgradeOfInvulnerability == 0)
                {
                    SpawningController.i.AddInvulnerabilityToSpawnPool();
                    GameController.DISTANCE_WITH_INVULNERABILITY_STARTER = 150;
                }
                else
                {
                    GameController.DISTANCE_WITH_INVULNERABILITY_STARTER = GameController.DISTANCE_WITH_INVULNERABILITY_STARTER + 50;
                }

                _iLevelUpgradeOfInvulnerability++;
                GameController.DISTANCE_WITH_INVULNERABILITY = GameController.DISTANCE_WITH_INVULNERABILITY_STARTER;
                SetUpgrades();
                if (_iLevelUpgradeOfInvulnerability == 5)
                {
                    //achievement
                    ObjectivesController.i.AddBoughtPowerUp(true);
                }
                AudioControllerScript.Instance.PlayClickButton();
            }
            else
            {
                StartCoroutine(invulnerabilityUpgradeCost.GetComponent<InsufficientScript>().TextBlik());
            }
        }
    }
    public void UpgradeCoins()
    {
        if (_iLevelUpgradeOfCoins < 5)
        {
            if (totalCoins >= upgradeCostCoinsValues[_iLevelUpgradeOfCoins])
            {
                // Switches on the level before the increment. Levels 0 and 1 set double-coin
                // spacing to 1500 and then 1000. Levels 2, 3 and 4 enable triple coins at 3000,
                // 2500 and 2000, and double coins stay as earlier levels left them.
                switch (_iLevelUpgradeOfCoins)
                {
                    case 0:
                        {                           
                            GameController.DISTANCE_FOR_ADDING_DOUBLE = 1500;
                            GameController.CAN_SPAWN_DOUBLE = true;
                            break;
                        }
                    case 1:
                        {
                            GameController.DISTANCE_FOR_ADDING_DOUBLE = 1000;
                            GameController.CAN_SPAWN_DOUBLE = true;                            
                            break;
                        }
                    case 2:
                        {
                            GameController.DISTANCE_FOR_ADDING_TRIPPLE = 3000;
                            GameController.CAN_SPAWN_TRIPPLE = true;
                            break;
                        }
                    case 3:
                        {
                            GameController.DISTANCE_FOR_ADDING_TRIPPLE = 2500;
                            GameController.CAN_SPAWN_TRIPPLE = true;
                            break;
                        }
                    default:
                        {
                            GameController.DISTANCE_FOR_ADDING_TRIPPLE = 2000;
                            GameController.CAN_SPAWN_TRIPPLE = true;
                            break;
                        }
                }
                totalCoins -= upgradeCostCoinsValues[_iLevelUpgradeOfCoins];
                _iLevelUpgradeOfCoins++;
                SetUpgrades();
                if (_iLevelUpgradeOfCoins == 5)
                {
                    //achievement
                    ObjectivesController.i.AddBoughtPowerUp(true);
                }
                AudioControllerScript.Instance.PlayClickButton();
            }
            else
            {
                StartCoroutine(coinUpgradesUpgradeCost.GetComponent<InsufficientScript>().TextBlik());
            }
        }

    }

    /// <summary>
    /// Rewrites coin labels and, for each upgrade, either the next level's price and description or
    /// the fully upgraded text at level 5. The idol text shows the value after the next level, 50 +
    /// (level + 1) × 50, so level 2 shows 200. The coin text uses the double-coin distance for
    /// levels 0 and 1 and the triple-coin distance from level 2.
    /// </summary>
    public void SetUpgrades()
    {
        totalCoinsInStore.text = totalCoins.ToString();
        totalCoinsInRevive.text = totalCoins.ToString();
        if (_iLevelUpgradeOfIdol >= 5)
        {
            idolUpgradeCost.text = LanguageControllerScript.Instance.GetFullyUpgradedText();
            idolUpgradeText.text = LanguageControllerScript.Instance.GetFullyUpgradedText();
        }
        else
        {
            idolUpgradeCost.text = upgradeCostIdolValues[_iLevelUpgradeOfIdol].ToString();
            idolUpgradeText.text = LanguageControllerScript.Instance.GetIdolUpgradeText(50 + (_iLevelUpgradeOfIdol + 1) * 50);
        }

        if (_iLevelUpgradeOfMagnet >= 5)
        {
            magnetUpgradeCost.text = LanguageControllerScript.Instance.GetFullyUpgradedText();
            magnetUpgradeText.text = LanguageControllerScript.Instance.GetFullyUpgradedText();
        }
        else
        {
            magnetUpgradeCost.text = upgradeCostMagnetValues[_iLevelUpgradeOfMagnet].ToString();
            magnetUpgradeText.text = LanguageControllerScript.Instance.GetMagnetUpgradeText(_iLevelUpgradeOfMagnet);
        }

        if (_iLevelUpgradeOfInvulnerability >= 5)
        {
            invulnerabilityUpgradeCost.text = LanguageControllerScript.Instance.GetFullyUpgradedText();
            invulnerabilityUpgradeText.text = LanguageControllerScript.Instance.GetFullyUpgradedText();
        }
        else
        {
            invulnerabilityUpgradeCost.text = upgradeCostInvulnerabilityValues[_iLevelUpgradeOfInvulnerability].ToString();
            invulnerabilityUpgradeText.text = LanguageControllerScript.Instance.GetInvulnerabilityUpgradeText(_iLevelUpgradeOfInvulnerability, GameController.DISTANCE_WITH_INVULNERABILITY_STARTER);
        }

        if (_iLevelUpgradeOfCoins >= 5)
        {
            coinUpgradesUpgradeCost.text = LanguageControllerScript.Instance.GetFullyUpgradedText();
            coinUpgradesUpgradeText.text = LanguageControllerScript.Instance.GetFullyUpgradedText();
        }
        else
        {
            coinUpgradesUpgradeCost.text = upgradeCostCoinsValues[_iLevelUpgradeOfCoins].ToString();
            if (_iLevelUpgradeOfCoins <= 1)
            {
                coinUpgradesUpgradeText.text = LanguageControllerScript.Instance.GetCoinsUpgradeText(_iLevelUpgradeOfCoins, GameController.DISTANCE_FOR_ADDING_DOUBLE);

            }
            else
            {
                coinUpgradesUpgradeText.text = LanguageControllerScript.Instance.GetCoinsUpgradeText(_iLevelUpgradeOfCoins, GameController.DISTANCE_FOR_ADDING_TRIPPLE);
            }
        }
    }
    


    /// <summary>
    /// Saves when the application loses focus, but only after LoadSavedProgress has run.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (!focus && _bProgressLoaded)
        {
            SaveProgress();
        }

    }

    private void OnApplicationQuit()
    {
        SaveProgress();
    }

    /// <summary>
    /// Writes all persisted state and flushes with PlayerPrefs.Save. Some values are read from UI
    /// state: resurrection from ressurecionBoughtIcon.activeSelf, and the headstart from
    /// GameController.HEADSTART_AVAILABLE. It also stamps LastRatedDay with today on every call.
    /// </summary>
    public void SaveProgress()
    {
        print("save progress");
        PlayerPrefs.SetInt("AndyTexture", _iCurrentAndyTexture);
        PlayerPrefs.SetInt("AndyAsset", _iCurrentAndyAsset);
        PlayerPrefs.SetInt("IdolUpgrade", _iLevelUpgradeOfIdol);
        PlayerPrefs.SetInt("MagnetUpgrade", _iLevelUpgradeOfMagnet);
        PlayerPrefs.SetInt("InvulnerabilityUpgrade", _iLevelUpgradeOfInvulnerability);
        PlayerPrefs.SetInt("CoinsUpgrade", _iLevelUpgradeOfCoins);
        PlayerPrefs.SetFloat("DistanceLifetime", distanceRunLifetime);
        PlayerPrefs.SetInt("CoinsLifetime", coinsCollectedLifetime);
        PlayerPrefs.SetInt("MostCoins", _iLifetimeMostCoins);
        PlayerPrefs.SetFloat("BestDistance", _fLifetimeBestDistance);
        PlayerPrefs.SetFloat("BestScore", _fLifetimeBestScore);
        PlayerPrefs.SetInt("TotalCoins", totalCoins);
        PlayerPrefs.SetInt("WasRated", wasRated ? 1 : 0);
        PlayerPrefs.SetInt("CurrentCharacter", GameController.CURRENT_PLAYER);
        ObjectivesController.i.SaveObjectives();

        // Builds three space-separated tokens in index order, 2 for the active weather, 1 for
        // owned and 0 for not owned. With all owned and rainy active the result is "1 1 2".
        string storedAvailability = "";
        if (weatherAvailability[0])
        {
            if (_iActiveWeather == 0)
            {
                storedAvailability += 2;
            }
            else
            {
                storedAvailability += 1;
            }
        }
        else
        {
            storedAvailability += 0;
        }
        if (weatherAvailability[1])
        {
            if (_iActiveWeather == 1)
            {
                storedAvailability += " " + 2;
            }
            else
            {
                storedAvailability += " " + 1;
            }
        }
        else
        {
            storedAvailability += " " + 0;
        }
        if (weatherAvailability[2])
        {
            if (_iActiveWeather == 2)
            {
                storedAvailability += " " + 2;
            }
            else
            {
                storedAvailability += " " + 1;
            }
        }
        else
        {
            storedAvailability += " " + 0;
        }

        PlayerPrefs.SetString("Weather", storedAvailability);

        if (GameController.HEADSTART_AVAILABLE)
        {
            PlayerPrefs.SetInt("HeadStartAvailable", 1);
        }
        else
        {
            PlayerPrefs.SetInt("HeadStartAvailable", 0);
        }
        PlayerPrefs.SetInt("RessurectionAvailable", ressurecionBoughtIcon.activeSelf ? 1 : 0);

        // Joins the cost arrays with single spaces, the format LoadSavedProgress splits on.
        string skinCostString = skinsCostValues[0].ToString();
        for (int i = 1; i < skinsCostValues.Length; i++)
        {
            skinCostString += " " + skinsCostValues[i];
        }
        PlayerPrefs.SetString("SkinsCost", skinCostString);


        string assetsCostString = assetsCostValues[0].ToString();
        for (int i = 1; i < assetsCostValues.Length; i++)
        {
            assetsCostString += " " + assetsCostValues[i];
        }


        if (tutorialOn)
        {
            PlayerPrefs.SetInt("Tutorial", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Tutorial", 0);
        }

        PlayerPrefs.SetString("AssetsCost", assetsCostString);
        PlayerPrefs.SetInt("LastRatedDay", DateTime.Now.DayOfYear);
        PlayerPrefs.Save();
    }

    #endregion    
    /// <summary>
    /// Counts the ability use, then acts on the ability chosen by the equipped skin. Idol empties
    /// and resets the coin bar. The other abilities mark PLAYER_ABILITY_ACTIVE and decrease the bar
    /// with their own argument. Magnet and invulnerability also start their player effects and
    /// sounds.
    /// </summary>
    public void UseSpecialAbility()
    {
        ObjectivesController.i.AddValue(ObjectiveType.USE_ABILITY, 1);
        ObjectivesController.i.abilitiesUsed++;
        print("a current abilitka je jaka " + _currentAbility);
        switch (GameController.PLAYER_ABILITY)
        {
            case PLAYER_ABIL.IDOL:
                CoinBarController.Instance.EmptyCoinBar(idolInUI.transform.position);
                CoinBarController.Instance.ResetBar();
                break;
            case PLAYER_ABIL.MAGNET:
                playerController.ActivateMagnet(false);
                GameController.PLAYER_ABILITY_ACTIVE = true;
                CoinBarController.Instance.DecreaseCoinBar(1);
                AudioControllerScript.Instance.PlayMagnetActive();
                break;
            case PLAYER_ABIL.INVULNERABILITY:
                GameController.PLAYER_ABILITY_ACTIVE = true;
                playerController.playerAnimator.SetTrigger("sprint");
                playerController.playerAnimator.SetBool("InvulnerabilityOn", true);
                playerController.ActivateInvulnerability(0);
                CoinBarController.Instance.DecreaseCoinBar(2);
                AudioControllerScript.Instance.PlayInvulnerabilityActive();
                break;
            case PLAYER_ABIL.REVIVE:
                GameController.PLAYER_ABILITY_ACTIVE = true;
                CoinBarController.Instance.DecreaseCoinBar(3);
                break;
            case PLAYER_ABIL.GOLDEN_COINS:
                GameController.PLAYER_ABILITY_ACTIVE = true;
                CoinBarController.Instance.DecreaseCoinBar(4);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reuses the DistanceIn animation to show an achievement-style name and text.
    /// </summary>
    public void BestScore(string nameofAchievement, string textInside)
    {
        _uiAnimator.SetTrigger("DistanceIn");
        achievementName.text = nameofAchievement;
        achievementTextInside.text = textInside;
    }

    /// <summary>
    /// Shows the achievement bar and increments this class's multiplier field.
    /// </summary>
    public void AchievementCompletedIn(string nameofAchievement, string textInside)
    {
        _uiAnimator.SetTrigger("AchievementIn");
        achievementName.text = nameofAchievement;
        achievementTextInside.text = textInside;
        multiplier++;
    }

    /// <summary>
    /// Reverts the resurrection to not bought so it can be bought again. SaveProgress reads the
    /// bought icon, so the use is stored at the next save.
    /// </summary>
    public void UseRessurection()
    {
        ressurectionIconInGame.gameObject.SetActive(false);
        ressurecionBoughtIcon.gameObject.SetActive(false);
        resurrectionCost.gameObject.SetActive(true);
        ressurectionButton.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Reverts the headstart to not bought, then counts the use in the objectives.
    /// </summary>
    public void UseHeadStart()
    {
        GameController.HEADSTART_AVAILABLE = false;
        headstartBoughtIcon.gameObject.SetActive(false);
        headStartCost.gameObject.SetActive(true);
        headstartButton.GetComponent<BoxCollider>().enabled = true;

        //achievment
        ObjectivesController.i.AddValue(ObjectiveType.USE_HEADSTART, 1);
        ObjectivesController.i.headStartUse++;
    }

    public void AddCoinBronze()
    {
    }

    public void AddCoinSilver()
    {
    }

    public void AddCoinGold()
    {
    }

    public void AddIdol()
    {
    }

    /// <summary>
    /// The ad flag decides which skip button is visible. SkipObjective later reads that button's
    /// state.
    /// </summary>
    public void OpenSkipWindow(bool ad)
    {
        skipWindow.SetActive(true);
        coinCountInSkip.text = totalCoins.ToString();
        if (ad)
        {
            skipForAd.SetActive(true);
            skipForCoin.SetActive(false);
        }
        else
        {
            skipForAd.SetActive(false);
            skipForCoin.SetActive(true);
        }
    }

    public void CloseSkipWindow()
    {
        skipWindow.SetActive(false);
    }

    /// <summary>
    /// Costs _iHeadStartCost (5000). On success it sets HEADSTART_AVAILABLE and disables the
    /// button, which SaveProgress then stores.
    /// </summary>
    public void BuyHeadstart()
    {
        if (totalCoins >= _iHeadStartCost)
        {
            totalCoins -= _iHeadStartCost;
            GameController.HEADSTART_AVAILABLE = true;
            headstartBoughtIcon.gameObject.SetActive(true);
            headStartCost.gameObject.SetActive(false);
            headstartButton.GetComponent<BoxCollider>().enabled = false;
            totalCoinsInStore.text = totalCoins.ToString();
            totalCoinsInRevive.text = totalCoins.ToString();
            AudioControllerScript.Instance.PlayClickButton();
        }
        else
        {
            StartCoroutine(headStartCost.GetComponent<InsufficientScript>().TextBlik());
        }
    }
    int _iHeadStartCost = 5000;
    /// <summary>
    /// Costs _iRessurectionCost (1500). The bought icon it activates is what SaveProgress stores as
    /// RessurectionAvailable.
    /// </summary>
    public void BuyRessurection()
    {
        if (totalCoins >= _iRessurectionCost)
        {
            ressurectionIconInGame.gameObject.SetActive(true);
            totalCoins -= _iRessurectionCost;
            ressurecionBoughtIcon.gameObject.SetActive(true);
            resurrectionCost.gameObject.SetActive(false);
            ressurectionButton.GetComponent<BoxCollider>().enabled = false;
            totalCoinsInStore.text = totalCoins.ToString();
            totalCoinsInRevive.text = totalCoins.ToString();
            AudioControllerScript.Instance.PlayClickButton();
        }
        else
        {
            StartCoroutine(resurrectionCost.GetComponent<InsufficientScript>().TextBlik());
        }


    }
    int _iRessurectionCost = 1500;
    /// <summary>
    /// Buys the skin being previewed: pays its price, sets its cost to 0 (owned) and equips it. The
    /// preview itself was applied earlier by NextSkin or PreviousSkin.
    /// </summary>
    public void BuySkin()
    {
        if (totalCoins >= skinsCostValues[_iAndySkinInPreview])
        {
            totalCoins -= skinsCostValues[_iAndySkinInPreview];
            skinsCostValues[_iAndySkinInPreview] = 0;
            _iCurrentAndyTexture = _iAndySkinInPreview;
            ObjectivesController.i.AddBoughtOutfits(true);
            skinsBar.SetActive(false);
            totalCoinsInStore.text = totalCoins.ToString();
            totalCoinsInRevive.text = totalCoins.ToString();
            AudioControllerScript.Instance.PlayClickButton();
            AudioControllerScript.Instance.PLayChangeOutfit();
        }
        else
        {
            StartCoroutine(skinCost.GetComponent<InsufficientScript>().TextBlik());
        }
    }

    /// <summary>
    /// Buys the previewed asset in the same way: pay, set the cost to 0 and equip.
    /// </summary>
    public void BuyAsset()
    {
        if (totalCoins >= assetsCostValues[_iAndyAssetInPreview])
        {
            totalCoins -= assetsCostValues[_iAndyAssetInPreview];
            assetsCostValues[_iAndyAssetInPreview] = 0;
            _iCurrentAndyAsset = _iAndyAssetInPreview;
            assetsBar.SetActive(false);
            totalCoinsInStore.text = totalCoins.ToString();
            totalCoinsInRevive.text = totalCoins.ToString();
            AudioControllerScript.Instance.PlayClickButton();
            AudioControllerScript.Instance.PLayChangeOutfit();
        }
        else
        {
            StartCoroutine(assetCost.GetComponent<InsufficientScript>().TextBlik());
        }
    }
    /// <summary>
    /// Indices shown in the store preview. They can differ from the equipped ones until a purchase,
    /// and StoreOff resets them to the equipped indices.
    /// </summary>
    int _iAndySkinInPreview;
    int _iAndyAssetInPreview;
    /// <summary>
    /// Moves the preview one skin forward, stopping at the last texture. Browsing onto an owned
    /// skin (cost 0) equips it at once. An unowned one is only previewed, and StoreOff puts the
    /// equipped skin back.
    /// </summary>
    public void NextSkin()
    {
        _iAndySkinInPreview++;
        if (_iAndySkinInPreview >= andyTextures.Length)
        {
            _iAndySkinInPreview = andyTextures.Length - 1;
        }
        andyMaterial.mainTexture = andyTextures[_iAndySkinInPreview];
        laraMaterial.mainTexture = laraTextures[_iAndySkinInPreview];

        AudioControllerScript.Instance.PlayClickButton();
        ChangeAndyTexture(_iAndySkinInPreview);
        if (skinsCostValues[_iAndySkinInPreview] == 0)
        {
            _iCurrentAndyTexture = _iAndySkinInPreview;
        }
        skinsScroll.SetTargetPosition(_iAndySkinInPreview);

    }
    /// <summary>
    /// Moves the preview one skin back, stopping at index 0, with the same equip-if-owned rule as
    /// NextSkin.
    /// </summary>
    public void PreviousSkin()
    {
        _iAndySkinInPreview--;
        if (_iAndySkinInPreview <= 0)
        {
            _iAndySkinInPreview = 0;

        }
        andyMaterial.mainTexture = andyTextures[_iAndySkinInPreview];
        laraMaterial.mainTexture = laraTextures[_iAndySkinInPreview];

        AudioControllerScript.Instance.PlayClickButton();
        ChangeAndyTexture(_iAndySkinInPreview);
        if (skinsCostValues[_iAndySkinInPreview] == 0)
        {
            _iCurrentAndyTexture = _iAndySkinInPreview;
        }
        skinsScroll.SetTargetPosition(_iAndySkinInPreview);
    }

    /// <summary>
    /// Preview index runs from 0 to andyAssets.Length. After the increment it is at least 1, so
    /// element index − 1 always exists. With 6 assets, pressing at 6 stays at 6 and shows element
    /// 5.
    /// </summary>
    public void NextAsset()
    {
        _iAndyAssetInPreview++;
        if (_iAndyAssetInPreview > andyAssets.Length)
        {
            _iAndyAssetInPreview = andyAssets.Length;
        }

        for (int i = 0; i < andyAssets.Length; i++)
        {
            andyAssets[i].SetActive(false);
            laraAssets[i].SetActive(false);
        }
        andyAssets[_iAndyAssetInPreview - 1].SetActive(true);
        laraAssets[_iAndyAssetInPreview - 1].SetActive(true);

        AudioControllerScript.Instance.PlayClickButton();
        if (assetsCostValues[_iAndyAssetInPreview] == 0)
        {
            _iCurrentAndyAsset = _iAndyAssetInPreview;
        }
        if (assetsCostValues[_iAndyAssetInPreview] != 0)
        {
            assetsBar.SetActive(true);
            assetCost.text = assetsCostValues[_iAndyAssetInPreview].ToString();
        }
        else
        {
            assetsBar.SetActive(false);
        }
        assetBonus.text = LanguageControllerScript.Instance.GetCurrentAssetsUpgrade(_iAndyAssetInPreview);
        assetsScroll.SetTargetPosition(_iAndyAssetInPreview);
    }
    /// <summary>
    /// At index 0 every asset stays hidden, which previews having no asset. Owned assets are
    /// equipped while browsing, as in NextAsset.
    /// </summary>
    public void PreviousAsset()
    {
        _iAndyAssetInPreview--;
        if (_iAndyAssetInPreview < 0)
        {
            _iAndyAssetInPreview = 0;
        }
        for (int i = 0; i < andyAssets.Length; i++)
        {
            andyAssets[i].SetActive(false);
            laraAssets[i].SetActive(false);
        }
        if (_iAndyAssetInPreview != 0)
        {
            andyAssets[_iAndyAssetInPreview - 1].SetActive(true);
            laraAssets[_iAndyAssetInPreview - 1].SetActive(true);
        }
        if (assetsCostValues[_iAndyAssetInPreview] == 0)
        {
            _iCurrentAndyAsset = _iAndyAssetInPreview;
        }
        if (assetsCostValues[_iAndyAssetInPreview] != 0)
        {
            assetsBar.SetActive(true);
            assetCost.text = assetsCostValues[_iAndyAssetInPreview].ToString();
        }
        else
        {
            assetsBar.SetActive(false);
        }
        assetBonus.text = LanguageControllerScript.Instance.GetCurrentAssetsUpgrade(_iAndyAssetInPreview);
        assetsScroll.SetTargetPosition(_iAndyAssetInPreview);
        AudioControllerScript.Instance.PlayClickButton();

    }

    /// <summary>
    /// Applies a skin index to the store labels, textures and the player's ability. The cases are
    /// written out of order, but the mapping is 0 idol, 1 golden coins, 2 magnet, 3
    /// invulnerability, 4 revive. Each case shows only that ability's icon.
    /// </summary>
    public void ChangeAndyTexture(int texture)
    {
        skinsScroll.SetTargetPosition(texture);
        skinBonus.text = LanguageControllerScript.Instance.GetCurrentSkinsUpgrade(texture);
        if (skinsCostValues[texture] != 0)
        {
            skinsBar.SetActive(true);
            skinCost.text = skinsCostValues[texture].ToString();
        }
        else
        {
            skinsBar.SetActive(false);
        }
        switch (texture)
        {
            case 0:
                idolInUI.SetActive(true);
                coinUpgradeInUI.SetActive(false);
                immortalityInUI.SetActive(false);
                invulnerabilityInUI.SetActive(false);
                magnetInUI.SetActive(false);
                currentActivePowerUp = idolInUI.GetComponent<PowerUpsRotation>();
                GameController.PLAYER_ABILITY = PLAYER_ABIL.IDOL;
                break;
            case 2:
                magnetInUI.SetActive(true);
                idolInUI.SetActive(false);
                coinUpgradeInUI.SetActive(false);
                immortalityInUI.SetActive(false);
                invulnerabilityInUI.SetActive(false);
                currentActivePowerUp = magnetInUI.GetComponent<PowerUpsRotation>();
                GameController.PLAYER_ABILITY = PLAYER_ABIL.MAGNET;
                break;
            case 1:
                coinUpgradeInUI.SetActive(true);
                idolInUI.SetActive(false);
                magnetInUI.SetActive(false);
                immortalityInUI.SetActive(false);
                invulnerabilityInUI.SetActive(false);
                currentActivePowerUp = coinUpgradeInUI.GetComponent<PowerUpsRotation>();
                GameController.PLAYER_ABILITY = PLAYER_ABIL.GOLDEN_COINS;
                break;
            case 4:
                immortalityInUI.SetActive(true);
                idolInUI.SetActive(false);
                magnetInUI.SetActive(false);
                coinUpgradeInUI.SetActive(false);
                invulnerabilityInUI.SetActive(false);
                currentActivePowerUp = immortalityInUI.GetComponent<PowerUpsRotation>();
                GameController.PLAYER_ABILITY = PLAYER_ABIL.REVIVE;
                break;
            case 3:
                invulnerabilityInUI.SetActive(true);
                idolInUI.SetActive(false);
                magnetInUI.SetActive(false);
                coinUpgradeInUI.SetActive(false);
                immortalityInUI.SetActive(false);
                currentActivePowerUp = invulnerabilityInUI.GetComponent<PowerUpsRotation>();
                GameController.PLAYER_ABILITY = PLAYER_ABIL.INVULNERABILITY;
                break;
        }


        laraMaterial.mainTexture = laraTextures[texture];
        andyMaterial.mainTexture = andyTextures[texture];



    }

    /// <summary>
    /// Shows the price bar only for unowned assets, hides all accessories, then shows element asset
    /// − 1 for any index above 0.
    /// </summary>
    public void ChangeAndyAsset(int asset)
    {
        assetsScroll.SetTargetPosition(asset);
        assetBonus.text = LanguageControllerScript.Instance.GetCurrentAssetsUpgrade(asset);
        if (assetsCostValues[asset] != 0)
        {
            assetsBar.SetActive(true);
            assetCost.text = assetsCostValues[asset].ToString();
        }
        else
        {
            assetsBar.SetActive(false);
        }
        for (int i = 0; i < andyAssets.Length; i++)
        {
            andyAssets[i].SetActive(false);
            laraAssets[i].SetActive(false);

        }
        if (asset > 0)
        {
            andyAssets[asset - 1].SetActive(true);
            laraAssets[asset - 1].SetActive(true);
        }
    }
    private void OnStar1Pressed()
    {

        SetStars(1);
    }

    private void OnStar2Pressed()
    {
        SetStars(2);
    }

    private void OnStar3Pressed()
    {
        SetStars(3);
    }

    private void OnStar4Pressed()
    {
        SetStars(4);
    }

    private void OnStar5Pressed()
    {
        SetStars(5);
    }

    private void SetStars(int count)
    {
    }

    /// <summary>
    /// Resets the rate prompt to its question state: buttons on, thank-you hidden, texts filled
    /// from LanguageControllerScript.
    /// </summary>
    public void OpenRateUs()
    {
        _uiAnimator.SetTrigger("RateUsIn");
        rateAnimator.SetTrigger("In");
        for (int i = 0; i < buttonsInRateus.Length; i++)
        {
            buttonsInRateus[i].SetActive(true);
        }
        thankYouText.text = LanguageControllerScript.Instance.GetThanks();
        rateUsText.text = LanguageControllerScript.Instance.GetHavingFun();
        giveUsStarsText.text = LanguageControllerScript.Instance.GetGiveUsStars();

        thankYouText.gameObject.SetActive(false);
        rateUsText.gameObject.SetActive(true);
        giveUsStarsText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Opens the store page, marks the game as rated in the field and in PlayerPrefs, and stamps
    /// today's day so the prompt is not allowed again today. It then shows the thank-you text, and
    /// the coroutine closes the prompt one second later.
    /// </summary>
    public void OpenGPlay()
    {
        Application.OpenURL("market://details?id=sk.dallefen.templerush");
        wasRated = true;
        PlayerPrefs.SetInt("WasRated", 1);
        PlayerPrefs.SetInt("LastRatedDay", DateTime.Now.DayOfYear);
        thankYouText.gameObject.SetActive(true);
        rateUsText.gameObject.SetActive(false);
        giveUsStarsText.gameObject.SetActive(false);

        StartCoroutine(ThankYouCoroutine());
    }

    /// <summary>
    /// Hides the buttons and stamps today's day in PlayerPrefs, so the next load sets canShowRateUs
    /// false for the rest of the day.
    /// </summary>
    public void CloseRateScreen()
    {
        for (int i = 0; i < buttonsInRateus.Length; i++)
        {
            buttonsInRateus[i].SetActive(false);
        }
        PlayerPrefs.SetInt("LastRatedDay", DateTime.Now.DayOfYear);   
        rateAnimator.SetTrigger("Out");
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the close follows one game second.
    /// </summary>
    IEnumerator ThankYouCoroutine()
    {
        yield return new WaitForSeconds(1f);
        rateAnimator.SetTrigger("Out");
    }



    public void GetCoinForAd()
    {
        watchAdInStorebutton.SetActive(false);
        _currentAd = ADS_REWARDS.GET_COINS;
        ShowRewardedAd();
        watchAdInStorebutton.SetActive(true);
    }

    /// <summary>
    /// The window is hidden first. skipForAd.activeSelf reads the child's own flag, so it still
    /// holds the choice made in OpenSkipWindow. The coin path costs 5000 and does nothing when the
    /// wallet is short.
    /// </summary>
    public void SkipObjective()
    {
        CloseSkipWindow();
        if (skipForAd.activeSelf)
        {
            _currentAd = ADS_REWARDS.SKIP;
            ShowRewardedAd();
        }
        else
        {
           
            if (totalCoins >= 5000)
            {
                totalCoins -= 5000;
                ObjectivesController.i.UpdateObjectivesAfterSkip();
            }
        }
    }

    /// <summary>
    /// Records which reward a pending rewarded ad is for, stored in _currentAd.
    /// </summary>
    private enum ADS_REWARDS
    {
        NONE,
        DAILY,
        REVIVE,
        GET_COINS,
        RESULT,
        SKIP,
    }
    private const string gameId = "YOUR_ADS_GAME_ID";
    private ADS_REWARDS _currentAd;

    public bool IsAdReady()
    {
        return false;
    }

    #region ReviveScreen
    public void ReviveScreenIn(bool turn)
    {
        StartCoroutine(ReviveCoroutine(turn));
    }

    /// <summary>
    /// Shows the objectives panel, waits one scaled second, then opens the revive window with the
    /// current wallet and a price of 1500 × REVIVE_COUNT. With REVIVE_COUNT at 2 that price is
    /// 3000.
    /// </summary>
    IEnumerator ReviveCoroutine(bool turn)
    {
        ObjectivesController.i.objectivesAnimator.SetTrigger("In");
        yield return new WaitForSeconds(1);
        reviveScreen.SetActive(true);
        totalCoinsInRevive.text = totalCoins.ToString();
        reviveCostText.text = (1500 * GameController.REVIVE_COUNT).ToString();
        reviveText.text = LanguageControllerScript.Instance.GetRevive();

    }

    /// <summary>
    /// Declining the revive goes straight into the run result flow.
    /// </summary>
    public void ReviveScreenOff()
    {
        reviveScreen.SetActive(false);
        ScoreMenuIn();
    }

    /// <summary>
    /// Charges 1500 × REVIVE_COUNT and then raises the count, so each paid revive in a run costs
    /// more: 1500, then 3000, and so on. It revives the player and restarts the 3-second frozen
    /// countdown, after stopping any earlier one. Without enough coins it only blinks the wallet
    /// label.
    /// </summary>
    public void RevivePlayerCoins()
    {
        if (totalCoins >= 1500 * GameController.REVIVE_COUNT)
        {
            totalCoins -= 1500 * GameController.REVIVE_COUNT;
            totalCoinsInStore.text = totalCoins.ToString();
            totalCoinsInRevive.text = totalCoins.ToString();
            reviveScreen.SetActive(false);
            playerController.RevivePLayer();
            GameController.REVIVE_COUNT++;
            _bCanPause = true;
            _iCountDownToStart = 3;
            canCallRevive = false;
            countDownAfterResuming.gameObject.SetActive(true);          

            if (_coroutineTimer != null)
            {
                print(_coroutineTimer);
                StopCoroutine(_coroutineTimer);
            }
            _coroutineTimer = CountDownRevive();
            StartCoroutine(_coroutineTimer);
        }
        else
        {
            totalCoinsInRevive.GetComponent<InsufficientScript>().StartBlinking();
        }
    }

    public void RevivePlayerAd()
    {
        GameController.REVIVE_COUNT++;
        _currentAd = ADS_REWARDS.REVIVE;
        ShowRewardedAd();
    }

    public void DoubleCoinsResult()
    {
    }

    #endregion

    public void DoubleDailyReward()
    {
    }

    /// <summary>
    /// Counts the label up from 500 by 10 over 50 fixed steps, reaching 1000, then credits that
    /// amount, closes the panel and saves, like DailyOut.
    /// </summary>
    public IEnumerator DailyOutWithRewardCoroutine()
    {
        int shownCoins = 500;
        for (int i = 0; i < 50; i++)
        {
            shownCoins += 10;
            showCoinsInDaily.text = shownCoins.ToString();
            yield return new WaitForFixedUpdate();
        }
        _bCanClickDaily = false;
        dailyParticles.Play();
        _uiAnimator.SetTrigger("DailyOut");
        totalCoins += shownCoins;
        notificationSender.SendNotification(81800);
        SaveProgress();
    }

    public void ShowRewardedAd()
    {
    }

    #region CrossPromo

    /// <summary>
    /// Called at the end of Start, so the window appears on every launch.
    /// </summary>
    public void OpenCrossPromo()
    {
        crossPromoWindow.SetActive(true);
        crossPromoWindow.GetComponent<Animator>().SetTrigger("In");
    }

    /// <summary>
    /// Closing the window also fires the camera's Start trigger.
    /// </summary>
    public void CloseCrossPromo()
    {
        crossPromoWindow.GetComponent<Animator>().SetTrigger("Out");
        cameraMovementScript.animator.SetTrigger("Start");
    }

    /// <summary>
    /// Closes the window, opens the store page, fires the camera's Start trigger as closing does,
    /// and clears canShowCrossPromo.
    /// </summary>
    public void InstallButtonCrossPromo()
    {
        crossPromoWindow.GetComponent<Animator>().SetTrigger("Out");
        Application.OpenURL("market://details?id=sk.dallefen.jewelblockpuzzle&referrer=utm_source%3Dcrosspromo%26utm_medium%3Dtombrunner");
        cameraMovementScript.animator.SetTrigger("Start");
        canShowCrossPromo = false;
    }
#endregion

    public void AddMultiplierToAnalytics(int multiplier)
    {
    }

    public float distanceToRunWithInvulnerability = 250;
    public float distanceToRunWithMagnet = 250;
    public int distanceAfterShowDistanceBar = 250;

    private PLAYER_ABIL _currentAbility = PLAYER_ABIL.MAGNET;

    float _fStarterDimensionSizeOfScoreInGame;
    float _fStarterDimensionSizeOfCoinsInGame;

    /// <summary>
    /// Lifetime single-run records, persisted as BestScore, MostCoins and BestDistance and shown on
    /// the stats and result screens.
    /// </summary>
    float _fLifetimeBestScore;
    int _iLifetimeMostCoins;
    float _fLifetimeBestDistance;

    /// <summary>
    /// Read-only view of the equipped asset index, the same value that picks the result bonus in
    /// ScoreMenuIn.
    /// </summary>
    public int CurrentAndyAsset
    {
        get { return _iCurrentAndyAsset; }
    }

}
