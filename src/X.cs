/*
 * Loads, migrates and saves player progress in PlayerPrefs, picks render and texture quality, and
 * holds the upgrade and character values that other controllers read through the static i. Awake
 * sets engine options and registers the instance. Start then runs the Init coroutine, which counts
 * sessions, queues intro popups and migrates a legacy save. It then loads every save group and
 * initializes UI, objectives, character bonuses and audio before starting the game. LoadChests
 * runs before LoadArtifacts because artifact totals are checked against chest cards. Update
 * scrolls the water and waterfall materials every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using DG.Tweening;
using Cinemachine;

public class X : MonoBehaviour
{
    /// <summary>
    /// UIM queues the intro popups in Init, runs UIInit and HideSplash, and starts the game once
    /// loading ends.
    /// </summary>
    [Header("Components")]
    public UIManager UIM;
    /// <summary>
    /// gameCamera draws into gameRenderTexture, which gameRenderImage displays; SetQualitySettings
    /// replaces that texture with one sized to the device.
    /// </summary>
    public Camera gameCamera;
    public RenderTexture gameRenderTexture;
    public RawImage gameRenderImage;

    [Header("Game needed stuff")]
    public List<SingleArtifact> artifacts;
    /// <summary>
    /// Saved under "Chest"; each entry's collected count is kept equal to the matching artifacts
    /// entry plus that artifact's card amounts in chests.
    /// </summary>
    public List<SingleArtifact> artifactsInChests;
    /// <summary>
    /// An ordering of artifact ids from 0 to SingleArtifact.GetArtifactCount() - 1, shuffled on
    /// first run and saved with the artifact lists.
    /// </summary>
    public List<int> possibleArtifacts;
    public List<SingleChest> chests;
    public List<SingleUpgrade> upgrades;

    [Header("Characters")]
    public List<SingleCharacter> characters;
    public List<int> commonCharacters;
    public List<int> rareCharacters;
    public List<int> epicCharacters;
    public List<int> legendaryCharacters;
    public List<Color> characterColors = new List<Color>()
    {
        Color.HSVToRGB(0.4750f, 0.68f, 0.48f),
        Color.HSVToRGB(0.0861111f, 0.88f, 0.77f),
        Color.HSVToRGB(0.7666666f, 1.00f, 0.55f),
        Color.HSVToRGB(0.1277778f, 0.92f, 0.69f)
    };

    [Header("Small settings")]
    public LANG lang = LANG.NONE;
    /// <summary>
    /// LanguageCheck indexes this array with (int)lang, so its order has to follow the LANG values
    /// that code assigns.
    /// </summary>
    public string[] languages = new string[] { "English", "German", "Spanish", "French", "Italian", "Portuguese", "Russian" };
    public float musicVolume = 1f;
    public float soundVolume = 1f;
    public bool tutorialOn = true;
    public bool tutorialAbsolved = false;
    public bool notificationsOn = true;
    /// <summary>
    /// Index into characters read by RefreshCharacterPowerUps; LoadSmall overwrites this default
    /// with the saved value.
    /// </summary>
    public int selectedCharacter = 1;

    [Header("Lifetime variables")]
    public bool firstRun = false;
    /// <summary>
    /// Launch counter: 1 on a fresh install, one more on each later launch.
    /// </summary>
    public int gameSession = 0;

    [Header("Consumables")]
    private int _iCurrentCoinCount;
    /// <summary>
    /// Every assignment writes both coin and gem counts to PlayerPrefs and flushes them, so
    /// changing a count needs no separate save call.
    /// </summary>
    public int currentCoinCount
    {
        get { return _iCurrentCoinCount; }
        set
        {
            _iCurrentCoinCount = value;
            SaveConsumables();
        }
    }
    private int _iCurrentGemsCount;
    public int currentGemsCount
    {
        get { return _iCurrentGemsCount; }
        set
        {
            _iCurrentGemsCount = value;
            SaveConsumables();
        }
    }

    [Header("Score n stuff")]
    public int statBestScore;
    public float statBestDistance;
    public float statLifeDistance;
    public int statMostCoins;
    public int statLifeCoins;

    [Header("Sprites for changing")]
    public Sprite sprNoArtifact;
    public List<Sprite> sprArtifacts;
    public List<Sprite> sprChestBackgrounds;
    public List<Sprite> sprChestBackgroundsPushed;
    public List<Sprite> sprChestIcons;
    public List<Sprite> sprChestOpenedIcons;
    public List<Sprite> sprCardCharacters;
    public List<Sprite> sprCardCharShadows;
    public List<Sprite> sprLangIcons;
    public List<Sprite> sprAbilityIcons;
    public List<Sprite> sprChestPopupBg;
    public List<Sprite> sprCharLocks;

    [Header("Chest colors")]
    public List<Color> colChestColors;

    [Header("Player material")]
    public List<Material> matCharacters;

    [Header("Coin materials")]
    public List<Material> matCoinsBronze;
    public List<Material> matCoinsSilver;
    public List<Material> matCoinsGold;

    [Header("Water material")]
    public Material matWater;
    public Material matWaterFall;

    [Header("Chest unlock prices")]
    public int[] chestGemPrices = new int[] { 
        7, 15, 22, 30, 37, 45, 52, 60, 67, 75, 82, 90, 97, 105, 117, 120
    };

    [Header("Game manager stuff")]
    public float playerSpeed = 10f;
    public float playerSprintMultiplier = 1.35f;
    public float playerSlowMultiplier = 0.75f;
    public int playerRevivePrice = 1500;
    /// <summary>
    /// These defaults hold only until RefreshCharacterPowerUps copies the selected character's
    /// bonuses in during Init.
    /// </summary>
    public float COINS_BONUS = 0;
    public float SCORE_BONUS = 0;
    public float LUCK_BONUS = 0;
    public int playerAbilityRequired = 200;
    public bool PLAYER_ABILITY_ACTIVE;
    public PLAYER_ABIL PLAYER_ABILITY = PLAYER_ABIL.IDOL;
    /// <summary>
    /// Set in Awake only while empty, so the first instance to wake stays registered and later ones
    /// don't replace it.
    /// </summary>
    public static X i;

    public bool isInitialized;
    [Space]
    public int CURRENT_ENVIRONMENT = 1;
    public int SEGMENT_COUNTER = 0;

    public PatternType CURRENT_PATTERN_TYPE = PatternType.CLASSIC;
    public PlatformTheme CURRENT_PLATFORM_THEME;

    public int DIFFICULTY_INCREMENTATOR = 22;
    public int NEXT_DIFFICULTY = 18;
    public int CURRENT_DIFFICULTY_COUNTER = 0;
    public int GAME_DIFFICULTY = 0;

    public bool CHANGING_FORWARD = false;
    public bool IS_ON_WOODEN = false;
    public bool GOLDEN_TUNEL = false;

    [Space] public bool TUTORIAL_GAME_1 = false;
    public bool TUTORIAL_GAME_2 = false;
    public bool TUTORIAL_MENU_1 = false;
    public bool TUTORIAL_MENU_2 = false;

    [Header("Upgradeable stuff")]
    public int IDOL_REWARD = 0;
    public int MAGNED_DURATION = 0;
    public int MAGNET_COIN_BONUS = 1;
    public int INVULNERABILITY_DURATION = 0;
    public bool SPAWN_SILVER = false;
    public bool SPAWN_GOLDEN = false;
    public int SILVER_START = 1500;
    public int GOLDEN_START = 3000;

    [Header("Character special bonuses")]
    public int CHAR_IDOL_REWARD = 0;
    public int CHAR_MAGNET_DURATION = 0;
    public int CHAR_MAGNET_COIN_BONUS = 1;
    public int CHAR_INVULNERABILITY_DURATION = 0;
    public int CHAR_GOLDEN_COINS_DURATION = 0;
    public int CHAR_REVIVE_DURATION = 0;

    /// <summary>
    /// Runs before Start, so the engine options and the English localization are in place before
    /// Init; LanguageCheck later re-initializes localization with the saved or system language.
    /// </summary>
    void Awake()
    {
        Application.targetFrameRate = 60;
        Physics.autoSyncTransforms = false;
        LocalizationManager.i.init("English");
        // A timeout of -1 keeps the screen from dimming while the game runs.
        Screen.sleepTimeout = -1;
        RenderSettings.fog = true;
        Log.Var("Display DPI: " + Screen.dpi);
        if (i == null) { i = this; }
    }

    /// <summary>
    /// Loading happens in a coroutine so it can wait for UI init and the splash hide across frames.
    /// </summary>
    void Start()
    {
        artifacts = new List<SingleArtifact>();
        chests = new List<SingleChest>();
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        Log.State("Game initializing");

        Log.State("Setting quality settings");
        SetQualitySettings();
        Log.State("---> Quality settings set");

        Log.State("Initializing IAPManager");
        Log.State("---> IAPManager initialized");

        Log.State("Checking game session");
        // A missing session key marks a fresh install. Both character-notice keys are set at once
        // so the removed-characters popup is not queued, while login and cross-promo popups are.
        if (!PlayerPrefs.HasKey("stat_sess_cnt"))
        {
            gameSession = 1;
            firstRun = true;
            lang = LANG.NONE;
            PlayerPrefs.SetInt("stat_sess_cnt", gameSession);
            PlayerPrefs.SetInt("hlp_nw_chars", 1);
            PlayerPrefs.SetInt("hlp_nw_chars_done", 1);
            PlayerPrefs.Save();
            UIM.ShowGplayLoginAfterIntro();
            UIM.ShowCrossPromoAfterIntro();
        }
        else
        {
            // Returning player: a stored count of 4 becomes 5 and is flushed at once.
            gameSession = PlayerPrefs.GetInt("stat_sess_cnt");
            gameSession += 1;
            PlayerPrefs.SetInt("stat_sess_cnt", gameSession);
            PlayerPrefs.Save();
            // If the first notice key is absent it is written and the popup queued. If only the
            // done key is absent, the popup is queued on every launch while that key stays
            // missing.
            if (!PlayerPrefs.HasKey("hlp_nw_chars"))
            {
                PlayerPrefs.SetInt("hlp_nw_chars", 1);
                PlayerPrefs.Save();
                UIM.ShowRemovedCharactersAfterIntro();
            }
            else if (!PlayerPrefs.HasKey("hlp_nw_chars_done"))
                UIM.ShowRemovedCharactersAfterIntro();

            // Each of these popups is queued while its key is absent; Init writes none of these
            // keys.
            if (!PlayerPrefs.HasKey("gPlaYLgn"))
                UIM.ShowGplayLoginAfterIntro();

            if (!PlayerPrefs.HasKey("speOfeIr"))
                UIM.ShowSpecialOfferAfterIntro();

            if (!PlayerPrefs.HasKey("CrossClicked"))
                UIM.ShowCrossPromoAfterIntro();
        }

        Log.State("Loading saves");

        // A legacy save is migrated into the current keys before the normal loads read them.
        // LoadOld deletes the marker key, so later launches skip this step.
        if (PlayerPrefs.HasKey("AndyTexture"))
        {
            Log.State("Old saves found, loading");
            LoadOld();
        }

        // Chests load before artifacts because LoadArtifacts compares artifact totals with chest
        // cards. Upgrades load before SetPowerUpsSpawns reads their levels.
        LanguageCheck();
        LoadStats();
        LoadChests();
        LoadArtifacts();
        LoadUpgrades();
        LoadCharacters();
        LoadSmall();
        LoadConsumables();

        Log.State("---> Saves loaded");

        /* LOGIC FOR NEW CHARACTERS UNLOCK 01/07/2018 */
        Log.State("Checking bought characters");
        // With the stored value 1, each odd-index character still locked is unlocked at upgrade
        // level 1; with six characters that is indices 1, 3 and 5. Characters already unlocked
        // keep their level.
        if (PlayerPrefs.HasKey("pdosHUavAKl34654"))
        {
            if (PlayerPrefs.GetInt("pdosHUavAKl34654") == 1)
            {
                for (int i = 0; i < characters.Count; i++)
                {
                    if ((i % 2 != 0))
                    {
                        if (!characters[i].unlocked)
                        {
                            X.i.characters[i].unlocked = true;
                            X.i.characters[i].upgLevel = 1;
                        }
                    }
                }
            }
        }
        Log.State("---> Bought characters checked");
        /* END OF LOGIC FOR NEW CHARACTERS UNLOCK 01/07/2018 */

        SetPowerUpsSpawns();

        Log.State("Reseting materials");
        // Every material in matCharacters gets a white color before the UI initializes.
        foreach (Material m in matCharacters)
        {
            m.color = Color.white;
        }
        Log.State("---> Materials reset");

        Log.State("UI initializing");
        // Waiting on the nested coroutine keeps objectives and character setup from running before
        // UIInit completes.
        yield return StartCoroutine(UIM.UIInit());
        Log.State("---> UI initialized");

        Log.State("Initializing objectives");
        ObjectivesController.i.Init();
        // Objective initialization and the power-up and character check run in separate frames.
        yield return null;
        ObjectivesController.i.CheckPowerUpsAndChars();
        Log.State("---> Objectives loaded and initialized");

        Log.State("Initializing character");
        // Needs characters loaded and selectedCharacter read by LoadSmall, both done earlier in
        // Init.
        RefreshCharacterPowerUps();
        yield return null;
        Log.State("---> Character initialized");

        Log.State("---> Game initialized");

        yield return null;

        AudioManager.i.InitAndStart();
        yield return StartCoroutine(UIM.HideSplash());
        UIM.StartGame();
        // Set only after the splash is hidden and the game has started, so the flag marks the end
        // of the whole sequence.
        isInitialized = true;
    }

    /// <summary>
    /// Sizes the offscreen render target. A 720x1280 screen gets 540x960. Widths over 1080 get
    /// 540x960 above 480 dpi, otherwise 720x1280, so 1440 wide at 400 dpi gives 720x1280. Any other
    /// screen gets half its size: 1080x1920 gives 540x960 and 480x800 gives 240x400. Each texture
    /// has a 24-bit depth buffer.
    /// </summary>
    void SetQualitySettings()
    {
        // The camera's current target is released before being replaced by the new texture.
        gameCamera.targetTexture.Release();

        if (Screen.width == 720 && Screen.height == 1280)
            gameRenderTexture = new RenderTexture(540, 960, 24);
        else if (Screen.width > 1080)
        {
            if (Screen.dpi > 480)
                gameRenderTexture = new RenderTexture(540, 960, 24);
            else
                gameRenderTexture = new RenderTexture(720, 1280, 24);
        }
        else gameRenderTexture = new RenderTexture(Screen.width / 2, Screen.height / 2, 24);
        Log.Var("Game render resolution set to " + gameRenderTexture.width + "x" + gameRenderTexture.height);

        gameCamera.targetTexture = gameRenderTexture;
        gameRenderImage.texture = gameRenderTexture;

        // systemMemorySize is in megabytes. Up to 1100 MB skips two mip levels of every texture,
        // up to 2200 MB skips one, and more keeps full resolution; 2048 MB gives a limit of 1.
        if (SystemInfo.systemMemorySize <= 1100) { QualitySettings.masterTextureLimit = 2; }
        else if (SystemInfo.systemMemorySize <= 2200) { QualitySettings.masterTextureLimit = 1; }
        else { QualitySettings.masterTextureLimit = 0; }
    }

    private void LanguageCheck()
    {
        Log.State("Setting language");
        // A missing key returns LANG.NONE, so the system language is then used.
        lang = (LANG)PlayerPrefs.GetInt("set_lang", (int)LANG.NONE);
        if (lang == LANG.NONE)
        {
            SystemLanguage sys = LocalizationManager.GetApplicationSystemLanguage();
            Log.State("System language: " + sys);
            // System languages without a case here, Unknown included, fall back to English.
            switch (sys)
            {
                case SystemLanguage.English: lang = LANG.EN; break;
                case SystemLanguage.German: lang = LANG.DE; break;
                case SystemLanguage.Spanish: lang = LANG.ES; break;
                case SystemLanguage.French: lang = LANG.FR; break;
                case SystemLanguage.Italian: lang = LANG.IT; break;
                case SystemLanguage.Portuguese: lang = LANG.BR_PT; break;
                case SystemLanguage.Russian: lang = LANG.RU; break;
                case SystemLanguage.Unknown: lang = LANG.EN; break;
                default: lang = LANG.EN; break;
            }
            Log.State("Language: " + lang);
            LocalizationManager.i.init(languages[(int)lang]);
        }
        else { LocalizationManager.i.init(languages[(int)lang]); }

        // The choice is saved even when it came from the system language, so later launches take
        // the saved-language branch.
        SaveLang();
        Log.State("--->Language set");
    }

    /// <summary>
    /// Loads both artifact lists, checks their counts against the chests, and sets up the artifact
    /// order. It needs chests already loaded.
    /// </summary>
    void LoadArtifacts()
    {
        artifacts = SingleArtifact.LoadAll("Orig");
        artifactsInChests = SingleArtifact.LoadAll("Chest");
        Log.Var("Loaded " + artifacts.Count + " artifacts.");
        bool positionsFine = true;
        // For each chest-side artifact, the amounts of matching ARTIFACT cards are summed across
        // all chests. The expected chest-side count is the original count plus that sum.
        for (int i = 0; i < artifactsInChests.Count; i++)
        {
            int artifactsInCards = 0;
            for (int j = 0; j < chests.Count; j++)
                for (int k = 0; k < chests[j].cards.Count; k++)
                    if (chests[j].cards[k].type == CARD_TYPE.ARTIFACT && chests[j].cards[k].cardID == artifactsInChests[i].sprID)
                        artifactsInCards += chests[j].cards[k].cardAmmount;
            // Example: original collected 3, cards in chests 2, chest-side 4. The log shows a
            // difference of -1, the chest-side count becomes 5, and the order is rebuilt below.
            for (int j = 0; j < artifacts.Count; j++)
                if (artifacts[j].sprID == artifactsInChests[i].sprID && artifactsInChests[i].collected != (artifacts[j].collected + artifactsInCards))
                {
                    Log.Error("There is problem with artifact " + j + ", " + artifacts[j].strName + ". Difference between collected ammounts: " + (artifactsInChests[i].collected - artifacts[j].collected - artifactsInCards));
                    artifactsInChests[i].collected = artifacts[j].collected + artifactsInCards;
                    positionsFine = false;
                }
        }

        // Fresh install: each pass moves one randomly chosen id out of source, which gives a
        // random permutation. With four artifacts a result could be 2, 0, 3, 1. The ids are
        // appended to whatever possibleArtifacts already holds.
        if (firstRun)
        {
            List<int> source = new List<int>();
            for (int i = 0; i < SingleArtifact.GetArtifactCount(); i++)
                source.Add(i);
            while (source.Count > 0)
            {
                int rnd = UnityEngine.Random.Range(0, source.Count);
                possibleArtifacts.Add(source[rnd]);
                source.RemoveAt(rnd);
            }
            PlayerPrefsX.SetIntArray("savArtPos_39jdjjxxqw", possibleArtifacts.ToArray());
        }
        else
        {
            // Returning player: the saved order is used as stored unless a count mismatch was
            // found above.
            possibleArtifacts = new List<int>(PlayerPrefsX.GetIntArray("savArtPos_39jdjjxxqw"));
            // After a mismatch the order is rebuilt. Ids already in artifacts go first in list
            // order, then the remaining ids in random order. With five ids and artifacts holding 3
            // and 1, the result is 3, 1 and then a shuffle of 0, 2 and 4.
            if (!positionsFine)
            {
                List<int> newArtifacts = new List<int>();
                List<int> availableNew = new List<int>();
                for (int i = 0; i < SingleArtifact.GetArtifactCount(); i++)
                    availableNew.Add(i);
                for (int i = 0; i < artifacts.Count; i++)
                {
                    newArtifacts.Add(artifacts[i].sprID);
                    availableNew.Remove(artifacts[i].sprID);
                }
                while (availableNew.Count > 0)
                {
                    int rnd = UnityEngine.Random.Range(0, availableNew.Count);
                    newArtifacts.Add(availableNew[rnd]);
                    availableNew.RemoveAt(rnd);
                }
                // The comma-separated string is built only for the log line.
                string save = "";
                for (int i = 0; i < newArtifacts.Count; i++)
                    save += newArtifacts[i] + ",";
                Log.Error("Resetting possible array, new array is: " + save);
                possibleArtifacts.Clear();
                possibleArtifacts = newArtifacts;
                SaveArtifacts();
            }
        }
    }

    /// <summary>
    /// Writes both lists and the artifact order; unlike the other save methods it does not call
    /// PlayerPrefs.Save.
    /// </summary>
    public void SaveArtifacts()
    {
        SingleArtifact.SaveAll(artifacts, "Orig");
        SingleArtifact.SaveAll(artifactsInChests, "Chest");
        PlayerPrefsX.SetIntArray("savArtPos_39jdjjxxqw", possibleArtifacts.ToArray());
    }

    /// <summary>
    /// Returns collected and required counts of the first artifact with this sprID, or 0 and 0 when
    /// none matches.
    /// </summary>
    public int[] GetArtifactCount(int id)
    {
        int[] value = new int[2];
        for (int i = 0; i < artifacts.Count; i++)
        {
            if (artifacts[i].sprID == id)
            {
                value[0] = artifacts[i].collected;
                value[1] = artifacts[i].requierd;
                break;
            }
        }
        return value;
    }

    /// <summary>
    /// Same lookup as GetArtifactCount, over the chest-side list.
    /// </summary>
    public int[] GetArtifactInChestCount(int id)
    {
        int[] value = new int[2];
        for (int i = 0; i < artifactsInChests.Count; i++)
        {
            if (artifactsInChests[i].sprID == id)
            {
                value[0] = artifactsInChests[i].collected;
                value[1] = artifactsInChests[i].requierd;
                break;
            }
        }
        return value;
    }

    /// <summary>
    /// Removal succeeds only when the id is in both lists; then the first match is removed from
    /// each. The lists are saved whether or not anything was removed, and the result tells the
    /// caller which case happened.
    /// </summary>
    public bool ArtifactSold(int id)
    {
        bool successfulSold = false;
        bool successfulFind = false;
        for (int i = 0; i < artifacts.Count; i++)
            if (artifacts[i].sprID == id)
            {
                successfulFind = true;
                break;
            }
        if (successfulFind)
            for (int i = 0; i < artifactsInChests.Count; i++)
            {
                if (artifactsInChests[i].sprID == id)
                {
                    successfulSold = true;
                    break;
                }
            }

        if (successfulSold)
        {
            for (int i = 0; i < artifacts.Count; i++)
                if (artifacts[i].sprID == id)
                {
                    artifacts.RemoveAt(i);
                    break;
                }

            for (int i = 0; i < artifactsInChests.Count; i++)
                if (artifactsInChests[i].sprID == id)
                {
                    artifactsInChests.RemoveAt(i);
                    break;
                }
        }
        SaveArtifacts();

        return successfulSold;
    }

    /// <summary>
    /// Replaces the list that Start created with the saved chests.
    /// </summary>
    void LoadChests()
    {
        chests = SingleChest.LoadAll();
    }

    public void SaveChests()
    {
        SingleChest.SaveAll(chests);
    }

    /// <summary>
    /// Exactly five upgrades are read. Without a saved array, the current levels are saved first so
    /// the read finds one. The derived gameplay values are then recomputed.
    /// </summary>
    void LoadUpgrades()
    {
        if (!PlayerPrefs.HasKey("upg_levels"))
            SaveUpgrades();
        int[] loadHolder = PlayerPrefsX.GetIntArray("upg_levels");
        for (int i = 0; i < 5; i++)
            upgrades[i].upgLevel = loadHolder[i];
        RefreshUpgrades();
    }

    public void SaveUpgrades()
    {
        int[] saveHolder = new int[5];
        for (int i = 0; i < 5; i++)
            saveHolder[i] = upgrades[i].upgLevel;
        PlayerPrefsX.SetIntArray("upg_levels", saveHolder);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Turns upgrade levels into gameplay values. Level 2 of upgrade 0 gives IDOL_REWARD 150.
    /// Magnet level 3 gives duration 250 and coin bonus 2, and level 4 or higher gives bonus 3.
    /// Invulnerability level 1 gives 100.
    /// </summary>
    public void RefreshUpgrades()
    {
        IDOL_REWARD = 50 + upgrades[0].upgLevel * 50;
        MAGNED_DURATION = 100 + upgrades[1].upgLevel * 50;
        if (upgrades[1].upgLevel < 2) { MAGNET_COIN_BONUS = 1; }
        else if (upgrades[1].upgLevel < 4) { MAGNET_COIN_BONUS = 2; }
        else { MAGNET_COIN_BONUS = 3; }
        INVULNERABILITY_DURATION = 50 + upgrades[2].upgLevel * 50;
        // These checks matter only for levels above 5, which the switch does not handle; such
        // levels keep the spawn start values from before.
        if (upgrades[3].upgLevel >= 1)
            SPAWN_SILVER = true;
        if (upgrades[3].upgLevel >= 3)
            SPAWN_GOLDEN = true;
        // Levels 0 to 5 set both spawn flags and start values explicitly. Going from level 3 to 4
        // lowers GOLDEN_START from 3000 to 2500.
        switch (upgrades[3].upgLevel)
        {
            case 0: SPAWN_SILVER = false; SPAWN_GOLDEN = false; break;
            case 1: SILVER_START = 1500; SPAWN_SILVER = true; SPAWN_GOLDEN = false; break;
            case 2: SILVER_START = 1000; SPAWN_SILVER = true; SPAWN_GOLDEN = false; break;
            case 3: SILVER_START = 1000; GOLDEN_START = 3000; SPAWN_SILVER = true; SPAWN_GOLDEN = true; break;
            case 4: SILVER_START = 1000; GOLDEN_START = 2500; SPAWN_SILVER = true; SPAWN_GOLDEN = true; break;
            case 5: SILVER_START = 1000; GOLDEN_START = 2000; SPAWN_SILVER = true; SPAWN_GOLDEN = true; break;
        }
    }

    /// <summary>
    /// The idol is always added to the pool. Magnet and invulnerability are added once their
    /// upgrades reach level 1, so upgrades must be loaded first.
    /// </summary>
    void SetPowerUpsSpawns()
    {
        SpawningController.i.AddIdolToPool();
        if (upgrades[1].upgLevel >= 1) { SpawningController.i.AddMagnetToSpawnPool(); }
        if (upgrades[2].upgLevel >= 1) { SpawningController.i.AddInvulnerabilityToSpawnPool(); }
    }

    /// <summary>
    /// On first run the current state of every character is saved before each one loads.
    /// </summary>
    public void LoadCharacters()
    {
        if (firstRun) { SaveCharacters(); }
        for (int i = 0; i < characters.Count; i++)
            characters[i].Load();
    }

    public void SaveCharacters()
    {
        for (int i = 0; i < characters.Count; i++)
            characters[i].Save();
    }

    /// <summary>
    /// Copies the selected character's bonus array by position, so GetPlayerBonuses must return at
    /// least 11 values. Index 0 is cast to the ability enum, and indices 2 to 4 become float
    /// bonuses.
    /// </summary>
    public void RefreshCharacterPowerUps()
    {
        int[] tempTransfer = characters[selectedCharacter].GetPlayerBonuses();
        PLAYER_ABILITY = (PLAYER_ABIL)tempTransfer[0];
        playerAbilityRequired = tempTransfer[1];
        COINS_BONUS = tempTransfer[2];
        SCORE_BONUS = tempTransfer[3];
        LUCK_BONUS = tempTransfer[4];
        CHAR_IDOL_REWARD = tempTransfer[5];
        CHAR_MAGNET_DURATION = tempTransfer[6];
        CHAR_MAGNET_COIN_BONUS = tempTransfer[7];
        CHAR_INVULNERABILITY_DURATION = tempTransfer[8];
        CHAR_GOLDEN_COINS_DURATION = tempTransfer[9];
        CHAR_REVIVE_DURATION = tempTransfer[10];
    }

    /// <summary>
    /// A missing music key means no settings were saved yet, so all current defaults are written
    /// before being read back.
    /// </summary>
    void LoadSmall()
    {
        if (!PlayerPrefs.HasKey("set_mus")) { SaveSmall(); }

        musicVolume = PlayerPrefs.GetFloat("set_mus");
        soundVolume = PlayerPrefs.GetFloat("set_sou");
        tutorialOn = PlayerPrefsX.GetBool("set_tut");
        tutorialAbsolved = PlayerPrefsX.GetBool("set_tab");
        // A finished tutorial forces the tutorial off whatever its saved flag says.
        if (tutorialAbsolved)
            tutorialOn = false;
        notificationsOn = PlayerPrefsX.GetBool("set_not");

        selectedCharacter = PlayerPrefs.GetInt("set_char");
    }

    public void SaveSmall()
    {
        PlayerPrefs.SetFloat("set_mus", musicVolume);
        PlayerPrefs.SetFloat("set_sou", soundVolume);
        PlayerPrefsX.SetBool("set_tut", tutorialOn);
        PlayerPrefsX.SetBool("set_tab", tutorialAbsolved);
        PlayerPrefsX.SetBool("set_not", notificationsOn);

        PlayerPrefs.SetInt("set_char", selectedCharacter);
        PlayerPrefs.Save();
    }

    public void SaveLang()
    {
        PlayerPrefs.SetInt("set_lang", (int)lang);
    }

    /// <summary>
    /// Without a saved array the current counts are written first. Coins sit at index 1 and gems at
    /// index 3. Each assignment goes through its property, so loading saves twice; the first save
    /// still carries the old in-memory gem count.
    /// </summary>
    void LoadConsumables()
    {
        if (!PlayerPrefs.HasKey("importantConsumablesDontChange")) { SaveConsumables(); }
        int[] tempTransfer = PlayerPrefsX.GetIntArray("importantConsumablesDontChange");
        currentCoinCount = tempTransfer[1];
        currentGemsCount = tempTransfer[3];
    }

    public void SaveConsumables()
    {
        // Indices 0 and 2 hold random values from 0 to 24561 that the load never reads; a new pair
        // is drawn on each save.
        int[] saveHolder = new int[4];
        saveHolder[0] = UnityEngine.Random.Range(0, 24562);
        saveHolder[1] = currentCoinCount;
        saveHolder[2] = UnityEngine.Random.Range(0, 24562);
        saveHolder[3] = currentGemsCount;
        PlayerPrefsX.SetIntArray("importantConsumablesDontChange", saveHolder);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reads five floats by position. Index 0 holds lifetime distance, 1 lifetime coins, 2 most
    /// coins, 3 best distance and 4 best score. A missing key first saves the current values.
    /// </summary>
    public void LoadStats()
    {
        if (!PlayerPrefs.HasKey("Statistics_Remove->Mourn")) { SaveStats(); }
        float[] tempTransfer = PlayerPrefsX.GetFloatArray("Statistics_Remove->Mourn");
        statLifeDistance = tempTransfer[0];
        // The counts are stored as floats, and the cast back to int truncates.
        statLifeCoins = (int)tempTransfer[1];
        statMostCoins = (int)tempTransfer[2];
        statBestDistance = tempTransfer[3];
        statBestScore = (int)tempTransfer[4];
    }

    public void SaveStats()
    {
        float[] saveHolder = new float[5];
        saveHolder[0] = statLifeDistance;
        saveHolder[1] = statLifeCoins;
        saveHolder[2] = statMostCoins;
        saveHolder[3] = statBestDistance;
        saveHolder[4] = statBestScore;
        PlayerPrefsX.SetFloatArray("Statistics_Remove->Mourn", saveHolder);
        // Objectives are saved along with the stats only when that key already exists.
        if (PlayerPrefs.HasKey("MultiplierNEW")) { ObjectivesController.i.SaveObjectives(); }
        PlayerPrefs.Save(); 
    }

    /// <summary>
    /// Reads legacy keys, with missing ones counting as 0, and writes them into the current
    /// upgrade, stat and consumable saves. The locals share the field names, so the fields are set
    /// through this.
    /// </summary>
    void LoadOld()
    {
        int oldIdolUpgrade = PlayerPrefs.GetInt("IdolUpgrade", 0);
        int oldMagnetUpgrade = PlayerPrefs.GetInt("MagnetUpgrade", 0);
        int oldInvulnerabilityUpgrade = PlayerPrefs.GetInt("InvulnerabilityUpgrade", 0);
        int oldCoinsUpgrade = PlayerPrefs.GetInt("CoinsUpgrade", 0);
        float statLifeDistance = PlayerPrefs.GetFloat("DistanceLifetime", 0);
        int statLifeCoins = PlayerPrefs.GetInt("CoinsLifetime", 0);
        int statMostCoins = PlayerPrefs.GetInt("MostCoins", 0);
        float statBestDistance = PlayerPrefs.GetFloat("BestDistance", 0);
        float statBestScore = PlayerPrefs.GetFloat("BestScore", 0);
        int consumablesMoney = PlayerPrefs.GetInt("TotalCoins", 0);
        int headStart = PlayerPrefs.GetInt("HeadStartAvailable");

        upgrades[0].upgLevel = oldIdolUpgrade;
        upgrades[1].upgLevel = oldMagnetUpgrade;
        upgrades[2].upgLevel = oldInvulnerabilityUpgrade;
        upgrades[3].upgLevel = oldCoinsUpgrade;
        // Any positive legacy head-start count becomes level 1 of the fifth upgrade.
        upgrades[4].upgLevel = headStart > 0 ? 1 : 0;
        SaveUpgrades();

        // The fields must hold the migrated values before SaveStats writes them.
        this.statLifeDistance = statLifeDistance;
        this.statLifeCoins = statLifeCoins;
        this.statMostCoins = statMostCoins;
        this.statBestDistance = statBestDistance;
        this.statBestScore = (int)statBestScore;
        // SaveStats saves the objectives too, so they are loaded first.
        ObjectivesController.i.Init();
        SaveStats();

        // The property setter already saves consumables, so the explicit call after it writes the
        // same values again.
        currentCoinCount = consumablesMoney;
        SaveConsumables();

        // Deleting the marker key keeps later launches from migrating again.
        PlayerPrefs.DeleteKey("AndyTexture");

    }

    /// <summary>
    /// Scrolls the water materials from Time.time, so no offset state is kept between frames.
    /// </summary>
    void Update()
    {
        Vector4 waveSpeed = matWater.GetVector("WaveSpeed");
        float waveScale = matWater.GetFloat("_WaveScale");

        float t = Time.time / 20.0f;
        // t is the time divided by 20. At 40 seconds t is 2, and a wave speed x of 0.3 at scale 1
        // gives an offset of 0.6.
        Vector4 offsetVector = waveSpeed * (t * waveScale);
        // Each component is wrapped into the range 0 to 1, so 1.6 becomes 0.6.
        Vector4 offsetVector4 = new Vector4(Mathf.Repeat(offsetVector.x, 1), Mathf.Repeat(offsetVector.y, 1), Mathf.Repeat(offsetVector.z, 1), Mathf.Repeat(offsetVector.w, 1));
        matWater.SetVector("_WaveOffset", offsetVector4);

        // t * 20 equals Time.time, so the waterfall texture scrolls one unit per second.
        matWaterFall.SetTextureOffset("_MainTex", new Vector2(0, t * 20));
    }
}
