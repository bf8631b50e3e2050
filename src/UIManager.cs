/*
 * Drives every screen of the game through one scene-wide instance. UIInit prepares the panels over
 * several frames and reads the balances, HideSplash fades the splash, and StartGame flies the
 * intro camera and pops in the menu. The menu handlers then route the player through deals,
 * upgrades, characters, chests and settings, reading and writing values on X.i. Pressing play runs
 * a timed sequence that swaps cameras, starts the player and shows the HUD, after which Update
 * recomputes score and distance each frame and handles the back key. A death leads to an
 * auto-revive, a revive offer or the game-over panel, and GameResultToMenu returns to the menu,
 * possibly dropping a new chest into a free slot.
 */
using Cinemachine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the first instance only; a later instance leaves it unchanged, so every
    /// caller of UIManager.i reaches that first one.
    /// </summary>
    public static UIManager i;

    /// <summary>
    /// Size of this object's RectTransform, captured at the start of UIInit. It serves as the
    /// canvas width and height for off-screen parking of panels, for the settings page widths, and
    /// for mapping viewport points to canvas units in GameCollectCoin.
    /// </summary>
    public Vector2 canvasSizeDeltas;

    /// <summary>
    /// Rects whose anchors UpdateSafeArea fits to Screen.safeArea whenever the safe area changes;
    /// null entries are skipped.
    /// </summary>
    public RectTransform[] safeAreas;

    [Header("Cameras")]
    public CinemachineVirtualCamera introVirtCamMoving;
    public CinemachineVirtualCamera introVirtCamStatic;
    public CinemachineVirtualCamera startVirtCam;
    public CinemachineVirtualCamera gameVirtCam;

    [Header("Localizations")]
    public List<TMProTextAutoupdater> txtStaticTexts;

    [Header("Splash")]
    public GameObject objSplashCanvas;
    public Image sprSplashBg;
    public Image sprSplashProgress;
    public TextMeshProUGUI txtSplashText;

    [Header("Main menu")]
    public GameObject objMainMenu;
    public ScrollSnapBase menuScrollMain;
    public MenuButtonBottom[] menuBottomButtons;
    public CustomAnimation menuBottomPanel;
    public CustomAnimation menuUpperPanel;
    public TextMeshProUGUI menuUpperCoins;
    public TextMeshProUGUI menuUpperGems;
    public ParticleSystem menuUpperCoinPS_Gain, menuUpperCoinPS_Loss;
    public ParticleSystem menuUpperGemsPS_Gain, menuUpperGemsPS_Loss;
    public GameObject menuClearOverlay;
    public CustomAnimation menuBrownOverlay;
    public ParticleSystem menuBottomCharCards, menuBottomArtiCards;
    public MenuNewStuffVisualizer menuBottomShopNewStuff, menuBottomCharNewStuff, menuBottomArtiNewStuff;
    public CustomAnimation menuQuitPanel, menuRatePanel, menuCharPanel, menuPromoPanel;
    public TextMeshProUGUI txtMenuRefundCards, txtMenuRefundCoins, txtMenuRefundGems;
    public MenuNotEnoughtStuff menuNotEnoughPanel;
    public CustomAnimation menuDoubleCoinsPanel;
    public GameObject menuLoadingOverlay;
    public CustomAnimation menuSpecialOfferPanel;
    public TextMeshProUGUI txtSpecialOfferOldPrice, txtSpecialOfferNewPrice;

    [Header("Play screen")]
    public Transform menuPlayTitle;
    public Transform[] menuPlayMainButtons;
    public Transform[] menuPlayChestButtons;
    public Transform menuPlayAds;
    public CustomAnimation[] menuPlayButtChestsAnim;
    public CustomAnimation menuMainChallengesAnim;
    public MenuSingleChallenge[] menuMainSingleChallenge;
    public MenuSingleChest[] menuMainSingleChest;
    public MenuChestPopup menuMainChestPopup;
    public MenuChestOpening menuMainChestOpening;

    [Header("Leaderboards")]
    public MenuMainLeaderboards menuMainLeaderboardPanel;

    [Header("Tutorial")]
    public GameObject menuTutorialObj;
    public RectTransform menuTutorialTr, menuTutorialHandParentTr, menuTutorialHandTr;
    public RectTransform[] menuTutorialPositions;
    /// <summary>
    /// Paused, endlessly looping hand pulse built by MenuTutorialShowHand. It is played once the
    /// hand parent has scaled in, and killed with completion when the menu tutorial step is
    /// dismissed or a run starts.
    /// </summary>
    public Tween menuTutorialHandTween;

    [Header("Map screen")]
    public MenuLevelOverview menuLevelsPopup;
    public CustomAnimation menuLevelsPopupAnim;

    [Header("Artifacts screen")]
    public List<MenuSingleArtifact> menuArtifactsList;
    public ContentSizeFitter artSizeFitter;
    public LayoutGroup artLayoutGroup;

    [Header("Deals screen")]
    public DealsPage menuDeals;
    public MenuSingleSpecialDeal[] menuDealsSpecialGifts;

    [Header("Upgrades")]
    public List<MenuSingleUpgrade> menuUpgradesList;
    public ContentSizeFitter upgSizeFitter;
    public LayoutGroup upgLayoutGroup;

    [Header("Characters")]
    public ShopCharacterSelection menuShopCharactersSelection;
    public ScrollRect menuShopCharScroll;
    public List<MenuSingleCharacter> menuShopCharacters;
    public CustomAnimation menuCharInfoPanel;
    public RawImage sprMenuCharImage;
    public Image sprMenuCharLock;
    public ParticleSystem[] psMenuCharUnlock;
    public TextMeshProUGUI txtMenuCharInfoName;
    public TextMeshProUGUI txtMenuCharInfoSpecial, txtMenuCharInfoSpecialBonus;
    public Image sprMenuCharInfoBonus;
    public TextMeshProUGUI txtMenuCharInfoBonus0, txtMenuCharInfoBonus1, txtMenuCharInfoBonus2;
    public TextMeshProUGUI txtMenuCharInfoUpgrade0, txtMenuCharInfoUpgrade1, txtMenuCharInfoUpgrade2;
    public CustomAnimationProgressBar progMenuCharCards;
    public TextMeshProUGUI txtMenuCharProgrCards;
    public RectTransform sprMenuCharUpgradeReady;
    public ParticleSystem psMenuCharUpgradeReady;
    public Button btnMenuCharUpgrade;
    public TextMeshProUGUI txtMenuCharUpgradePrice;
    public Button btnMenuCharUnlock;
    public TextMeshProUGUI txtMenuCharUnlockPrice;
    public Button btnMenuCharSelect;
    public GameObject objMenuCharSelect, objMenuCharSelected;
    public Button btnMenuCharBuy;
    public TextMeshProUGUI txtMenuCharBuyPrice;

    public ParticleSystem psCharactersUpgr;
    public Transform[] trCharactersUpgrEffectPath;

    [Header("Settings")]
    public GameObject menuSettings;
    public RectTransform menuSettingsUpperGradient;
    public GameObject menuSettingsStaticBtn, menuSettingsAnimatedBtn;
    public CustomAnimationPosition menuSettingsButtonsBackground;
    public CustomAnimationPosition menuSettingsSettPage, menuSettingsInfoPage;
    public ContentSizeFitter[] menuSettingsUpperBtns;
    public Slider menuSettingsMusicSlider;
    public Slider menuSettingsSoundSlider;
    public Toggle menuSettingsTutorialToggle;
    public TextMeshProUGUI menuSettingsTutorialToggleTxt;
    public Toggle menuSettingsNotificationsToggle;
    public TextMeshProUGUI menuSettingsNotificationsToggleTxt;
    public GameObject menuSettingsGPlayServicesObject;
    public GameObject[] menuSettingsLoginButtons;
    public GameObject menuSettingsRestoreBtn;
    public Image menuSettingsActiveLangSpr, menuSettingsHiddenLangSpr;

    [Header("Game")]
    public GameObject objGame;
    public PlayerController player;
    public CustomAnimation gameUpperPanel;
    public GameUpperPanel gameUpperProgress;
    public TextMeshProUGUI gameUpperCoins;
    public TextMeshProUGUI gameUpperScore;
    public TextMeshProUGUI gameUpperDistance;
    public CustomAnimation gamePauseBtn;
    public GameObject gameClearOverlay;
    public CustomAnimation gameBottomObjectives;
    public GameDistanceRan gameDistancePanel;
    public CustomAnimation gameContinuousDistance;
    public TextMeshProUGUI txtContinuousDistance;
    public TextMeshProUGUI txtContinuousBestDistance;
    /// <summary>
    /// Index 0 is the distance text color set at the start of each run; index 1 is the color it
    /// fades to once the stored best distance is passed.
    /// </summary>
    public Color[] colContinuousDistance;
    public ParticleSystem gameAbilUpperParticles;
    public ParticleSystem gameAbilIdolParticles;

    public RectTransform gameTrCoinShooter;
    public ParticleSystem gamePsCoinShooter;
    /// <summary>
    /// These three color arrays are indexed by gameCoinMesh, like the mesh and material arrays
    /// below, so all five need at least gameCoinMesh + 1 entries.
    /// </summary>
    public Color[] gamePsCoinShooterColorsBronze;
    public Color[] gamePsCoinShooterColorsSilver;
    public Color[] gamePsCoinShooterColorsGold;
    public Mesh[] gamePsCoinShooterMeshes;
    public Material[] gamePsCoinShooterMaterials;

    public TextMeshProUGUI txtGameCountdown;
    public GameObject gameBestDistanceIngame_1;
    public GameObject gameBestDistanceIngame_2;

    [Header("Game chest in upper panel")]
    public GameObject gameUpperChestBronze;
    public GameObject gameUpperChestSilver;
    public GameObject gameUpperChestGolden;

    [Header("Game tutorial")]
    public Image sprGameTutorialHand;
    public Image sprGameTutorialPhone;
    public ParticleSystem psGameTutorialTrail;
    public TextMeshProUGUI txtGameTutorial;

    [Header("Game pause")]
    public GameObject objPause;
    public CustomAnimation gamePauseUpperPanel;
    public CustomAnimation gamePauseBottomButtons;
    public CustomAnimation gamePauseBottomPopup;
    public TextMeshProUGUI gamePauseQuitToMenuTxt;

    [Header("Game revive")]
    public RectTransform gameRevivePanel;
    public TextMeshProUGUI gameReviveCoins;
    public RectTransform gameRevivePlayerPos;
    public RectTransform gameReviveBestPos;
    public TextMeshProUGUI gameRevivePlayerDistance;
    public TextMeshProUGUI gameReviveBestDistance;
    public CustomSpriteAnimation gameRevivePlayerAnim;
    public Button gameReviveBtnAd;
    public Button gameReviveBtnPay;
    public TextMeshProUGUI gameRevivePrice;
    public GameObject gameReviveLeaderboards;
    public List<MenuSingleLeaderboardEntry> gameReviveLeadEntries;
    public GameObject gameReviveLoading;

    [Header("Game over")]
    public GameEndlessGameOver gameOverPanel;


    [Header("Helping Variables")]
    [Header("Main menu")]
    public int activeScreen;
    /// <summary>
    /// Displayed balances. They lag behind X.i.currentCoinCount and X.i.currentGemsCount and are
    /// tweened toward them by MenuUpdateCoinCount and MenuUpdateGemsCount, which then rewrite the
    /// upper panel text.
    /// </summary>
    public int menuCoinCount;
    public int menuGemsCount;
    /// <summary>
    /// Index into X.i.characters of the character shown in the info panel; the unlock, upgrade and
    /// select handlers all act on this index.
    /// </summary>
    public int menuShopCharacter;
    /// <summary>
    /// Step of the menu tutorial. ShowTutorialPhase raises it before use and ends the tutorial at
    /// 10; MenuMainContentShow sets it back to 0 when the tutorial is pending.
    /// </summary>
    public int menuTutorialPhase;
    /// <summary>
    /// While set, GameResultToMenu grants one chest and clears the flag, so each time it is set at
    /// most one chest is given.
    /// </summary>
    public bool GAME_GIVE_CHEST;
    [Header("Game")]
    public bool RUNNING;
    public int gameCoinsCount;
    public int gameScoreCount;
    public int gameDistanceCount;
    /// <summary>
    /// Read live from the player each time, so it always reflects the current run's distance.
    /// </summary>
    public float gamePlayerDistanceRan { get { return player.playerDistanceRan; } }
    public int gameShowPopupDistance;
    /// <summary>
    /// Selects which mesh, material and color set the coin shooter uses in GameCollectCoin.
    /// </summary>
    public int gameCoinMesh;

    /// <summary>
    /// Set by the ShowXAfterIntro methods before StartGame; read when the intro's button sequence
    /// completes to choose which popup opens.
    /// </summary>
    bool SHOW_REMOVED_CHARACTERS = false, SHOW_GPLAY_LOGIN = false, SHOW_CROSS_PROMO = false, SHOW_SPECIAL_OFFER = false;
    /// <summary>
    /// TextMeshPro sprite tags put in front of every coin and gem amount shown in the UI.
    /// </summary>
    string coin = "<sprite index=1> ", gem = "<sprite index=0> ";
    bool IN_INTRO, CHANGING_LANG, REVIVE_VISIBLE, GAME_PAUSED, GAME_CAN_UNPAUSE, GAME_PAUSE_TO_MENU;
    /// <summary>
    /// Refund amounts computed by ShowCharsRemovedPanel and paid out by CharsRemovedCollectAll; -1
    /// until computed.
    /// </summary>
    int refundCoins = -1, refundGems1 = -1, refundGems2 = -1;

    /// <summary>
    /// Intro tweens still running. MenuOnOverlayClicked completes all of them so a tap during the
    /// intro skips to its end. The list is created in UIInit, so StartGame must run only after
    /// UIInit has passed that point.
    /// </summary>
    List<Tween> activeTweens;

    /// <summary>
    /// Per-run one-shot flags. GameSetUI clears them, so the in-world best marker, the
    /// best-distance notice and the best-score notice each appear at most once per run.
    /// </summary>
    bool gameBestDistanceShown, gameBestDistanceIngameShown, gameBestScoreShown, gameBestDistanceReached;
    /// <summary>
    /// twnAbilityGlowParticle holds the glow sequence that GameAbilityDeactivateParticles resumes;
    /// gameTutorialSwipeTween is the looping swipe hint that GameTutorialStopSwiping kills.
    /// </summary>
    Tween twnAbilityGlowParticle, gameTutorialSwipeTween;

    /// <summary>
    /// Fetched lazily on the first coin collected, then reused so the renderer and main module are
    /// not looked up again for every coin.
    /// </summary>
    ParticleSystemRenderer rendPsCoinShooter;
    ParticleSystem.MainModule mainPsCoinShooter;
    const string empty = "", metres = " m", best = "Best\n", bestDist = "BEST DISTANCE!", bestScore = "BEST SCORE!";

    /// <summary>
    /// Last safe area applied; UpdateSafeArea reanchors only when Screen.safeArea differs from it.
    /// </summary>
    Rect lastSafeArea;

    void Awake()
    {
        if (i == null) i = this;
        // The splash canvas is switched on at once so it covers the screen while UIInit spreads
        // its setup over many frames.
        objSplashCanvas.SetActive(true);
    }

    /// <summary>
    /// These setters only raise flags; nothing is shown until StartGame's button sequence finishes
    /// and reads them.
    /// </summary>
    public void ShowRemovedCharactersAfterIntro() { SHOW_REMOVED_CHARACTERS = true; }
    public void ShowGplayLoginAfterIntro() { SHOW_GPLAY_LOGIN = true; }
    public void ShowCrossPromoAfterIntro() { SHOW_CROSS_PROMO = false; }
    public void ShowSpecialOfferAfterIntro() { SHOW_SPECIAL_OFFER = true; }

    /// <summary>
    /// Runs as a coroutine and splits setup across frames with yields. Panels are switched on and
    /// then off again in rounds: a first activation makes Unity run their Awake and OnEnable, so
    /// the work is done here rather than on their first real show. It also fixes the settings page
    /// geometry from the canvas size. It must have completed before StartGame, since it creates
    /// activeTweens.
    /// </summary>
    public IEnumerator UIInit()
    {
        canvasSizeDeltas = GetComponent<RectTransform>().sizeDelta;

        // Runs before the first yield so the chest popup's scale is already adjusted before any
        // panel is activated.
        CheckResolutions();

        yield return null;

        activeTweens = new List<Tween>();
        objGame.SetActive(true);
        objPause.SetActive(true);
        gameOverPanel.gameObject.SetActive(true);
        menuQuitPanel.gameObject.SetActive(false);
        menuRatePanel.gameObject.SetActive(false);
        menuCharPanel.gameObject.SetActive(false);
        menuPromoPanel.gameObject.SetActive(false);
        menuSpecialOfferPanel.gameObject.SetActive(false);

        yield return null;

        objMainMenu.SetActive(true);
        objGame.SetActive(false);
        objPause.SetActive(false);

        // Parks the revive panel one canvas width to the right, off screen; GameReviveShow slides
        // it in to x 0 and its hide paths send it left and then back here.
        gameRevivePanel.anchoredPosition = Vector2.right * canvasSizeDeltas.x;

        gameBestDistanceIngame_1.SetActive(false);
        gameBestDistanceIngame_2.SetActive(false);

        yield return null;

        menuTutorialObj.SetActive(false);

        yield return null;

        // Starting in step with the scroll snap's first screen lets the first bottom-button switch
        // hide the right highlight.
        activeScreen = menuScrollMain.StartingScreen;

        menuMainChallengesAnim.gameObject.SetActive(false);
        menuMainChestPopup.gameObject.SetActive(false);
        menuMainChestOpening.gameObject.SetActive(false);
        menuCharInfoPanel.gameObject.SetActive(false);
        menuLevelsPopupAnim.gameObject.SetActive(false);
        menuClearOverlay.gameObject.SetActive(false);
        menuBrownOverlay.gameObject.SetActive(false);
        menuSettings.SetActive(false);
        player.gameObject.SetActive(true);
        gameOverPanel.gameObject.SetActive(false);
        menuCharInfoPanel.gameObject.SetActive(false);
        menuNotEnoughPanel.gameObject.SetActive(false);
        menuDoubleCoinsPanel.gameObject.SetActive(false);
        // This panel is switched on here while the others are off, and the others are switched on
        // in the next round, so each group gets its own activation frame.
        menuSpecialOfferPanel.gameObject.SetActive(true);

        yield return null;

        menuMainChallengesAnim.gameObject.SetActive(true);
        menuMainChestPopup.gameObject.SetActive(true);
        menuMainChestOpening.gameObject.SetActive(true);
        menuCharInfoPanel.gameObject.SetActive(true);
        menuLevelsPopupAnim.gameObject.SetActive(true);
        menuClearOverlay.gameObject.SetActive(true);
        menuBrownOverlay.gameObject.SetActive(true);
        menuSettings.SetActive(true);
        menuRatePanel.gameObject.SetActive(true);
        menuCharPanel.gameObject.SetActive(true);
        menuPromoPanel.gameObject.SetActive(true);
        menuCharInfoPanel.gameObject.SetActive(true);
        menuNotEnoughPanel.gameObject.SetActive(true);
        menuDoubleCoinsPanel.gameObject.SetActive(true);

        // Waits until after rendering so every panel enabled just above is laid out once before
        // the next round turns most of them off.
        yield return new WaitForEndOfFrame();

        menuMainChallengesAnim.gameObject.SetActive(false);
        menuMainChestPopup.gameObject.SetActive(false);
        menuMainChestOpening.gameObject.SetActive(false);
        menuLevelsPopupAnim.gameObject.SetActive(false);
        menuClearOverlay.gameObject.SetActive(false);
        menuBrownOverlay.gameObject.SetActive(false);
        menuSettings.SetActive(false);
        player.gameObject.SetActive(false);
        // The game-over and quit panels end this round active; their visibility is then driven by
        // their own show and hide animations.
        gameOverPanel.gameObject.SetActive(true);
        menuQuitPanel.gameObject.SetActive(true);
        menuRatePanel.gameObject.SetActive(false);
        menuCharPanel.gameObject.SetActive(false);
        menuPromoPanel.gameObject.SetActive(false);
        menuLoadingOverlay.SetActive(false);
        menuSpecialOfferPanel.gameObject.SetActive(false);

        yield return null;

        // Only the moving intro camera is left enabled, so it is the live camera when HideSplash
        // fades the splash and StartGame flies it.
        introVirtCamMoving.gameObject.SetActive(true);
        introVirtCamStatic.gameObject.SetActive(false);
        startVirtCam.gameObject.SetActive(false);
        gameVirtCam.gameObject.SetActive(false);

        yield return null;

        // The displayed counters begin equal to the real balances, so no count-up tween plays on
        // start.
        menuCoinCount = X.i.currentCoinCount;
        menuGemsCount = X.i.currentGemsCount;

        menuUpperCoins.text = coin + menuCoinCount;
        menuUpperGems.text = gem + menuGemsCount;

        gameClearOverlay.SetActive(false);
        // Same starting value that GameSetUI restores at the start of each run.
        gameShowPopupDistance = 250;

        InitChests();

        InitSettings();

        MenuDealsRefreshPage();

        menuShopCharacter = X.i.selectedCharacter;

        yield return null;

        // Fills txtStaticTexts with every TMProTextAutoupdater under this object, inactive ones
        // included, so language refreshes also reach panels that are hidden at that moment.
        gameObject.GetComponentsInChildren(true, txtStaticTexts);
        UpdateAllStaticTexts();

        // Runs after the static texts refresh, so the character cards, artifact texts and settings
        // labels are built in the current language.
        RefreshLanguages();

        yield return null;

        // The play-screen title and buttons start at zero scale; StartGame pops them to full size
        // once the intro camera move ends.
        menuPlayTitle.localScale = Vector3.zero;
        menuPlayAds.localScale = Vector3.zero;
        menuPlayMainButtons[0].localScale = Vector3.zero;
        menuPlayMainButtons[1].localScale = Vector3.zero;
        menuPlayMainButtons[2].localScale = Vector3.zero;
        menuPlayChestButtons[0].localScale = Vector3.zero;
        menuPlayChestButtons[1].localScale = Vector3.zero;
        menuPlayChestButtons[2].localScale = Vector3.zero;

        yield return null;

        // The settings and info pages are each made one canvas wide, with the info page placed one
        // width to the right; their hidden positions are -width and +width, so switching tabs
        // slides them side by side. Example: on a 1080-wide canvas the info page rests at x 1080
        // and the settings page hides to x -1080.
        RectTransform tempRT = menuSettingsSettPage.GetComponent<RectTransform>();
        tempRT.sizeDelta = new Vector2(canvasSizeDeltas.x, tempRT.sizeDelta.y);

        tempRT = menuSettingsInfoPage.GetComponent<RectTransform>();
        tempRT.sizeDelta = new Vector2(canvasSizeDeltas.x, tempRT.sizeDelta.y);
        tempRT.anchoredPosition = new Vector2(canvasSizeDeltas.x, tempRT.anchoredPosition.y);

        // The tab background's visible x is the canvas width minus the background's own width;
        // with a 1080-wide canvas and a 400-wide background it shows at x 680.
        menuSettingsButtonsBackground.visiblePosition.x = canvasSizeDeltas.x - menuSettingsButtonsBackground.GetComponent<RectTransform>().sizeDelta.x;

        // The gradient spans two canvas widths so it stays behind both pages while they slide.
        menuSettingsUpperGradient.sizeDelta = new Vector2(2f * canvasSizeDeltas.x, menuSettingsUpperGradient.sizeDelta.y);

        menuSettingsSettPage.hiddenPosition.x = -canvasSizeDeltas.x;
        menuSettingsInfoPage.hiddenPosition.x = canvasSizeDeltas.x;

    }

    private void CheckResolutions()
    {
        // The ratio is width over height, so portrait screens give values below 1.
        Log.Var(((float)Screen.width / Screen.height) + "");
        // A 1200 by 1920 screen gives 0.625, inside the 0.6 to 0.65 band, so the chest popup's
        // visible scale is reduced to 0.95; any other ratio keeps its scale unchanged.
        if (((float)Screen.width / Screen.height) > 0.6f && ((float)Screen.width / Screen.height) < 0.65f)
        {
            Log.Var("Game is 16:10");
            menuMainChestPopup.thisAnim.GetComponent<CustomAnimationScale>().visibleScale = Vector3.one * 0.95f;
        }
    }

    public IEnumerator HideSplash()
    {
        // The delay uses real time, so it still runs if Time.timeScale has been changed.
        yield return new WaitForSecondsRealtime(0.2f);

        introVirtCamMoving.gameObject.SetActive(true);

        // The background, progress bar and text fade to clear together over 0.25 s, and the splash
        // canvas is disabled when the fade ends. Yielding on the sequence makes a caller that
        // waits on this coroutine resume only after the fade.
        Sequence seq = DOTween.Sequence();
        seq.Append(sprSplashBg.DOColor(Color.clear, 0.25f));
        seq.Join(sprSplashProgress.DOColor(Color.clear, 0.25f));
        seq.Join(DOTween.To(() => txtSplashText.color, (x) => txtSplashText.color = x, Color.clear, 0.25f)).OnComplete(() => { objSplashCanvas.SetActive(false); });
        yield return seq.WaitForCompletion();
    }

    /// <summary>
    /// Plays the intro flight. The moving virtual camera follows a three-point Catmull-Rom path
    /// over 2.5 s, its field of view goes to 72 within the first 1.1 s, and from 1.5 s the
    /// composer's vertical screen position moves to 0.7 over 1 s. The whole sequence starts after a
    /// 0.15 s delay. The clear overlay stays on and IN_INTRO is set, so a tap routes through
    /// MenuOnOverlayClicked and finishes the intro at once.
    /// </summary>
    public void StartGame()
    {
        menuClearOverlay.SetActive(true);
        IN_INTRO = true;

        Vector3[] path = new Vector3[] { new Vector3(0f, 40f, -20f), new Vector3(-8.75f, 30f, -3.8f), new Vector3(0, 1f, 6f) };
        LensSettings ls;
        Sequence seq;

        // LensSettings is a struct, so the tween changes this local copy and OnUpdate writes it
        // back to m_Lens on every step; without that write-back the field of view would never
        // change.
        ls = introVirtCamMoving.m_Lens;
        seq = DOTween.Sequence();

        var aim = introVirtCamMoving.GetCinemachineComponent<CinemachineComposer>();

        seq.Append(introVirtCamMoving.transform.DOPath(path, 2.5f, PathType.CatmullRom, PathMode.Full3D));
        seq.Insert(0f, DOTween.To(() => ls.FieldOfView, (x) => ls.FieldOfView = x, 72f, 1.1f).OnUpdate(() => introVirtCamMoving.m_Lens = ls));
        seq.Insert(1.5f, DOTween.To(() => aim.m_ScreenY, (x) => aim.m_ScreenY = x, 0.7f, 1f));

        // Runs when the flight ends, whether played out or completed early: the static intro
        // camera takes over and the menu buttons pop in.
        seq.OnComplete(() =>
        {
            activeTweens.Remove(seq);
            introVirtCamStatic.gameObject.SetActive(true);
            introVirtCamMoving.gameObject.SetActive(false);

            Sequence btns = DOTween.Sequence();
            // The three main buttons, the title and the ad button appear one after another, 0.15 s
            // each, ending at 0.75 s; the chest buttons are inserted at 0, 0.1 and 0.2 s so they
            // overlap the first main buttons, and both menu panels start showing at 0.
            btns.Append(menuPlayMainButtons[0].DOScale(1f, 0.15f).SetEase(Ease.OutBack));
            btns.Append(menuPlayMainButtons[1].DOScale(1f, 0.15f).SetEase(Ease.OutBack));
            btns.Append(menuPlayMainButtons[2].DOScale(1f, 0.15f).SetEase(Ease.OutBack));
            btns.Append(menuPlayTitle.DOScale(1f, 0.15f).SetEase(Ease.OutBack));
            btns.Append(menuPlayAds.DOScale(1f, 0.15f).SetEase(Ease.OutBack));
            btns.Insert(0, menuPlayChestButtons[0].DOScale(1f, 0.15f).SetEase(Ease.OutBack));
            btns.Insert(0.1f, menuPlayChestButtons[1].DOScale(1f, 0.15f).SetEase(Ease.OutBack));
            btns.Insert(0.2f, menuPlayChestButtons[2].DOScale(1f, 0.15f).SetEase(Ease.OutBack));
            btns.InsertCallback(0, () => { menuUpperPanel.Show(0.2f); });
            btns.InsertCallback(0, () => { menuBottomPanel.Show(0.3f); });
            btns.OnComplete(() =>
            {
                activeTweens.Remove(btns);

                // Input is unblocked only after every button has popped in.
                menuClearOverlay.SetActive(false);

                // Only the first pending popup in this order opens here; HideCrossPromo later
                // opens the special offer if its flag is set.
                if (SHOW_REMOVED_CHARACTERS) ShowCharsRemovedPanel();
                else if (SHOW_CROSS_PROMO) ShowCrossPromo();
                else if (SHOW_SPECIAL_OFFER) ShowSpecialOfferPanel();
            });

            activeTweens.Add(btns);
            btns.Play();
        });

        // Each sequence is in activeTweens while it runs and removes itself on completion, so an
        // overlay tap can complete whichever one is running.
        activeTweens.Add(seq);
        seq.SetDelay(0.15f);
        seq.Play();
    }

    /// <summary>
    /// Toggles between the settings page and the main scroll view. Closing restores the scroll view
    /// and bottom panel and rebuilds the artifacts page. Opening first reloads the controls from
    /// X.i through InitSettings, then hides the scroll view and closes the chest popup and
    /// character info if they are open. The animated and static settings buttons swap in both
    /// directions.
    /// </summary>
    public void MenuOnSettingsClicked()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);

        if (menuSettings.activeInHierarchy)
        {
            menuSettings.SetActive(false);

            menuScrollMain.gameObject.SetActive(true);
            menuBottomPanel.ShowImmediate();

            menuSettingsAnimatedBtn.SetActive(false);
            menuSettingsStaticBtn.SetActive(true);

            InitArtifactsPage();
        }
        else
        {
            InitSettings();

            menuSettings.SetActive(true);

            menuScrollMain.gameObject.SetActive(false);
            menuBottomPanel.HideImmediate();
            if (menuMainChestPopup.thisAnim.visible) menuMainChestPopup.Hide();
            if (menuCharInfoPanel.visible) MenuCharHideInfo();

            menuSettingsAnimatedBtn.SetActive(true);
            menuSettingsStaticBtn.SetActive(false);
        }
    }

    /// <summary>
    /// Tweens the displayed coin count toward X.i.currentCoinCount and plays the gain or loss
    /// particles. A gain waits two thirds of time and counts during the last third; a loss waits
    /// one third and counts during the remaining two thirds. Example with time 1: a gain from 100
    /// to 250 waits about 0.67 s, then counts up in about 0.33 s. When both values already match it
    /// returns without playing anything.
    /// </summary>
    public void MenuUpdateCoinCount(float time = 1f)
    {
        if (menuCoinCount == X.i.currentCoinCount) return;
        else if (menuCoinCount < X.i.currentCoinCount)
        {
            menuUpperCoinPS_Gain.Play();
            DOTween.To(() => menuCoinCount, (x) => menuCoinCount = x, X.i.currentCoinCount, time / 3f).SetDelay(time / 3f * 2f).OnUpdate(() =>
            {
                menuUpperCoins.text = coin + menuCoinCount;
            });
        }
        else
        {
            menuUpperCoinPS_Loss.Play();
            DOTween.To(() => menuCoinCount, (x) => menuCoinCount = x, X.i.currentCoinCount, time / 3f * 2f).SetDelay(time / 3f).OnUpdate(() =>
            {
                menuUpperCoins.text = coin + menuCoinCount;
            });
        }
    }
    /// <summary>
    /// Same timing rules as MenuUpdateCoinCount, applied to the gem balance, its text and its
    /// particles.
    /// </summary>
    public void MenuUpdateGemsCount(float time = 1f)
    {
        if (menuGemsCount == X.i.currentGemsCount) return;
        else if (menuGemsCount < X.i.currentGemsCount)
        {
            menuUpperGemsPS_Gain.Play();
            DOTween.To(() => menuGemsCount, (x) => menuGemsCount = x, X.i.currentGemsCount, time / 3f).SetDelay(time / 3f * 2f).OnUpdate(() =>
            {
                menuUpperGems.text = gem + menuGemsCount;
            });
        }
        else
        {
            menuUpperGemsPS_Loss.Play();
            DOTween.To(() => menuGemsCount, (x) => menuGemsCount = x, X.i.currentGemsCount, time / 3f * 2f).SetDelay(time / 3f).OnUpdate(() =>
            {
                menuUpperGems.text = gem + menuGemsCount;
            });
        }
    }
    /// <summary>
    /// Coroutine wrapper that waits one frame and then calls MenuUpdateCards with the same flags.
    /// </summary>
    public IEnumerator enMenuUpdateCards(bool art, bool chars, bool n_art, bool n_char, bool f_art, bool f_char)
    {
        yield return null;

        MenuUpdateCards(art, chars, n_art, n_char, f_art, f_char);
    }
    /// <summary>
    /// art and chars play the card particles and sound on the artifacts and characters bottom
    /// buttons. f_art and f_char show the matching bottom badge with newOrFull set to false before
    /// Show is called.
    /// </summary>
    public void MenuUpdateCards(bool art, bool chars, bool n_art, bool n_char, bool f_art, bool f_char)
    {
        if (art)
        {
            menuBottomArtiCards.Play();
            AudioManager.i.PlaySound(SND_UI.CARD_MOVEMENT);
        }
        if (chars)
        {
            menuBottomCharCards.Play();
            AudioManager.i.PlaySound(SND_UI.CARD_MOVEMENT);
        }
        if (f_art)
        {
            menuBottomArtiNewStuff.newOrFull = false;
            menuBottomArtiNewStuff.Show();
        }
        if (f_char)
        {
            menuBottomCharNewStuff.newOrFull = false;
            menuBottomCharNewStuff.Show();
        }
    }

    /// <summary>
    /// Copies the current values from X.i into the sliders, toggles and their on/off labels, sets
    /// the active language icon, and shows either the first or the second login button depending on
    /// GPServices.i.signedIn.
    /// </summary>
    public void InitSettings()
    {
        menuSettingsMusicSlider.value = X.i.musicVolume;
        menuSettingsSoundSlider.value = X.i.soundVolume;
        menuSettingsTutorialToggle.isOn = X.i.tutorialOn;
        menuSettingsTutorialToggleTxt.text = LocalizationManager.i.GetText(X.i.tutorialOn ? LString.SET_ON : LString.SET_OFF);
        menuSettingsNotificationsToggle.isOn = X.i.notificationsOn;
        menuSettingsNotificationsToggleTxt.text = LocalizationManager.i.GetText(X.i.notificationsOn ? LString.SET_ON : LString.SET_OFF); ;

        // sprLangIcons is indexed by the integer value of X.i.lang.
        menuSettingsActiveLangSpr.sprite = X.i.sprLangIcons[(int)X.i.lang];

        menuSettingsLoginButtons[0].SetActive(!GPServices.i.signedIn);
        menuSettingsLoginButtons[1].SetActive(GPServices.i.signedIn);
    }

    /// <summary>
    /// Shows the settings page with its children and hides the info page and the tab background;
    /// the pages slide using the positions set at the end of UIInit.
    /// </summary>
    public void MenuSettingsOnSettingsClicked()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);
        menuSettingsButtonsBackground.Hide(0);
        menuSettingsSettPage.Show(0);
        menuSettingsSettPage.ShowAllChildren(0);
        menuSettingsInfoPage.Hide(0);
        menuSettingsInfoPage.HideAllChildren(0);
    }
    /// <summary>
    /// Mirror of MenuSettingsOnSettingsClicked: shows the tab background and the info page, and
    /// slides the settings page out.
    /// </summary>
    public void MenuSettingsOnInstructionsClicked()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);
        menuSettingsButtonsBackground.Show(0);
        menuSettingsSettPage.Hide(0);
        menuSettingsSettPage.HideAllChildren(0);
        menuSettingsInfoPage.Show(0);
        menuSettingsInfoPage.ShowAllChildren(0);
    }
    /// <summary>
    /// Reads the new state from the toggle and relabels it. Switching tutorials on clears all four
    /// tutorial stage flags, so both game tutorial stages and both menu tutorial stages run again
    /// from the start; switching off leaves them as they are.
    /// </summary>
    public void MenuSettingsOnTutClicked()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);
        X.i.tutorialOn = menuSettingsTutorialToggle.isOn;
        menuSettingsTutorialToggleTxt.text = LocalizationManager.i.GetText(X.i.tutorialOn ? LString.SET_ON : LString.SET_OFF); ;
        if (X.i.tutorialOn)
        {
            X.i.TUTORIAL_GAME_1 = false;
            X.i.TUTORIAL_GAME_2 = false;
            X.i.TUTORIAL_MENU_1 = false;
            X.i.TUTORIAL_MENU_2 = false;
        }
        X.i.SaveSmall();
    }
    /// <summary>
    /// The music volume is passed on to AudioManager at once, then saved; the sound volume below is
    /// only stored and saved.
    /// </summary>
    public void MenuSettingsMusicVolumeChanged()
    {
        X.i.musicVolume = menuSettingsMusicSlider.value;
        AudioManager.i.MusicVolumeChanged();
        X.i.SaveSmall();
    }
    public void MenuSettingsSoundVolumeChanged()
    {
        X.i.soundVolume = menuSettingsSoundSlider.value;
        X.i.SaveSmall();
    }
    /// <summary>
    /// Switching notifications off cancels everything scheduled through Notif.i; switching them on
    /// schedules nothing here.
    /// </summary>
    public void MenuSettingsOnNotifClicked()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);
        X.i.notificationsOn = menuSettingsNotificationsToggle.isOn;
        menuSettingsNotificationsToggleTxt.text = LocalizationManager.i.GetText(X.i.notificationsOn ? LString.SET_ON : LString.SET_OFF); ;
        X.i.SaveSmall();
        if (!X.i.notificationsOn)
        {
            Notif.i.CancelAll();
        }
    }

    public void MenuSettingsOnLoginClicked()
    {
        GPServices.i.Login(InitSettings, null);
    }
    public void MenuSettingsOnLogoutClicked()
    {
        GPServices.i.Logout();
        InitSettings();
    }

    public void MenuSettingsOnRestoreClicked()
    {
        Billing.Store.Restore(null);
    }

    /// <summary>
    /// Moves to the next of the seven languages, reloads LocalizationManager with it, saves, and
    /// refreshes every static text, upgrade text, character card, artifact text and settings label.
    /// CHANGING_LANG ignores further taps until the 0.15 s icon slide finishes. The new icon
    /// appears on the hidden image 268 units to the right and slides to 0 while the active one
    /// slides out left; on completion the active image takes the new icon and both images return to
    /// their rest positions.
    /// </summary>
    public void MenuSettingsNextLang()
    {
        if (CHANGING_LANG) return;

        CHANGING_LANG = true;

        AudioManager.i.PlaySound(SND_UI.BTN);
        int langIndex = (int)X.i.lang;
        langIndex++;
        // Wraps past the last language: from 6, langIndex becomes 7 and resets to 0. The count 7 has to
        // match the number of entries in X.i.languages and X.i.sprLangIcons.
        if (langIndex >= 7) langIndex = 0;
        X.i.lang = (LANG)langIndex;
        LocalizationManager.i.init(X.i.languages[langIndex]);
        X.i.SaveSmall();
        for (int i = 0; i < txtStaticTexts.Count; i++) txtStaticTexts[i].RefreshLanguage();
        for (int i = 0; i < menuUpgradesList.Count; i++) menuUpgradesList[i].RefreshText();
        menuSettingsHiddenLangSpr.sprite = X.i.sprLangIcons[langIndex];
        menuSettingsHiddenLangSpr.rectTransform.anchoredPosition = new Vector2(268f, 0);
        menuSettingsActiveLangSpr.rectTransform.DOAnchorPosX(-268f, 0.15f);
        menuSettingsHiddenLangSpr.rectTransform.DOAnchorPosX(0f, 0.15f).OnComplete(() =>
        {
            menuSettingsActiveLangSpr.sprite = X.i.sprLangIcons[langIndex];
            menuSettingsActiveLangSpr.rectTransform.anchoredPosition = Vector2.zero;
            menuSettingsHiddenLangSpr.rectTransform.anchoredPosition = new Vector2(268f, 0);
            CHANGING_LANG = false;
        });
        RefreshLanguages();
        X.i.SaveLang();
    }
    /// <summary>
    /// Mirror of MenuSettingsNextLang going backward: from 0, langIndex becomes -1 and wraps to 6, and
    /// the new icon slides in from the left.
    /// </summary>
    public void MenuSettingsPrevLang()
    {
        if (CHANGING_LANG) return;

        CHANGING_LANG = true;

        AudioManager.i.PlaySound(SND_UI.BTN);
        int langIndex = (int)X.i.lang;
        langIndex--;
        if (langIndex <= -1) langIndex = 6;
        X.i.lang = (LANG)langIndex;
        LocalizationManager.i.init(X.i.languages[langIndex]);
        X.i.SaveSmall();
        for (int i = 0; i < txtStaticTexts.Count; i++) txtStaticTexts[i].RefreshLanguage();
        for (int i = 0; i < menuUpgradesList.Count; i++) menuUpgradesList[i].RefreshText();
        menuSettingsHiddenLangSpr.sprite = X.i.sprLangIcons[langIndex];
        menuSettingsHiddenLangSpr.rectTransform.anchoredPosition = new Vector2(-268f, 0);
        menuSettingsActiveLangSpr.rectTransform.DOAnchorPosX(268f, 0.15f);
        menuSettingsHiddenLangSpr.rectTransform.DOAnchorPosX(0f, 0.15f).OnComplete(() =>
        {
            menuSettingsActiveLangSpr.sprite = X.i.sprLangIcons[langIndex];
            menuSettingsActiveLangSpr.rectTransform.anchoredPosition = Vector2.zero;
            menuSettingsHiddenLangSpr.rectTransform.anchoredPosition = new Vector2(-268f, 0);
            CHANGING_LANG = false;
        });
        RefreshLanguages();
        X.i.SaveLang();
    }

    /// <summary>
    /// Rebuilds the character cards and the artifact texts, then relabels settings over the
    /// following frames. The loop runs to X.i.artifacts.Count, so menuArtifactsList needs at least
    /// that many entries.
    /// </summary>
    void RefreshLanguages()
    {
        MenuShopUpdateCharacterInfo();
        int count = X.i.artifacts.Count;
        for (int i = 0; i < count; i++) menuArtifactsList[i].RefreshTexts();
        StartCoroutine(RefreshSettingsTexts());
    }
    /// <summary>
    /// Relabels the on/off toggles in the current language, then switches the two upper-button
    /// ContentSizeFitters off and on twice, with frame waits between, so their sizes are recomputed
    /// after the new text lengths take effect.
    /// </summary>
    IEnumerator RefreshSettingsTexts()
    {
        menuSettingsTutorialToggleTxt.text = LocalizationManager.i.GetText(X.i.tutorialOn ? LString.SET_ON : LString.SET_OFF);
        menuSettingsNotificationsToggleTxt.text = LocalizationManager.i.GetText(X.i.notificationsOn ? LString.SET_ON : LString.SET_OFF);

        yield return new WaitForEndOfFrame();

        menuSettingsUpperBtns[0].enabled = false;
        menuSettingsUpperBtns[1].enabled = false;

        yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();

        menuSettingsUpperBtns[0].enabled = true;
        menuSettingsUpperBtns[1].enabled = true;

        yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();

        menuSettingsUpperBtns[0].enabled = false;
        menuSettingsUpperBtns[1].enabled = false;

        yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();

        menuSettingsUpperBtns[0].enabled = true;
        menuSettingsUpperBtns[1].enabled = true;
    }

    /// <summary>
    /// Refreshes every collected static text in the current language.
    /// </summary>
    public void UpdateAllStaticTexts()
    {
        int count = txtStaticTexts.Count;
        for (int i = 0; i < count; i++) txtStaticTexts[i].RefreshLanguage();
    }

    /// <summary>
    /// Ignores a tap on the screen already shown. Otherwise it scrolls there, moves the
    /// bottom-button highlight, and prepares the target page: 0 refreshes deals and clears the shop
    /// badge, 1 rebuilds artifacts and clears its badge, 3 rebuilds upgrades, and 4 refreshes
    /// characters, clears its badge, checks the menu tutorial and logs the shop-open event.
    /// </summary>
    public void MenuOnBottomButtonClicked(int id)
    {
        if (activeScreen == id) return;

        AudioManager.i.PlaySound(SND_UI.BTN);

        menuScrollMain.GoToScreen(id);

        // The old highlight must be hidden while activeScreen still holds the old index.
        menuBottomButtons[activeScreen].Hide();
        activeScreen = id;
        menuBottomButtons[activeScreen].Show();

        if (activeScreen == 0) MenuDealsRefreshPage();

        if (activeScreen == 0 && menuBottomShopNewStuff.isVisible) menuBottomShopNewStuff.Hide();
        if (activeScreen == 1) InitArtifactsPage();
        if (activeScreen == 1 && menuBottomArtiNewStuff.isVisible) menuBottomArtiNewStuff.Hide();
        if (activeScreen == 3) InitUpgradesPage();
        if (activeScreen == 4) InitCharactersPage();
        if (activeScreen == 4 && menuBottomCharNewStuff.isVisible) menuBottomCharNewStuff.Hide();
        if (activeScreen == 4) CheckTutorialPhase();
        if (activeScreen == 4) ANALYTICS.Log(ANALYTICS.SHP_OPN);
    }
    /// <summary>
    /// Handler for swipes reported by the scroll snap: the view has already moved, so it skips
    /// GoToScreen and otherwise matches the tap handler, minus the screen 4 tutorial check and
    /// analytics event.
    /// </summary>
    public void MenuSwipePageChanged(int id)
    {
        if (activeScreen == id) return;

        menuBottomButtons[activeScreen].Hide();
        activeScreen = id;
        menuBottomButtons[activeScreen].Show();

        if (activeScreen == 0) MenuDealsRefreshPage();

        if (activeScreen == 0 && menuBottomShopNewStuff.isVisible) menuBottomShopNewStuff.Hide();
        if (activeScreen == 1) InitArtifactsPage();
        if (activeScreen == 1 && menuBottomArtiNewStuff.isVisible) menuBottomArtiNewStuff.Hide();
        if (activeScreen == 3) InitUpgradesPage();

        if (activeScreen == 4) InitCharactersPage();
        if (activeScreen == 4 && menuBottomCharNewStuff.isVisible) menuBottomCharNewStuff.Hide();
    }

    /// <summary>
    /// Does nothing when already home; otherwise scrolls to screen 2 and moves the highlight there.
    /// </summary>
    public void MenuReturnHome()
    {
        if (activeScreen == 2) return;

        menuScrollMain.GoToScreen(2);
        menuBottomButtons[activeScreen].Hide();
        activeScreen = 2;
        menuBottomButtons[activeScreen].Show();
    }

    /// <summary>
    /// Loads the three special gifts' states and advances their unlock chain: gift 0 first, then
    /// gift 1 once gift 0 is OPEN, then gift 2 once gift 1 is OPEN. When all three are OPEN, a
    /// coroutine relocks them and rolls new contents. It runs in UIInit, on entering screen 0, and
    /// on app pause and focus changes while no run is live.
    /// </summary>
    public void MenuDealsRefreshPage()
    {
        // Reset deals for first time
        if (!PlayerPrefs.HasKey("specKsaiGfi"))
        {
            // On first run all gifts start locked, contents are fixed as coins, gem and chest, and
            // only gift 0 is made openable; MenuDealsSaveSpecialGifts then writes the key checked
            // above, so this block runs only until that first save.
            for (int i = 0; i < 3; i++) menuDealsSpecialGifts[i].LOCKED = true;
            int[] gifts = new int[3];
            menuDealsSpecialGifts[0].SetGiftContent(SPECIAL_GIFT.COINS);
            gifts[0] = (int)menuDealsSpecialGifts[0].type;
            menuDealsSpecialGifts[1].SetGiftContent(SPECIAL_GIFT.GEM);
            gifts[1] = (int)menuDealsSpecialGifts[1].type;
            menuDealsSpecialGifts[2].SetGiftContent(SPECIAL_GIFT.CHEST);
            gifts[2] = (int)menuDealsSpecialGifts[2].type;
            menuDealsSpecialGifts[0].UnlockOpening();

            MenuDealsSaveSpecialGifts();
        }

        for (int i = 0; i < 3; i++)
        {
            // Each gift's state is stored as a bool array in the order LOCKED, OPENING, OPEN under
            // the key plus its index; the array must hold at least three entries.
            bool[] states = PlayerPrefsX.GetBoolArray("saojjdcniw" + i);
            menuDealsSpecialGifts[i].LOCKED = states[0];
            menuDealsSpecialGifts[i].OPENING = states[1];
            menuDealsSpecialGifts[i].OPEN = states[2];
        }

        // Only the first matching case applies. Example: gift 0 OPEN and gift 1 neither OPENING
        // nor OPEN unlocks gift 1 and locks gift 2; if gift 1 is already OPENING, only gift 2 is
        // locked.
        if (menuDealsSpecialGifts[0].OPENING)
        {
            menuDealsSpecialGifts[1].LOCKED = true;
            menuDealsSpecialGifts[2].LOCKED = true;
        }
        else if (menuDealsSpecialGifts[0].OPEN && !menuDealsSpecialGifts[1].OPENING && !menuDealsSpecialGifts[1].OPEN)
        {
            menuDealsSpecialGifts[1].UnlockOpening();
            menuDealsSpecialGifts[2].LOCKED = true;
        }
        else if (menuDealsSpecialGifts[1].OPENING)
        {
            menuDealsSpecialGifts[2].LOCKED = true;
        }
        else if (menuDealsSpecialGifts[1].OPEN && !menuDealsSpecialGifts[2].OPENING && !menuDealsSpecialGifts[2].OPEN)
        {
            menuDealsSpecialGifts[2].UnlockOpening();
        }
        else if (menuDealsSpecialGifts[0].OPEN && menuDealsSpecialGifts[1].OPEN && menuDealsSpecialGifts[2].OPEN)
        {
            StartCoroutine(MenuDealsResetSpecialGifts());
        }



        // Each gift redraws itself after all states, including any changed above, are settled.
        for (int i = 0; i < 3; i++)
        {
            menuDealsSpecialGifts[i].Refresh();
        }
    }

    /// <summary>
    /// Writes each gift's LOCKED, OPENING and OPEN flags under its index key, refilling the same
    /// three-slot array for every index, then writes the three gift types under the separate key
    /// that also marks first-run setup as done.
    /// </summary>
    public void MenuDealsSaveSpecialGifts()
    {
        int[] gifts = new int[3];
        bool[] states = new bool[3];
        for (int i = 0; i < 3; i++)
        {
            gifts[i] = (int)menuDealsSpecialGifts[i].type;
            states[0] = menuDealsSpecialGifts[i].LOCKED;
            states[1] = menuDealsSpecialGifts[i].OPENING;
            states[2] = menuDealsSpecialGifts[i].OPEN;
            PlayerPrefsX.SetBoolArray("saojjdcniw" + i, states);
        }
        PlayerPrefsX.SetIntArray("specKsaiGfi", gifts);
    }

    /// <summary>
    /// Waits one frame, locks and clears all three gifts and saves; after one real-time second it
    /// rolls new contents, makes gift 0 openable, redraws and saves again.
    /// </summary>
    IEnumerator MenuDealsResetSpecialGifts()
    {
        yield return null;

        for (int i = 0; i < 3; i++) menuDealsSpecialGifts[i].LOCKED = true;
        for (int i = 0; i < 3; i++) menuDealsSpecialGifts[i].OPENING = false;
        for (int i = 0; i < 3; i++) menuDealsSpecialGifts[i].OPEN = false;
        MenuDealsSaveSpecialGifts();

        yield return new WaitForSecondsRealtime(1f);

        for (int i = 0; i < 3; i++) menuDealsSpecialGifts[i].ResetGiftContent();
        menuDealsSpecialGifts[0].UnlockOpening();
        for (int i = 0; i < 3; i++) menuDealsSpecialGifts[i].Refresh();
        MenuDealsSaveSpecialGifts();
    }

    /// <summary>
    /// Prepares objectives and character power-ups, hides tutorial and countdown UI, then runs a
    /// timed sequence: hide menu content, enable the player and the start camera, after 0.15 s
    /// start the player, after 0.2 s swap the menu root for the game and pause roots, after 0.15 s
    /// start the HUD and show objectives, and after 0.5 s switch to the game camera and disable the
    /// pause root.
    /// </summary>
    public void MenuOnPlayClicked()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);

        ObjectivesController.i.LoadOnlyObjectives();
        ObjectivesController.i.SetObjectivesOnStart();
        ObjectivesController.i.numberOfGames++;
        ObjectivesController.i.AddValue(ObjectiveType.PLAY_GAME, 1);

        X.i.RefreshCharacterPowerUps();

        sprGameTutorialHand.gameObject.SetActive(false);
        sprGameTutorialPhone.gameObject.SetActive(false);
        txtGameTutorial.gameObject.SetActive(false);
        txtGameCountdown.gameObject.SetActive(false);

        if (GPServices.i.signedIn) GPServices.i.LoadReviveLeaderboard();
        Achievements.i.AddGameRan();
        AudioManager.i.StartRunning();

        // On the first run the menu tutorial hand is shrunk away and its object disabled before
        // play starts.
        if (X.i.firstRun && menuTutorialObj.activeInHierarchy)
        {
            menuTutorialHandTween.Kill(true);
            menuTutorialHandParentTr.DOScale(0f, 0.1f).OnComplete(() => { menuTutorialObj.SetActive(false); });
        }

        // While the tutorial is on and its second game stage is not done, this run becomes the
        // first tutorial game and playerAbilityRequired is set to 40.
        if (X.i.tutorialOn && !X.i.TUTORIAL_GAME_2)
        {
            X.i.TUTORIAL_GAME_1 = true;
            X.i.playerAbilityRequired = 40;
        }

        Sequence seq = DOTween.Sequence();

        seq.AppendCallback(() => { MenuMainContentHide(); });
        seq.AppendCallback(() => { player.gameObject.SetActive(true); });
        seq.AppendCallback(() => { startVirtCam.gameObject.SetActive(true); });
        seq.AppendCallback(() => { introVirtCamStatic.gameObject.SetActive(false); });
        seq.AppendInterval(0.15f);
        seq.AppendCallback(() => { player.StartRunning(); });
        seq.AppendInterval(0.2f);
        seq.AppendCallback(() => { objMainMenu.SetActive(false); });
        seq.AppendCallback(() => { objGame.SetActive(true); });
        seq.AppendCallback(() => { objPause.SetActive(true); });
        seq.AppendCallback(() => { ObjectivesController.i.ForceUpdateSizes(); });
        seq.AppendInterval(0.15f);
        seq.AppendCallback(() => { GameStartRunning(); });
        seq.AppendCallback(() => { GameShowBottomObjectives(0.2f, 3f); });
        seq.AppendInterval(0.5f);
        seq.AppendCallback(() => { gameVirtCam.gameObject.SetActive(true); });
        seq.AppendCallback(() => { startVirtCam.gameObject.SetActive(false); });
        seq.AppendCallback(() => { objPause.SetActive(false); });
        // A head start is used only outside the tutorial and only when upgrades[4] holds at least
        // one. Its level acts as a stock count, decremented and saved here. The objective and
        // achievement counts apply at once, while the 500 invulnerability is granted only when the
        // sequence reaches its end.
        if (!X.i.tutorialOn && X.i.upgrades[4].upgLevel > 0)
        {
            seq.AppendCallback(() => { player.Invulnerability(500); });
            ObjectivesController.i.AddValue(ObjectiveType.USE_HEADSTART, 1);
            ObjectivesController.i.headStartUse++;
            X.i.upgrades[4].upgLevel--;
            X.i.SaveUpgrades();
            Achievements.i.AddHeadstart();
        }
    }

    /// <summary>
    /// Blocks input with the clear overlay and hides both menu panels and the play-screen chest
    /// button animations.
    /// </summary>
    public void MenuMainContentHide()
    {
        menuClearOverlay.SetActive(true);

        menuUpperPanel.Hide(0);
        menuBottomPanel.Hide(0);

        for (int i = 0; i < menuPlayButtChestsAnim.Length; i++) menuPlayButtChestsAnim[i].Hide(0);

    }
    /// <summary>
    /// Shows the menu panels and chest buttons again and rebuilds the upgrades page.
    /// </summary>
    public void MenuMainContentShow()
    {
        menuUpperPanel.Show(0);
        menuBottomPanel.Show(0);

        for (int i = 0; i < menuPlayButtChestsAnim.Length; i++)
        {
            // When the menu tutorial is pending, chest button 0's show callback starts the next
            // tutorial step and scrolls the character list to the top, then clears itself so it
            // runs only once.
            if (i == 0 && CheckTutorialPhase())
            {
                menuTutorialPhase = 0;
                menuPlayButtChestsAnim[0].onShowAnimationEnd = () =>
                {
                    ShowTutorialPhase();
                    UnityEngine.UI.Extensions.ScrollRectExtensions.ScrollToTop(menuShopCharScroll);
                    menuPlayButtChestsAnim[0].onShowAnimationEnd = null;
                };
            }
            menuPlayButtChestsAnim[i].Show(0);
        }
        InitUpgradesPage();

    }

    /// <summary>
    /// The three challenge entries reveal at 0, 0.15 and 0.3 s after the panel's own show animation
    /// ends.
    /// </summary>
    public void MenuOnChallengesClicked()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);

        menuMainChallengesAnim.gameObject.SetActive(true);
        menuMainChallengesAnim.onShowAnimationEnd = () =>
        {
            menuMainSingleChallenge[0].ShowEverything(0);
            menuMainSingleChallenge[1].ShowEverything(0.15f);
            menuMainSingleChallenge[2].ShowEverything(0.3f);
        };
        menuMainChallengesAnim.Show(0);
    }
    /// <summary>
    /// The challenges object is deactivated only after its hide animation ends.
    /// </summary>
    public void MenuOnChallengesClosedClicked()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);
        menuMainChallengesAnim.onHideAnimationEnd = () =>
        {
            menuMainChallengesAnim.gameObject.SetActive(false);
        };
        menuMainChallengesAnim.Hide(0);
    }

    public void MenuMainOnAchievementsClicked()
    {
        // When not signed in, the loading overlay blocks input during login; on success this
        // method runs again and now reaches ShowAchievements, and on failure the overlay is simply
        // removed.
        if (!GPServices.i.signedIn)
        {
            menuLoadingOverlay.SetActive(true);
            GPServices.i.Login(() => { menuLoadingOverlay.SetActive(false); MenuMainOnAchievementsClicked(); }, () => menuLoadingOverlay.SetActive(false));
        }
        else GPServices.i.ShowAchievements();
    }
    public void MenuMainOnLeaderboardsClicked()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);
        menuMainLeaderboardPanel.thisAnim.Show(0);
    }
    /// <summary>
    /// Closes the leaderboard panel with a button sound.
    /// </summary>
    public void MenuMainOnLeaderboardsClosedClicked()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);
        menuMainLeaderboardPanel.Hide();
    }

    /// <summary>
    /// Returns true while the menu tutorial sits between its two stages: tutorialOn,
    /// TUTORIAL_MENU_1 set and TUTORIAL_MENU_2 not set. In that state it stops swiping on the main
    /// scroll and raises the clear overlay to block input. If a step was already showing, it kills
    /// the hand pulse and shrinks the hand, then sets the tutorial object's active state to the
    /// active argument. Callers usually follow a true result with ShowTutorialPhase, which lifts
    /// the overlay again.
    /// </summary>
    public bool CheckTutorialPhase(bool active = false)
    {
        Log.State("Checking tutorial phase");
        if (X.i.tutorialOn && X.i.TUTORIAL_MENU_1 && !X.i.TUTORIAL_MENU_2)
        {
            menuScrollMain._scroll_rect.enabled = false;

            ShowOverlay();
            if (menuTutorialPhase > 0)
            {
                menuTutorialHandTween.Kill(true);
                menuTutorialHandParentTr.DOScale(0f, 0.1f).OnComplete(() => { menuTutorialObj.SetActive(active); });
            }
            return true;
        }

        return false;
    }
    /// <summary>
    /// Advances the step, places and sizes the highlight on menuTutorialPositions[step - 1], builds
    /// a new hand pulse, and scales the hand in over 0.2 s, after which the pulse plays and the
    /// overlay lifts. menuTutorialPositions needs at least nine entries.
    /// </summary>
    public void ShowTutorialPhase()
    {
        Log.State("Showing tutorial phase");

        menuTutorialPhase++;

        // Step 10 ends the menu tutorial: overlay and tutorial object off, tutorialOn cleared and
        // saved, and swiping on the main scroll enabled again.
        if (menuTutorialPhase >= 10)
        {
            HideOverlay();
            menuTutorialObj.SetActive(false);
            X.i.tutorialOn = false;
            X.i.SaveSmall();
            menuScrollMain._scroll_rect.enabled = true;
            return;
        }

        menuTutorialTr.position = menuTutorialPositions[menuTutorialPhase - 1].position;
        menuTutorialTr.rotation = menuTutorialPositions[menuTutorialPhase - 1].rotation;
        // Steps 1 to 4 use a 200 by 200 highlight, step 5 uses 400 by 500, and steps 6 to 9 use
        // 400 by 170.
        if (menuTutorialPhase < 5) menuTutorialTr.sizeDelta = new Vector2(200, 200);
        else if (menuTutorialPhase < 6) menuTutorialTr.sizeDelta = new Vector2(400, 500);
        else menuTutorialTr.sizeDelta = new Vector2(400, 170);

        menuTutorialHandTween = MenuTutorialShowHand(menuTutorialPhase == 0 ? 0 : 0.16f);

        menuTutorialObj.SetActive(true);

        menuTutorialHandParentTr.DOScale(Vector2.one, 0.2f).OnComplete(() =>
        {
            menuTutorialHandTween.Play();
            if (!menuTutorialObj.activeInHierarchy) menuTutorialObj.SetActive(true);
            HideOverlay();
        });
    }

    /// <summary>
    /// Kills tweens on the hand parent so a running shrink cannot undo this show, sets the hand to
    /// 1.2 scale at 0.65 alpha, and returns a paused, endlessly looping sequence. Each loop waits
    /// delay, then over 1 s shrinks the hand to 1 and brightens it to full white with InFlash
    /// easing.
    /// </summary>
    public Tween MenuTutorialShowHand(float delay = 0f)
    {
        Sequence seq = DOTween.Sequence();
        menuTutorialHandParentTr.DOKill(false);
        menuTutorialHandParentTr.localScale = Vector2.zero;
        menuTutorialHandTr.localScale = Vector2.one * 1.2f;
        menuTutorialHandTr.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.65f);

        seq.Pause();

        seq.AppendInterval(delay);
        seq.Join(menuTutorialHandTr.DOScale(1f, 1f).SetEase(Ease.InFlash, 2f, 0f));
        seq.Join(menuTutorialHandTr.GetComponent<Image>().DOColor(Color.white, 1f).SetEase(Ease.InFlash, 2f, 0f));

        seq.SetLoops(-1);
        return seq;
    }

    /// <summary>
    /// Does nothing before X.i.gameSession reaches 2. The first time past that it shows the panel
    /// and stores a flag. After that it shows again only if the rate button has never been used and
    /// a dismissal session is stored, once at least 15 sessions have passed since it. Example:
    /// dismissed by button in session 4, the panel returns in session 19 or later.
    /// </summary>
    public void CheckRate()
    {
        if (X.i.gameSession >= 2)
        {
            if (!PlayerPrefs.HasKey("rtaUskjdoq)939"))
            {
                ShowRateUsPanel();
                PlayerPrefs.SetInt("rtaUskjdoq)939", 1);
            }
            else
            {
                if (!PlayerPrefs.HasKey("rtaUsOiplclKd329") && PlayerPrefs.HasKey("rtaUskshwLtR002"))
                {
                    if (X.i.gameSession - PlayerPrefs.GetInt("rtaUskshwLtR002") >= 15) ShowRateUsPanel();
                }
            }
        }
    }

    /// <summary>
    /// The panel object must be active before its show animation runs.
    /// </summary>
    void ShowRateUsPanel()
    {
        menuRatePanel.gameObject.SetActive(true);
        menuRatePanel.Show(0);
        menuRatePanel.ShowAllChildren(0);
    }

    /// <summary>
    /// fromBtn stores the current session, which CheckRate counts 15 sessions from; closing for
    /// other reasons stores nothing. The panel object is deactivated 0.16 s later, after the hide
    /// animations.
    /// </summary>
    public void HideRateUsPanel(bool fromBtn)
    {
        if (fromBtn) PlayerPrefs.SetInt("rtaUskshwLtR002", X.i.gameSession);

        menuRatePanel.Hide(0);
        menuRatePanel.HideAllChildren(0);
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.16f);
        seq.AppendCallback(() => { menuRatePanel.gameObject.SetActive(false); });
    }

    /// <summary>
    /// Stores the flag that stops CheckRate's later prompts, then opens the store page.
    /// </summary>
    public void OnRateClicked()
    {
        PlayerPrefs.SetInt("rtaUsOiplclKd329", 1);
        Application.OpenURL("market://details?id=sk.dallefen.templerush");
    }

    void ShowCrossPromo()
    {
    }
    /// <summary>
    /// Logs the close, hides the panel and deactivates it 0.16 s later; the special offer is shown
    /// then if its flag is set.
    /// </summary>
    public void HideCrossPromo()
    {
        ANALYTICS.Log(ANALYTICS.CRS_CLO);
        menuPromoPanel.Hide(0);
        menuPromoPanel.HideAllChildren(0);

        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.16f);
        seq.AppendCallback(() =>
        {
            menuPromoPanel.gameObject.SetActive(false);
            if (SHOW_SPECIAL_OFFER) ShowSpecialOfferPanel();
        });
    }
    /// <summary>
    /// Logs the click and stores a PlayerPrefs flag before opening the store page.
    /// </summary>
    public void CrossPromoInstallClicked()
    {
        ANALYTICS.Log(ANALYTICS.CRS_CLI);
        PlayerPrefs.SetInt("CrossClicked", 1);
        Application.OpenURL("market://details?id=sk.dallefen.hillzombieracingearntodie");
    }

    /// <summary>
    /// Totals a refund over the even character indices 0 to 14: current cards always, plus the
    /// cards, coins and gems of each unlock price for levels 0 to upgLevel - 1 when upgLevel is
    /// above 1. The totals are turned into one coin reward and two gem rewards, kept in fields for
    /// CharsRemovedCollectAll and shown on the panel.
    /// </summary>
    public void ShowCharsRemovedPanel()
    {
        int refundCards = 0, refundCoins = 0, refundGems = 0;

        for (int i = 0; i < 16; i += 2)
        {
            refundCards += X.i.characters[i].currCards;

            if (X.i.characters[i].upgLevel > 1)
            {
                for (int j = 0; j < X.i.characters[i].upgLevel; j++)
                {
                    refundCards += X.i.characters[i].unlockPriceCard[j];
                    refundCoins += X.i.characters[i].unlockPriceGold[j];
                    refundGems += X.i.characters[i].unlockPriceGems[j];
                }
            }
        }

        // Example: 1000 coins and 50 cards give ceil(1129.48 + 941.234 + 20.6) = ceil(2091.314) =
        // 2092 coins; 50 cards give ceil(50 / 3.28 × 1.493 + 6.39) = 30 for refundGems1; 10 gems
        // give ceil(14.329) = 15 for refundGems2.
        refundCoins = Mathf.CeilToInt(refundCoins * 1.12948f + 941.234f + refundCards * 0.412f);

        this.refundCoins = refundCoins;
        refundGems1 = Mathf.CeilToInt(refundCards / 3.28f * 1.493f + 6.39f);
        refundGems2 = Mathf.CeilToInt(refundGems + 4.329f);

        txtMenuRefundCards.text = "+" + refundGems1;
        txtMenuRefundCoins.text = "+" + refundCoins;
        txtMenuRefundGems.text = "+" + refundGems2;

        menuCharPanel.gameObject.SetActive(true);
        menuCharPanel.Show(0);
        menuCharPanel.ShowAllChildren(0);
    }
    /// <summary>
    /// Marks the refund as taken in PlayerPrefs and saves immediately, credits the stored coin and
    /// both gem amounts, starts the count-up tweens, and grants and saves character 1 at level 1
    /// if it is still locked. The panel object is deactivated 0.16 s after its hide starts.
    /// </summary>
    public void CharsRemovedCollectAll()
    {
        PlayerPrefs.SetInt("hlp_nw_chars_done", 1);
        PlayerPrefs.Save();
        X.i.currentCoinCount += refundCoins;
        X.i.currentGemsCount += refundGems1 + refundGems2;
        MenuUpdateGemsCount();
        MenuUpdateCoinCount();
        if (!X.i.characters[1].unlocked)
        {
            X.i.characters[1].unlocked = true;
            X.i.characters[1].upgLevel = 1;
            X.i.SaveCharacters();
        }

        menuCharPanel.Hide(0);
        menuCharPanel.HideAllChildren(0);
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.16f);
        seq.AppendCallback(() => { menuCharPanel.gameObject.SetActive(false); });
    }

    public void ShowSpecialOfferPanel()
    {
        menuSpecialOfferPanel.gameObject.SetActive(true);
        menuSpecialOfferPanel.Show(0);
        menuSpecialOfferPanel.ShowAllChildren(0);
    }
    public void SpecialOfferBuyClicked()
    {
        Billing.Store.Purchase(PRODUCTS.MEGA_BUNDLE.ToString(), null);
    }

    /// <summary>
    /// After a 0.25 s hide, the panel object is deactivated and the shop's new-stuff badge is
    /// shown.
    /// </summary>
    public void HideSpecialOfferPanel()
    {
        menuSpecialOfferPanel.Hide(0);
        menuSpecialOfferPanel.HideAllChildren(0);

        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.25f);
        seq.AppendCallback(() =>
        {
            menuSpecialOfferPanel.gameObject.SetActive(false);
            menuBottomShopNewStuff.Show();
        });
    }

    /// <summary>
    /// The popup receives a 1-based level number: id 0 shows level 1.
    /// </summary>
    public void MenuMapOnLevelClicked(int id)
    {
        AudioManager.i.PlaySound(SND_UI.BTN);

        menuLevelsPopupAnim.gameObject.SetActive(true);
        menuLevelsPopupAnim.Show();
        menuLevelsPopup.SetLevelInfo(id + 1);

    }
    /// <summary>
    /// The popup object is deactivated only once its hide animation ends.
    /// </summary>
    public void MenuMapOnLevelClosedClicked()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);
        menuLevelsPopupAnim.onHideAnimationEnd = () =>
        {
            menuLevelsPopupAnim.gameObject.SetActive(false);
        };
        menuLevelsPopupAnim.Hide();
    }

    /// <summary>
    /// Turns the layout group and size fitter on, fills each artifact slot with the matching X.i
    /// artifact or null for slots beyond the artifact count, and reveals slots 0.15 s apart. The
    /// layout components are turned off again 0.15 s later, so the layout is not recomputed while
    /// the items animate.
    /// </summary>
    public void InitArtifactsPage()
    {
        artLayoutGroup.enabled = true;
        artSizeFitter.enabled = true;

        for (int i = 0; i < menuArtifactsList.Count; i++) menuArtifactsList[i].Init(i < X.i.artifacts.Count ? X.i.artifacts[i] : null);

        for (int i = 0; i < menuArtifactsList.Count; i++) menuArtifactsList[i].Show(0.15f * i);

        StartCoroutine(enDisableArtifactsLayouts());
    }
    IEnumerator enDisableArtifactsLayouts()
    {
        yield return new WaitForSecondsRealtime(0.15f);

        artLayoutGroup.enabled = false;
        artSizeFitter.enabled = false;
    }

    public void MenuShopOnAdClicked()
    {
    }

    /// <summary>
    /// Rebuilds the character cards and then the info panel for menuShopCharacter.
    /// </summary>
    public void ResetCharactersUI()
    {
        InitCharactersPage();
        MenuCharRefreshInfo();
    }

    public void MenuOnDoubleAdClicked()
    {
    }

    /// <summary>
    /// When the first upgrade item is already visible, every item is just reinitialized and
    /// redrawn. Otherwise layout is enabled, each item is activated and shown 0.27 s after the
    /// previous one, and the show callback of item index 4 turns layout off again, so the list
    /// needs at least five items.
    /// </summary>
    public void InitUpgradesPage()
    {
        if (menuUpgradesList[0].thisAnim.visible)
        {
            int items = menuUpgradesList.Count;

            for (int i = 0; i < items; i++)
            {
                menuUpgradesList[i].Init(i);
                menuUpgradesList[i].RefreshEverything();
            }
        }
        else
        {
            upgLayoutGroup.enabled = true;
            upgSizeFitter.enabled = true;
            int items = menuUpgradesList.Count;
            for (int i = 0; i < items; i++)
            {
                menuUpgradesList[i].gameObject.SetActive(true);
                menuUpgradesList[i].Init(i);
                menuUpgradesList[i].Show(i * 0.27f, i == 4 ? () => { upgLayoutGroup.enabled = false; upgSizeFitter.enabled = false; } : (System.Action)null);
            }
        }
    }

    public void MenuShopIdolUpgrade()
    {
        MenuShopBuyUpgrade(0);
    }
    public void MenuShopIdolUpgradeAd()
    {
        MenuShopWatchUpgrade(0);
    }
    /// <summary>
    /// The magnet joins the spawn pool only on the purchase that raises its level from 0 to 1, so
    /// later upgrades do not add it again.
    /// </summary>
    public void MenuShopMagnetUpgrade()
    {
        if (MenuShopBuyUpgrade(1))
        {
            if (X.i.upgrades[1].upgLevel == 1) SpawningController.i.AddMagnetToSpawnPool();
        }
    }
    public void MenuShopMagnetUpgradeAd()
    {
        MenuShopWatchUpgrade(1);
    }
    /// <summary>
    /// Same rule as the magnet: the shield joins the spawn pool only when its level first reaches
    /// 1.
    /// </summary>
    public void MenuShopShieldUpgrade()
    {
        if (MenuShopBuyUpgrade(2))
        {
            if (X.i.upgrades[2].upgLevel == 1) SpawningController.i.AddInvulnerabilityToSpawnPool();
        }
    }
    public void MenuShopShieldUpgradeAd()
    {
        MenuShopWatchUpgrade(2);
    }
    public void MenuShopCoinsUpgrade()
    {
        MenuShopBuyUpgrade(3);
    }
    public void MenuShopCoinsUpgradeAd()
    {
        MenuShopWatchUpgrade(3);
    }
    /// <summary>
    /// Buys one head start. The price is indexed by the item's current level, which counts
    /// purchases, while X.i.upgrades[4].upgLevel is the stock that MenuOnPlayClicked and a restart
    /// spend. The other items' buttons are refreshed because the coin balance changed.
    /// </summary>
    public void MenuShopBuyHeadStart()
    {
        if (X.i.currentCoinCount < menuUpgradesList[4].upgradePrices[menuUpgradesList[4].upgradeLevel]) return;

        AudioManager.i.PlaySound(SND_UI.BTN);
        AudioManager.i.PlaySound(SND_UI.UPGRADE);

        X.i.currentCoinCount -= menuUpgradesList[4].upgradePrices[menuUpgradesList[4].upgradeLevel];
        X.i.SaveConsumables();
        menuUpgradesList[4].upgradeLevel++;
        menuUpgradesList[4].PlusOne();
        X.i.upgrades[4].upgLevel++;
        X.i.SaveUpgrades();
        X.i.RefreshUpgrades();
        MenuUpdateCoinCount();
        ANALYTICS.Log(ANALYTICS.HEADSTR);

        for (int i = 0; i < 5; i++) if (i != 4) menuUpgradesList[i].RefreshBtn();


    }
    /// <summary>
    /// Returns false without charging when the balance is below the price for the current level;
    /// otherwise it charges, saves, logs the ability with its level before the raise, and applies
    /// the raise. The analytics key covers ids 0 to 2 by name and uses the coins key for any other
    /// id.
    /// </summary>
    bool MenuShopBuyUpgrade(int id)
    {
        if (X.i.currentCoinCount < menuUpgradesList[id].upgradePrices[menuUpgradesList[id].upgradeLevel]) return false;

        X.i.currentCoinCount -= menuUpgradesList[id].upgradePrices[menuUpgradesList[id].upgradeLevel];
        X.i.SaveConsumables();
        MenuUpdateCoinCount();
        string upgrKey = id == 0 ? "IdolUpgrade" : (id == 1 ? "MagnedUpgrade" : (id == 2 ? "InvulnerabilityUpgrade" : "CoinsUpgrade"));
        ANALYTICS.Log(ANALYTICS.ABI_UPG, upgrKey, X.i.upgrades[id].upgLevel);
        MenuShopBuyUpgradeComplete(id);
        return true;
    }
    void MenuShopWatchUpgrade(int id)
    {
        Ads.RewardedAds.Show("upgrade", watched => { if (!watched) return; MenuShopBuyUpgradeComplete(id); if (id == 1 || id == 2) AfterAdUpgrCheck(id == 1); });
    }
    /// <summary>
    /// true rechecks the magnet, false the shield; each is added to the spawn pool only when its
    /// level is exactly 1.
    /// </summary>
    void AfterAdUpgrCheck(bool magnetOrShield)
    {
        if (magnetOrShield)
        {
            if (X.i.upgrades[1].upgLevel == 1) SpawningController.i.AddMagnetToSpawnPool();
        }
        else
        {
            if (X.i.upgrades[2].upgLevel == 1) SpawningController.i.AddInvulnerabilityToSpawnPool();
        }
    }

    /// <summary>
    /// Raises both the UI item's level and X.i.upgrades[id], saves and recomputes upgrades, and
    /// refreshes the other items' buttons since their affordability changed. The power-up objective
    /// counts when the item reaches level 5.
    /// </summary>
    void MenuShopBuyUpgradeComplete(int id)
    {
        AudioManager.i.PlaySound(SND_UI.BTN);
        AudioManager.i.PlaySound(SND_UI.UPGRADE);

        menuUpgradesList[id].upgradeLevel++;
        menuUpgradesList[id].PlusOne();
        X.i.upgrades[id].upgLevel++;
        X.i.SaveUpgrades();
        X.i.RefreshUpgrades();

        if (menuUpgradesList[id].upgradeLevel == 5) ObjectivesController.i.AddBoughtPowerUp(true);

        for (int i = 0; i < 5; i++) if (i != id) menuUpgradesList[i].RefreshBtn();


    }

    /// <summary>
    /// Rebuilds the character cards, then lets the objectives controller recheck power-ups and
    /// characters.
    /// </summary>
    public void InitCharactersPage()
    {
        MenuShopUpdateCharacterInfo();
        ObjectivesController.i.CheckPowerUpsAndChars();
    }
    public void MenuShopCharactersNext()
    {
    }
    public void MenuShopCharactersPrev()
    {
    }
    public void MenuShopCharactersUnlock()
    {
    }
    public void MenuShopCharactersUpgrade()
    {
    }
    public void MenuShopCharactersUpgrParticles()
    {
    }
    public void MenuShopCharactersUnlParticles()
    {
    }
    public void MenuShopCharactersSelect()
    {
    }

    public void MenuShopUpdateCharacterInfo()
    {
        for (int i = 0; i < menuShopCharacters.Count; i++) menuShopCharacters[i].Init();
    }
    public void MenuCharDeselectCharacters()
    {
        for (int i = 0; i < menuShopCharacters.Count; i++) menuShopCharacters[i].DeselectCharacter();
    }
    public void MenuCharRefreshSelectedCharacters()
    {
        for (int i = 0; i < menuShopCharacters.Count; i++) menuShopCharacters[i].RefreshSelectedStatus();
    }
    /// <summary>
    /// Run after an unlock or upgrade so every card shows its new lock state, card count and level.
    /// </summary>
    public void MenuCharRefreshCharsAfterUnlock()
    {
        for (int i = 0; i < menuShopCharacters.Count; i++)
        {
            menuShopCharacters[i].RefreshLockedStatus();
            menuShopCharacters[i].RefreshCardCount();
            menuShopCharacters[i].RefreshCharLevel();
        }
    }
    /// <summary>
    /// Stops and clears the panel's particles, then fills the info panel for charID without
    /// animation: name, preview, lock, ability texts, price texts and a zeroed card bar, with every
    /// action button at zero scale. The animated part waits for the panel's show animation to end.
    /// menuShopCharacter is set here, so the unlock, upgrade and select handlers act on this
    /// character.
    /// </summary>
    public void MenuCharShowInfo(int charID)
    {
        foreach (var item in menuCharInfoPanel.GetComponentsInChildren<ParticleSystem>())
        {
            item.Stop();
            item.Clear();
        }

        SingleCharacter tempCharacter = X.i.characters[charID];

        menuShopCharacter = charID;

        txtMenuCharInfoName.text = X.i.characters[charID].name;
        menuShopCharactersSelection.ShowWithID(charID, tempCharacter.unlocked);

        // Locked characters are tinted dark grey, HSV value 0.25; unlocked ones show in full
        // color.
        sprMenuCharImage.color = tempCharacter.unlocked ? Color.white : Color.HSVToRGB(0f, 0f, 0.25f);
        sprMenuCharLock.color = Color.white;
        sprMenuCharLock.sprite = X.i.sprCharLocks[0];
        sprMenuCharLock.gameObject.SetActive(!tempCharacter.unlocked);

        txtMenuCharInfoSpecialBonus.text = tempCharacter.GetSpecialAbilityText();
        // The icon array is indexed by mainAbil minus one, so ability value 1 uses icon 0.
        sprMenuCharInfoBonus.sprite = X.i.sprAbilityIcons[(int)tempCharacter.mainAbil - 1];
        sprMenuCharInfoBonus.SetNativeSize();

        // Both special-ability labels are hidden when the character has no special text.
        if (txtMenuCharInfoSpecialBonus.text == empty)
        {
            txtMenuCharInfoSpecial.gameObject.SetActive(false);
            txtMenuCharInfoSpecialBonus.gameObject.SetActive(false);
        }
        else
        {
            txtMenuCharInfoSpecial.gameObject.SetActive(true);
            txtMenuCharInfoSpecialBonus.gameObject.SetActive(true);
            txtMenuCharInfoSpecial.text = LocalizationManager.i.GetText(LString.CHR_SPECIAL);
        }

        txtMenuCharInfoUpgrade0.gameObject.SetActive(true);
        txtMenuCharInfoUpgrade1.gameObject.SetActive(true);
        txtMenuCharInfoUpgrade2.gameObject.SetActive(true);

        txtMenuCharInfoBonus0.text = LocalizationManager.i.GetText(LString.CHR_FILL_METER);
        txtMenuCharInfoBonus1.text = tempCharacter.GetAbilityText(true, false);
        txtMenuCharInfoBonus2.text = tempCharacter.GetAbilityDistanceText(false);
        txtMenuCharInfoUpgrade0.text = LocalizationManager.i.GetText(LString.CHR_UPGR_GIV);
        txtMenuCharInfoUpgrade1.text = tempCharacter.GetAbilityText(false, true);
        txtMenuCharInfoUpgrade2.text = tempCharacter.GetAbilityDistanceText(true);
        // Upgrade lines are hidden for locked characters and at level 5 or higher.
        if (!tempCharacter.unlocked || tempCharacter.upgLevel >= 5)
        {
            txtMenuCharInfoUpgrade0.gameObject.SetActive(false);
            txtMenuCharInfoUpgrade1.gameObject.SetActive(false);
            txtMenuCharInfoUpgrade2.gameObject.SetActive(false);
        }

        // The bar is reset to its base tint and drawn at 0 first, so it animates up to the real
        // fill when it is shown.
        progMenuCharCards.trBar.GetComponent<Image>().color = Color.HSVToRGB(0.5833333f, 0.79f, 0.74f);
        progMenuCharCards.percProgress = 0f;
        progMenuCharCards.UpdateBar(true);

        // Example: 12 cards with 20 required gives 0.6; 25 with 20 required gives 1.25, clamped to
        // 1, which later shows the upgrade-ready badge.
        progMenuCharCards.percProgress = (float)tempCharacter.currCards / tempCharacter.RequiredCards;
        progMenuCharCards.percProgress = progMenuCharCards.percProgress > 1f ? 1f : progMenuCharCards.percProgress;

        sprMenuCharUpgradeReady.localScale = Vector2.zero;

        // The counter starts at 0 and counts up once the panel has shown; at level 5 the
        // "/required" part is dropped.
        txtMenuCharProgrCards.text = 0 + (tempCharacter.upgLevel < 5 ? "/" + tempCharacter.RequiredCards : empty);

        txtMenuCharUnlockPrice.text = coin + tempCharacter.RequiredCoins;

        // A coin price of 0 means the upgrade is priced in gems.
        txtMenuCharUpgradePrice.text = tempCharacter.RequiredCoins == 0 ? gem + tempCharacter.RequiredGems : coin + tempCharacter.RequiredCoins;

        btnMenuCharUnlock.transform.localScale = Vector2.zero;
        btnMenuCharUpgrade.transform.localScale = Vector2.zero;
        // As in MenuCharRefreshInfo, the top level (5) has no upgrade button.
        btnMenuCharUpgrade.gameObject.SetActive(tempCharacter.upgLevel < 5);
        btnMenuCharSelect.transform.localScale = Vector2.zero;
        btnMenuCharBuy.transform.localScale = Vector2.zero;
        btnMenuCharBuy.interactable = false;

        // Runs once, when the panel's show animation ends, and then clears itself. It shows the
        // bar, counts the cards up, recolors the bar and pops the ready badge when the cards
        // suffice, and scales in either the unlock button or the upgrade and select buttons.
        System.Action onShown = () =>
        {
            // Character 3 is the tutorial's target, so opening it advances the menu tutorial.
            if (charID == 3 && CheckTutorialPhase()) ShowTutorialPhase();
            int tempCard = 0;

            Sequence seq = DOTween.Sequence();
            seq.AppendCallback(() => { progMenuCharCards.Show(0); });
            if (tempCharacter.currCards > 0) seq.Append(DOTween.To(() => tempCard, x => tempCard = x, tempCharacter.currCards, progMenuCharCards.showTime).OnUpdate(() => { txtMenuCharProgrCards.text = tempCard + (tempCharacter.upgLevel < 5 ? "/" + tempCharacter.RequiredCards : empty); }));
            if (progMenuCharCards.percProgress >= 1f)
            {
                seq.Join(progMenuCharCards.trBar.GetComponent<Image>().DOColor(Color.HSVToRGB(0.23333333f, 0.70f, 0.78f), progMenuCharCards.showTime));

                seq.Append(sprMenuCharUpgradeReady.DOScale(1f, 0.15f).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    sprMenuCharUpgradeReady.GetComponentInChildren<ParticleSystem>().Play();
                    psMenuCharUpgradeReady.Play();
                }));
            }

            if (!tempCharacter.unlocked)
            {
                // Unlocking needs the currency, coins if a coin price exists and gems otherwise,
                // and enough cards; either shortfall leaves the button non-interactable, and taps
                // then go to MenuCharUnlockBlocked.
                btnMenuCharUnlock.interactable = tempCharacter.RequiredCoins > 0 ? X.i.currentCoinCount >= tempCharacter.RequiredCoins : X.i.currentGemsCount >= tempCharacter.RequiredGems;
                btnMenuCharUnlock.interactable = tempCharacter.currCards >= tempCharacter.RequiredCards ? btnMenuCharUnlock.interactable : false;
                seq.Append(btnMenuCharUnlock.transform.DOScale(1f, 0.15f));
            }
            else
            {
                // Select is disabled for the character already selected, whose button instead
                // shows the selected state.
                btnMenuCharSelect.interactable = !(X.i.selectedCharacter == charID);
                objMenuCharSelect.SetActive(!(X.i.selectedCharacter == charID));
                objMenuCharSelected.SetActive(X.i.selectedCharacter == charID);

                btnMenuCharUpgrade.interactable = false;
                // Upgrading needs enough cards plus coins when a coin price exists, or gems when
                // it does not.
                if (tempCharacter.currCards >= tempCharacter.RequiredCards)
                {
                    if (tempCharacter.RequiredCoins > 0)
                    {
                        if (X.i.currentCoinCount >= tempCharacter.RequiredCoins) btnMenuCharUpgrade.interactable = true;
                    }
                    else
                    {
                        if (X.i.currentGemsCount >= tempCharacter.RequiredGems) btnMenuCharUpgrade.interactable = true;
                    }
                }
                seq.Append(btnMenuCharUpgrade.transform.DOScale(1f, 0.15f));
                seq.Append(btnMenuCharSelect.transform.DOScale(1f, 0.15f));
            }

            menuCharInfoPanel.onShowAnimationEnd = null;
        };

        menuCharInfoPanel.onShowAnimationEnd = onShown;

        menuCharInfoPanel.Show(0);
    }
    /// <summary>
    /// Redraws the info panel for menuShopCharacter without replaying the show animation: card
    /// selection states, ability and upgrade texts, price, select state, unlock affordability and
    /// upgrade affordability.
    /// </summary>
    public void MenuCharRefreshInfo()
    {
        MenuCharRefreshSelectedCharacters();
        SingleCharacter tempCharacter = X.i.characters[menuShopCharacter];

        txtMenuCharInfoBonus0.text = LocalizationManager.i.GetText(LString.CHR_FILL_METER);
        txtMenuCharInfoBonus1.text = tempCharacter.GetAbilityText(true, false);
        txtMenuCharInfoBonus2.text = tempCharacter.GetAbilityDistanceText(false);
        txtMenuCharInfoUpgrade0.text = LocalizationManager.i.GetText(LString.CHR_UPGR_GIV);
        txtMenuCharInfoUpgrade1.text = tempCharacter.GetAbilityText(false, true);
        txtMenuCharInfoUpgrade2.text = tempCharacter.GetAbilityDistanceText(true);

        if (!tempCharacter.unlocked || tempCharacter.upgLevel == 5)
        {
            txtMenuCharInfoUpgrade0.gameObject.SetActive(false);
            txtMenuCharInfoUpgrade1.gameObject.SetActive(false);
            txtMenuCharInfoUpgrade2.gameObject.SetActive(false);
        }

        txtMenuCharUpgradePrice.text = tempCharacter.RequiredCoins == 0 ? gem + tempCharacter.RequiredGems : coin + tempCharacter.RequiredCoins;

        btnMenuCharSelect.interactable = !(X.i.selectedCharacter == menuShopCharacter);
        objMenuCharSelect.SetActive(!(X.i.selectedCharacter == menuShopCharacter));
        objMenuCharSelected.SetActive(X.i.selectedCharacter == menuShopCharacter);
        if (!tempCharacter.unlocked)
        {
            btnMenuCharUnlock.interactable = tempCharacter.RequiredCoins > 0 ? X.i.currentCoinCount >= tempCharacter.RequiredCoins : X.i.currentGemsCount >= tempCharacter.RequiredGems;
            btnMenuCharUnlock.interactable = tempCharacter.currCards >= tempCharacter.RequiredCards ? btnMenuCharUnlock.interactable : false;
        }

        // At level 5 or above the upgrade button is hidden and its affordability check skipped.
        if (tempCharacter.upgLevel >= 5)
        {
            btnMenuCharUpgrade.gameObject.SetActive(false);
            return;
        }

        btnMenuCharUpgrade.interactable = false;
        if (tempCharacter.currCards >= tempCharacter.RequiredCards)
        {
            if (tempCharacter.RequiredCoins > 0)
            {
                if (X.i.currentCoinCount >= tempCharacter.RequiredCoins) btnMenuCharUpgrade.interactable = true;
            }
            else
            {
                if (X.i.currentGemsCount >= tempCharacter.RequiredGems) btnMenuCharUpgrade.interactable = true;
            }
        }

    }
    /// <summary>
    /// While the menu tutorial is between its stages the info panel cannot be closed; otherwise the
    /// selection view is deactivated once the hide animation ends, and that callback clears itself.
    /// </summary>
    public void MenuCharHideInfo()
    {
        if (X.i.tutorialOn && X.i.TUTORIAL_MENU_1 && !X.i.TUTORIAL_MENU_2) return;

        menuCharInfoPanel.onHideAnimationEnd = () =>
        {
            menuShopCharactersSelection.Deactivate();
            menuCharInfoPanel.onHideAnimationEnd = null;
        };
        menuCharInfoPanel.Hide(0);
    }
    /// <summary>
    /// Spends the required cards and coins, unlocks the character and raises its level, writes it
    /// back to X.i.characters and saves. menuNotEnoughPanel.BLOCKED is set first. The bar then
    /// reflects the next level's requirement, and when that is not yet met the ready badge and its
    /// particles are removed and the bar returns to its base tint. The unlock effect swaps the lock
    /// sprite, fades it out and brightens the portrait over 1 s.
    /// </summary>
    public void MenuCharUnlockCharacter()
    {
        menuNotEnoughPanel.BLOCKED = true;

        AudioManager.i.PlaySound(SND_UI.BTN);

        SingleCharacter tempCharacter = X.i.characters[menuShopCharacter];

        int requiredCards = tempCharacter.RequiredCards;
        int requiredCoins = tempCharacter.RequiredCoins;
        int currCardCount = tempCharacter.currCards;
        AudioManager.i.PlaySound(SND_UI.UPGRADE);
        if (menuShopCharacter == 3 && CheckTutorialPhase()) ShowTutorialPhase();
        X.i.currentCoinCount -= requiredCoins;
        MenuUpdateCoinCount();
        ObjectivesController.i.AddBoughtOutfits(true);

        tempCharacter.currCards -= requiredCards;
        tempCharacter.unlocked = true;
        tempCharacter.upgLevel++;

        // The local copy is written back so the changes are held in the array even when
        // SingleCharacter is a value type.
        X.i.characters[menuShopCharacter] = tempCharacter;

        X.i.SaveCharacters();

        ANALYTICS.Log(ANALYTICS.CHR_BUY, "char", menuShopCharacter + 1);

        progMenuCharCards.percProgress = (float)tempCharacter.currCards / tempCharacter.RequiredCards;
        progMenuCharCards.percProgress = progMenuCharCards.percProgress > 1f ? 1f : progMenuCharCards.percProgress;

        // The text starts from the card count before spending and tweens down to the cards left.
        txtMenuCharProgrCards.text = currCardCount + (tempCharacter.upgLevel < 5 ? "/" + tempCharacter.RequiredCards : "");
        progMenuCharCards.Show(0);

        DOTween.To(() => currCardCount, x => currCardCount = x, tempCharacter.currCards, progMenuCharCards.showTime).OnUpdate(() => { txtMenuCharProgrCards.text = currCardCount + (tempCharacter.upgLevel < 5 ? "/" + tempCharacter.RequiredCards : ""); });

        if (progMenuCharCards.percProgress < 1f)
        {
            sprMenuCharUpgradeReady.GetComponentInChildren<ParticleSystem>().Stop();
            psMenuCharUpgradeReady.Stop();
            sprMenuCharUpgradeReady.DOScale(0f, 0.15f);
            progMenuCharCards.trBar.GetComponent<Image>().DOColor(Color.HSVToRGB(0.5833333f, 0.79f, 0.74f), progMenuCharCards.showTime);
        }

        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(() =>
        {
            psMenuCharUnlock[0].Play();
            psMenuCharUnlock[1].Play();
            // The upgrade particles travel through the world positions of
            // trCharactersUpgrEffectPath over 0.5 s and stop at the end.
            Vector3[] temppath = new Vector3[trCharactersUpgrEffectPath.Length];
            for (int i = 0; i < temppath.Length; i++) temppath[i] = trCharactersUpgrEffectPath[i].position;
            psCharactersUpgr.transform.position = temppath[0];
            var shape = psCharactersUpgr.shape;
            shape.scale = Vector3.one * 0.1f;
            psCharactersUpgr.Play();
            psCharactersUpgr.transform.DOPath(temppath, 0.5f, PathType.CatmullRom, PathMode.Full3D).OnComplete(() => psCharactersUpgr.Stop()).SetEase(Ease.OutSine);
        });
        seq.AppendInterval(0.05f);
        seq.AppendCallback(() => { sprMenuCharLock.sprite = X.i.sprCharLocks[1]; });
        seq.AppendInterval(0.5f);
        seq.Append(DOTween.ToAlpha(() => sprMenuCharLock.color, (x) => sprMenuCharLock.color = x, 0f, 1f));
        seq.Join(sprMenuCharImage.DOColor(Color.white, 1f));
        seq.AppendCallback(menuShopCharactersSelection.Unlock);

        MenuCharRefreshInfo();
        MenuCharRefreshCharsAfterUnlock();
        // The unlock button shrinks away, then the upgrade button and after it the select button
        // scale in.
        btnMenuCharUnlock.transform.DOScale(0f, 0.1f).OnComplete(() => { btnMenuCharUpgrade.transform.DOScale(1f, 0.15f).OnComplete(() => { btnMenuCharSelect.transform.DOScale(1f, 0.15f); }); });
    }

    /// <summary>
    /// Called when an unaffordable unlock is tapped. A card shortfall is reported first with the
    /// missing amount: 20 required with 14 held shows 6. Only if the cards suffice is a coin
    /// shortfall reported.
    /// </summary>
    public void MenuCharUnlockBlocked()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);

        SingleCharacter tempCharacter = X.i.characters[menuShopCharacter];

        int requiredCards = tempCharacter.RequiredCards;
        int requiredCoins = tempCharacter.RequiredCoins;
        int currCardCount = tempCharacter.currCards;

        if (currCardCount < requiredCards)
        {
            menuNotEnoughPanel.Show(requiredCards - currCardCount);
            return;
        }
        if (X.i.currentCoinCount < requiredCoins)
        {
            menuNotEnoughPanel.Show(true);
            return;
        }
    }
    /// <summary>
    /// Spends the cards, coins and gems required for the next level, raises the level, writes the
    /// character back and saves, then updates the bar, card counter and particles and redraws the
    /// panel and cards. As with unlocking, the text counts down from the card count before
    /// spending.
    /// </summary>
    public void MenuCharUpgradeCharacter()
    {
        menuNotEnoughPanel.BLOCKED = true;

        SingleCharacter tempCharacter = X.i.characters[menuShopCharacter];

        int requiredCards = tempCharacter.RequiredCards;
        int requiredCoins = tempCharacter.RequiredCoins;
        int requiredGems = tempCharacter.RequiredGems;
        int currCardCount = tempCharacter.currCards;

        AudioManager.i.PlaySound(SND_UI.UPGRADE);

        if (menuShopCharacter == 3 && CheckTutorialPhase()) ShowTutorialPhase();

        X.i.currentCoinCount -= requiredCoins;
        X.i.currentGemsCount -= requiredGems;
        MenuUpdateCoinCount();
        MenuUpdateGemsCount();

        tempCharacter.currCards -= requiredCards;
        tempCharacter.upgLevel++;

        X.i.characters[menuShopCharacter] = tempCharacter;

        X.i.SaveCharacters();

        ANALYTICS.Log(ANALYTICS.CHR_UPG, (menuShopCharacter + 1) + "", tempCharacter.upgLevel);

        progMenuCharCards.percProgress = (float)tempCharacter.currCards / tempCharacter.RequiredCards;
        progMenuCharCards.percProgress = progMenuCharCards.percProgress > 1f ? 1f : progMenuCharCards.percProgress;

        txtMenuCharProgrCards.text = currCardCount + (tempCharacter.upgLevel < 5 ? "/" + tempCharacter.RequiredCards : "");
        progMenuCharCards.Show(0);

        Vector3[] temppath = new Vector3[trCharactersUpgrEffectPath.Length];

        for (int i = 0; i < temppath.Length; i++) temppath[i] = trCharactersUpgrEffectPath[i].position;

        psCharactersUpgr.transform.position = temppath[0];
        var shape = psCharactersUpgr.shape;
        shape.scale = Vector3.one * 0.1f;
        psCharactersUpgr.Play();
        psCharactersUpgr.transform.DOPath(temppath, 0.5f, PathType.CatmullRom, PathMode.Full3D).OnComplete(() => psCharactersUpgr.Stop()).SetEase(Ease.OutSine);

        DOTween.To(() => currCardCount, x => currCardCount = x, tempCharacter.currCards, progMenuCharCards.showTime).OnUpdate(() => { txtMenuCharProgrCards.text = currCardCount + (tempCharacter.upgLevel < 5 ? "/" + tempCharacter.RequiredCards : ""); });

        if (progMenuCharCards.percProgress < 1f)
        {
            sprMenuCharUpgradeReady.GetComponentInChildren<ParticleSystem>().Stop();
            psMenuCharUpgradeReady.Stop();
            sprMenuCharUpgradeReady.DOScale(0f, 0.15f);
            progMenuCharCards.trBar.GetComponent<Image>().DOColor(Color.HSVToRGB(0.5833333f, 0.79f, 0.74f), progMenuCharCards.showTime);
        }

        MenuCharRefreshInfo();

        MenuCharRefreshCharsAfterUnlock();
    }
    /// <summary>
    /// Reports the first shortfall in this order: cards with the missing amount, then coins, then
    /// gems; a currency is checked only when its price is above 0.
    /// </summary>
    public void MenuCharUpgradeBlocked()
    {
        SingleCharacter tempCharacter = X.i.characters[menuShopCharacter];

        int requiredCards = tempCharacter.RequiredCards;
        int requiredCoins = tempCharacter.RequiredCoins;
        int requiredGems = tempCharacter.RequiredGems;
        int currCardCount = tempCharacter.currCards;

        if (currCardCount < requiredCards)
        {
            menuNotEnoughPanel.Show(requiredCards - currCardCount);
            return;
        }
        if (requiredCoins > 0 && X.i.currentCoinCount < requiredCoins)
        {
            menuNotEnoughPanel.Show(true);
            return;
        }
        if (requiredGems > 0 && X.i.currentGemsCount < requiredGems)
        {
            menuNotEnoughPanel.Show(false);
            return;
        }
    }
    /// <summary>
    /// Makes menuShopCharacter the selected character, saves and refreshes power-ups and the panel.
    /// For character 3 during the menu tutorial it advances a step now and starts another step one
    /// real-time second later.
    /// </summary>
    public void MenuCharSelectCharacter()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);
        if (menuShopCharacter == 3 && CheckTutorialPhase())
        {
            ShowTutorialPhase();
            StartCoroutine(enTutorialBackup());
        }
        X.i.selectedCharacter = menuShopCharacter;
        X.i.SaveSmall();
        X.i.RefreshCharacterPowerUps();
        MenuCharRefreshInfo();
    }
    IEnumerator enTutorialBackup()
    {
        yield return new WaitForSecondsRealtime(1f);

        ShowTutorialPhase();
    }

    /// <summary>
    /// A chest's menuChestPlace of 1 to 3 maps to slot index 0 to 2, and 0 means the chest is not
    /// placed in a slot. Slots are only assigned, never cleared here, so a slot keeps its chest
    /// until code such as MenuMainOnChestClicked sets it to null.
    /// </summary>
    public void InitChests()
    {
        for (int i = 0; i < X.i.chests.Count; i++)
        {
            if (X.i.chests[i].menuChestPlace > 0)
            {
                menuMainSingleChest[X.i.chests[i].menuChestPlace - 1].chest = X.i.chests[i];
            }
        }

        for (int i = 0; i < 3; i++) menuMainSingleChest[i].Init();
    }

    /// <summary>
    /// Returns the first empty slot as a 1-based place, or -1 when all three are full.
    /// </summary>
    public int GetFreeChestSlot()
    {
        for (int i = 0; i < 3; i++) if (menuMainSingleChest[i].chest == null) return i + 1;
        return -1;
    }

    public void MenuMainOnChestClickedAd(int id)
    {
        ANALYTICS.Log(ANALYTICS.CHS_MAD);
        MenuMainOnChestClicked(id);
    }

    /// <summary>
    /// An unlocked chest opens at once and its slot is emptied. Otherwise the chest popup opens,
    /// and the unlock option is allowed only when no slot is currently unlocking, so one chest
    /// unlocks at a time. During the menu tutorial the popup gets a callback that advances the
    /// tutorial.
    /// </summary>
    public void MenuMainOnChestClicked(int id)
    {
        AudioManager.i.PlaySound(SND_UI.BTN);
        if (menuMainSingleChest[id].chest.isUnlocked)
        {
            CheckTutorialPhase();
            Log.State("Chest number " + (id + 1) + " is unlocked, opening");
            menuMainChestOpening.Init(menuMainSingleChest[id]);
            menuMainChestOpening.Show();
            menuUpperPanel.Hide(0);
            menuMainSingleChest[id].chest = null;
            menuMainSingleChest[id].Init();
        }
        else
        {
            bool canUnlock = true;
            if (menuMainSingleChest[0].chest != null && menuMainSingleChest[0].chest.isUnlocking) canUnlock = false;
            if (menuMainSingleChest[1].chest != null && menuMainSingleChest[1].chest.isUnlocking) canUnlock = false;
            if (menuMainSingleChest[2].chest != null && menuMainSingleChest[2].chest.isUnlocking) canUnlock = false;
            menuMainChestPopup.Init(menuMainSingleChest[id], canUnlock, CheckTutorialPhase() ? () => { ShowTutorialPhase(); } : (System.Action)null);
            menuMainChestPopup.gameObject.SetActive(true);
            menuMainChestPopup.Show();
        }
    }

    public void ChestFinished()
    {
        menuMainChestPopup.Hide();
    }

    /// <summary>
    /// Places a random new chest in the first free slot, or logs an error when there is none.
    /// Example: Random.value 0.5 falls between 0.35 and 0.75 and gives silver; overall bronze has a
    /// 35% chance, silver 40% and gold 25%.
    /// </summary>
    public void MenuMainGenerateFreeChest()
    {
        int place = GetFreeChestSlot();

        if (place == -1)
        {
            Log.Error("There is no free chest place");
            return;
        }

        float randValue = Random.value;
        CHEST_LEVEL chestLevel;

        if (randValue < 0.35f)
        {
            chestLevel = CHEST_LEVEL.BRONZE;
        }
        else if (randValue < 0.75f)
        {
            chestLevel = CHEST_LEVEL.SILVER;
        }
        else
        {
            chestLevel = CHEST_LEVEL.GOLD;
        }

        SingleChest chest = new SingleChest(chestLevel);
        chest.PlaceChestIntoPlace(place);

        X.i.chests.Add(chest);
        X.i.SaveChests();

        InitChests();
    }

    /// <summary>
    /// Returns when the overlay is already in the wanted state, for this and the three methods
    /// below.
    /// </summary>
    public void ShowOverlay(float delay = 0f)
    {
        if (menuClearOverlay.activeInHierarchy) return;
        menuClearOverlay.SetActive(true);
    }
    public void HideOverlay(float delay = 0f)
    {
        if (!menuClearOverlay.activeInHierarchy) return;
        menuClearOverlay.SetActive(false);
    }
    public void ShowBrownOverlay(float delay = 0f)
    {
        if (menuBrownOverlay.visible) return;
        menuBrownOverlay.gameObject.SetActive(true);
        menuBrownOverlay.Show(delay);
    }
    /// <summary>
    /// The object is deactivated only after the hide animation, and the callback clears itself so
    /// it runs once.
    /// </summary>
    public void HideBrownOverlay(float delay = 0f)
    {
        if (!menuBrownOverlay.visible) return;
        menuBrownOverlay.onHideAnimationEnd = () => { menuBrownOverlay.gameObject.SetActive(false); menuBrownOverlay.onHideAnimationEnd = null; };
        menuBrownOverlay.Hide(delay);
    }
    /// <summary>
    /// During the intro a tap completes every registered tween with its callbacks, jumping to the
    /// final menu state. An open chest popup closes on a tap unless the menu tutorial has started.
    /// </summary>
    public void MenuOnOverlayClicked()
    {
        if (IN_INTRO)
        {
            for (int i = 0; i < activeTweens.Count; i++) activeTweens[i].Complete(true);
        }
        if (menuMainChestPopup.thisAnim.visible && !X.i.TUTORIAL_MENU_1) menuMainChestPopup.Hide();
    }

    /// <summary>
    /// resetUI false keeps the run's counters, as used after a paid revive. The pause button is
    /// kept hidden during the first tutorial game.
    /// </summary>
    public void GameStartRunning(bool resetUI = true)
    {
        if (resetUI) GameSetUI();
        gameUpperPanel.Show(0);
        gameContinuousDistance.Show(0);

        if (!X.i.tutorialOn || !X.i.TUTORIAL_GAME_1 || X.i.TUTORIAL_GAME_2) gamePauseBtn.Show(0.1f);

    }
    /// <summary>
    /// Running pause button tweens are completed first so the hide starts from a finished state.
    /// </summary>
    public void GameStopRunning()
    {
        gameUpperPanel.Hide(0);
        gameContinuousDistance.Hide(0);
        gamePauseBtn.DOKill(true);
        gamePauseBtn.Hide(0.1f);
    }

    /// <summary>
    /// Zeroes the run's coins, score and distance, restores the distance color, sets the best line,
    /// resets the progress panel and clears the per-run best flags.
    /// </summary>
    void GameSetUI()
    {
        gameCoinsCount = 0;
        gameUpperCoins.text = coin + gameCoinsCount;
        gameScoreCount = 0;
        gameUpperScore.text = gameScoreCount + empty;
        gameDistanceCount = 0;
        txtContinuousDistance.text = gameDistanceCount + metres;
        txtContinuousDistance.color = colContinuousDistance[0];
        // The best line appears only when a previous best exists; "f0" rounds it to whole meters.
        if (X.i.statBestDistance > 0) txtContinuousBestDistance.text = LocalizationManager.i.GetText(LString.TEXT_BEST) + ":\n" + X.i.statBestDistance.ToString("f0") + metres;
        else txtContinuousBestDistance.text = empty;
        gameUpperProgress.ResetPanel();
        gameShowPopupDistance = 250;
        gameBestDistanceShown = false;
        gameBestDistanceIngameShown = false;
        gameBestScoreShown = false;
        gameBestDistanceReached = false;
    }
    /// <summary>
    /// Slow motion independent of Time.timeScale: the scale drops to 0.1 over 0.1 s, holds for 0.55
    /// s, and returns to 1 over 0.05 s.
    /// </summary>
    public void GameChestCollected()
    {
        Log.Var("Slowing from here");
        Sequence slow = DOTween.Sequence();
        slow.SetUpdate(true);
        slow.Append(DOTween.To(()=> Time.timeScale, (x)=> Time.timeScale = x, 0.1f, 0.1f));
        slow.AppendInterval(0.55f);
        slow.Append(DOTween.To(() => Time.timeScale, (x) => Time.timeScale = x, 1f, 0.05f));
    }

    /// <summary>
    /// Pausing is refused during the first tutorial game, when no run is live, when the pause root
    /// is already active and while a resume countdown shows.
    /// </summary>
    public void GamePauseGame()
    {
        if (X.i.tutorialOn && X.i.TUTORIAL_GAME_1 && !X.i.TUTORIAL_GAME_2) return;
        if (!RUNNING) return;
        if (objPause.activeInHierarchy) return;
        if (txtGameCountdown.gameObject.activeInHierarchy) return;

        AudioManager.i.PlaySound(SND_UI.BTN);

        objPause.SetActive(true);
        player.PausePlayer();

        RUNNING = false;
        GAME_PAUSED = true;
        GAME_CAN_UNPAUSE = false;

        gamePauseBtn.Hide(0);
        gamePauseBottomButtons.Show(0);

        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.01f);
        seq.AppendCallback(() => { ObjectivesController.i.txtAutosizer[1].Refresh(); });
        seq.AppendInterval(0.1f);
        seq.AppendCallback(() => { if (gameBottomObjectives.visible) { gameBottomObjectives.DOKill(false); gameBottomObjectives.Hide(0); } });
        // OnComplete is set on the whole sequence, so unpausing is allowed only after about 0.11
        // s, when the upper panel has started showing.
        seq.AppendCallback(() => { gamePauseUpperPanel.Show(0); }).OnComplete(() => { GAME_CAN_UNPAUSE = true; });
    }
    /// <summary>
    /// Starts the 3 s resume countdown, restores the pause button and RUNNING, and disables the
    /// pause root after the upper panel's hide animation.
    /// </summary>
    public void GameUnpauseGame()
    {
        if (!GAME_CAN_UNPAUSE) return;
        if (!objPause.activeInHierarchy) return;

        AudioManager.i.PlaySound(SND_UI.BTN);

        StartResumingPlayer();
        gamePauseBtn.Show(0);
        RUNNING = true;
        GAME_PAUSED = false;
        gamePauseBottomButtons.Hide(0);
        gamePauseUpperPanel.onHideAnimationEnd = () => { objPause.SetActive(false); };
        gamePauseUpperPanel.Hide(0);
    }
    /// <summary>
    /// Shows "3", "2" and "1" for 1 s each, every number scaling up from 0 and fading out over its
    /// last 0.15 s, so the player resumes 3 s later. With revive, TheRealRevive is called before
    /// ResumePlayer.
    /// </summary>
    void StartResumingPlayer(bool revive = false)
    {
        Sequence seq = DOTween.Sequence();

        seq.AppendCallback(() =>
        {
            txtGameCountdown.rectTransform.localScale = Vector3.zero;
            txtGameCountdown.alpha = 1f;
            txtGameCountdown.gameObject.SetActive(true);
            txtGameCountdown.text = 3 + empty;
        });
        seq.Append(txtGameCountdown.rectTransform.DOScale(1f, 1f).SetEase(Ease.OutCirc));
        seq.Join(DOTween.ToAlpha(() => txtGameCountdown.color, (x) => txtGameCountdown.color = x, 0f, 0.15f).SetDelay(0.85f));

        seq.AppendCallback(() =>
        {
            txtGameCountdown.rectTransform.localScale = Vector3.zero;
            txtGameCountdown.alpha = 1f;
            txtGameCountdown.gameObject.SetActive(true);
            txtGameCountdown.text = 2 + empty;
        });
        seq.Append(txtGameCountdown.rectTransform.DOScale(1f, 1f).SetEase(Ease.OutCirc));
        seq.Join(DOTween.ToAlpha(() => txtGameCountdown.color, (x) => txtGameCountdown.color = x, 0f, 0.15f).SetDelay(0.85f));

        seq.AppendCallback(() =>
        {
            txtGameCountdown.rectTransform.localScale = Vector3.zero;
            txtGameCountdown.alpha = 1f;
            txtGameCountdown.gameObject.SetActive(true);
            txtGameCountdown.text = 1 + empty;
        });
        seq.Append(txtGameCountdown.rectTransform.DOScale(1f, 1f).SetEase(Ease.OutCirc));
        seq.Join(DOTween.ToAlpha(() => txtGameCountdown.color, (x) => txtGameCountdown.color = x, 0f, 0.15f).SetDelay(0.85f));

        if (revive) seq.OnComplete(() =>
        {
            player.TheRealRevive();
            player.ResumePlayer();
            txtGameCountdown.gameObject.SetActive(false);
        });
        else seq.OnComplete(() =>
        {
            player.ResumePlayer();
            txtGameCountdown.gameObject.SetActive(false);
        });
    }
    /// <summary>
    /// Both pause actions store the choice and open the same confirmation, which GamePauseSure
    /// reads.
    /// </summary>
    public void GamePauseToMenu()
    {
        GAME_PAUSE_TO_MENU = true;
        GameShowAreYouSure();
    }
    public void GamePauseRestartGame()
    {
        GAME_PAUSE_TO_MENU = false;
        GameShowAreYouSure();
    }
    /// <summary>
    /// The prompt text depends on whether the confirmation leads to the menu or to a restart.
    /// </summary>
    void GameShowAreYouSure()
    {
        if (GAME_PAUSE_TO_MENU) gamePauseQuitToMenuTxt.text = LocalizationManager.i.GetText(LString.GAM_TOMENU);
        else gamePauseQuitToMenuTxt.text = LocalizationManager.i.GetText(LString.GAM_SURE);

        gamePauseBottomButtons.Hide(0);
        gamePauseBottomPopup.Show(0);
    }
    public void GamePauseNotSure()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);
        gamePauseBottomPopup.Hide(0);
        gamePauseBottomButtons.Show(0);
    }
    /// <summary>
    /// To menu: resets the run, hides the pause panels and, once the upper panel has hidden, swaps
    /// the game roots for the menu and shows its content. Restart: resets the run, restarts
    /// objectives and replays the start sequence with a 0.45 s wait before the start camera; a
    /// stocked head start is spent the same way as from the menu.
    /// </summary>
    public void GamePauseSure()
    {
        AudioManager.i.PlaySound(SND_UI.BTN);
        if (GAME_PAUSE_TO_MENU)
        {
            // A tutorial that reached its second game stage ends when leaving to the menu: the
            // first time it is also marked absolved, and in both cases it is switched off and
            // saved.
            if (X.i.tutorialOn && X.i.TUTORIAL_GAME_1 && X.i.TUTORIAL_GAME_2)
            {
                if (!X.i.tutorialAbsolved)
                {
                    X.i.tutorialAbsolved = true;
                    X.i.tutorialOn = false;
                }
                else X.i.tutorialOn = false;
                X.i.SaveSmall();
            }
            GameResetEverything();
            RUNNING = false;
            GAME_PAUSED = false;
            gamePauseBottomPopup.Hide(0);
            gamePauseUpperPanel.onHideAnimationEnd = () =>
            {
                objPause.SetActive(false);
                objGame.SetActive(false);
                objMainMenu.SetActive(true);
                menuClearOverlay.SetActive(false);
                MenuMainContentShow();
                AudioManager.i.StopRunning();
            };
            gamePauseUpperPanel.Hide(0);
        }
        else
        {
            GameResetEverything();
            RUNNING = false;
            GAME_PAUSED = false;

            gamePauseUpperPanel.onHideAnimationEnd = () =>
            {
                objPause.SetActive(false);
            };


            ObjectivesController.i.LoadOnlyObjectives();
            ObjectivesController.i.SetObjectivesOnStart();
            ObjectivesController.i.numberOfGames++;
            ObjectivesController.i.AddValue(ObjectiveType.PLAY_GAME, 1);

            Sequence seq = DOTween.Sequence();

            seq.AppendInterval(0.15f);
            seq.AppendCallback(() =>
            {
                gamePauseBottomPopup.Hide(0);
            });
            seq.AppendCallback(() =>
            {
                gamePauseUpperPanel.Hide(0);
            });
            seq.AppendCallback(() => { player.gameObject.SetActive(true); });
            seq.AppendInterval(0.45f);
            seq.AppendCallback(() => { startVirtCam.gameObject.SetActive(true); });
            seq.AppendCallback(() => { introVirtCamStatic.gameObject.SetActive(false); });
            seq.AppendInterval(0.15f);
            seq.AppendCallback(() => { player.StartRunning(); });
            seq.AppendInterval(0.3f);
            seq.AppendCallback(() => { GameStartRunning(); });
            seq.AppendCallback(() => { GameShowBottomObjectives(0.2f, 3f); });
            seq.AppendInterval(0.5f);
            seq.AppendCallback(() => { gameVirtCam.gameObject.SetActive(true); });
            seq.AppendCallback(() => { startVirtCam.gameObject.SetActive(false); });
            if (X.i.upgrades[4].upgLevel > 0)
            {
                seq.AppendCallback(() => { player.Invulnerability(500); });
                ObjectivesController.i.AddValue(ObjectiveType.USE_HEADSTART, 1);
                ObjectivesController.i.headStartUse++;
                X.i.upgrades[4].upgLevel--;
                X.i.SaveUpgrades();
            }
        }

    }

    /// <summary>
    /// Plays the coin burst at the coin's screen position and adds the value to the run.
    /// WorldToViewportPoint gives 0 to 1 coordinates, scaled by the canvas size: viewport (0.5,
    /// 0.25) on a 1080 by 1920 canvas gives (540, 480). Values 1, 2 and 3 select the bronze, silver
    /// and gold colors.
    /// </summary>
    public void GameCollectCoin(int value, Vector3 pos)
    {
        gameTrCoinShooter.anchoredPosition = X.i.gameCamera.WorldToViewportPoint(pos) * canvasSizeDeltas;
        if (rendPsCoinShooter == null)
        {
            rendPsCoinShooter = gamePsCoinShooter.GetComponent<ParticleSystemRenderer>();
            mainPsCoinShooter = gamePsCoinShooter.main;
        }
        rendPsCoinShooter.mesh = gamePsCoinShooterMeshes[gameCoinMesh];
        rendPsCoinShooter.material = gamePsCoinShooterMaterials[gameCoinMesh];
        if (value == 1) mainPsCoinShooter.startColor = gamePsCoinShooterColorsBronze[gameCoinMesh];
        else if (value == 2) mainPsCoinShooter.startColor = gamePsCoinShooterColorsSilver[gameCoinMesh];
        else if (value == 3) mainPsCoinShooter.startColor = gamePsCoinShooterColorsGold[gameCoinMesh];

        gamePsCoinShooter.Play();
        player.PlayCoinParticles(value, pos);
        // Selected characters 17, 19, 21, 23 and 25 each play their own pickup sound; all others
        // play the standard coin sound.
        switch (X.i.selectedCharacter)
        {
            case 17: AudioManager.i.PlaySound(SND_GM.BARELL); break;
            case 19: AudioManager.i.PlaySound(SND_GM.SHURIKEN); break;
            case 21: AudioManager.i.PlaySound(SND_GM.ANKH); break;
            case 23: AudioManager.i.PlaySound(SND_GM.STARFISH); break;
            case 25: AudioManager.i.PlaySound(SND_GM.BRAIN); break;
            default: AudioManager.i.PlaySound(SND_GM.COIN); break;
        }
        // With the magnet active the value is multiplied: by CHAR_MAGNET_COIN_BONUS when it comes
        // from the character's magnet ability, otherwise by MAGNET_COIN_BONUS. Example: a silver
        // coin (2) with a bonus of 2 adds 4.
        if (player.MAGNET_ACTIVE)
        {
            if (X.i.PLAYER_ABILITY == PLAYER_ABIL.MAGNET && X.i.PLAYER_ABILITY_ACTIVE)
            {
                player.playerCoinsCollected += value * X.i.CHAR_MAGNET_COIN_BONUS;
                ObjectivesController.i.AddValue(ObjectiveType.COLLECT_COIN, value * X.i.CHAR_MAGNET_COIN_BONUS);
            }
            else
            {
                player.playerCoinsCollected += value * X.i.MAGNET_COIN_BONUS;
                ObjectivesController.i.AddValue(ObjectiveType.COLLECT_COIN, value * X.i.MAGNET_COIN_BONUS);
            }

        }
        else
        {
            player.playerCoinsCollected += value;
            ObjectivesController.i.AddValue(ObjectiveType.COLLECT_COIN, value);
        }
        if (value == 2) ObjectivesController.i.AddValue(ObjectiveType.COLLECT_SILVER_COIN, 1);
        else if (value == 3) ObjectivesController.i.AddValue(ObjectiveType.COLLECT_GOLDEN_COIN, 1);
        gameCoinsCount = player.playerCoinsCollected;
        gameUpperCoins.text = coin + gameCoinsCount;
        // The ability meter fills only while no character ability is active.
        if (!X.i.PLAYER_ABILITY_ACTIVE) gameUpperProgress.UpdateProgress(value);
    }
    /// <summary>
    /// Counts the use, then applies the current ability. The idol pays its reward at once with a 1
    /// s glow; every other ability sets PLAYER_ABILITY_ACTIVE, holds the glow open until
    /// deactivated, and resets the progress panel over the ability's duration.
    /// </summary>
    public void GameActivateSpecialAbility()
    {
        ObjectivesController.i.AddValue(ObjectiveType.USE_ABILITY, 1);
        ObjectivesController.i.abilitiesUsed++;
        Achievements.i.AddUsedAbility();
        AudioManager.i.PlaySound(SND_GM.ABILITY);
        switch (X.i.PLAYER_ABILITY)
        {
            case PLAYER_ABIL.IDOL:
                gameAbilIdolParticles.Play();
                player.playerCoinsCollected += X.i.CHAR_IDOL_REWARD;
                ObjectivesController.i.AddValue(ObjectiveType.COLLECT_COIN, X.i.CHAR_IDOL_REWARD);
                GameAbilityActivateParticles(1f);
                break;
            case PLAYER_ABIL.INVULNERABILITY:
                X.i.PLAYER_ABILITY_ACTIVE = true;
                GameAbilityActivateParticles();
                player.InvulnerabilityAbil(X.i.CHAR_INVULNERABILITY_DURATION);
                gameUpperProgress.ResetOverDistance(X.i.CHAR_INVULNERABILITY_DURATION);
                break;
            case PLAYER_ABIL.MAGNET:
                X.i.PLAYER_ABILITY_ACTIVE = true;
                GameAbilityActivateParticles();
                player.MagnetAbil(X.i.CHAR_MAGNET_DURATION);
                gameUpperProgress.ResetOverDistance(X.i.CHAR_MAGNET_DURATION);
                break;
            case PLAYER_ABIL.GOLDEN_COINS:
                X.i.PLAYER_ABILITY_ACTIVE = true;
                GameAbilityActivateParticles();
                player.EnableGoldenCoinsAbil(X.i.CHAR_GOLDEN_COINS_DURATION);
                gameUpperProgress.ResetOverDistance(X.i.CHAR_GOLDEN_COINS_DURATION);
                break;
            case PLAYER_ABIL.REVIVE:
                X.i.PLAYER_ABILITY_ACTIVE = true;
                GameAbilityActivateParticles();
                player.EnableReviveAbil(X.i.CHAR_REVIVE_DURATION);
                gameUpperProgress.ResetOverDistance(X.i.CHAR_REVIVE_DURATION);
                break;
        }
    }
    public void GameAbilityDeactivateGoldenCoins()
    {
        GameAbilityDeactivateParticles();
        player.DisableGoldenCoinsAbil();
    }
    public void GameAbilityDectivateRevive()
    {
        GameAbilityDeactivateParticles();
        player.DisableReviveAbil();

    }
    /// <summary>
    /// Plays the glow for the given time, then stops it and clears the reference.
    /// </summary>
    public void GameAbilityActivateParticles(float time)
    {
        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(() => { gameAbilUpperParticles.Play(); });
        seq.AppendInterval(time);
        seq.AppendCallback(() => { gameAbilUpperParticles.Stop(); });
        seq.OnComplete(() => { twnAbilityGlowParticle = null; });

        twnAbilityGlowParticle = seq;
    }
    /// <summary>
    /// Plays the glow and after 0.1 s pauses this very sequence; GameAbilityDeactivateParticles
    /// resumes it, and 0.1 s later the glow stops and the reference clears.
    /// </summary>
    public void GameAbilityActivateParticles()
    {
        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(() => { gameAbilUpperParticles.Play(); });
        seq.AppendInterval(0.1f);
        seq.AppendCallback(() => { twnAbilityGlowParticle.Pause(); });
        seq.AppendInterval(0.1f);
        seq.AppendCallback(() => { gameAbilUpperParticles.Stop(); });
        seq.OnComplete(() => { twnAbilityGlowParticle = null; });

        twnAbilityGlowParticle = seq;
    }
    /// <summary>
    /// Does nothing when no glow sequence is held.
    /// </summary>
    public void GameAbilityDeactivateParticles()
    {
        if (twnAbilityGlowParticle != null) twnAbilityGlowParticle.Play();
    }
    /// <summary>
    /// Returns when already visible. Refreshes the objectives text sizer after 0.01 s, shows the
    /// panel after delay, and hides it after time plus its show time.
    /// </summary>
    public void GameShowBottomObjectives(float delay = 0f, float time = 3f)
    {
        if (gameBottomObjectives.visible) return;
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.01f);
        seq.AppendCallback(() => { ObjectivesController.i.txtAutosizer[0].Refresh(); });
        seq.AppendInterval(delay);
        seq.AppendCallback(() => { gameBottomObjectives.Show(0); });
        seq.AppendInterval(time + gameBottomObjectives.showTime);
        seq.AppendCallback(() => { gameBottomObjectives.Hide(0); });
    }
    /// <summary>
    /// Hides all three chest icons in the upper panel.
    /// </summary>
    public void GameResetChestInUpperPanel()
    {
        gameUpperChestBronze.SetActive(false);
        gameUpperChestSilver.SetActive(false);
        gameUpperChestGolden.SetActive(false);
    }
    /// <summary>
    /// Shows only the icon matching the chest found in this run; any other value shows none.
    /// </summary>
    public void GameShowChestInUpperPanel()
    {
        switch (player.playerFoundChest)
        {
            case CHEST_LEVEL.BRONZE:
                gameUpperChestBronze.SetActive(true);
                break;
            case CHEST_LEVEL.SILVER:
                gameUpperChestSilver.SetActive(true);
                break;
            case CHEST_LEVEL.GOLD:
                gameUpperChestGolden.SetActive(true);
                break;
        }
    }
    /// <summary>
    /// Places the best-distance markers ahead of the player by the distance still missing, 5 units
    /// up and turned to the player's heading. On a RIGHT or T platform's main path, a marker that
    /// would fall past the platform's end is moved into the turn: its local x becomes the overshoot
    /// and it rotates 90 degrees. On a T platform the second marker goes to the opposite side with
    /// -overshoot.
    /// </summary>
    public void GameShowBestDistanceIngame()
    {
        float missingDistance = X.i.statBestDistance - player.playerDistanceRan;
        gameBestDistanceIngame_1.transform.position = player.trParent.position;
        gameBestDistanceIngame_1.transform.position += player.trParent.forward * missingDistance;
        gameBestDistanceIngame_1.transform.position += Vector3.up * 5f;
        gameBestDistanceIngame_1.transform.rotation = Quaternion.Euler(Vector3.up * player.trParent.rotation.eulerAngles.y);
        gameBestDistanceIngame_2.transform.position = player.trParent.position;
        gameBestDistanceIngame_2.transform.position += player.trParent.forward * missingDistance;
        gameBestDistanceIngame_2.transform.position += Vector3.up * 5f;
        gameBestDistanceIngame_2.transform.rotation = Quaternion.Euler(Vector3.up * player.trParent.rotation.eulerAngles.y);
        if (player.currPlatf.platformType == PlatformType.RIGHT || player.currPlatf.platformType == PlatformType.T)
        {
            if (player.currPath == player.currPlatf.platformPath.mainPart)
            {
                Transform tempParent = gameBestDistanceIngame_1.transform.parent;
                gameBestDistanceIngame_1.transform.SetParent(player.currPlatf.transform);
                // Comparison is made in the platform's local space, so the marker is parented to
                // the platform first and returned to its old parent afterward.
                if (gameBestDistanceIngame_1.transform.localPosition.z > player.currPlatf.endOfPlatformPosition[0].localPosition.z)
                {
                    float diff = gameBestDistanceIngame_1.transform.localPosition.z - player.currPlatf.endOfPlatformPosition[0].localPosition.z;
                    Vector3 temppos = player.currPlatf.endOfPlatformPosition[0].localPosition;
                    temppos.x = diff;
                    gameBestDistanceIngame_1.transform.localPosition = temppos;

                    // The turn direction follows the sign of the platform's x scale.
                    if (player.currPlatf.transform.localScale.x > 0) gameBestDistanceIngame_1.transform.rotation = Quaternion.Euler(gameBestDistanceIngame_1.transform.eulerAngles + Vector3.up * 90f);
                    else gameBestDistanceIngame_1.transform.rotation = Quaternion.Euler(gameBestDistanceIngame_1.transform.eulerAngles - Vector3.up * 90f);
                }

                gameBestDistanceIngame_1.transform.SetParent(tempParent);

                gameBestDistanceIngame_1.transform.position += Vector3.up * 5f;

                if (player.currPlatf.platformType == PlatformType.T)
                {
                    gameBestDistanceIngame_2.transform.SetParent(player.currPlatf.transform);
                    if (gameBestDistanceIngame_2.transform.localPosition.z > player.currPlatf.endOfPlatformPosition[0].localPosition.z)
                    {
                        float diff = gameBestDistanceIngame_2.transform.localPosition.z - player.currPlatf.endOfPlatformPosition[0].localPosition.z;
                        Vector3 temppos = player.currPlatf.endOfPlatformPosition[0].localPosition;
                        temppos.x = -diff;
                        gameBestDistanceIngame_2.transform.localPosition = temppos;

                        gameBestDistanceIngame_2.transform.rotation = Quaternion.Euler(gameBestDistanceIngame_2.transform.eulerAngles - Vector3.up * 90f);
                    }
                    gameBestDistanceIngame_2.transform.SetParent(tempParent);

                    gameBestDistanceIngame_2.transform.position += Vector3.up * 5f;
                    gameBestDistanceIngame_2.SetActive(true);
                }
            }
        }
        gameBestDistanceIngame_1.SetActive(true);
    }

    private void Update()
    {
        // Updates HUD values each frame while running. Score is floor((distance + coins × 4) ×
        // multiplier): 500.7 m with 30 coins and multiplier 2 gives floor(620.7 × 2) = 1241.
        if (RUNNING)
        {
            gameScoreCount = Mathf.FloorToInt((player.playerDistanceRan + gameCoinsCount * 4) * ObjectivesController.i.currentMultiplier);
            gameUpperScore.text = gameScoreCount + empty;
            gameDistanceCount = Mathf.FloorToInt(player.playerDistanceRan);
            txtContinuousDistance.text = gameDistanceCount + metres;
            // Once a stored best is passed, the distance text fades to the second color once and
            // the best line tracks the current distance.
            if (player.playerDistanceRan > X.i.statBestDistance && X.i.statBestDistance > 0)
            {
                if (!gameBestDistanceReached)
                {
                    gameBestDistanceReached = true;
                    txtContinuousDistance.DOColor(colContinuousDistance[1], 0.15f);
                }
                txtContinuousBestDistance.text = LocalizationManager.i.GetText(LString.TEXT_BEST) + ":\n" + gameDistanceCount + metres;
            }
            // The in-world marker is placed 30 m before the stored best, and the best-distance
            // notice appears when it is passed; both need a stored best above 0.
            if (!gameBestDistanceShown)
            {
                if (!gameBestDistanceIngameShown && player.playerDistanceRan > X.i.statBestDistance - 30f && X.i.statBestDistance > 0)
                {
                    gameBestDistanceIngameShown = true;
                    GameShowBestDistanceIngame();
                }
                if (player.playerDistanceRan > X.i.statBestDistance && X.i.statBestDistance > 0)
                {
                    if (gameContinuousDistance.visible) gameContinuousDistance.Hide(0f);
                    gameDistancePanel.onCompl = () =>
                    {
                        gameContinuousDistance.Show(0f);
                    };
                    gameBestDistanceShown = true;
                    gameDistancePanel.Show(LocalizationManager.i.GetText(LString.TEXT_BEST_DIST));
                }
            }
            // The best-score notice appears once per run, only when a stored best score above 0 is
            // beaten.
            if (!gameBestScoreShown)
            {
                if (gameScoreCount > X.i.statBestScore && X.i.statBestScore > 0)
                {
                    if (gameContinuousDistance.visible) gameContinuousDistance.Hide(0f);
                    gameDistancePanel.onCompl = () =>
                    {
                        gameContinuousDistance.Show(0f);
                    };
                    gameBestScoreShown = true;
                    gameDistancePanel.Show(LocalizationManager.i.GetText(LString.TEXT_BEST_SCORE));
                }
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                GamePauseGame();
                return;
            }
        }
        else
        {
            // The back key closes the top-most layer first: pause confirmation, then pause, then
            // revive, then settings, then menu panels in order, then returns home, and only on the
            // home screen opens the quit prompt.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (GAME_PAUSED)
                {
                    if (gamePauseBottomPopup.visible) GamePauseNotSure();
                    else GameUnpauseGame();
                }
                else if (REVIVE_VISIBLE)
                {
                    GameReviveHide();
                }
                else if (objMainMenu.activeInHierarchy)
                {
                    if (menuSettings.activeInHierarchy) MenuOnSettingsClicked();
                    else if (menuUpperPanel.visible)
                    {
                        if (menuNotEnoughPanel.isVisible)
                        {
                            menuNotEnoughPanel.Hide();
                        }
                        else if (menuMainLeaderboardPanel.thisAnim.visible)
                        {
                            menuMainLeaderboardPanel.Hide();
                        }
                        else if (menuCharInfoPanel.visible)
                        {
                            MenuCharHideInfo();
                        }
                        else if (menuSpecialOfferPanel.visible)
                        {
                            HideSpecialOfferPanel();
                        }
                        else if (menuPromoPanel.visible)
                        {
                            HideCrossPromo();
                        }
                        else if (activeScreen != 2)
                        {
                            MenuReturnHome();
                        }
                        else
                        {
                            ShowQuitScreen();
                        }
                    }
                }
            }
        }

        // Runs every frame, even when not running, so rotations or notch changes are picked up.
        UpdateSafeArea();
    }

    /// <summary>
    /// Only the top inset is applied: x always spans the full width and the bottom anchor stays 0.
    /// Example: screen height 2400 with a safe area from y 0 to 2300 gives a top anchor of 2300 /
    /// 2400, about 0.958.
    /// </summary>
    void UpdateSafeArea()
    {
        var safeArea = Screen.safeArea;
        if (safeArea != lastSafeArea)
        {
            lastSafeArea = safeArea;

            Vector2 minAnchor = safeArea.position;
            Vector2 maxAnchor = safeArea.position + safeArea.size;
            minAnchor.x = 0f;
            minAnchor.y = 0f;
            maxAnchor.x = 1f;
            maxAnchor.y /= Screen.height;

            for (int i = 0; i < safeAreas.Length; i++)
            {
                if (safeAreas[i] != null)
                {
                    safeAreas[i].anchorMin = minAnchor;
                    safeAreas[i].anchorMax = maxAnchor;
                }
            }
        }
    }

    /// <summary>
    /// The back key toggles the quit prompt on the home screen.
    /// </summary>
    void ShowQuitScreen()
    {
        if (menuQuitPanel.visible) menuQuitPanel.Hide();
        else menuQuitPanel.Show(0f);
    }

    public void QuitNo()
    {
        menuQuitPanel.Hide(0f);
    }
    public void QuitYes()
    {
        Application.Quit();
    }

    /// <summary>
    /// Losing focus pauses a live run; otherwise, whether focus is lost or regained, deals and
    /// chest slots are refreshed while no run is live. The rate panel is closed without recording a
    /// dismissal.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        Log.State("Application focus" + focusStatus);
        if (menuRatePanel.visible) HideRateUsPanel(false);




        // Focus and pause events often arrive together; after one is handled, further events are
        // ignored for two frames so the work runs once.
        if (BLOCK_APP_FOCUS) return;

        StartCoroutine(enBlockAppPauseFocus());

        if (!focusStatus)
        {
            if (RUNNING) GamePauseGame();
            else
            {
                MenuDealsRefreshPage();
                for (int i = 0; i < 3; i++) menuMainSingleChest[i].Init();
            }
        }
        else
        {
            if (!RUNNING)
            {
                MenuDealsRefreshPage();
                for (int i = 0; i < 3; i++) menuMainSingleChest[i].Init();
            }
        }
    }
    /// <summary>
    /// Same handling as OnApplicationFocus, keyed on the pause state, and it also closes the
    /// cross-promo panel.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        Log.State("Application pause" + pauseStatus);

        if (menuRatePanel.visible) HideRateUsPanel(false);
        if (menuPromoPanel.visible) HideCrossPromo();

        if (BLOCK_APP_FOCUS) return;

        StartCoroutine(enBlockAppPauseFocus());

        if (pauseStatus)
        {
            if (RUNNING) GamePauseGame();
            else
            {
                MenuDealsRefreshPage();
                for (int i = 0; i < 3; i++) menuMainSingleChest[i].Init();
            }

        }
        else
        {
            if (!RUNNING)
            {
                MenuDealsRefreshPage();
                for (int i = 0; i < 3; i++) menuMainSingleChest[i].Init();
            }
        }
    }

    bool BLOCK_APP_FOCUS;

    /// <summary>
    /// Holds the block for two end-of-frame waits, then releases it.
    /// </summary>
    IEnumerator enBlockAppPauseFocus()
    {
        BLOCK_APP_FOCUS = true;
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        BLOCK_APP_FOCUS = false;
    }

    /// <summary>
    /// Resets the player onto the starter temple, hides tutorial and countdown UI, respawns the
    /// starter platform and returns to the static intro camera. Time.timeScale is forced back to 1,
    /// so a slow motion from GameChestCollected does not carry over.
    /// </summary>
    public void GameResetEverything()
    {
        player.ResetEverything(SpawningController.i.templeStarter.GetComponent<PlatformScript>());
        player.gameObject.SetActive(false);
        sprGameTutorialHand.gameObject.SetActive(false);
        sprGameTutorialPhone.gameObject.SetActive(false);
        txtGameTutorial.gameObject.SetActive(false);
        txtGameCountdown.gameObject.SetActive(false);
        SpawningController.i.SpawnStarter();

        introVirtCamStatic.gameObject.SetActive(true);
        gameVirtCam.gameObject.SetActive(false);

        DOTween.Kill(Time.timeScale);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Shows a looping swipe hint; phase 6 shows the tilt hint and its text instead. Phase 0 swipes
    /// right, 1, 2 and 7 up, 3 and 5 down, and 4 left; the hand moves from -300 to +300 along that
    /// direction, so phase 4 runs from (300, 0) to (-300, 0).
    /// </summary>
    public void GameTutorialSwipe(int phase)
    {
        #region Switch between swipes
        if (phase == 6)
        {
            GameTutorialShowTilt();
            GameTutorialShowText(1, 5f);
            return;
        }

        Vector2 direction = Vector2.zero, posStart, posEnd;
        if (phase == 0) direction = Vector2.right;
        if (phase == 1 || phase == 2 || phase == 7) direction = Vector2.up;
        if (phase == 3 || phase == 5) direction = Vector2.down;
        if (phase == 4) direction = Vector2.left;

        posStart = direction * -300f;
        posEnd = direction * 300f;
        #endregion

        sprGameTutorialHand.rectTransform.localScale = Vector3.zero;
        sprGameTutorialHand.color = new Color(1f, 1f, 1f, 0.65f);
        psGameTutorialTrail.Stop();
        sprGameTutorialHand.rectTransform.anchoredPosition = posStart;
        sprGameTutorialHand.gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();
        // Independent update keeps the hint moving while Time.timeScale is lowered.
        seq.SetUpdate(true);
        seq.Pause();
        seq.Append(sprGameTutorialHand.rectTransform.DOScale(1f, 0.15f));
        seq.Join(sprGameTutorialHand.DOColor(Color.white, 0.15f));
        seq.InsertCallback(0f, () => { psGameTutorialTrail.Play(); });
        // Each loop moves the hand for 1 s with the trail, shrinks and dims it at 1 s, and from
        // 1.1 s returns it to the start over 1.5 s, so one loop lasts 2.6 s.
        seq.Insert(0, sprGameTutorialHand.rectTransform.DOAnchorPos(posEnd, 1f));
        seq.InsertCallback(1f, () => { psGameTutorialTrail.Stop(); });
        seq.Insert(1, sprGameTutorialHand.rectTransform.DOScale(1.2f, 0.15f));
        seq.Insert(1f, sprGameTutorialHand.DOColor(new Color(1f, 1f, 1f, 0.65f), 0.15f));
        seq.Insert(1.1f, sprGameTutorialHand.rectTransform.DOAnchorPos(posStart, 1.5f));

        seq.SetLoops(-1);

        gameTutorialSwipeTween = seq;

        // The loop starts only after a first pop to 1.2 scale.
        sprGameTutorialHand.rectTransform.DOScale(1.2f, 0.15f).SetUpdate(true).OnComplete(() =>
        {
            seq.Play();
        });
    }
    /// <summary>
    /// Kills the hint loop, stops the trail and shrinks the hand before deactivating it.
    /// </summary>
    public void GameTutorialStopSwiping()
    {
        gameTutorialSwipeTween.Kill();
        gameTutorialSwipeTween = null;
        psGameTutorialTrail.Stop();
        sprGameTutorialHand.rectTransform.DOScale(0f, 0.15f).OnComplete(() =>
        {
            sprGameTutorialHand.gameObject.SetActive(false);
        });
    }
    /// <summary>
    /// The phone scales in, swings from 20 to -20 degrees over 3 s with a Flash ease of 4 flashes,
    /// and shrinks away from 2.8 s.
    /// </summary>
    public void GameTutorialShowTilt()
    {
        sprGameTutorialPhone.rectTransform.localScale = Vector2.zero;
        sprGameTutorialPhone.gameObject.SetActive(true);
        sprGameTutorialPhone.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * 20f);
        Sequence seq = DOTween.Sequence();
        seq.SetUpdate(true);
        seq.Append(sprGameTutorialPhone.rectTransform.DOScale(1f, 0.2f));
        seq.Join(sprGameTutorialPhone.rectTransform.DOLocalRotate(Vector3.forward * -20f, 3f).SetEase(Ease.InOutFlash, 4f, 0f));
        seq.Insert(2.8f, sprGameTutorialPhone.rectTransform.DOScale(0f, 0.2f));
    }
    /// <summary>
    /// Ids 0, 1 and 2 choose the welcome, fill and well-done text. The text appears after delay,
    /// grows to 1.1 over 3 s and fades in; id 2 also restores the pause button and normal time
    /// scale when done.
    /// </summary>
    public void GameTutorialShowText(int id, float delay)
    {
        if (id == 0) txtGameTutorial.text = LocalizationManager.i.GetText(LString.TUT_WELCOME);
        else if (id == 1) txtGameTutorial.text = LocalizationManager.i.GetText(LString.TUT_FILL);
        else if (id == 2) txtGameTutorial.text = LocalizationManager.i.GetText(LString.TUT_WELLDONE);

        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(delay);
        seq.AppendCallback(() =>
        {
            txtGameTutorial.rectTransform.localScale = Vector2.zero;
            txtGameTutorial.gameObject.SetActive(true);
        });
        // SetEase is called on the sequence returned by Append, so OutCirc eases the whole
        // sequence's timeline.
        seq.Append(txtGameTutorial.rectTransform.DOScale(1.1f, 3f)).SetEase(Ease.OutCirc);
        seq.Join(DOTween.ToAlpha(() => txtGameTutorial.color, (x) => txtGameTutorial.color = x, 1f, 0.3f));
        // The fade-out starts at delay + 2.7 s and ends at delay + 3 s, when the growth ends.
        seq.Insert(delay + 2.7f, DOTween.ToAlpha(() => txtGameTutorial.color, (x) => txtGameTutorial.color = x, 0f, 0.3f));
        seq.OnComplete(() =>
        {
            txtGameTutorial.gameObject.SetActive(false);
            if (id == 2)
            {
                gamePauseBtn.Show(0);
                if (Time.timeScale != 1f) Time.timeScale = 1f;
            }
        });
    }

    /// <summary>
    /// Adds the idol reward to the run's coins and the coin objective and updates the coin text.
    /// </summary>
    public void GameCollectIdol()
    {
        player.playerCoinsCollected += X.i.IDOL_REWARD;
        ObjectivesController.i.AddValue(ObjectiveType.COLLECT_COIN, X.i.IDOL_REWARD);
        player.IdolCollected();
        gameCoinsCount = player.playerCoinsCollected;
        gameUpperCoins.text = coin + gameCoinsCount;
    }

    /// <summary>
    /// An active revive ability revives automatically. Otherwise golden coins and revive are ended,
    /// the HUD is hidden, and after 0.35 s the revive offer shows, except in the first tutorial
    /// game, which goes straight to game over.
    /// </summary>
    public void GamePlayerDied()
    {
        if (X.i.PLAYER_ABILITY == PLAYER_ABIL.REVIVE && X.i.PLAYER_ABILITY_ACTIVE)
        {
            GameAutoRevive();
            GameAbilityDectivateRevive();
        }
        else
        {
            GameAbilityDeactivateGoldenCoins();
            GameAbilityDectivateRevive();
            GameStopRunning();

            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(0.35f);
            if (!X.i.TUTORIAL_GAME_1 || X.i.TUTORIAL_GAME_2)
            {
                seq.AppendCallback(() => { GameReviveShow(); });
            }
            else seq.AppendCallback(() => { GameOverShow(); });
            seq.Play();
        }
    }
    /// <summary>
    /// The revive particles play first and the player revives 1 s later.
    /// </summary>
    public void GameAutoRevive()
    {
        player.PlayReviveAbilityParticles();
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(1f);
        seq.AppendCallback(() => { player.Revive(true); });
    }
    /// <summary>
    /// Fills and slides in the revive panel. The price is playerDeathCount × playerRevivePrice: 2
    /// deaths at 500 gives 1000, and the pay button is interactable only when coins cover it. A new
    /// best moves the markers apart and counts the distance up with the new-best label. When signed
    /// in the panel grows from 780 to 1430 tall to show leaderboard entries.
    /// </summary>
    public void GameReviveShow()
    {
        string bestLabel = LocalizationManager.i.GetText(LString.GAM_BEST) + "\n";
        string newBestLabel = LocalizationManager.i.GetText(LString.GAM_NEW_BEST) + "\n";
        bool isNewBest = false;

        gameReviveCoins.text = coin + X.i.currentCoinCount;
        gameRevivePrice.text = (player.playerDeathCount * X.i.playerRevivePrice).ToString();
        if (X.i.currentCoinCount >= player.playerDeathCount * X.i.playerRevivePrice) gameReviveBtnPay.interactable = true;
        else gameReviveBtnPay.interactable = false;

        gameRevivePlayerAnim.gameObject.SetActive(false);

        if (X.i.statBestDistance > 0 && X.i.statBestDistance < player.playerDistanceRan)
        {
            gameRevivePlayerDistance.text = newBestLabel + "0 m";
            gameReviveBestDistance.text = Mathf.CeilToInt(X.i.statBestDistance) + metres;
        }
        else
        {
            gameRevivePlayerDistance.text = "0 m";
            gameReviveBestDistance.text = bestLabel + Mathf.CeilToInt(X.i.statBestDistance) + metres;
        }
        gameReviveBestPos.gameObject.SetActive(X.i.statBestDistance != 0);

        gameRevivePlayerPos.anchoredPosition = new Vector2(-212, 5);
        gameReviveBestPos.anchoredPosition = new Vector2(219, 0);

        gameRevivePlayerAnim.gameObject.SetActive(true);
        gameRevivePlayerAnim.Animate(0);

        int tempDistance = 0;

        if (!GPServices.i.signedIn)
        {
            gameReviveLeaderboards.SetActive(false);
            gameRevivePanel.DOSizeDelta(new Vector2(950, 780), 0);
        }
        else
        {
            gameReviveLeaderboards.SetActive(true);
            gameRevivePanel.DOSizeDelta(new Vector2(950, 1430), 0);
            // A new best is posted first, and the leaderboard loads after the post completes.
            if (X.i.statBestDistance > 0 && X.i.statBestDistance < player.playerDistanceRan)
            {
                foreach (var item in gameReviveLeadEntries) item.gameObject.SetActive(false);
                gameReviveLoading.SetActive(true);
                System.Action onPosted = () =>
                {
                    System.Action<List<LeaderboardEntry>> onLoaded = (entries) =>
                    {
                        for (int i = 0; i < gameReviveLeadEntries.Count; i++)
                        {
                            // Each entry reads GPServices.i.reviveLeaderboard at its own index, so
                            // the leaderboard needs at least as many rows as
                            // gameReviveLeadEntries.
                            gameReviveLeadEntries[i].Init(GPServices.i.reviveLeaderboard[i], false);
                            gameReviveLeadEntries[i].gameObject.SetActive(true);
                        }
                        gameReviveLoading.SetActive(false);
                    };
                    GPServices.i.LoadReviveLeaderboard(onLoaded);
                };

                GPServices.i.PostDistanceToLeaderboard(Mathf.CeilToInt(player.playerDistanceRan), onPosted);
            }
            else
            {
                // A leaderboard already loaded is shown at once; otherwise the loading indicator
                // shows until it arrives.
                if (GPServices.i.reviveLeaderboard == null || GPServices.i.reviveLeaderboard.Count == 0)
                {
                    foreach (var item in gameReviveLeadEntries) item.gameObject.SetActive(false);
                    gameReviveLoading.SetActive(true);
                    System.Action<List<LeaderboardEntry>> onLoaded = (entries) =>
                    {
                        for (int i = 0; i < gameReviveLeadEntries.Count; i++)
                        {
                            gameReviveLeadEntries[i].Init(GPServices.i.reviveLeaderboard[i], false);
                            gameReviveLeadEntries[i].gameObject.SetActive(true);
                        }
                        gameReviveLoading.SetActive(false);
                    };
                    GPServices.i.LoadReviveLeaderboard(onLoaded);
                }
                else
                {
                    for (int i = 0; i < gameReviveLeadEntries.Count; i++)
                    {
                        gameReviveLeadEntries[i].Init(GPServices.i.reviveLeaderboard[i], false);
                        gameReviveLeadEntries[i].gameObject.SetActive(true);
                    }
                    gameReviveLoading.SetActive(false);
                }
            }
        }

        gameRevivePanel.DOAnchorPosX(0f, 0.35f).OnComplete(() =>
        {
            if (X.i.statBestDistance > 0 && X.i.statBestDistance < player.playerDistanceRan)
            {
                gameReviveBestPos.DOAnchorPosX(-175f, 1f);
                gameRevivePlayerPos.DOAnchorPosX(210f, 1f);
                isNewBest = true;
            }
            else
            {
                gameRevivePlayerPos.DOAnchorPosX(0, 1f);
            }

            // Counts the distance up from 0 over 1 s, then stops the player animation 0.3 s later.
            DOTween.To(() => tempDistance, (x) => tempDistance = x, Mathf.FloorToInt(player.playerDistanceRan), 1f).OnUpdate(() => { gameRevivePlayerDistance.text = (isNewBest ? newBestLabel : "") + tempDistance + metres; }).OnComplete(() =>
            {
                float wait = 0f;
                DOTween.To(() => wait, (x) => wait = x, 1f, 0.3f).OnComplete(() => { gameRevivePlayerAnim.StopAnimating(); });
            });

            REVIVE_VISIBLE = true;
        });
    }
    /// <summary>
    /// Slides the revive panel out left, parks it back on the right, and goes to game over.
    /// </summary>
    public void GameReviveHide()
    {
        REVIVE_VISIBLE = false;
        gameRevivePanel.DOAnchorPosX(-canvasSizeDeltas.x, 0.35f).OnComplete(() => { gameRevivePanel.anchoredPosition = Vector2.right * canvasSizeDeltas.x; gameRevivePlayerAnim.StopAnimating(); });
        GameOverShow();
        ANALYTICS.Log(ANALYTICS.REV_NOT);
    }

    /// <summary>
    /// The overlay routes taps to the game-over panel; when the panel reports completion the run is
    /// saved and reset.
    /// </summary>
    public void GameOverShow()
    {
        gameClearOverlay.SetActive(true);
        gameOverPanel.SetPanel();
        gameOverPanel.onComplete = () =>
        {
            GameSaveProgress();
            GameResetEverything();
        };
        gameOverPanel.Show();
    }

    /// <summary>
    /// Grants a chest only when one was found and GAME_GIVE_CHEST is set. A free slot is 1-based,
    /// so chestPlace is 0-based; with no free slot freeSlot is -1, chestPlace -2, and no chest is
    /// placed or dropped. In the tutorial's second stage the first result gives the tutorial chest
    /// and starts the menu tutorial; a later one ends the tutorial.
    /// </summary>
    public void GameResultToMenu(CHEST_LEVEL foundChest = CHEST_LEVEL.NONE)
    {
        int chestPlace = -1;

        if (foundChest != CHEST_LEVEL.NONE && GAME_GIVE_CHEST)
        {
            GAME_GIVE_CHEST = false;
            int freeSlot = GetFreeChestSlot();
            chestPlace = freeSlot - 1;
            SingleChest chest;
            if (X.i.tutorialOn && X.i.TUTORIAL_GAME_1 && X.i.TUTORIAL_GAME_2)
            {
                if (!X.i.tutorialAbsolved)
                {
                    X.i.TUTORIAL_MENU_1 = true;
                    chest = new SingleChest(true);
                    X.i.tutorialAbsolved = true;
                    X.i.SaveSmall();
                    ShowOverlay();
                }
                else
                {
                    X.i.tutorialOn = false;
                    X.i.SaveSmall();
                    chest = new SingleChest(foundChest);
                }
            }
            else chest = new SingleChest(foundChest);
            if (freeSlot != -1)
            {
                chest.PlaceChestIntoPlace(freeSlot);

                X.i.chests.Add(chest);
                X.i.SaveChests();
                InitChests();

                menuMainSingleChest[chestPlace].SetBeforeDrop();
            }
        }

        // Runs after the game-over panel hides: clears overlays, disables the game root and drops
        // the new chest into its slot.
        System.Action onHidden = () =>
        {
            menuClearOverlay.SetActive(false);
            gameClearOverlay.SetActive(false);

            objGame.SetActive(false);
            AudioManager.i.StopRunning();
            if (chestPlace > -1) menuMainSingleChest[chestPlace].DropToPlace();
            CheckRate();
        };
        gameOverPanel.Hide(onHidden);
        objMainMenu.SetActive(true);
        // Balances tween to their new values only after the upper panel has shown; the callback
        // clears itself.
        menuUpperPanel.onShowAnimationEnd = () => { MenuUpdateCoinCount(); MenuUpdateGemsCount(); menuUpperPanel.onShowAnimationEnd = null;  };
        MenuMainContentShow();

    }

    public void GameReviveAd()
    {
        Ads.RewardedAds.Show("revive", watched => { if (!watched) return; GamePlayerRevive(); ANALYTICS.Log(ANALYTICS.REV_VID); });
    }
    /// <summary>
    /// Charges the revive price and revives; the coin check happens in GameReviveShow, where the
    /// pay button is only interactable when coins cover the price.
    /// </summary>
    public void GameRevivePay()
    {
        X.i.currentCoinCount -= player.playerDeathCount * X.i.playerRevivePrice;
        X.i.SaveConsumables();
        MenuUpdateCoinCount();
        GamePlayerRevive();
        ANALYTICS.Log(ANALYTICS.REV_COI);
    }

    /// <summary>
    /// Revives the player, slides the revive panel out and parks it on the right, then restores the
    /// HUD without resetting counters and starts the 3 s countdown that revives and resumes.
    /// </summary>
    public void GamePlayerRevive()
    {
        Achievements.i.AddRevive();
        player.Revive(false);
        gameRevivePanel.DOAnchorPosX(-canvasSizeDeltas.x, 0.35f).OnComplete(() => { REVIVE_VISIBLE = false; gameRevivePanel.anchoredPosition = Vector2.right * canvasSizeDeltas.x; GameStartRunning(false); StartResumingPlayer(true); });
    }

    public void GameOnOverlayClicked()
    {
        gameOverPanel.Clicked();
    }

    /// <summary>
    /// Applies percentage bonuses before saving: score 1000 with SCORE_BONUS 15 gives 1000 +
    /// ceil(150) = 1150. Bests keep the higher value, lifetime totals add up, and the results go to
    /// leaderboards and achievements.
    /// </summary>
    public void GameSaveProgress()
    {
        int score = gameScoreCount + Mathf.CeilToInt(gameScoreCount * (X.i.SCORE_BONUS / 100f));
        int coins = gameCoinsCount + Mathf.CeilToInt(gameCoinsCount * (X.i.COINS_BONUS / 100f));
        X.i.statBestScore = score > X.i.statBestScore ? score : X.i.statBestScore;
        X.i.statMostCoins = coins > X.i.statMostCoins ? coins : X.i.statMostCoins;
        X.i.statBestDistance = player.playerDistanceRan > X.i.statBestDistance ? player.playerDistanceRan : X.i.statBestDistance;
        X.i.statLifeDistance += player.playerDistanceRan;
        X.i.statLifeCoins += coins;
        X.i.SaveStats();
        ObjectivesController.i.SaveObjectives();
        GPServices.i.PostScoreToLeaderboard(score);
        GPServices.i.PostDistanceToLeaderboard(Mathf.RoundToInt(player.playerDistanceRan));
        Achievements.i.AddCoins(coins);
        Achievements.i.AddScore(score);
        Achievements.i.AddDistance((int)player.playerDistanceRan);
    }

    /// <summary>
    /// Saves the run as the results' tap does, hands a found chest to a free slot as on the way to
    /// the menu, then restarts as the pause's restart does.
    /// </summary>
    public void GameResultOnRestartClicked()
    {
        GameSaveProgress();
        if (player.playerFoundChest != CHEST_LEVEL.NONE && GAME_GIVE_CHEST)
        {
            GAME_GIVE_CHEST = false;
            if (GetFreeChestSlot() != -1)
            {
                SingleChest chest = new SingleChest(player.playerFoundChest);
                chest.PlaceChestIntoPlace(GetFreeChestSlot());
                X.i.chests.Add(chest);
                X.i.SaveChests();
                InitChests();
            }
        }
        gameClearOverlay.SetActive(false);
        gameOverPanel.Hide(null);
        GAME_PAUSE_TO_MENU = false;
        GamePauseSure();
    }

    public void GameResultChest()
    {
        // Reloads the scene at build index 0.
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Shakes the game camera: the range eases up to amplitude over a third of duration, then back
    /// to 0 over the other two thirds. With duration 0.9 it rises for 0.3 s and falls for 0.6 s,
    /// and shaking switches off at the end.
    /// </summary>
    public void GameCameraShake(float duration, float amplitude)
    {
        CameraShake shake = gameVirtCam.GetComponent<CameraShake>();
        shake.m_Range = 0f;
        shake.shakeActive = true;
        DOTween.To(() => shake.m_Range, (x) => shake.m_Range = x, amplitude, duration / 3f).SetEase(Ease.InCubic).OnComplete(() => { DOTween.To(() => shake.m_Range, (x) => shake.m_Range = x, 0f, duration / 3f * 2f).SetEase(Ease.InCubic).OnComplete(() => { shake.shakeActive = false; }); });
    }
}
