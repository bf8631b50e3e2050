/*
 * Tracks three objective slots, each bound to an entry of a per-multiplier stage table read from
 * an XML text resource, and keeps three parallel views of every slot in step: currentObjectives
 * holds the authoritative values, while objectivesInPause and objectivesInObjectivesInGameWindow
 * mirror them at the same index. Init loads the table and calls LoadProgress, which restores
 * PlayerPrefs state and hands off to LoadObjectives; that method binds the slots and arms per-type
 * checks by storing a slot index and raising a flag. While a run is active, Update polls the armed
 * distance and score checks each frame, and AddValue, AddBoughtPowerUp and AddBoughtOutfits
 * advance counter objectives on outside events. Once all three slots are complete,
 * UpdateProgreeBar raises the multiplier and SetObjectivesOnStart rolls a fresh set through
 * InitObjectives. SaveObjectives writes everything back under fixed keys for slots 0 to 2, so the
 * arrays are expected to hold exactly three slots.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using TMPro;
using UnityEngine;

public class ObjectivesController : MonoBehaviour
{
    /// <summary>
    /// Singleton reference set in Awake. Each newer instance overwrites it, and i returns null
    /// until some instance has woken, so Init and other callers must run after Awake.
    /// </summary>
    private static ObjectivesController _instance;
    public static ObjectivesController i { get { return _instance; } }
    private void Awake()
    {
        _instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

    }
    /// <summary>
    /// Supplies playerDistanceRan, which Update compares against the distance objectives every
    /// frame.
    /// </summary>
    public PlayerController player;
    /// <summary>
    /// Authoritative slot state: current, requested, isCompleted and index, which is the position
    /// of the slot's entry in the stage's multiplierData. Slots 0 to 2 are addressed by fixed index
    /// throughout.
    /// </summary>
    public ObjectiveData[] currentObjectives;
    /// <summary>
    /// Pause-menu views, kept in step with currentObjectives at the same index through
    /// SetObjective, UpdateProgressValues and SetComplete.
    /// </summary>
    public ObjectiveData[] objectivesInPause;
    /// <summary>
    /// In-game window views, updated at the same index and at the same moments as
    /// objectivesInPause.
    /// </summary>
    public ObjectiveData[] objectivesInObjectivesInGameWindow;
    /// <summary>
    /// Three text autosizers that are always refreshed together after objective text changes, so
    /// indexes 0 to 2 must exist.
    /// </summary>
    public TMProTextAutosizer[] txtAutosizer;
    public Animator objectivesAnimator;
    /// <summary>
    /// Activated by UpdateProgreeBar when all three slots are complete and the multiplier rises.
    /// </summary>
    public GameObject newMultiplierParticle;
    [SerializeField]
    public List<MultiplierStage> multiplierLevels;
    /// <summary>
    /// The stage index is currentMultiplier - 1 capped at 20, so multiplier 1 uses entry 0 and
    /// multiplier 25 uses entry 20.
    /// </summary>
    public int currentMultiplier = 1;
   public void Init()
    {
        // The whole stage table comes from the text asset named objectives under Resources,
        // deserialized as an Objectives collection. A missing asset or malformed XML throws here,
        // before any field has been changed.
        XmlSerializer deserializer = new XmlSerializer(typeof(Objectives));
        TextReader reader = new StringReader(Resources.Load<TextAsset>("objectives").text);
        Objectives collection = (Objectives)deserializer.Deserialize(reader);
        reader.Close();
        multiplierLevels = collection.stageData;
        // All check flags are cleared before loading, so that LoadObjectives re-arms only the ones
        // that belong to slots still incomplete.
        canCheckScoreInGame = false;
        canCheckRan = false;
        canCheckRanWithoutPoweUp = false;
        canCheckRanWithoutAnyCoin = false;
        canCheckRanWithoutRevive = false;
        canCheckRanWithoutTripping = false;

        // Must come after multiplierLevels is assigned, because LoadProgress ends in
        // LoadObjectives, which reads the stage table.
        LoadProgress();
    }
    private void Update()
    {
        // Nothing is polled outside a run. Each block below follows one pattern: compare a live
        // value with requested; on success, mark all three views complete, disarm the flag, push a
        // full bar and set the slot index to -1.
        if (UIManager.i.RUNNING)
        {
            if (canCheckRan)
            {
                // Completion needs strictly more than requested: with requested 500, a distance of
                // exactly 500 keeps polling and 500.1 completes.
                if (player.playerDistanceRan > currentObjectives[indexOfRun].requested)
                {
                    ObjectiveCompleted(objectivesInPause[indexOfRun]);
                    objectivesInObjectivesInGameWindow[indexOfRun].SetComplete(false);
                    currentObjectives[indexOfRun].isCompleted = true;
                    canCheckRan = false;
                    UpdateProgressValues(indexOfRun, 1);
                    // Setting -1 makes the progress push below skip this frame, so the full bar
                    // just drawn is not overwritten.
                    indexOfRun = -1;

                }
                if (indexOfRun >= 0)
                {
                    // Partial progress is the plain ratio, for example 250 run of 500 requested
                    // gives 0.5.
                    UpdateProgressValues(indexOfRun, player.playerDistanceRan / currentObjectives[indexOfRun].requested);
                }
            }
            if (canCheckScoreInGame)
            {
                // Score works like distance, with UIManager.i.gameScoreCount under the same strict
                // comparison, the same ratio and the same -1 sentinel.
                if (UIManager.i.gameScoreCount > currentObjectives[indexOfScore].requested)
                {
                    ObjectiveCompleted(objectivesInPause[indexOfScore]);
                    objectivesInObjectivesInGameWindow[indexOfScore].SetComplete(false);
                    currentObjectives[indexOfScore].isCompleted = true;
                    canCheckScoreInGame = false;
                    UpdateProgressValues(indexOfScore, 1);
                    indexOfScore = -1;
                }
                if (indexOfScore >= 0)
                {
                    UpdateProgressValues(indexOfScore, UIManager.i.gameScoreCount / currentObjectives[indexOfScore].requested);
                }
            }
            if (canCheckRanWithoutAnyCoin)
            {
                // Streak objectives measure distance past a baseline: with 1200 run,
                // distanceWithoutCoin at 900 and requested 250, the streak is 300 and completes.
                // The baseline is zeroed when the check is armed and in ResetDistances.
                if (player.playerDistanceRan - distanceWithoutCoin > currentObjectives[indexOfRunWithoutCoin].requested)
                {
                    ObjectiveCompleted(objectivesInPause[indexOfRunWithoutCoin]);
                    objectivesInObjectivesInGameWindow[indexOfRunWithoutCoin].SetComplete(false);
                    currentObjectives[indexOfRunWithoutCoin].isCompleted = true;
                    canCheckRanWithoutAnyCoin = false;
                    UpdateProgressValues(indexOfRunWithoutCoin, 1);
                    indexOfRunWithoutCoin = -1;
                }
                if (indexOfRunWithoutCoin >= 0)
                {
                    UpdateProgressValues(indexOfRunWithoutCoin, (player.playerDistanceRan - distanceWithoutCoin) / currentObjectives[indexOfRunWithoutCoin].requested);
                }
            }
            // The power-up, tripping and revive streaks repeat the coin-streak logic, each with
            // its own baseline and slot index.
            if (canCheckRanWithoutPoweUp)
            {
                if (player.playerDistanceRan - distanceWithoutPowerUp > currentObjectives[indexOfRunWithoutPowerUp].requested)
                {
                    ObjectiveCompleted(objectivesInPause[indexOfRunWithoutPowerUp]);
                    objectivesInObjectivesInGameWindow[indexOfRunWithoutPowerUp].SetComplete(false);
                    currentObjectives[indexOfRunWithoutPowerUp].isCompleted = true;
                    canCheckRanWithoutPoweUp = false;
                    UpdateProgressValues(indexOfRunWithoutPowerUp, 1);
                    indexOfRunWithoutPowerUp = -1;
                }
                if (indexOfRunWithoutPowerUp >= 0)
                {
                    UpdateProgressValues(indexOfRunWithoutPowerUp, (player.playerDistanceRan - distanceWithoutPowerUp) / currentObjectives[indexOfRunWithoutPowerUp].requested);
                }
            }
            if (canCheckRanWithoutTripping)
            {
                if (player.playerDistanceRan - distanceWithoutTrip > currentObjectives[indexOfRunWithoutTripping].requested)
                {
                    ObjectiveCompleted(objectivesInPause[indexOfRunWithoutTripping]);
                    objectivesInObjectivesInGameWindow[indexOfRunWithoutTripping].SetComplete(false);
                    currentObjectives[indexOfRunWithoutTripping].isCompleted = true;
                    canCheckRanWithoutTripping = false;
                    UpdateProgressValues(indexOfRunWithoutTripping, 1);
                    indexOfRunWithoutTripping = -1;
                }
                if (indexOfRunWithoutTripping >= 0)
                {
                    UpdateProgressValues(indexOfRunWithoutTripping, (player.playerDistanceRan - distanceWithoutTrip) / currentObjectives[indexOfRunWithoutTripping].requested);
                }
            }
            if (canCheckRanWithoutRevive)
            {
                if (player.playerDistanceRan - distanceWithoutRevive > currentObjectives[indexOfRunWithoutRevive].requested)
                {
                    ObjectiveCompleted(objectivesInPause[indexOfRunWithoutRevive]);
                    objectivesInObjectivesInGameWindow[indexOfRunWithoutRevive].SetComplete(false);
                    currentObjectives[indexOfRunWithoutRevive].isCompleted = true;
                    canCheckRanWithoutRevive = false;
                    UpdateProgressValues(indexOfRunWithoutRevive, 1);
                    indexOfRunWithoutRevive = -1;

                }
                if (indexOfRunWithoutRevive >= 0)
                {
                    UpdateProgressValues(indexOfRunWithoutRevive, (player.playerDistanceRan - distanceWithoutRevive) / currentObjectives[indexOfRunWithoutRevive].requested);
                }
            }

        }

    }

    /// <summary>
    /// Persists the multiplier, each slot's progress, completion and stage entry index, the
    /// counters and the last skip day. Progress is stored as a float and completion as 1 or 0.
    /// </summary>
    public void SaveObjectives()
    {
        PlayerPrefs.SetInt("MultiplierNEW", currentMultiplier);
        PlayerPrefs.SetFloat("Objective1", currentObjectives[0].current);
        PlayerPrefs.SetFloat("Objective2", currentObjectives[1].current);
        PlayerPrefs.SetFloat("Objective3", currentObjectives[2].current);
        PlayerPrefs.SetInt("Objective1Completed", currentObjectives[0].isCompleted ? 1 : 0);
        PlayerPrefs.SetInt("Objective2Completed", currentObjectives[1].isCompleted ? 1 : 0);
        PlayerPrefs.SetInt("Objective3Completed", currentObjectives[2].isCompleted ? 1 : 0);
        PlayerPrefs.SetInt("Objective1Type", currentObjectives[0].index);
        PlayerPrefs.SetInt("Objective2Type", currentObjectives[1].index);
        PlayerPrefs.SetInt("Objective3Type", currentObjectives[2].index);
        PlayerPrefs.SetInt("OutfitsUnlocked", unlockedOutfits);
        PlayerPrefs.SetInt("AbilityUpgraded", unlockedAbilities);
        PlayerPrefs.SetInt("numberOfGames", numberOfGames);
        PlayerPrefs.SetInt("abilitiesUsed", abilitiesUsed);
        PlayerPrefs.SetInt("reviveUsed", reviveUsed);
        PlayerPrefs.SetInt("headStartUse", headStartUse);
        PlayerPrefs.SetInt("LastSkip", lastSkipDay);
    }

    /// <summary>
    /// Restores everything SaveObjectives writes. On a first launch the defaults are multiplier 1,
    /// slots bound to entries 0, 1 and 2, no progress and zeroed counters.
    /// </summary>
    public void LoadProgress()
    {
        currentMultiplier = PlayerPrefs.GetInt("MultiplierNEW", 1);
        currentObjectives[0].index = PlayerPrefs.GetInt("Objective1Type", 0);
        currentObjectives[1].index = PlayerPrefs.GetInt("Objective2Type", 1);
        currentObjectives[2].index = PlayerPrefs.GetInt("Objective3Type", 2);
        // Three zero indexes are treated as an unusable save and replaced by the default spread,
        // so the slots never all point at the same stage entry.
        if (currentObjectives[0].index == 0 && currentObjectives[1].index == 0 && currentObjectives[2].index == 0)
        {
            currentObjectives[0].index = 0;
            currentObjectives[1].index = 1;
            currentObjectives[2].index = 2;
        }
        currentObjectives[0].current = PlayerPrefs.GetFloat("Objective1", 0);
        currentObjectives[1].current = PlayerPrefs.GetFloat("Objective2", 0);
        currentObjectives[2].current = PlayerPrefs.GetFloat("Objective3", 0);
        currentObjectives[0].isCompleted = (PlayerPrefs.GetInt("Objective1Completed", 0) == 1 ? true : false);
        currentObjectives[1].isCompleted = (PlayerPrefs.GetInt("Objective2Completed", 0) == 1 ? true : false);
        currentObjectives[2].isCompleted = (PlayerPrefs.GetInt("Objective3Completed", 0) == 1 ? true : false);
        unlockedOutfits = PlayerPrefs.GetInt("OutfitsUnlocked", 0);
        unlockedAbilities = PlayerPrefs.GetInt("AbilityUpgraded", 0);
        numberOfGames = PlayerPrefs.GetInt("numberOfGames", 0);
        abilitiesUsed = PlayerPrefs.GetInt("abilitiesUsed", 0);
        reviveUsed = PlayerPrefs.GetInt("reviveUsed", 0);
        headStartUse = PlayerPrefs.GetInt("headStartUse", 0);
        lastSkipDay = PlayerPrefs.GetInt("LastSkip", 0);


        // Binds the slots to the restored stage entries, with resetSkip left at its default of
        // true.
        LoadObjectives();
    }

    /// <summary>
    /// Reloads only slot state, leaving the multiplier, counters and skip day as they are in
    /// memory, and rebinds the slots with resetSkip false.
    /// </summary>
    public void LoadOnlyObjectives()
    {

        currentObjectives[0].index = PlayerPrefs.GetInt("Objective1Type", 0);
        currentObjectives[1].index = PlayerPrefs.GetInt("Objective2Type", 1);
        currentObjectives[2].index = PlayerPrefs.GetInt("Objective3Type", 2);
        currentObjectives[0].current = PlayerPrefs.GetFloat("Objective1", 0);
        currentObjectives[1].current = PlayerPrefs.GetFloat("Objective2", 0);
        currentObjectives[2].current = PlayerPrefs.GetFloat("Objective3", 0);
        currentObjectives[0].isCompleted = (PlayerPrefs.GetInt("Objective1Completed", 0) == 1 ? true : false);
        currentObjectives[1].isCompleted = (PlayerPrefs.GetInt("Objective2Completed", 0) == 1 ? true : false);
        currentObjectives[2].isCompleted = (PlayerPrefs.GetInt("Objective3Completed", 0) == 1 ? true : false);
        if (currentObjectives[0].index == 0 && currentObjectives[1].index == 0 && currentObjectives[2].index == 0)
        {
            currentObjectives[0].index = 0;
            currentObjectives[1].index = 1;
            currentObjectives[2].index = 2;
        }
        LoadObjectives(false);
    }
    /// <summary>
    /// Recomputes both counters from X.i and saves each one at once: unlockedAbilities counts the
    /// first four upgrades entries whose upgLevel is 5, and unlockedOutfits counts the unlocked
    /// characters minus 2.
    /// </summary>
    public void CheckPowerUpsAndChars()
    {

        int upgradedPowerUpsCount = 0;
        // Exactly four entries are read, so upgrades must hold at least four.
        for (int i = 0; i < 4; i++)
        {
            if (X.i.upgrades[i].upgLevel == 5)
            {
                upgradedPowerUpsCount++;
            }
        }
        unlockedAbilities = upgradedPowerUpsCount;
        PlayerPrefs.SetInt("AbilityUpgraded", unlockedAbilities);
        upgradedPowerUpsCount = 0;
        for (int i = 0; i < X.i.characters.Count; i++)
        {
            if (X.i.characters[i].unlocked)
            {
                upgradedPowerUpsCount++;
            }
        }
        // Five unlocked characters give 3 and two give 0; fewer than two give a negative count.
        unlockedOutfits = upgradedPowerUpsCount - 2;
        PlayerPrefs.SetInt("OutfitsUnlocked", unlockedOutfits);

    }
    /// <summary>
    /// Binds each slot and its two views to multiplierLevels[stage].multiplierData[slot index],
    /// pushes the saved progress ratio, then arms the per-frame checks for incomplete distance and
    /// score slots. resetSkip is forwarded to every SetObjective call.
    /// </summary>
    void LoadObjectives(bool resetSkip = true)
    {
        int currentMultiplierIndex = Mathf.Min(20, (currentMultiplier - 1));

        // The counters are recomputed first and the counter objectives synced with them and saved,
        // before the loop below rebinds the slots.
        CheckPowerUpsAndChars();
        AddBoughtPowerUp(false);
        AddBoughtOutfits(false);


        for (int i = 0; i < currentObjectives.Length; i++)
        {
            // All three views receive the same stage entry and the slot's completion flag, so they
            // show the same text and state.
            currentObjectives[i].SetObjective(multiplierLevels[currentMultiplierIndex].multiplierData[currentObjectives[i].index].currentAchievement, multiplierLevels[currentMultiplierIndex].multiplierData[currentObjectives[i].index].requested, multiplierLevels[currentMultiplierIndex].multiplierData[currentObjectives[i].index].resetOnRestart, currentObjectives[i].isCompleted, resetSkip);

            objectivesInPause[i].SetObjective(multiplierLevels[currentMultiplierIndex].multiplierData[currentObjectives[i].index].currentAchievement, multiplierLevels[currentMultiplierIndex].multiplierData[currentObjectives[i].index].requested, multiplierLevels[currentMultiplierIndex].multiplierData[currentObjectives[i].index].resetOnRestart, currentObjectives[i].isCompleted, resetSkip);
            objectivesInObjectivesInGameWindow[i].SetObjective(multiplierLevels[currentMultiplierIndex].multiplierData[currentObjectives[i].index].currentAchievement, multiplierLevels[currentMultiplierIndex].multiplierData[currentObjectives[i].index].requested, multiplierLevels[currentMultiplierIndex].multiplierData[currentObjectives[i].index].resetOnRestart, currentObjectives[i].isCompleted, resetSkip);

            // The bar shows the saved ratio, for example 3 of 10 gives 0.3.
            UpdateProgressValues(i, currentObjectives[i].current / currentObjectives[i].requested);
            // The autosizers are refreshed on every pass of the loop, three times per call, so the
            // text fits after each slot changes.
            txtAutosizer[0].Refresh();
            txtAutosizer[1].Refresh();
            txtAutosizer[2].Refresh();

            // Completed slots stay unarmed. Only the distance and score types get a flag here; the
            // remaining types have no per-frame check, and their progress changes outside Update.
            if (!currentObjectives[i].isCompleted)
            {
                switch (currentObjectives[i].currentObjective)
                {
                    case ObjectiveType.RUN:
                        indexOfRun = i;
                        canCheckRan = true;
                        break;
                    case ObjectiveType.SCORE:
                        indexOfScore = i;
                        canCheckScoreInGame = true;
                        break;
                    case ObjectiveType.RUN_WITHOUT_POWERUP:
                        indexOfRunWithoutPowerUp = i;
                        canCheckRanWithoutPoweUp = true;
                        // Arming a streak zeroes its baseline, so it counts from distance 0.
                        distanceWithoutPowerUp = 0;
                        break;
                    case ObjectiveType.RUN_WITHOUT_COIN:
                        indexOfRunWithoutCoin = i;
                        canCheckRanWithoutAnyCoin = true;
                        distanceWithoutCoin = 0;
                        break;
                    case ObjectiveType.RUN_WITHOUT_REVIVE:
                        indexOfRunWithoutRevive = i;
                        canCheckRanWithoutRevive = true;
                        distanceWithoutRevive = 0;
                        break;
                    case ObjectiveType.RUN_WITHOUT_TRIPPING:
                        indexOfRunWithoutTripping = i;
                        canCheckRanWithoutTripping = true;
                        distanceWithoutTrip = 0;
                        break;
                    case ObjectiveType.USE_REVIVE:
                        break;
                    case ObjectiveType.UNLOCK_OUTFIT:
                        break;
                    case ObjectiveType.UNLOCK_TWO_OUTFITS:
                        break;

                }
            }
        }
    }
    /// <summary>
    /// Each flag pairs with the indexOf field of the same type. The flag is raised only together
    /// with a slot index and cleared when that slot completes. If two slots share a type, the later
    /// slot's index wins and only that slot is polled.
    /// </summary>
    public bool canCheckScoreInGame, canCheckRan, canCheckRanWithoutPoweUp, canCheckRanWithoutAnyCoin, canCheckRanWithoutRevive, canCheckRanWithoutTripping;
    /// <summary>
    /// Baselines subtracted from playerDistanceRan by the streak checks. Each is set to 0 when its
    /// check is armed, and all four are set to 0 in ResetDistances.
    /// </summary>
    public float distanceWithoutCoin, distanceWithoutPowerUp, distanceWithoutRevive, distanceWithoutTrip;
    /// <summary>
    /// Slot index per tracked type; -1 when no slot of that type is being polled.
    /// </summary>
    public int indexOfScore = -1, indexOfRun = -1, indexOfRunWithoutPowerUp = -1, indexOfRunWithoutCoin = -1, indexOfRunWithoutRevive = -1, indexOfRunWithoutTripping = -1;
    /// <summary>
    /// Counters copied into counter objectives by AddBoughtPowerUp and AddBoughtOutfits and
    /// persisted by SaveObjectives.
    /// </summary>
    public int unlockedAbilities = 0, unlockedOutfits = 0;
    private float _fXMaxValue = 0;
    /// <summary>
    /// Zeroes the four streak baselines without touching flags or slot indexes, so armed streaks
    /// then measure from distance 0.
    /// </summary>
    public void ResetDistances()
    {
        distanceWithoutCoin = 0;
        distanceWithoutPowerUp = 0;
        distanceWithoutRevive = 0;
        distanceWithoutTrip = 0;

    }

    public void ObjectivesInScoreStarter()
    {

    }

    IEnumerator FullObjectiveBar()
    {
        yield return null;
    }
    /// <summary>
    /// Persisted by SaveObjectives and restored by LoadProgress.
    /// </summary>
    public int numberOfGames;
    public int abilitiesUsed;
    public int reviveUsed, headStartUse;
    /// <summary>
    /// Slot chosen by the latest SkipObjective call and read by UpdateObjectivesAfterSkip, so it
    /// must be set before that method runs.
    /// </summary>
    public int currentSkippingObjective;
    public IEnumerator ObjectivesInScoreLoad()
    {
        yield return null;
    }
    /// <summary>
    /// When all three slots are complete, rolls a new set and seeds its progress. Otherwise it
    /// recomputes the counters, syncs the counter objectives and redraws every view from its saved
    /// ratio.
    /// </summary>
    public void SetObjectivesOnStart()
    {
        if (currentObjectives[0].isCompleted && currentObjectives[1].isCompleted && currentObjectives[2].isCompleted)
        {
            CheckPowerUpsAndChars();
            InitObjectives();
            for (int i = 0; i < currentObjectives.Length; i++)
            {
                if (currentObjectives[i].currentObjective == ObjectiveType.UNLOCK_TWO_OUTFITS)
                {
                    // Only UNLOCK_TWO_OUTFITS and FULLY_UPGRADED_ALL_POWERUPS start from the
                    // existing counters. Every other type, including UNLOCK_OUTFIT and
                    // FULLY_UPGRADED_POWERUP, starts at 0.
                    currentObjectives[i].current = unlockedOutfits;
                }
                else if (currentObjectives[i].currentObjective == ObjectiveType.FULLY_UPGRADED_ALL_POWERUPS)
                {
                    currentObjectives[i].current = unlockedAbilities;
                }
                else
                {
                    currentObjectives[i].current = 0;
                }
                UpdateProgressValues(i, currentObjectives[i].current / currentObjectives[i].requested);
            }

        }
        else
        {
            CheckPowerUpsAndChars();
            AddBoughtPowerUp(false);
            AddBoughtOutfits(false);
            for (int i = 0; i < currentObjectives.Length; i++)
            {
                // Each of the three views gets the same ratio, for example 40 of 100 gives 0.4.
                currentObjectives[i].RefreshObjectiveOnStart(currentObjectives[i].current / currentObjectives[i].requested);
                objectivesInPause[i].RefreshObjectiveOnStart(currentObjectives[i].current / currentObjectives[i].requested);
                objectivesInObjectivesInGameWindow[i].RefreshObjectiveOnStart(currentObjectives[i].current / currentObjectives[i].requested);

            }
        }

    }

    /// <summary>
    /// Refits the three objective texts without touching objective state.
    /// </summary>
    public void ForceUpdateSizes()
    {

        txtAutosizer[0].Refresh();
        txtAutosizer[1].Refresh();
        txtAutosizer[2].Refresh();
    }
    /// <summary>
    /// Clears every tracker, binds each slot to a fresh stage entry and arms the distance and score
    /// checks for the new set. Below multiplier 21 the choice is fixed, with slot i taking entry i
    /// of stage currentMultiplier - 1. From multiplier 21 on, entries of stage 20 are drawn at
    /// random without repeats.
    /// </summary>
    public void InitObjectives()
    {
        indexOfScore = -1;
        indexOfRun = -1;
        indexOfRunWithoutPowerUp = -1;
        indexOfRunWithoutCoin = -1;
        indexOfRunWithoutRevive = -1;
        indexOfRunWithoutTripping = -1;
        canCheckScoreInGame = false;
        canCheckRan = false;
        canCheckRanWithoutPoweUp = false;
        canCheckRanWithoutAnyCoin = false;
        canCheckRanWithoutRevive = false;
        canCheckRanWithoutTripping = false;
        List<int> indexes = new List<int>();
        // The candidate list holds every entry index of the clamped stage, for example 0 to 5 for
        // six entries. It is consumed only on the random path.
        for (int i = 0; i < multiplierLevels[Mathf.Min((currentMultiplier - 1), 20)].multiplierData.Length; i++)
        {
            indexes.Add(i);
        }
        for (int i = 0; i < currentObjectives.Length; i++)
        {
            // Range with int bounds excludes the maximum, so random is always a valid list
            // position. It is drawn on both paths but used only at multiplier 21 and above.
            int random = UnityEngine.Random.Range(0, indexes.Count);
            if (currentMultiplier >= 21)
            {

                currentObjectives[i].SetObjective(multiplierLevels[20].multiplierData[indexes[random]].currentAchievement, multiplierLevels[20].multiplierData[indexes[random]].requested, multiplierLevels[20].multiplierData[indexes[random]].resetOnRestart, false, true);

                objectivesInPause[i].SetObjective(multiplierLevels[20].multiplierData[indexes[random]].currentAchievement, multiplierLevels[20].multiplierData[indexes[random]].requested, multiplierLevels[20].multiplierData[indexes[random]].resetOnRestart, false, true);
                objectivesInObjectivesInGameWindow[i].SetObjective(multiplierLevels[20].multiplierData[indexes[random]].currentAchievement, multiplierLevels[20].multiplierData[indexes[random]].requested, multiplierLevels[20].multiplierData[indexes[random]].resetOnRestart, false, true);
                currentObjectives[i].index = indexes[random];

                // Remove deletes the first equal value, and the values are unique, so exactly the
                // drawn entry leaves the list. From a list 0 to 5, drawing position 4 removes
                // entry 4 and leaves 0, 1, 2, 3 and 5 for the next slot, so stage 20 needs at
                // least three entries.
                indexes.Remove(indexes[random]);
            }
            else
            {
                // currentMultiplier - 1 is used unclamped here; it stays within 0 to 19 on this
                // path when currentMultiplier is at least 1. The stage needs at least three
                // entries for slots 0 to 2.
                currentObjectives[i].SetObjective(multiplierLevels[currentMultiplier - 1].multiplierData[i].currentAchievement, multiplierLevels[currentMultiplier - 1].multiplierData[i].requested, multiplierLevels[currentMultiplier - 1].multiplierData[i].resetOnRestart, false, true);

                objectivesInPause[i].SetObjective(multiplierLevels[currentMultiplier - 1].multiplierData[i].currentAchievement, multiplierLevels[currentMultiplier - 1].multiplierData[i].requested, multiplierLevels[currentMultiplier - 1].multiplierData[i].resetOnRestart, false, true);
                objectivesInObjectivesInGameWindow[i].SetObjective(multiplierLevels[currentMultiplier - 1].multiplierData[i].currentAchievement, multiplierLevels[currentMultiplier - 1].multiplierData[i].requested, multiplierLevels[currentMultiplier - 1].multiplierData[i].resetOnRestart, false, true);


                currentObjectives[i].index = i;
            }
            // Arms the checks the same way as LoadObjectives but skips the completion check, since
            // every slot was just set with completion false.
            switch (currentObjectives[i].currentObjective)
            {
                case ObjectiveType.RUN:
                    indexOfRun = i;
                    canCheckRan = true;
                    break;
                case ObjectiveType.SCORE:
                    indexOfScore = i;
                    canCheckScoreInGame = true;
                    break;
                case ObjectiveType.RUN_WITHOUT_POWERUP:
                    indexOfRunWithoutPowerUp = i;
                    canCheckRanWithoutPoweUp = true;
                    distanceWithoutPowerUp = 0;
                    break;
                case ObjectiveType.RUN_WITHOUT_COIN:
                    indexOfRunWithoutCoin = i;
                    canCheckRanWithoutAnyCoin = true;
                    distanceWithoutCoin = 0;
                    break;
                case ObjectiveType.RUN_WITHOUT_REVIVE:
                    indexOfRunWithoutRevive = i;
                    canCheckRanWithoutRevive = true;
                    distanceWithoutRevive = 0;
                    break;
                case ObjectiveType.RUN_WITHOUT_TRIPPING:
                    indexOfRunWithoutTripping = i;
                    canCheckRanWithoutTripping = true;
                    distanceWithoutTrip = 0;
                    break;
                case ObjectiveType.USE_REVIVE:
                    break;
                case ObjectiveType.UNLOCK_OUTFIT:
                    break;
                case ObjectiveType.UNLOCK_TWO_OUTFITS:
                    break;

            }
        }
        // Syncs the counter objectives of the new set with the current counters, which can
        // complete them at once, and saves.
        AddBoughtPowerUp(false);
        AddBoughtOutfits(false);
    }
    /// <summary>
    /// Marks the given view complete and, in the game's scene, shows the bottom goal banner. The caller must mark the
    /// other views and set isCompleted itself.
    /// </summary>
    public void ObjectiveCompleted(ObjectiveData objective)
    {
        objective.SetComplete(false);
        if (UIManager.i != null)
            UIManager.i.GameShowBottomObjectives(0f, 2);
    }

    /// <summary>
    /// Sends one ratio to all three bars. The ratio is not clamped here, so AddValue can pass
    /// values above 1, for example 12 of 10 gives 1.2.
    /// </summary>
    public void UpdateProgressValues(int index, float progress)
    {
        currentObjectives[index].UpdateProgressBar(progress);
        objectivesInObjectivesInGameWindow[index].UpdateProgressBar(progress);
        objectivesInPause[index].UpdateProgressBar(progress);

    }
    /// <summary>
    /// Parameterless wrappers for slots 0, 1 and 2, suited to UI event bindings.
    /// </summary>
    public void SkipObjective1()
    {
        SkipObjective(0);
    }

    public void SkipObjective2()
    {
        SkipObjective(1);
    }
    public void SkipObjective3()
    {
        SkipObjective(2);
    }
    /// <summary>
    /// Day of the year, 1 to 366, of the most recent skip. UpdateObjectivesAfterSkip sets it, and
    /// it is persisted only when SaveObjectives next runs.
    /// </summary>
    public int lastSkipDay;
    /// <summary>
    /// When the slot's skipAd object is visible, opens the skip window instead of charging.
    /// Otherwise it charges 5000 coins from X.i, or blinks that slot's cost text when the balance
    /// is short.
    /// </summary>
    public void SkipObjective(int value)
    {
        currentSkippingObjective = value;
        if (currentObjectives[value].skipAd.activeSelf)
        {
            UIController.Instance.OpenSkipWindow(true);
        }
        else
        {
            // A balance of 7200 becomes 2200 and the slot is skipped; a balance of 4999 is
            // refused.
            if (X.i.currentCoinCount >= 5000)
            {
                X.i.currentCoinCount -= 5000;
                UpdateObjectivesAfterSkip();
            }
            else
            {
                UIController.Instance.skipCostTexts[value].gameObject.GetComponent<InsufficientScript>().StartBlinking();
            }
        }
    }

    /// <summary>
    /// Marks the skipped slot complete in every view, stamps the skip day and hides any skip button
    /// still showing, putting the not-completed sprite back at normal scale. It then starts
    /// UpdateProgreeBar to check whether this finished the set.
    /// </summary>
    public void UpdateObjectivesAfterSkip()
    {
        currentObjectives[currentSkippingObjective].SetComplete(true);
        objectivesInObjectivesInGameWindow[currentSkippingObjective].SetComplete(false);
        objectivesInPause[currentSkippingObjective].SetComplete(false);
        lastSkipDay = System.DateTime.Now.DayOfYear;

        for (int i = 0; i < currentObjectives.Length; i++)
        {
            if (currentObjectives[i].skipButton.activeSelf)
            {
                currentObjectives[i].skipButton.SetActive(false);
                currentObjectives[i].notCompletedSprite.transform.localScale = Vector3.one;
                currentObjectives[i].notCompletedSprite.gameObject.SetActive(true);
            }
        }
        StartCoroutine(UpdateProgreeBar());
    }

    /// <summary>
    /// Counts completed slots. When all three are complete, the multiplier rises by one with
    /// particle, sound and analytics, but nothing is saved here.
    /// </summary>
    public IEnumerator UpdateProgreeBar()
    {
        int count = 0;
        for (int i = 0; i < currentObjectives.Length; i++)
        {
            if (currentObjectives[i].isCompleted)
            {
                count++;
            }
        }
        if (count >= 3)
        {
            newMultiplierParticle.SetActive(true);
            currentMultiplier++;
            AudioManager.i.PlaySound(SND_UI.MULTIPLIER);
            ANALYTICS.Log(ANALYTICS.MULTIPL, null, currentMultiplier);
        }
        // The outer loop runs just once, for i = count - 1. The inner loop waits 30 physics steps.
        for (int i = (count - 1); i < count; i++)
        {
            for (int j = 0; j < 30; j++)
            {
                yield return new WaitForFixedUpdate();
            }
        }
        yield return null;
    }

    /// <summary>
    /// With increase true, adds one to unlockedAbilities and saves. Because the branches are
    /// chained with else, only the first incomplete slot of one of the two power-up upgrade types
    /// receives the counter as its progress. Bars are redrawn only on completion, and the method
    /// ends with a save.
    /// </summary>
    public void AddBoughtPowerUp(bool increase)
    {
        if (increase)
        {
            unlockedAbilities++;
            SaveObjectives();
        }
        if ((currentObjectives[0].currentObjective == ObjectiveType.FULLY_UPGRADED_POWERUP || currentObjectives[0].currentObjective == ObjectiveType.FULLY_UPGRADED_ALL_POWERUPS) && !currentObjectives[0].isCompleted)
        {
            currentObjectives[0].current = unlockedAbilities;

            // For example, requested 4 with unlockedAbilities at 4 completes the slot.
            if (currentObjectives[0].current >= currentObjectives[0].requested)
            {
                // The ratio is current/requested, at least 1 here, so every bar shows full.
                UpdateProgressValues(0, currentObjectives[0].current / currentObjectives[0].requested);
                currentObjectives[0].isCompleted = true;
                ObjectiveCompleted(objectivesInPause[0]);
                objectivesInObjectivesInGameWindow[0].SetComplete(false);

            }
        }
        else if ((currentObjectives[1].currentObjective == ObjectiveType.FULLY_UPGRADED_POWERUP || currentObjectives[1].currentObjective == ObjectiveType.FULLY_UPGRADED_ALL_POWERUPS) && !currentObjectives[1].isCompleted)
        {
            currentObjectives[1].current = unlockedAbilities;

            if (currentObjectives[1].current >= currentObjectives[1].requested)
            {
                UpdateProgressValues(1, currentObjectives[1].current / currentObjectives[1].requested);
                currentObjectives[1].isCompleted = true;
                ObjectiveCompleted(objectivesInPause[1]);
                objectivesInObjectivesInGameWindow[1].SetComplete(false);

            }
        }
        else if ((currentObjectives[2].currentObjective == ObjectiveType.FULLY_UPGRADED_POWERUP || currentObjectives[2].currentObjective == ObjectiveType.FULLY_UPGRADED_ALL_POWERUPS) && !currentObjectives[2].isCompleted)
        {
            currentObjectives[2].current = unlockedAbilities;

            if (currentObjectives[2].current >= currentObjectives[2].requested)
            {
                currentObjectives[2].isCompleted = true;
                UpdateProgressValues(2, currentObjectives[2].current / currentObjectives[2].requested);
                objectivesInObjectivesInGameWindow[2].SetComplete(false);
                ObjectiveCompleted(objectivesInPause[2]);
            }
        }
        SaveObjectives();
    }

    /// <summary>
    /// Same flow as AddBoughtPowerUp, using the two outfit types and unlockedOutfits, except that
    /// no bar is updated even on completion.
    /// </summary>
    public void AddBoughtOutfits(bool increase)
    {
        Log.State("Skin bought");
        if (increase)
        {
            unlockedOutfits++;
            SaveObjectives();
        }
        if ((currentObjectives[0].currentObjective == ObjectiveType.UNLOCK_OUTFIT || currentObjectives[0].currentObjective == ObjectiveType.UNLOCK_TWO_OUTFITS) && !currentObjectives[0].isCompleted)
        {
            currentObjectives[0].current = unlockedOutfits;

            if (currentObjectives[0].current >= currentObjectives[0].requested)
            {
                currentObjectives[0].isCompleted = true;
                ObjectiveCompleted(objectivesInPause[0]);
                objectivesInObjectivesInGameWindow[0].SetComplete(false);
            }
        }
        else if ((currentObjectives[1].currentObjective == ObjectiveType.UNLOCK_OUTFIT || currentObjectives[1].currentObjective == ObjectiveType.UNLOCK_TWO_OUTFITS) && !currentObjectives[1].isCompleted)
        {
            currentObjectives[1].current = unlockedOutfits;

            if (currentObjectives[1].current >= currentObjectives[1].requested)
            {
                currentObjectives[1].isCompleted = true;
                ObjectiveCompleted(objectivesInPause[1]);
                objectivesInObjectivesInGameWindow[1].SetComplete(false);
            }
        }
        else if ((currentObjectives[2].currentObjective == ObjectiveType.UNLOCK_OUTFIT || currentObjectives[2].currentObjective == ObjectiveType.UNLOCK_TWO_OUTFITS) && !currentObjectives[2].isCompleted)
        {
            currentObjectives[2].current = unlockedOutfits;

            if (currentObjectives[2].current >= currentObjectives[2].requested)
            {
                currentObjectives[2].isCompleted = true;
                objectivesInObjectivesInGameWindow[2].SetComplete(false);
                ObjectiveCompleted(objectivesInPause[2]);
            }
        }
        SaveObjectives();
    }
    /// <summary>
    /// Adds value to the first incomplete slot of the given type and redraws its bars; unlike the
    /// bought-item methods, it does not save. For example, requested 3 and current 2 with value 1
    /// gives 3, which completes the slot and pushes a ratio of 1.
    /// </summary>
    public void AddValue(ObjectiveType increaseType, int value)
    {
        if (currentObjectives[0].currentObjective == increaseType && !currentObjectives[0].isCompleted)
        {
            currentObjectives[0].current += value;

            if (currentObjectives[0].current >= currentObjectives[0].requested)
            {
                currentObjectives[0].isCompleted = true;
                ObjectiveCompleted(objectivesInPause[0]);
                objectivesInObjectivesInGameWindow[0].SetComplete(false);
            }
            UpdateProgressValues(0, currentObjectives[0].current / currentObjectives[0].requested);
            // Returning here credits one slot per call, even when a later slot has the same type.
            return;
        }
        if (currentObjectives[1].currentObjective == increaseType && !currentObjectives[1].isCompleted)
        {
            currentObjectives[1].current += value;

            if (currentObjectives[1].current >= currentObjectives[1].requested)
            {
                currentObjectives[1].isCompleted = true;
                ObjectiveCompleted(objectivesInPause[1]);
                objectivesInObjectivesInGameWindow[1].SetComplete(false);
            }
            UpdateProgressValues(1, currentObjectives[1].current / currentObjectives[1].requested);
            return;
        }
        if (currentObjectives[2].currentObjective == increaseType && !currentObjectives[2].isCompleted)
        {
            currentObjectives[2].current += value;

            if (currentObjectives[2].current >= currentObjectives[2].requested)
            {
                currentObjectives[2].isCompleted = true;
                objectivesInObjectivesInGameWindow[2].SetComplete(false);
                ObjectiveCompleted(objectivesInPause[2]);
            }
            UpdateProgressValues(2, currentObjectives[2].current / currentObjectives[2].requested);
        }
    }
}
