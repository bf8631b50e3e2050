/*
 * Builds object pools at Awake and hands out members on request. The pools hold road pieces,
 * obstacle patterns, obstacles, coins, power-ups, chests and decor sets. A pooled object counts as
 * free while it is inactive; most getters gather the free members of the relevant pools, pick one
 * with Random, and when none is free instantiate a prefab and add it, still inactive, to that
 * pool. SpawnNextPlatform starts a coroutine that picks the next road piece from
 * X.i.CURRENT_ENVIRONMENT, X.i.CURRENT_PLATFORM_THEME and X.i.CURRENT_PATTERN_TYPE, then parents,
 * moves, rotates and activates it over several frames. The road pickers write the chosen piece's
 * theme back to X.i.CURRENT_PLATFORM_THEME, so each pick steers the next call's branch.
 * GetRandomAbility chooses between chests and the power-ups registered through the Add methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class SpawningController: MonoBehaviour{
    
    /// <summary>
    /// Signature of the callbacks held in spawnedPlatformsOnScene; SpawnStarter invokes them with
    /// no arguments before it shows the temple starter.
    /// </summary>
    public delegate void SpawnedPlatforms();

    /// <summary>
    /// Assigned in Awake and read back through the i property, so i returns null until this
    /// component's Awake has run. If a second instance wakes, it overwrites this field and callers
    /// reach the later one.
    /// </summary>
    private static SpawningController _instance;
    
    [Header("Important!")]
    public PatternType lastPlatformType;
    /// <summary>
    /// Each road picker stores the PlatformScript of the piece it returns here, fallback pieces
    /// included. The transition pieces chosen directly in enSpawnNextPlatform do not update it, so
    /// after a rock transition it still points at the previous pick.
    /// </summary>
    public PlatformScript currentSpawnPlatform; 
    /// <summary>
    /// Scene object that SpawnStarter switches on together with the spawningColliderLeft of its
    /// PlatformScript.
    /// </summary>
    public GameObject templeStarter;
    /// <summary>
    /// Hidden at the start of GetPoolsOfObjects, shown on the first tutorial segment in
    /// enSpawnNextPlatform, and hidden again by SpawnStarter if it is active.
    /// </summary>
    public GameObject tutorialObject;
    /// <summary>
    /// Must be assigned before Awake: GetPoolsOfObjects reads its removerCollider for tunnel
    /// particle triggers. The other methods read its running distance, chest flags, magnet flag and
    /// movement state.
    /// </summary>
    public PlayerController player;
    
    /// <summary>
    /// Read-only access to the instance registered in Awake; there is no setter, so only Awake
    /// changes what callers get.
    /// </summary>
    public static SpawningController i{
        get{
            return _instance;
        }
    }
    
    [Header("Materials")]
    public Material[] materialsInScene;
    
    [Header("Road prefabs")]
    public GameObject[] simpleRoads;
    /// <summary>
    /// There are no left-road prefabs: the right-road arrays feed both the right pools and, through
    /// mirrored copies, the left pools.
    /// </summary>
    public GameObject[] simpleRightRoads;
    public GameObject[] simpleTRoads;
    /// <summary>
    /// Each bend and curve prefab is pooled twice, once as is for the R pool and once mirrored for
    /// the L pool.
    /// </summary>
    public GameObject[] simpleBendRoads;
    public GameObject[] simpleCurvedRoads;
    
    [Space]
    public GameObject[] ruinedRoads;
    public GameObject[] ruinedRightRoads;
    public GameObject[] ruinedTRoads;
    public GameObject[] ruinedBendRoads;
    public GameObject[] ruinedCurvedRoads;
    
    [Space]
    public GameObject[] rockRoads;
    public GameObject[] rockRightRoads;
    public GameObject[] rockBendRoads;
    
    [Space]
    public GameObject[] woodenRoads;
    public GameObject[] woodenRightRoads;
    public GameObject[] woodenTRoads;
    public GameObject[] woodenBendRoads;
    public GameObject[] woodenBendUpRoads;
    
    [Space]
    public GameObject[] stairsRoads;
    /// <summary>
    /// The two transition prefabs are instantiated once each. enSpawnNextPlatform uses an instance
    /// only while it is inactive, so at most one of each can be on the path at a time.
    /// </summary>
    public GameObject templeToRockRoad;
    public GameObject rockToTempleRoad;
    /// <summary>
    /// The zigurat prefabs are instantiated once each. GetNextFreeSimpleRoad offers them as
    /// straight candidates outside environments 3 and 4, and only while inactive.
    /// </summary>
    public GameObject ziguratNormalPrefab;
    public GameObject ziguratRuinedPrefab;
    public GameObject zigzagNormalPrefab;
    
    [Header("Parents")]
    public Transform trActivePath;
    public Transform trPoolPath;
    public Transform trPoolObstacles;
    public Transform trPoolCollectables;
    
    [Header("Patterns")]
    public GameObject[] templeSimplePatterns;
    public GameObject[] templeSideHolePatterns;
    public GameObject[] templeHolePatterns;
    public GameObject[] templeRightPatterns;
    public GameObject[] templeTPatterns;
    public GameObject[] stairsUpPatterns;
    public GameObject[] stairsDownPatterns;
    public GameObject[] ziguratPatterns;
    public GameObject[] bendPatterns;
    public GameObject[] bendRockPatterns;
    public GameObject[] bendBigPatterns;
    public GameObject[] bendUpPatterns;
    public GameObject[] bendHolePatterns;
    public GameObject[] curvedUpPattern;
    public GameObject[] curvedDownPattern;
    
    [Header("Obstacles")]
    public GameObject[] simpleJumpObstacles;
    public GameObject[] simpleSlideObstacles;
    public GameObject[] tunelJumpObstacles;
    public GameObject[] tunelSlideObstacles;
    public GameObject[] simpleTripObstacles;
    public GameObject[] simpleSpikeObstacles;
    
    [Header("ObstaclesWithInvulnerabilityRoad")]
    public List<GameObject> sprintingRoads = new List<GameObject>(); 
    
    [Header("Decors")]
    public GameObject[] jungleNormalDecors;
    public GameObject[] jungleCornerDecors;
    public GameObject[] jungleTDecors;
    public GameObject[] jungleStairsUpDecors;
    public GameObject[] jungleStairsDownDecors;
    public GameObject[] jungleBendDecors;
    public GameObject[] jungleBendUpDecors;
    public GameObject[] jungleCurveUpDecors;
    public GameObject[] jungleCurveDownDecors;
    [Space]
    public GameObject[] seaNormalDecors;
    public GameObject[] seaTDecors;
    public GameObject[] seaBendDecors;
    public GameObject[] seaBendBigDecors;
    public GameObject[] tunelCornerDecors;
    public GameObject[] tunelTDecors;
    public GameObject[] tunelGoldCornerDecors;
    public GameObject[] tunelGoldTDecors;
    
    
    [Header("Presets")]
    public GameObject[] classicRightDecors;
    public GameObject[] classicStraightDecors;
    public GameObject[] classicTDecors;
    public GameObject[] classicZigZagDecors;
    public GameObject[] classicBendDecors;
    public GameObject[] classicBendBigDecors;
    [Space]
    public GameObject[] islandsBridgesDecors;
    public GameObject[] islandsRightDecors;
    public GameObject[] islandsStraightDecors;
    public GameObject[] islandsTDecors;
    public GameObject[] islandsZigZagDecors;
    public GameObject[] islandsBendDecors;
    public GameObject[] islandsBendBigDecors;
    /// <summary>
    /// The tunnel starters exist once each and are handed out by GetTunelStarter. jungleStarter is
    /// instead pooled twice in jungleStarterSpawned and grown on demand.
    /// </summary>
    public GameObject tunelStarter;
    public GameObject tunelGoldStarter;
    public GameObject jungleStarter;
    
    [Header("Coins")]
    public GameObject coinsPrefabs;
    public GameObject idolPrefab;
    public GameObject magnetPrefab;
    public GameObject invulnerabilityPrefab;
    
    [Header("Chests")]
    public GameObject chestBronzePrefab;
    public GameObject chestSilverPrefab;
    public GameObject chestGoldenPrefab;

    [Header("Pools")]
    public List<GameObject> poolOfSimpleRoads;
    public List<GameObject> poolOfSimpleRightRoads;
    public List<GameObject> poolOfSimpleLeftRoads;
    public List<GameObject> poolOfSimpleTRoads;
    public List<GameObject> poolOfSimpleBendR;
    public List<GameObject> poolOfSimpleBendL;
    public List<GameObject> poolOfSimpleCurveR;
    public List<GameObject> poolOfSimpleCurveL;
    
    public List<GameObject> poolOfRuinedRoads;
    public List<GameObject> poolOfRuinedRightRoads;
    public List<GameObject> poolOfRuinedLeftRoads;
    public List<GameObject> poolOfRuinedTRoads;
    public List<GameObject> poolOfRuinedBendR;
    public List<GameObject> poolOfRuinedBendL;
    public List<GameObject> poolOfRuinedCurveR;
    public List<GameObject> poolOfRuinedCurveL;
    
    public List<GameObject> poolOfRockRoads;
    public List<GameObject> poolOfRockRightRoads;
    public List<GameObject> poolOfRockLeftRoads;
    public List<GameObject> poolOfRockBendR;
    public List<GameObject> poolOfRockBendL;
    
    public List<GameObject> poolOfWoodenRoads;
    public List<GameObject> poolOfWoodenRightRoads;
    public List<GameObject> poolOfWoodenLeftRoads;
    public List<GameObject> poolOfWoodenTRoads;
    public List<GameObject> poolOfWoodenBendL;
    public List<GameObject> poolOfWoodenBendR;
    public List<GameObject> poolOfWoodenBendUpL;
    public List<GameObject> poolOfWoodenBendUpR;
    
    public List<GameObject> poolOfStairsRoads;
    /// <summary>
    /// Single instances of the transition, zigurat and zigzag prefabs, made in GetPoolsOfObjects
    /// and never re-created.
    /// </summary>
    public GameObject templeToRockSpawned;
    public GameObject rockToTempleSpawned;
    public GameObject ziguratNormalSpawned;
    public GameObject ziguratRuinedSpawned;
    public GameObject zigzagNormalSpawned;
    
    
    public List<GameObject> poolOfSimpleJumpObstacles;
    public List<GameObject> poolOfSimpleSlideObstacles;
    public List<GameObject> poolOfTunelJumpObstacles;
    public List<GameObject> poolOfTunelSlideObstacles;
    public List<GameObject> poolOfSimpleTripObstacles;
    public List<GameObject> poolOfSimpleSpikeObstacles;
    /// <summary>
    /// Power-ups GetRandomAbility may return. The Add methods fill it, and each successful pick
    /// removes one entry, so an entry is offered once per Add call.
    /// </summary>
    public List<GameObject> availablePowerUps;
    
    /// <summary>
    /// Coin pool cycled by GetFreeCoin through nextCoinIndex. It grows whenever the coin at the
    /// cursor is still active.
    /// </summary>
    public List<GameObject> poolOfCoins;
    
    public GameObject magnetSpawned;
    public GameObject idolSpawned;
    public GameObject invulnerabilitySpawned;
    
    [Space]
    public List<GameObject> poolOfTempleSimple; 
    public List<GameObject> poolOfTempleSideHole; 
    public List<GameObject> poolOfTempleHole; 
    public List<GameObject> poolOfTempleRight; 
    public List<GameObject> poolOfTempleT; 
    public List<GameObject> poolOfStairsUp; 
    public List<GameObject> poolOfStairsDown; 
    
    [Space]
    public List<GameObject> poolPatternBend; 
    public List<GameObject> poolPatternBendRock;
    public List<GameObject> poolPatternBendBig; 
    public List<GameObject> poolPatternBendUp; 
    public List<GameObject> poolPatternBendHole; 
    public List<GameObject> poolPatternCurvedUp; 
    public List<GameObject> poolPatternCurvedDown; 
    
    [Space]
    public List<GameObject> poolOfClassicRight; 
    public List<GameObject> poolOfclassicStraight; 
    public List<GameObject> poolOfclassicT; 
    public List<GameObject> poolOfclassicZigZag; 
    public List<GameObject> poolOfclassicBend; 
    public List<GameObject> poolOfclassicBendBig; 
    
    
    [Space]
    public List<GameObject> poolOfislandsBridges; 
    public List<GameObject> poolOfislandsRight; 
    public List<GameObject> poolOfislandsStraight;
    public List<GameObject> poolOfislandsT; 
    public List<GameObject> poolOfIslandsZigZag; 
    public List<GameObject> poolOfIslandsBend; 
    public List<GameObject> poolOfIslandsBendBig; 
    
    public List<GameObject> poolOfJungleNormal; 
    public List<GameObject> poolOfJungleCorner; 
    public List<GameObject> poolOfJungleT; 
    public List<GameObject> poolOfJungleStairsUp;
    public List<GameObject> poolOfJungleStairsDown;
    /// <summary>
    /// Holds two pre-made jungle starters; GetJungleStarter appends another whenever both are
    /// active.
    /// </summary>
    public List<GameObject> jungleStarterSpawned; 
    public List<GameObject> poolOfJungleBend; 
    public List<GameObject> poolOfJungleBendUp; 
    public List<GameObject> poolOfJungleCurveUp; 
    public List<GameObject> poolOfJungleCurveDown;

    public List<GameObject> poolOfTunelCorner;
    public List<GameObject> poolOfTunelT;
    /// <summary>
    /// Each tunnel starter is a single object, and GetTunelStarter returns it without checking
    /// whether it is already active.
    /// </summary>
    public GameObject tunelStarterSpawned;
    public List<GameObject> poolOfGoldTunelCorner;
    public List<GameObject> poolOfGoldTunelT;
    public GameObject tunelGoldStarterSpawned;

    /// <summary>
    /// Sea decor pools start with two copies per prefab. GetSeaNormalDecor, GetSeaTDecor and
    /// GetSeaBendDecor grow them from element [0] of the matching array.
    /// </summary>
    public List<GameObject> seaNormalSpawned;
    public List<GameObject> seaTSpawned;
    public List<GameObject> seaBendSpawned;
    public List<GameObject> seaBendBigSpawned;
    
    
    public List<GameObject> poolOfZiguratPatterns;
    /// <summary>
    /// Index 0 bronze, 1 silver, 2 golden, fixed by the order of the Add calls in
    /// GetPoolsOfObjects.
    /// </summary>
    public List<GameObject> availableChests;
    
    private List<GameObject> _listOfAvailablePowerUps = new List<GameObject>(); //!NEPOUZIVAJ! -
    
    /// <summary>
    /// Starts the placement coroutine and returns at once, so the piece appears several frames
    /// later. onComplete, when given, runs only after the piece is active and its path reset.
    /// straight goes to the road pickers, where false lets stairs pieces join the candidates.
    /// </summary>
    public void SpawnNextPlatform(Transform positionForSpawn, bool straight,Action onComplete=null){
        StartCoroutine(enSpawnNextPlatform(positionForSpawn, straight, onComplete));
    }
    
    /// <summary>
    /// Chooses the next road piece from the values in X.i, then places it. positionForSpawn is read
    /// several frames after the call, so the piece takes that transform's pose at that moment, not
    /// at call time.
    /// </summary>
    private IEnumerator enSpawnNextPlatform(Transform positionForSpawn, bool straight,Action onComplete=null){
        
        // This first wait always moves the choice to the end of the frame, so a call made
        // mid-frame never places a piece in that same frame.
        yield return new WaitForEndOfFrame();
        // A chosen piece stays free until it is active, so a second request waits until the
        // piece of the first one is placed.
        while (_objPlacing != null) yield return new WaitForEndOfFrame();
        GameObject objectToSpawn = null;
        // Both counters grow on every call, tutorial calls included. The theme counter is reset on
        // stairs and on each rock transition; SEGMENT_COUNTER is reset whenever the environment
        // changes.
        _iCounterForThemeChange++;
        X.i.SEGMENT_COUNTER++;
        // On the first segment of the first tutorial game, before the player's tutorialPhase
        // reaches 2, no road is placed. The tutorial object and text are shown instead, and
        // onComplete is not invoked for this call.
        if ((X.i.TUTORIAL_GAME_1 && !X.i.TUTORIAL_GAME_2 && X.i.SEGMENT_COUNTER == 1 && player.tutorialPhase<2)){
            tutorialObject.SetActive(true);
            UIManager.i.GameTutorialShowText(0, 2);
            
        }
        else{
            
            // Stairs reset the theme counter on every call. A temple-to-rock transition can
            // therefore first happen on the third non-stairs segment after the stairs.
            if (X.i.CURRENT_PLATFORM_THEME == PlatformTheme.STAIRS_DOWN || X.i.CURRENT_PLATFORM_THEME == PlatformTheme.STAIRS_UP){
                _iCounterForThemeChange = 0;
                //we are going up no options 
                
                // temple or ruined
                if (X.i.CURRENT_PLATFORM_THEME == PlatformTheme.STAIRS_UP && Random.value > 0.5f && X.i.CURRENT_ENVIRONMENT==3){
                    print("no a mam ist do tunela");
                    
                    // The environment changes only after more than 10 segments, with odds rising
                    // each segment: Random.value * 20 must exceed 20 - SEGMENT_COUNTER. At 11 that
                    // needs a value above 0.45 (about 55%), at 15 above 0.25 (about 75%). From 20
                    // on, the right side is zero or less, so only a value of exactly 0 fails.
                    if (X.i.SEGMENT_COUNTER > 10 && Random.value * 20 > (20 - X.i.SEGMENT_COUNTER)){
                        
                        // Here CHANGING_FORWARD moves environment 3 to 4; otherwise it moves to 2.
                        if (X.i.CHANGING_FORWARD){
                            X.i.CURRENT_ENVIRONMENT = 4;
                        }
                        else{
                            X.i.CURRENT_ENVIRONMENT = 2;
                        }
                        
                        X.i.SEGMENT_COUNTER = 0;
                    }
                    
                    // Setting TUNEL_STARTER before the pick keeps T roads out of
                    // GetNextFreeSimpleRoad's candidates. If the environment just became 4, only
                    // right and left turns remain, since that picker offers no straights, curves,
                    // bends or stairs in 4.
                    X.i.CURRENT_PATTERN_TYPE = PatternType.TUNEL_STARTER;
                    objectToSpawn = GetNextFreeSimpleRoad(straight);
                }
                else{
                    switch (X.i.CURRENT_ENVIRONMENT){
                        // In environment 1 on stairs, simple and wooden pieces are an even split.
                        case 1: // we are in temple
                            if (Random.value > 0.5f){ //temple
                                objectToSpawn = GetNextFreeSimpleRoad(straight);
                            }
                            else{ //wooden
                                objectToSpawn = GetNextFreeWoodenRoad(straight);
                            }

                            break;
                        case 2:
                            // Environment 2 on stairs may move to 3 (forward) or 1 (backward) by
                            // the same odds. After a change it always takes a simple road, picked
                            // with the new environment already set.
                            if (X.i.SEGMENT_COUNTER > 10 && Random.value * 20 > (20 - X.i.SEGMENT_COUNTER)){
                                
                                if (X.i.CHANGING_FORWARD){
                                    X.i.CURRENT_ENVIRONMENT = 3;
                                }
                                else{
                                    X.i.CURRENT_ENVIRONMENT = 1;
                                }
                                
                                X.i.SEGMENT_COUNTER = 0;
                                objectToSpawn = GetNextFreeSimpleRoad(straight);
                            }
                            else{
                                if (Random.value > 0.5f){ //temple
                                    objectToSpawn = GetNextFreeSimpleRoad(straight);
                                }
                                else{ //wooden
                                    objectToSpawn = GetNextFreeWoodenRoad(straight);
                                }
                            }
                            break;
                        // In environment 3 on stairs, simple and ruined pieces are an even split.
                        case 3: //we are in ruined 
                            if (Random.value > 0.5f){
                                objectToSpawn = GetNextFreeSimpleRoad(straight);
                            }
                            else{
                                objectToSpawn = GetNextFreeRuinedRoad(straight);
                            }

                            break;
                        // Covers environment 4 and any value not listed, with the same
                        // simple/ruined split as environment 3.
                        default: //temple
                            if (Random.value > 0.5f){ //temple
                                objectToSpawn = GetNextFreeSimpleRoad(straight);
                            }
                            else{
                                objectToSpawn = GetNextFreeRuinedRoad(straight);
                            }

                            break;
                    }
                }
                
                
            }
            else{
               // we are not going up or down
                switch (X.i.CURRENT_ENVIRONMENT){
                    // Environment 1 branches on the theme that the previous pick, or a transition,
                    // left in X.i.CURRENT_PLATFORM_THEME.
                    case 1: //temple
                        
                        if (X.i.CURRENT_PLATFORM_THEME == PlatformTheme.NORMAL){
                            // A rock stretch needs four things: at least three calls since the
                            // last theme change, a successful coin flip, the single transition
                            // instance being free, and a pattern other than TUNEL. Example: if the
                            // counter was reset to 0 on call N, call N+3 is the first eligible
                            // one.
                            if (_iCounterForThemeChange >= 3 && Random.value > 0.5f && !templeToRockSpawned.activeSelf && X.i.CURRENT_PATTERN_TYPE!=PatternType.TUNEL){ //rock
                                objectToSpawn = templeToRockSpawned;
                                // The transition sets the theme itself, so the next call enters
                                // the ROCK branch. currentSpawnPlatform is left unchanged in this
                                // path.
                                _iCounterForThemeChange = 0;
                                X.i.CURRENT_PLATFORM_THEME = PlatformTheme.ROCK;
                            }
                            else{
                                objectToSpawn = GetNextFreeSimpleRoad(straight);

                                // After a simple road, environment 1 may move to 2 by the same
                                // rule of more than 10 segments. It also turns CHANGING_FORWARD
                                // on, so later environment changes on stairs head forward.
                                if (X.i.SEGMENT_COUNTER > 10 && Random.value * 20 > (20 - X.i.SEGMENT_COUNTER)){
                                    
                                    if (!X.i.CHANGING_FORWARD){
                                        X.i.CHANGING_FORWARD = true;
                                    }
                                    
                                    X.i.CURRENT_ENVIRONMENT = 2;
                                    X.i.SEGMENT_COUNTER = 0;
                                }
                            }
                        }
                        else if (X.i.CURRENT_PLATFORM_THEME == PlatformTheme.ROCK_TO_TEMPLE){ //temple
                            // After the rock exit a simple road follows. The picker then replaces
                            // the theme with that piece's own platformTheme, which moves this
                            // branch's state on.
                            objectToSpawn = GetNextFreeSimpleRoad(straight);
                            
                            if (X.i.SEGMENT_COUNTER > 10 && Random.value * 20 > (20 - X.i.SEGMENT_COUNTER)){
                                
                                if (!X.i.CHANGING_FORWARD){
                                    X.i.CHANGING_FORWARD = true;
                                }
                                
                                X.i.CURRENT_ENVIRONMENT = 2;
                                X.i.SEGMENT_COUNTER = 0;
                            }
                        }
                        else if (X.i.CURRENT_PLATFORM_THEME == PlatformTheme.ROCK){
                            // Leaving rock needs a strictly greater count than entering it (> 3
                            // rather than >= 3). The return transition is possible no earlier than
                            // the fourth call after the entry piece.
                            if (_iCounterForThemeChange > 3 && Random.value > 0.5f && !rockToTempleSpawned.activeSelf) { //temple
                                objectToSpawn = rockToTempleSpawned;
                                _iCounterForThemeChange = 0;
                                X.i.CURRENT_PLATFORM_THEME = PlatformTheme.ROCK_TO_TEMPLE;
                            }
                            else{
                                // The rock picker offers no stairs, so a rock stretch never
                                // climbs.
                                objectToSpawn = GetNextFreeRockRoad(straight);
                            }
                        }
                        else if (X.i.CURRENT_PLATFORM_THEME == PlatformTheme.WOODEN){ //wooden
                            // A wooden stretch in environment 1 can also move to environment 2,
                            // but unlike the simple branch it leaves CHANGING_FORWARD as it was.
                            objectToSpawn = GetNextFreeWoodenRoad(straight);
                            
                            if (X.i.SEGMENT_COUNTER > 10 && Random.value * 20 > (20 - X.i.SEGMENT_COUNTER)){
                                
                                X.i.CURRENT_ENVIRONMENT = 2;
                                X.i.SEGMENT_COUNTER = 0;
                            }
                        }

                        break;
                    // Environment 2 changes neither environment nor theme here; it continues the
                    // current theme with a simple or wooden piece.
                    case 2:
                        if (X.i.CURRENT_PLATFORM_THEME == PlatformTheme.NORMAL){ // temple
                            objectToSpawn = GetNextFreeSimpleRoad(straight);
                        }
                        else if (X.i.CURRENT_PLATFORM_THEME == PlatformTheme.WOODEN){ //wooden
                            objectToSpawn = GetNextFreeWoodenRoad(straight);
                        }

                        break;
                    // Environments 3, 4 and any other value continue NORMAL with simple pieces and
                    // RUINED with ruined ones.
                    default: //ruined
                        if (X.i.CURRENT_PLATFORM_THEME == PlatformTheme.NORMAL){
                            objectToSpawn = GetNextFreeSimpleRoad(straight);

                        }
                        else if (X.i.CURRENT_PLATFORM_THEME == PlatformTheme.RUINED){
                            objectToSpawn = GetNextFreeRuinedRoad(straight);
                        }

                        break;
                }
            }
            
            
            // Marks the chosen piece as being placed; other runs of this coroutine wait on this
            // field before they choose.
            _objPlacing = objectToSpawn;
            // Each step is one frame apart, and the piece is moved while still inactive, so it
            // first shows up already at its target position and rotation. Activation follows four
            // end-of-frame waits, and onComplete six.
            yield return new WaitForEndOfFrame();
            objectToSpawn.transform.SetParent(trActivePath);
            
            yield return new WaitForEndOfFrame();
            objectToSpawn.transform.position = positionForSpawn.position;
            
            yield return new WaitForEndOfFrame();
            objectToSpawn.transform.rotation = positionForSpawn.rotation;
            yield return new WaitForEndOfFrame();
            // Activation claims the piece: from here every picker skips it because activeSelf is
            // true. _objPlacing can be cleared right after for that reason.
            objectToSpawn.SetActive(true);
            _objPlacing = null;
            yield return new WaitForEndOfFrame();
            // The path on the platform is reset one frame after activation, once the piece stands
            // active in its final pose.
            objectToSpawn.GetComponent<PlatformScript>().platformPath.Reset();
            yield return new WaitForEndOfFrame();
            
            if (onComplete!=null){
                onComplete.Invoke();
            }
        }
        
    }

    public SpawnedPlatforms spawnedPlatformsOnScene;

    private int _iCounterForThemeChange;

    private GameObject _objPlacing;

    

    /// <summary>
    /// Registers the instance before building the pools, so objects instantiated during pool
    /// creation can already reach it through i. player and every referenced prefab must be assigned
    /// by then.
    /// </summary>
    private void Awake(){
        _instance = this;
        GetPoolsOfObjects();
    }

    /// <summary>
    /// Creates every pool once. Each copy is switched off before it is stored, which is what marks
    /// it free for the getters. A negative x scale turns right-hand prefabs into the left-hand
    /// copies.
    /// </summary>
    private void GetPoolsOfObjects(){
        tutorialObject.SetActive(false);
        for (int i = 0; i < simpleRoads.Length; i++){
            GameObject obj = Instantiate(simpleRoads[i]);
            obj.SetActive(false);
            poolOfSimpleRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }

        for (int i = 0; i < simpleRightRoads.Length; i++){
            GameObject obj = Instantiate(simpleRightRoads[i]);
            obj.SetActive(false);
            poolOfSimpleRightRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }

        // Second pass over the same right prefabs: these copies get localScale (-1, 1, 1) and form
        // the left-turn pool.
        for (int i = 0; i < simpleRightRoads.Length; i++){
            GameObject obj = Instantiate(simpleRightRoads[i]);
            obj.SetActive(false);
            obj.transform.localScale = new Vector3(-1, 1, 1);
            poolOfSimpleLeftRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }

        for (int i = 0; i < simpleTRoads.Length; i++){
            GameObject obj = Instantiate(simpleTRoads[i]);
            obj.SetActive(false);
            poolOfSimpleTRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }

        for (int i = 0; i < simpleBendRoads.Length; i++){
            GameObject obj = Instantiate(simpleBendRoads[i]);
            obj.SetActive(false);
            poolOfSimpleBendR.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }
        
        // Mirrored bend copies for the left-bend pool; the curve loops below repeat this R/L
        // split.
        for (int i = 0; i < simpleBendRoads.Length; i++){
            GameObject obj = Instantiate(simpleBendRoads[i]);
            obj.SetActive(false);
            obj.transform.localScale = new Vector3(-1, 1, 1);
            poolOfSimpleBendL.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }
        for (int i = 0; i < simpleCurvedRoads.Length; i++){
            GameObject obj = Instantiate(simpleCurvedRoads[i]);
            obj.SetActive(false);
            poolOfSimpleCurveR.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }
        for (int i = 0; i < simpleCurvedRoads.Length; i++){
            GameObject obj = Instantiate(simpleCurvedRoads[i]);
            obj.SetActive(false);
            obj.transform.localScale = new Vector3(-1, 1, 1);
            poolOfSimpleCurveL.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }


        //ruined


        for (int i = 0; i < ruinedRoads.Length; i++){
            // Ruined pieces follow the simple layout: one copy per prefab, with the left,
            // bend-left and curve-left pools built from mirrored copies.
            GameObject obj = Instantiate(ruinedRoads[i]);
            obj.SetActive(false);
            poolOfRuinedRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }

        for (int i = 0; i < ruinedRightRoads.Length; i++){
            GameObject obj = Instantiate(ruinedRightRoads[i]);
            obj.SetActive(false);
            poolOfRuinedRightRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }

        for (int i = 0; i < ruinedRightRoads.Length; i++){
            GameObject obj = Instantiate(ruinedRightRoads[i]);
            obj.SetActive(false);
            obj.transform.localScale = new Vector3(-1, 1, 1);
            poolOfRuinedLeftRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }

        for (int i = 0; i < ruinedTRoads.Length; i++){
            GameObject obj = Instantiate(ruinedTRoads[i]);
            obj.SetActive(false);
            poolOfRuinedTRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }

        for (int i = 0; i < ruinedBendRoads.Length; i++){
            GameObject obj = Instantiate(ruinedBendRoads[i]);
            obj.SetActive(false);
            poolOfRuinedBendR.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }
        
        for (int i = 0; i < ruinedBendRoads.Length; i++){
            GameObject obj = Instantiate(ruinedBendRoads[i]);
            obj.SetActive(false);
            obj.transform.localScale = new Vector3(-1, 1, 1);
            poolOfRuinedBendL.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }
        for (int i = 0; i < ruinedCurvedRoads.Length; i++){
            GameObject obj = Instantiate(ruinedCurvedRoads[i]);
            obj.SetActive(false);
            poolOfRuinedCurveR.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }
        for (int i = 0; i < ruinedCurvedRoads.Length; i++){
            GameObject obj = Instantiate(ruinedCurvedRoads[i]);
            obj.SetActive(false);
            obj.transform.localScale = new Vector3(-1, 1, 1);
            poolOfRuinedCurveL.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }
        
        
        //rock
        
        for (int i = 0; i < rockRoads.Length; i++){
            // Every rock pool gets two copies per prefab, twice the count used for simple and
            // ruined roads.
            GameObject obj = Instantiate(rockRoads[i]);
            obj.SetActive(false);
            poolOfRockRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
            obj = Instantiate(rockRoads[i]);
            obj.SetActive(false);
            poolOfRockRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }

        for (int i = 0; i < rockRightRoads.Length; i++){
            GameObject obj = Instantiate(rockRightRoads[i]);
            obj.SetActive(false);
            poolOfRockRightRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
            obj = Instantiate(rockRightRoads[i]);
            obj.SetActive(false);
            poolOfRockRightRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }

        for (int i = 0; i < rockRightRoads.Length; i++){
            GameObject obj = Instantiate(rockRightRoads[i]);
            obj.SetActive(false);
            obj.transform.localScale = new Vector3(-1, 1, 1);
            poolOfRockLeftRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
            obj = Instantiate(rockRightRoads[i]);
            obj.SetActive(false);
            obj.transform.localScale = new Vector3(-1, 1, 1);
            poolOfRockLeftRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }

        for (int i = 0; i < rockBendRoads.Length; i++){
            GameObject obj = Instantiate(rockBendRoads[i]);
            obj.SetActive(false);
            poolOfRockBendR.Add(obj);
            obj.transform.SetParent(trPoolPath);
            obj = Instantiate(rockBendRoads[i]);
            obj.SetActive(false);
            poolOfRockBendR.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }
        
        for (int i = 0; i < rockBendRoads.Length; i++){
            GameObject obj = Instantiate(rockBendRoads[i]);
            obj.SetActive(false);
            obj.transform.localScale = new Vector3(-1, 1, 1);
            poolOfRockBendL.Add(obj);
            obj.transform.SetParent(trPoolPath);
            obj = Instantiate(rockBendRoads[i]);
            obj.SetActive(false);
            obj.transform.localScale = new Vector3(-1, 1, 1);
            poolOfRockBendL.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }

        for (int i = 0; i < stairsRoads.Length; i++){
            GameObject obj = Instantiate(stairsRoads[i]);
            obj.SetActive(false);
            poolOfStairsRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
            // Only the first stairs prefab gets a second copy, so n prefabs start the pool with n
            // + 1 pieces; with 3 prefabs that is 4.
            if (i==0){
                obj = Instantiate(stairsRoads[i]);
                obj.SetActive(false);
                poolOfStairsRoads.Add(obj);
                obj.transform.SetParent(trPoolPath);
            }
        }
        
        
        // The transition and zigurat pieces exist once each. Their users check activeSelf before
        // taking them and never instantiate more.
        rockToTempleSpawned = Instantiate(rockToTempleRoad);
        rockToTempleSpawned.SetActive(false);
        rockToTempleSpawned.transform.SetParent(trPoolPath);
        
        templeToRockSpawned = Instantiate(templeToRockRoad);
        templeToRockSpawned.SetActive(false);
        templeToRockSpawned.transform.SetParent(trPoolPath);
        
        
        ziguratNormalSpawned = Instantiate(ziguratNormalPrefab);
        ziguratNormalSpawned.SetActive(false);
        ziguratNormalSpawned.transform.SetParent(trPoolPath);
        
        ziguratRuinedSpawned = Instantiate(ziguratRuinedPrefab);
        ziguratRuinedSpawned.SetActive(false);
        ziguratRuinedSpawned.transform.SetParent(trPoolPath);
        
        
        zigzagNormalSpawned = Instantiate(zigzagNormalPrefab);
        zigzagNormalSpawned.SetActive(false);
        zigzagNormalSpawned.transform.SetParent(trPoolPath);
        
        //wooden
        for (int i = 0; i < woodenRoads.Length; i++){
            // Straight wooden pieces get two copies per prefab, matching the other wooden pools.
            GameObject obj = Instantiate(woodenRoads[i]);
            obj.SetActive(false);
            poolOfWoodenRoads.Add(obj);
            obj = Instantiate(woodenRoads[i]);
            obj.SetActive(false);
            poolOfWoodenRoads.Add(obj);
        }

        for (int i = 0; i < woodenRightRoads.Length; i++){
            GameObject obj = Instantiate(woodenRightRoads[i]);
            obj.SetActive(false);
            poolOfWoodenRightRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
            obj = Instantiate(woodenRightRoads[i]);
            obj.SetActive(false);
            poolOfWoodenRightRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }

        for (int i = 0; i < woodenRightRoads.Length; i++){
            GameObject obj = Instantiate(woodenRightRoads[i]);
            obj.SetActive(false);
            obj.transform.localScale = new Vector3(-1, 1, 1);
            poolOfWoodenLeftRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
            obj = Instantiate(woodenRightRoads[i]);
            obj.SetActive(false);
            obj.transform.localScale = new Vector3(-1, 1, 1);
            poolOfWoodenLeftRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }

        for (int i = 0; i < woodenTRoads.Length; i++){
            GameObject obj = Instantiate(woodenTRoads[i]);
            obj.SetActive(false);
            poolOfWoodenTRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
            obj = Instantiate(woodenTRoads[i]);
            obj.SetActive(false);
            poolOfWoodenTRoads.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }
        
        for (int i = 0; i < woodenBendRoads.Length; i++){
            GameObject obj = Instantiate(woodenBendRoads[i]);
            obj.SetActive(false);
            poolOfWoodenBendR.Add(obj);
            obj.transform.SetParent(trPoolPath);
            obj = Instantiate(woodenBendRoads[i]);
            obj.SetActive(false);
            poolOfWoodenBendR.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }
        
        for (int i = 0; i < woodenBendRoads.Length; i++){
            GameObject obj = Instantiate(woodenBendRoads[i]);
            obj.SetActive(false);
            obj.transform.localScale = new Vector3(-1, 1, 1);
            poolOfWoodenBendL.Add(obj);
            obj.transform.SetParent(trPoolPath);
            obj = Instantiate(woodenBendRoads[i]);
            obj.SetActive(false);
            obj.transform.localScale = new Vector3(-1, 1, 1);
            poolOfWoodenBendL.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }
        
        for (int i = 0; i < woodenBendUpRoads.Length; i++){
            GameObject obj = Instantiate(woodenBendUpRoads[i]);
            obj.SetActive(false);
            poolOfWoodenBendUpR.Add(obj);
            obj.transform.SetParent(trPoolPath);
            obj = Instantiate(woodenBendUpRoads[i]);
            obj.SetActive(false);
            poolOfWoodenBendUpR.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }
        
        // Mirrored bend-up copies form the left bend-up pool, which GetNextFreeWoodenRoad offers
        // only outside environments 1 and 2.
        for (int i = 0; i < woodenBendUpRoads.Length; i++){
            GameObject obj = Instantiate(woodenBendUpRoads[i]);
            obj.SetActive(false);
            obj.transform.localScale = new Vector3(-1, 1, 1);
            poolOfWoodenBendUpL.Add(obj);
            obj.transform.SetParent(trPoolPath);
            obj = Instantiate(woodenBendUpRoads[i]);
            obj.SetActive(false);
            obj.transform.localScale = new Vector3(-1, 1, 1);
            poolOfWoodenBendUpL.Add(obj);
            obj.transform.SetParent(trPoolPath);
        }



       
        //obstacles

        for (int i = 0; i < simpleJumpObstacles.Length; i++){
            // Jump, slide and spike obstacles get two copies per prefab, parented under
            // trPoolObstacles.
            GameObject obj = Instantiate(simpleJumpObstacles[i]);
            obj.SetActive(false);
            poolOfSimpleJumpObstacles.Add(obj);
            obj.transform.SetParent(trPoolObstacles);
            obj = Instantiate(simpleJumpObstacles[i]);
            obj.SetActive(false);
            poolOfSimpleJumpObstacles.Add(obj);
            obj.transform.SetParent(trPoolObstacles);
        }

        for (int i = 0; i < simpleSlideObstacles.Length; i++){
            GameObject obj = Instantiate(simpleSlideObstacles[i]);
            obj.SetActive(false);
            poolOfSimpleSlideObstacles.Add(obj);
            obj.transform.SetParent(trPoolObstacles);
            obj = Instantiate(simpleSlideObstacles[i]);
            obj.SetActive(false);
            poolOfSimpleSlideObstacles.Add(obj);
            obj.transform.SetParent(trPoolObstacles);
        }
        
        for (int i = 0; i < tunelJumpObstacles.Length; i++){
            GameObject obj = Instantiate(tunelJumpObstacles[i]);
            obj.SetActive(false);
            poolOfTunelJumpObstacles.Add(obj);
            obj.transform.SetParent(trPoolObstacles);
            obj = Instantiate(tunelJumpObstacles[i]);
            obj.SetActive(false);
            poolOfTunelJumpObstacles.Add(obj);
            obj.transform.SetParent(trPoolObstacles);
        }

        for (int i = 0; i < tunelSlideObstacles.Length; i++){
            GameObject obj = Instantiate(tunelSlideObstacles[i]);
            obj.SetActive(false);
            poolOfTunelSlideObstacles.Add(obj);
            obj.transform.SetParent(trPoolObstacles);
            obj = Instantiate(tunelSlideObstacles[i]);
            obj.SetActive(false);
            poolOfTunelSlideObstacles.Add(obj);
            obj.transform.SetParent(trPoolObstacles);
        }

        for (int i = 0; i < simpleTripObstacles.Length; i++){
            // Trip obstacles: element 0 gets two copies and every later element four, so n prefabs
            // start with 2 + 4(n - 1) pieces. For n = 3 that is 10.
            GameObject obj = Instantiate(simpleTripObstacles[i]);
            obj.SetActive(false);
            poolOfSimpleTripObstacles.Add(obj);

            obj = Instantiate(simpleTripObstacles[i]);
            obj.SetActive(false);
            poolOfSimpleTripObstacles.Add(obj);
            obj.transform.SetParent(trPoolObstacles);

            if (i > 0){
                obj = Instantiate(simpleTripObstacles[i]);
                obj.SetActive(false);
                poolOfSimpleTripObstacles.Add(obj);
                obj.transform.SetParent(trPoolObstacles);
                obj = Instantiate(simpleTripObstacles[i]);
                obj.SetActive(false);
                poolOfSimpleTripObstacles.Add(obj);
                obj.transform.SetParent(trPoolObstacles);
            }
        } 

        for (int i = 0; i < simpleSpikeObstacles.Length; i++){
            GameObject obj = Instantiate(simpleSpikeObstacles[i]);
            obj.SetActive(false);
            poolOfSimpleSpikeObstacles.Add(obj);
            obj.transform.SetParent(trPoolObstacles);
            obj = Instantiate(simpleSpikeObstacles[i]);
            obj.SetActive(false);
            poolOfSimpleSpikeObstacles.Add(obj);
            obj.transform.SetParent(trPoolObstacles);
        }

        //coins
        for (int i = 0; i < 110; i++){
            // Runs 110 times to fill the coin pool up front. GetFreeCoin adds more only when the
            // coin at its cursor is still in use.
            GameObject obj = Instantiate(coinsPrefabs);
            obj.SetActive(false);
            poolOfCoins.Add(obj);
            obj.transform.SetParent(trPoolCollectables);
        }

        // The idol, magnet and invulnerability instances exist once each. They stay out of
        // availablePowerUps until AddIdolToPool, AddMagnetToSpawnPool or
        // AddInvulnerabilityToSpawnPool runs.
        idolSpawned = Instantiate(idolPrefab);
        idolSpawned.SetActive(false);
        idolSpawned.transform.SetParent(trPoolCollectables);
        magnetSpawned = Instantiate(magnetPrefab);
        magnetSpawned.SetActive(false);
        magnetSpawned.transform.SetParent(trPoolCollectables);
        invulnerabilitySpawned = Instantiate(invulnerabilityPrefab);
        invulnerabilitySpawned.SetActive(false);
        invulnerabilitySpawned.transform.SetParent(trPoolCollectables);



        // Added in bronze, silver, golden order; GetRandomAbility picks chests by these indices.
        availableChests.Add(Instantiate(chestBronzePrefab));
        availableChests.Add(Instantiate(chestSilverPrefab));
        availableChests.Add(Instantiate(chestGoldenPrefab));

        // The bound of 3 matches the three chests just added.
        for (int i = 0; i < 3; i++){
            availableChests[i].SetActive(false);
            availableChests[i].transform.SetParent(trPoolCollectables);
        }




            
            // Pattern and decor pools get one copy per prefab and no parent transform.
            for (int i = 0; i < templeSimplePatterns.Length; i++){
                GameObject patternObject = Instantiate(templeSimplePatterns[i]);
                patternObject.SetActive(false);
                poolOfTempleSimple.Add(patternObject);
            }

            for (int i = 0; i < templeSideHolePatterns.Length; i++){
                GameObject patternObject = Instantiate(templeSideHolePatterns[i]);
                patternObject.SetActive(false);
                poolOfTempleSideHole.Add(patternObject);
            }

            for (int i = 0; i < templeHolePatterns.Length; i++){
                GameObject patternObject = Instantiate(templeHolePatterns[i]);
                patternObject.SetActive(false);
                poolOfTempleHole.Add(patternObject);
            }

            for (int i = 0; i < templeRightPatterns.Length; i++){
                GameObject patternObject = Instantiate(templeRightPatterns[i]);
                patternObject.SetActive(false);
                poolOfTempleRight.Add(patternObject);
            }

            for (int i = 0; i < templeTPatterns.Length; i++){
                GameObject patternObject = Instantiate(templeTPatterns[i]);
                patternObject.SetActive(false);
                poolOfTempleT.Add(patternObject);
            }

            for (int i = 0; i < stairsUpPatterns.Length; i++){
                GameObject patternObject = Instantiate(stairsUpPatterns[i]);
                patternObject.SetActive(false);
                poolOfStairsUp.Add(patternObject);
            }

            for (int i = 0; i < stairsDownPatterns.Length; i++){
                GameObject patternObject = Instantiate(stairsDownPatterns[i]);
                patternObject.SetActive(false);
                poolOfStairsDown.Add(patternObject);
            }

            for (int i = 0; i < ziguratPatterns.Length; i++){
                GameObject patternObject = Instantiate(ziguratPatterns[i]);
                patternObject.SetActive(false);
                poolOfZiguratPatterns.Add(patternObject);
            }

            for (int i = 0; i < bendPatterns.Length; i++){
                GameObject patternObject = Instantiate(bendPatterns[i]);
                patternObject.SetActive(false);
                poolPatternBend.Add(patternObject);
            }
            
            for (int i = 0; i < bendRockPatterns.Length; i++){
                GameObject patternObject = Instantiate(bendRockPatterns[i]);
                patternObject.SetActive(false);
                poolPatternBendRock.Add(patternObject);
            }

            for (int i = 0; i < bendBigPatterns.Length; i++){
                GameObject patternObject = Instantiate(bendBigPatterns[i]);
                patternObject.SetActive(false);
                poolPatternBendBig.Add(patternObject);
            }

            for (int i = 0; i < bendUpPatterns.Length; i++){
                GameObject patternObject = Instantiate(bendUpPatterns[i]);
                patternObject.SetActive(false);
                poolPatternBendUp.Add(patternObject);
            }

            for (int i = 0; i < bendHolePatterns.Length; i++){
                GameObject patternObject = Instantiate(bendHolePatterns[i]);
                patternObject.SetActive(false);
                poolPatternBendHole.Add(patternObject);
            }

            for (int i = 0; i < curvedUpPattern.Length; i++){
                GameObject patternObject = Instantiate(curvedUpPattern[i]);
                patternObject.SetActive(false);
                poolPatternCurvedUp.Add(patternObject);
            }

            for (int i = 0; i < curvedDownPattern.Length; i++){
                GameObject patternObject = Instantiate(curvedDownPattern[i]);
                patternObject.SetActive(false);
                poolPatternCurvedDown.Add(patternObject);
            }
            
            for (int i = 0; i < classicRightDecors.Length; i++){
                GameObject patternObject = Instantiate(classicRightDecors[i]);
                patternObject.SetActive(false);
                poolOfClassicRight.Add(patternObject);
            }
            
            for (int i = 0; i < classicStraightDecors.Length; i++){
                GameObject patternObject = Instantiate(classicStraightDecors[i]);
                patternObject.SetActive(false);
                poolOfclassicStraight.Add(patternObject);
            }
            
            for (int i = 0; i < classicTDecors.Length; i++){
                GameObject patternObject = Instantiate(classicTDecors[i]);
                patternObject.SetActive(false);
                poolOfclassicT.Add(patternObject);
            }
            
            for (int i = 0; i < classicZigZagDecors.Length; i++){
                GameObject patternObject = Instantiate(classicZigZagDecors[i]);
                patternObject.SetActive(false);
                poolOfclassicZigZag.Add(patternObject);
            }
            
            for (int i = 0; i < classicBendDecors.Length; i++){
                GameObject patternObject = Instantiate(classicBendDecors[i]);
                patternObject.SetActive(false);
                poolOfclassicBend.Add(patternObject);
            }
            
            for (int i = 0; i < classicBendBigDecors.Length; i++){
                GameObject patternObject = Instantiate(classicBendBigDecors[i]);
                patternObject.SetActive(false);
                poolOfclassicBendBig.Add(patternObject);
            }
            
            for (int i = 0; i < islandsBridgesDecors.Length; i++){
                GameObject patternObject = Instantiate(islandsBridgesDecors[i]);
                patternObject.SetActive(false);
                poolOfislandsBridges.Add(patternObject);
            }
            
            for (int i = 0; i < islandsRightDecors.Length; i++){
                GameObject patternObject = Instantiate(islandsRightDecors[i]);
                patternObject.SetActive(false);
                poolOfislandsRight.Add(patternObject);
            }
            
            for (int i = 0; i < islandsStraightDecors.Length; i++){
                GameObject patternObject = Instantiate(islandsStraightDecors[i]);
                patternObject.SetActive(false);
                poolOfislandsStraight.Add(patternObject);
            }
            
            for (int i = 0; i < islandsTDecors.Length; i++){
                GameObject patternObject = Instantiate(islandsTDecors[i]);
                patternObject.SetActive(false);
                poolOfislandsT.Add(patternObject);
            }
            
            for (int i = 0; i < islandsZigZagDecors.Length; i++){
                GameObject patternObject = Instantiate(islandsZigZagDecors[i]);
                patternObject.SetActive(false);
                poolOfIslandsZigZag.Add(patternObject);
            }
            
            for (int i = 0; i < islandsBendDecors.Length; i++){
                GameObject patternObject = Instantiate(islandsBendDecors[i]);
                patternObject.SetActive(false);
                poolOfIslandsBend.Add(patternObject);
            }
            
            for (int i = 0; i < islandsBendBigDecors.Length; i++){
                GameObject patternObject = Instantiate(islandsBendBigDecors[i]);
                patternObject.SetActive(false);
                poolOfIslandsBendBig.Add(patternObject);
            }


            for (int i = 0; i < jungleCornerDecors.Length; i++){
                GameObject patternObject = Instantiate(jungleCornerDecors[i]);
                patternObject.SetActive(false);
                poolOfJungleCorner.Add(patternObject);
            }
            
            for (int i = 0; i < jungleTDecors.Length; i++){
                GameObject patternObject = Instantiate(jungleTDecors[i]);
                patternObject.SetActive(false);
                poolOfJungleT.Add(patternObject);
            }
            
            for (int i = 0; i < jungleNormalDecors.Length; i++){
                GameObject patternObject = Instantiate(jungleNormalDecors[i]);
                patternObject.SetActive(false);
                poolOfJungleNormal.Add(patternObject);
            }
            
            for (int i = 0; i < jungleStairsUpDecors.Length; i++){
                GameObject patternObject = Instantiate(jungleStairsUpDecors[i]);
                patternObject.SetActive(false);
                poolOfJungleStairsUp.Add(patternObject);
            }

            for (int i = 0; i < jungleStairsDownDecors.Length; i++){
                GameObject patternObject = Instantiate(jungleStairsDownDecors[i]);
                patternObject.SetActive(false);
                poolOfJungleStairsDown.Add(patternObject);
            }

            // Two jungle starters are made up front, and GetJungleStarter appends more when both
            // are in use.
            for (int i = 0; i < 2; i++){
                GameObject patternObject = Instantiate(jungleStarter);
                patternObject.SetActive(false);
                jungleStarterSpawned.Add(patternObject);
            }
            for (int i = 0; i < jungleBendDecors.Length; i++){
                GameObject patternObject = Instantiate(jungleBendDecors[i]);
                patternObject.SetActive(false);
                poolOfJungleBend.Add(patternObject);
            }
            
            for (int i = 0; i < jungleBendUpDecors.Length; i++){
                GameObject patternObject = Instantiate(jungleBendUpDecors[i]);
                patternObject.SetActive(false);
                poolOfJungleBendUp.Add(patternObject);
            }
            
            for (int i = 0; i < jungleCurveUpDecors.Length; i++){
                GameObject patternObject = Instantiate(jungleCurveUpDecors[i]);
                patternObject.SetActive(false);
                poolOfJungleCurveUp.Add(patternObject);
            }
            
            for (int i = 0; i < jungleCurveDownDecors.Length; i++){
                GameObject patternObject = Instantiate(jungleCurveDownDecors[i]);
                patternObject.SetActive(false);
                poolOfJungleCurveDown.Add(patternObject);
            }
            
            
            //// TUNEL
            
            for (int i = 0; i < tunelCornerDecors.Length; i++){
                // For each tunnel decor copy, slot 0 of every particle system's trigger collider
                // list is set to player.removerCollider. That puts the player's collider into the
                // trigger module of those particles. The module struct writes through to its
                // system, so no reassignment is needed.
                GameObject patternObject = Instantiate(tunelCornerDecors[i]);

                
                foreach (ParticleSystem particleSystem in patternObject.GetComponentsInChildren<ParticleSystem>()){
                    var trigger = particleSystem.trigger;
                    trigger.SetCollider(0, player.removerCollider);
                }
                
                patternObject.SetActive(false);
                poolOfTunelCorner.Add(patternObject);
                
                // Second copy of the same prefab with the same trigger setup, so each tunnel pool
                // holds two copies per prefab.
                patternObject = Instantiate(tunelCornerDecors[i]);
                foreach (ParticleSystem particleSystem in patternObject.GetComponentsInChildren<ParticleSystem>()){
                    var trigger = particleSystem.trigger;
                    trigger.SetCollider(0, player.removerCollider);
                }
                
                patternObject.SetActive(false);
                poolOfTunelCorner.Add(patternObject);
            }
            
            for (int i = 0; i <tunelTDecors.Length; i++){
                GameObject patternObject = Instantiate(tunelTDecors[i]);
                foreach (ParticleSystem particleSystem in patternObject.GetComponentsInChildren<ParticleSystem>()){
                    var trigger = particleSystem.trigger;
                    trigger.SetCollider(0, player.removerCollider);
                }
                patternObject.SetActive(false);
                poolOfTunelT.Add(patternObject);
                
                patternObject = Instantiate(tunelTDecors[i]);
                foreach (ParticleSystem particleSystem in patternObject.GetComponentsInChildren<ParticleSystem>()){
                    var trigger = particleSystem.trigger;
                    trigger.SetCollider(0, player.removerCollider);
                }
                
                patternObject.SetActive(false);
                poolOfTunelT.Add(patternObject);
            }

            // The tunnel starter is a single instance with the same particle trigger setup.
            tunelStarterSpawned = Instantiate(tunelStarter);

            foreach (ParticleSystem particleSystem in tunelStarterSpawned.GetComponentsInChildren<ParticleSystem>()){
                var trigger = particleSystem.trigger;
                trigger.SetCollider(0, player.removerCollider);
            }
            
            tunelStarterSpawned.SetActive(false);


            // GOLD TUNEL
            
            for (int i = 0; i < tunelGoldCornerDecors.Length; i++){
                // Golden tunnel pools repeat the normal tunnel setup. GetTunelCornerDecor and
                // GetTunelTDecor choose between the two by X.i.GOLDEN_TUNEL.
                GameObject patternObject = Instantiate(tunelGoldCornerDecors[i]);
                
                foreach (ParticleSystem particleSystem in patternObject.GetComponentsInChildren<ParticleSystem>()){
                    var trigger = particleSystem.trigger;
                    trigger.SetCollider(0, player.removerCollider);
                }
                
                patternObject.SetActive(false);
                poolOfGoldTunelCorner.Add(patternObject);
                
                patternObject = Instantiate(tunelGoldCornerDecors[i]);
                foreach (ParticleSystem particleSystem in patternObject.GetComponentsInChildren<ParticleSystem>()){
                    var trigger = particleSystem.trigger;
                    trigger.SetCollider(0, player.removerCollider);
                }
                
                patternObject.SetActive(false);
                poolOfGoldTunelCorner.Add(patternObject);
            }
            
            for (int i = 0; i < tunelGoldTDecors.Length; i++){
                GameObject patternObject = Instantiate(tunelGoldTDecors[i]);
                
                foreach (ParticleSystem particleSystem in patternObject.GetComponentsInChildren<ParticleSystem>()){
                    var trigger = particleSystem.trigger;
                    trigger.SetCollider(0, player.removerCollider);
                }
                
                patternObject.SetActive(false);
                poolOfGoldTunelT.Add(patternObject);
                
                patternObject = Instantiate(tunelGoldTDecors[i]);
                foreach (ParticleSystem particleSystem in patternObject.GetComponentsInChildren<ParticleSystem>()){
                    var trigger = particleSystem.trigger;
                    trigger.SetCollider(0, player.removerCollider);
                }
                
                patternObject.SetActive(false);
                poolOfGoldTunelT.Add(patternObject);
            }

            tunelGoldStarterSpawned = Instantiate(tunelGoldStarter);
            
            foreach (ParticleSystem particleSystem in tunelGoldStarterSpawned.GetComponentsInChildren<ParticleSystem>()){
                var trigger = particleSystem.trigger;
                trigger.SetCollider(0, player.removerCollider);
            }
            
            tunelGoldStarterSpawned.SetActive(false);


            //SEA
            
            
            for (int i = 0; i < seaNormalDecors.Length; i++){
                // Sea decors get two copies per prefab, like the tunnel decors.
                GameObject patternObject = Instantiate(seaNormalDecors[i]);
                patternObject.SetActive(false);
                seaNormalSpawned.Add(patternObject);
                patternObject = Instantiate(seaNormalDecors[i]);
                patternObject.SetActive(false);
                seaNormalSpawned.Add(patternObject);
            }
            for (int i = 0; i < seaTDecors.Length; i++){
                GameObject patternObject = Instantiate(seaTDecors[i]);
                patternObject.SetActive(false);
                seaTSpawned.Add(patternObject);
                patternObject = Instantiate(seaTDecors[i]);
                patternObject.SetActive(false);
                seaTSpawned.Add(patternObject);
            }
            for (int i = 0; i < seaBendDecors.Length; i++){
                GameObject patternObject = Instantiate(seaBendDecors[i]);
                patternObject.SetActive(false);
                seaBendSpawned.Add(patternObject);
                patternObject = Instantiate(seaBendDecors[i]);
                patternObject.SetActive(false);
                seaBendSpawned.Add(patternObject);
            }
            for (int i = 0; i < seaBendBigDecors.Length; i++){
                GameObject patternObject = Instantiate(seaBendBigDecors[i]);
                patternObject.SetActive(false);
                seaBendBigSpawned.Add(patternObject);
                patternObject = Instantiate(seaBendBigDecors[i]);
                patternObject.SetActive(false);
                seaBendBigSpawned.Add(patternObject);
            }
    }





    /// <summary>
    /// Notifies spawnedPlatformsOnScene subscribers first, then hides the tutorial object if shown,
    /// and finally switches on the temple starter and its left spawning collider. The delegate is
    /// called directly, so an exception from a subscriber stops the remaining steps.
    /// </summary>
    public void SpawnStarter(){
        if (spawnedPlatformsOnScene!=null){
            spawnedPlatformsOnScene.Invoke();
        }        
        
        if (tutorialObject.activeInHierarchy){
            tutorialObject.SetActive(false);
        }
        
        templeStarter.SetActive(true);
        templeStarter.GetComponent<PlatformScript>().spawningColliderLeft.SetActive(true);
    }

    /// <summary>
    /// Each call appends the instance again. Calling it twice gives the magnet two entries and
    /// double the weight in GetRandomAbility, and after one pick the other entry stays.
    /// </summary>
    public void AddMagnetToSpawnPool(){
        _listOfAvailablePowerUps.Add(magnetSpawned);
        availablePowerUps.Add(magnetSpawned);
    }

    /// <summary>
    /// Same as AddMagnetToSpawnPool for the idol instance.
    /// </summary>
    public void AddIdolToPool(){
        availablePowerUps.Add(idolSpawned);
        _listOfAvailablePowerUps.Add(idolSpawned);
    }

    /// <summary>
    /// Same as AddMagnetToSpawnPool for the invulnerability instance.
    /// </summary>
    public void AddInvulnerabilityToSpawnPool(){
        availablePowerUps.Add(invulnerabilitySpawned);
        _listOfAvailablePowerUps.Add(invulnerabilitySpawned);
    }
    

    /// <summary>
    /// Collects free simple-road candidates filtered by X.i.CURRENT_ENVIRONMENT and
    /// X.i.CURRENT_PATTERN_TYPE and picks one uniformly. It records the pick in
    /// currentSpawnPlatform and X.i.CURRENT_PLATFORM_THEME. The piece comes back inactive and stays
    /// free until the caller activates it.
    /// </summary>
    public GameObject GetNextFreeSimpleRoad(bool straight){
        List<GameObject> list = new List<GameObject>();
        // Straight candidates depend on the environment: 3 and 4 leave out the zigurats, 3 adds
        // right and left curves, and 4 offers no straights or curves.
        if (X.i.CURRENT_ENVIRONMENT != 3 && X.i.CURRENT_ENVIRONMENT != 4){
            for (var i = 0; i < poolOfSimpleRoads.Count; i++){
                if (!poolOfSimpleRoads[i].activeSelf){
                    list.Add(poolOfSimpleRoads[i]);
                }
            }
            
            // Each zigurat exists once, so it joins only while it is not already on the path.
            if (!ziguratNormalSpawned.activeSelf){
                list.Add(ziguratNormalSpawned);
            }
            if (!ziguratRuinedSpawned.activeSelf){
                list.Add(ziguratRuinedSpawned);
            }
        }
        else if(X.i.CURRENT_ENVIRONMENT != 4){
            for (var i = 0; i < poolOfSimpleRoads.Count; i++){
                if (!poolOfSimpleRoads[i].activeSelf){
                    list.Add(poolOfSimpleRoads[i]);
                }
            }
            for (var i = 0; i < poolOfSimpleCurveR.Count; i++){
                if (!poolOfSimpleCurveR[i].activeSelf){
                    list.Add(poolOfSimpleCurveR[i]);
                }
            }
            for (var i = 0; i < poolOfSimpleCurveL.Count; i++){
                if (!poolOfSimpleCurveL[i].activeSelf){
                    list.Add(poolOfSimpleCurveL[i]);
                }
            }
        }

        // Under a STAIRS_UP pattern only the straight candidates above are offered: no bends,
        // turns, T pieces or further stairs.
        if (X.i.CURRENT_PATTERN_TYPE != PatternType.STAIRS_UP){
            // Bends are left out in environment 4, so there the candidates are right and left
            // turns plus T pieces, unless the pattern is TUNEL_STARTER.
            if (X.i.CURRENT_ENVIRONMENT != 4){
                for (var i = 0; i < poolOfSimpleBendL.Count; i++){
                    if (!poolOfSimpleBendL[i].activeSelf){
                        list.Add(poolOfSimpleBendL[i]);
                    }
                }

                for (var i = 0; i < poolOfSimpleBendR.Count; i++){
                    if (!poolOfSimpleBendR[i].activeSelf){
                        list.Add(poolOfSimpleBendR[i]);
                  
                    }
                }
            }
           
            for (var i = 0; i < poolOfSimpleRightRoads.Count; i++){
                if (!poolOfSimpleRightRoads[i].activeSelf){
                    list.Add(poolOfSimpleRightRoads[i]);
                }
            }

            for (var i = 0; i < poolOfSimpleLeftRoads.Count; i++){
                if (!poolOfSimpleLeftRoads[i].activeSelf){
                    list.Add(poolOfSimpleLeftRoads[i]);
                }
            }

            // TUNEL_STARTER, which enSpawnNextPlatform sets just before its call, keeps T
            // junctions out of the pick.
            if (X.i.CURRENT_PATTERN_TYPE != PatternType.TUNEL_STARTER){
                for (var i = 0; i < poolOfSimpleTRoads.Count; i++){
                    if (!poolOfSimpleTRoads[i].activeSelf){
                        list.Add(poolOfSimpleTRoads[i]);
                    }    
                }
            }

            // Each free stairs piece is added twice, doubling its weight. With 3 other free
            // candidates and 1 free stairs piece, the list holds 5 entries and stairs comes up 2
            // times in 5. straight set to true keeps stairs out entirely.
            if (!straight && X.i.CURRENT_ENVIRONMENT!=4){
                for (int i = 0; i < poolOfStairsRoads.Count; i++){
                    if (!poolOfStairsRoads[i].activeSelf){
                        list.Add(poolOfStairsRoads[i]);
                        list.Add(poolOfStairsRoads[i]);
                    }
                }
            }
        }

        // When nothing is free, a fresh copy of simpleRoads[0] is pooled inactive and returned, so
        // the caller always gets a piece. This fallback skips the environment and pattern filters.
        if (list.Count == 0){
            GameObject spawnedGameObject = Instantiate(simpleRoads[0]);
            spawnedGameObject.SetActive(false);
            poolOfSimpleRoads.Add(spawnedGameObject);
            currentSpawnPlatform = spawnedGameObject.GetComponent<PlatformScript>();
            // The fallback also records the new piece, so the theme and currentSpawnPlatform match
            // what the caller places.
            X.i.CURRENT_PLATFORM_THEME = currentSpawnPlatform.platformTheme;
            return spawnedGameObject;
        }

        // Integer Random.Range excludes its upper bound, so x is always a valid index into the
        // non-empty list.
        int x = Random.Range(0, list.Count);
        currentSpawnPlatform = list[x].GetComponent<PlatformScript>();
        X.i.CURRENT_PLATFORM_THEME = currentSpawnPlatform.platformTheme;

        return list[x];
    }
    
    
    /// <summary>
    /// Wooden counterpart of GetNextFreeSimpleRoad. Straights and plain bends are always
    /// candidates, and right and left turns, T pieces and stairs only when the pattern is not
    /// STAIRS_UP. Stairs are not filtered by environment here.
    /// </summary>
    public GameObject GetNextFreeWoodenRoad(bool straight){
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolOfWoodenRoads.Count; i++){
            if (!poolOfWoodenRoads[i].activeSelf){
                list.Add(poolOfWoodenRoads[i]);
            }
        }
        
        for (var i = 0; i < poolOfWoodenBendR.Count; i++){
            if (!poolOfWoodenBendR[i].activeSelf){
                list.Add(poolOfWoodenBendR[i]);
            }
        }
        
        for (var i = 0; i < poolOfWoodenBendL.Count; i++){
            if (!poolOfWoodenBendL[i].activeSelf){
                list.Add(poolOfWoodenBendL[i]);
            }
        }

        // Bend-up pieces are offered only outside environments 1 and 2.
        if (X.i.CURRENT_ENVIRONMENT != 1 && X.i.CURRENT_ENVIRONMENT != 2){
            for (var i = 0; i < poolOfWoodenBendUpR.Count; i++){
                if (!poolOfWoodenBendUpR[i].activeSelf){
                    list.Add(poolOfWoodenBendUpR[i]);
                }
            }

            for (var i = 0; i < poolOfWoodenBendUpL.Count; i++){
                if (!poolOfWoodenBendUpL[i].activeSelf){
                    list.Add(poolOfWoodenBendUpL[i]);
                }
            }
        }

        // The STAIRS_UP pattern keeps this list to straights and bends, plus bend-ups where the
        // environment allows them.
        if (X.i.CURRENT_PATTERN_TYPE != PatternType.STAIRS_UP){
            for (var i = 0; i < poolOfWoodenRightRoads.Count; i++){
                if (!poolOfWoodenRightRoads[i].activeSelf){
                    list.Add(poolOfWoodenRightRoads[i]);
                }
            }

            for (var i = 0; i < poolOfWoodenLeftRoads.Count; i++){
                if (!poolOfWoodenLeftRoads[i].activeSelf){
                    list.Add(poolOfWoodenLeftRoads[i]);
                }
            }
            
            for (var i = 0; i < poolOfWoodenTRoads.Count; i++){
                if (!poolOfWoodenTRoads[i].activeSelf){
                    list.Add(poolOfWoodenTRoads[i]);
                }
            }

            if (!straight){
                for (int i = 0; i < poolOfStairsRoads.Count; i++){
                    if (!poolOfStairsRoads[i].activeSelf){
                        list.Add(poolOfStairsRoads[i]);
                        list.Add(poolOfStairsRoads[i]);
                    }
                }
            }
        }

        // The fallback pools and returns a new copy of woodenRoads[0] and records its theme.
        if (list.Count == 0){
            GameObject spawnedGameObject = Instantiate(woodenRoads[0]);
            spawnedGameObject.SetActive(false);
            poolOfWoodenRoads.Add(spawnedGameObject);
            currentSpawnPlatform = spawnedGameObject.GetComponent<PlatformScript>();
            X.i.CURRENT_PLATFORM_THEME = currentSpawnPlatform.platformTheme;
            return spawnedGameObject;
        }

        int x = Random.Range(0, list.Count);
        currentSpawnPlatform = list[x].GetComponent<PlatformScript>();
        X.i.CURRENT_PLATFORM_THEME = currentSpawnPlatform.platformTheme;
        return list[x];
    }

    #region ROCK

    /// <summary>
    /// Offers every free straight, turn and bend rock piece, with no environment or pattern filter
    /// and no stairs. When none is free, a new rockRoads[0] copy is pooled and returned.
    /// </summary>
    public GameObject GetNextFreeRockRoad(bool straight){
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolOfRockRoads.Count; i++){
            if (!poolOfRockRoads[i].activeSelf){
                list.Add(poolOfRockRoads[i]);
            }
        }

        for (var i = 0; i < poolOfRockRightRoads.Count; i++){
            if (!poolOfRockRightRoads[i].activeSelf){
                list.Add(poolOfRockRightRoads[i]);
            }
        }

        for (var i = 0; i < poolOfRockLeftRoads.Count; i++){
            if (!poolOfRockLeftRoads[i].activeSelf){
                list.Add(poolOfRockLeftRoads[i]);
            }
        }
        for (var i = 0; i < poolOfRockBendL.Count; i++){
            if (!poolOfRockBendL[i].activeSelf){
                list.Add(poolOfRockBendL[i]);
            }
        }
        for (var i = 0; i < poolOfRockBendR.Count; i++){
            if (!poolOfRockBendR[i].activeSelf){
                list.Add(poolOfRockBendR[i]);
            }
        }

       if (list.Count == 0){
            GameObject spawnedGameObject = Instantiate(rockRoads[0]);
            spawnedGameObject.SetActive(false);
            poolOfRockRoads.Add(spawnedGameObject);
            currentSpawnPlatform = spawnedGameObject.GetComponent<PlatformScript>();
            X.i.CURRENT_PLATFORM_THEME = currentSpawnPlatform.platformTheme;
            return spawnedGameObject;
        }

        int x = Random.Range(0, list.Count);
        currentSpawnPlatform = list[x].GetComponent<PlatformScript>();
        X.i.CURRENT_PLATFORM_THEME = currentSpawnPlatform.platformTheme;
        return list[x];
    }

    #endregion

    /// <summary>
    /// Ruined counterpart of GetNextFreeSimpleRoad. It offers straights except in environment 4,
    /// curves only in environment 3, and, under a pattern other than STAIRS_UP, bends, turns, T
    /// pieces and doubled stairs.
    /// </summary>
    public GameObject GetNextFreeRuinedRoad(bool straight){
        List<GameObject> list = new List<GameObject>();
        if (X.i.CURRENT_ENVIRONMENT != 4){
            for (var i = 0; i < poolOfRuinedRoads.Count; i++){
                if (!poolOfRuinedRoads[i].activeSelf){
                    list.Add(poolOfRuinedRoads[i]);
                }
            }
        }

        // Ruined curves are limited to environment 3, where simple curves are offered too.
        if (X.i.CURRENT_ENVIRONMENT == 3){
            for (var i = 0; i < poolOfRuinedCurveR.Count; i++){
                if (!poolOfRuinedCurveR[i].activeSelf){
                    list.Add(poolOfRuinedCurveR[i]);
                }
            }

            for (var i = 0; i < poolOfRuinedCurveL.Count; i++){
                if (!poolOfRuinedCurveL[i].activeSelf){
                    list.Add(poolOfRuinedCurveL[i]);
                }
            }
        }

        // Bends and stairs are left out in environment 4. Turns and T pieces remain there, unlike
        // in GetNextFreeSimpleRoad, which keeps T pieces out only under TUNEL_STARTER.
        if (X.i.CURRENT_PATTERN_TYPE != PatternType.STAIRS_UP){
            if (X.i.CURRENT_ENVIRONMENT != 4){
                for (var i = 0; i < poolOfRuinedBendR.Count; i++){
                    if (!poolOfRuinedBendR[i].activeSelf){
                        list.Add(poolOfRuinedBendR[i]);
                    }
                }

                for (var i = 0; i < poolOfRuinedBendL.Count; i++){
                    if (!poolOfRuinedBendL[i].activeSelf){
                        list.Add(poolOfRuinedBendL[i]);
                    }
                }
            }

            for (var i = 0; i < poolOfRuinedRightRoads.Count; i++){
                if (!poolOfRuinedRightRoads[i].activeSelf){
                    list.Add(poolOfRuinedRightRoads[i]);
                }
            }

            for (var i = 0; i < poolOfRuinedLeftRoads.Count; i++){
                if (!poolOfRuinedLeftRoads[i].activeSelf){
                    list.Add(poolOfRuinedLeftRoads[i]);
                }
            }

            for (var i = 0; i < poolOfRuinedTRoads.Count; i++){
                if (!poolOfRuinedTRoads[i].activeSelf){
                    list.Add(poolOfRuinedTRoads[i]);
                }
            }



            // Stairs are doubled here as in the other pickers, and left out when straight is true
            // or in environment 4.
            if (!straight && X.i.CURRENT_ENVIRONMENT != 4){
                for (int i = 0; i < poolOfStairsRoads.Count; i++){
                    if (!poolOfStairsRoads[i].activeSelf){
                        list.Add(poolOfStairsRoads[i]);
                        list.Add(poolOfStairsRoads[i]);
                    }
                }
            }
        }


        // The fallback pools a new ruinedRoads[0] copy and records its theme.
        if (list.Count == 0){
            GameObject spawnedGameObject = Instantiate(ruinedRoads[0]);
            spawnedGameObject.SetActive(false);
            poolOfRuinedRoads.Add(spawnedGameObject);
            currentSpawnPlatform = spawnedGameObject.GetComponent<PlatformScript>();
            X.i.CURRENT_PLATFORM_THEME = currentSpawnPlatform.platformTheme;
            return spawnedGameObject;
        }

        int x = Random.Range(0, list.Count);
        currentSpawnPlatform = list[x].GetComponent<PlatformScript>();
        X.i.CURRENT_PLATFORM_THEME = currentSpawnPlatform.platformTheme;
        return list[x];
    }

    /// <summary>
    /// Cursor into poolOfCoins for GetFreeCoin. It wraps to 0 once it reaches the pool size.
    /// </summary>
    int nextCoinIndex = 0;

    /// <summary>
    /// Unlike the other getters, returns the coin already active. Only the cursor slot is checked:
    /// a free coin there is activated and the cursor advances. Otherwise a new active coin is
    /// appended and the cursor stays, so the next call checks the same slot. Example: with 110
    /// coins and the cursor at 109, a free coin is returned, the cursor becomes 110, and the next
    /// call wraps it to 0.
    /// </summary>
    public GameObject GetFreeCoin(){
        if (nextCoinIndex >= poolOfCoins.Count){
            nextCoinIndex = 0;
        }

        if (!poolOfCoins[nextCoinIndex].activeSelf){
            poolOfCoins[nextCoinIndex].SetActive(true);
            return poolOfCoins[nextCoinIndex++];
        }

        GameObject coinToSpawn = Instantiate(coinsPrefabs);
        coinToSpawn.SetActive(true);

        poolOfCoins.Add(coinToSpawn);
        return coinToSpawn;
    }

    /// <summary>
    /// Returns a chest, a power-up or null. Chests come first in two distance windows; otherwise a
    /// random entry of availablePowerUps is removed and returned. Nothing is activated here.
    /// </summary>
    public GameObject GetRandomAbility(){
        // The first-chest window needs a distance in (250, 600], no chest found yet and
        // CHEST_SPAWNED at 0.
        if (player.playerDistanceRan > 250 && player.playerDistanceRan <= 600 && player.playerFoundChest == CHEST_LEVEL.NONE && player.CHEST_SPAWNED == 0){ 
            // The tutorial test blocks chests only when tutorialOn and TUTORIAL_GAME_1 are both
            // set and TUTORIAL_GAME_2 is not.
            if (!X.i.tutorialOn || !X.i.TUTORIAL_GAME_1 || X.i.TUTORIAL_GAME_2){
                
                Log.Game("Spawning first chest because " + (player.playerDistanceRan > 250) + " " + player.playerFoundChest + " " + player.CHEST_SPAWNED);
                // CHEST_SPAWNED is set before any return, so this window yields at most one chest
                // while the flag stays 1.
                player.CHEST_SPAWNED = 1;
               
               
               
                
                // PlayerPrefs keeps the key across sessions, so the first first-chest ever is
                // golden and later ones are rolled.
                if (!PlayerPrefs.HasKey("SpecialFirstChestG")){
                    PlayerPrefs.SetInt("SpecialFirstChestG",1);
                    return availableChests[2];
                }
                
                // The roll splits up to 0.35 for bronze (35%), up to 0.75 for silver (40%) and
                // above that golden (25%).
                float roll = Random.value;
                if (roll <= 0.35f){
                    return availableChests[0];
                }
                else if(roll <= 0.75f){
                    return availableChests[1];
                }
                else{
                    return availableChests[2];
                }  
            }
        }


        // The second-chest window needs a distance beyond 600, no chest found and no chest object
        // active in the hierarchy. It also requires at most the first chest spawned, so it still
        // gives a chest when the first window was skipped.
        if (player.playerDistanceRan > 600 && player.playerFoundChest == CHEST_LEVEL.NONE){
            if (!X.i.tutorialOn || !X.i.TUTORIAL_GAME_1 || X.i.TUTORIAL_GAME_2){
                if (!availableChests[0].activeInHierarchy && !availableChests[1].activeInHierarchy && !availableChests[2].activeInHierarchy){
                    if (player.CHEST_SPAWNED == 0 || player.CHEST_SPAWNED == 1){
                        Log.Game("Spawning second chest because " + (player.playerDistanceRan > 600) + " " + player.playerFoundChest + " " + player.CHEST_SPAWNED);
                        player.CHEST_SPAWNED = 2;
                        
                        // The second chest is golden once, and only if the first-chest key already
                        // exists; otherwise the same 35/40/25 roll applies.
                        if (PlayerPrefs.HasKey("SpecialFirstChestG")){
                            if (!PlayerPrefs.HasKey("SpecialFirstSecondChestG")){
                                PlayerPrefs.SetInt("SpecialFirstSecondChestG", 1);
                                return availableChests[2];
                            }
                        }
                        
                        float roll = Random.value;
                        if (roll <= 0.35f){
                            return availableChests[0];
                        }
                        else if(roll <= 0.75f){
                            return availableChests[1];
                        }
                        else{
                            return availableChests[2];
                        }  
                    }
                }
            }
        }



        // A power-up that is already in effect returns null without being removed, so it stays in
        // the list for a later call. That covers the magnet while MAGNET_ACTIVE is set and
        // invulnerability while the player is sprinting.
        if (availablePowerUps.Count > 0){
            int rndIndex = UnityEngine.Random.Range(0, availablePowerUps.Count);
            GameObject abilityToSpawn = availablePowerUps[rndIndex];

            // The check uses the object's tag, so the magnet prefab must carry the Magnet tag for
            // this guard to apply.
            if (abilityToSpawn.tag == "Magnet" && player.MAGNET_ACTIVE){
                Log.Error("Chcem spawnut magnet kt. je aktivny");
                return null;
            }

            if (abilityToSpawn.tag == "Invulnerability" && player.playerMovementState == PLAYER_MOVEMENT.SPRINTING){
				Log.Error("Chcem spawnut invulnerability kt. je aktivny");
				return null;
			}

            // Removal makes each entry one-shot; it returns only through another Add call.
            // List.Remove drops the first match, so a duplicate added twice leaves one entry
            // behind.
            availablePowerUps.Remove(abilityToSpawn);

            return abilityToSpawn;
        }

        return null;
    }

    public void TunelEnter(){
    }

    private IEnumerator TunelEnterCoroutine(){
        
        yield return null;
    }

    #region  TEMPLE

    /// <summary>
    /// The pattern getters share one scheme: return the PatternController of a random inactive
    /// copy, or instantiate element [0] of the prefab array and pool it. The copy is returned
    /// inactive, so two calls before it is activated can return the same pattern.
    /// </summary>
    public PatternController GetPatternForTempleNormal(){
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolOfTempleSimple.Count; i++){
            if (!poolOfTempleSimple[i].activeSelf){
                list.Add(poolOfTempleSimple[i]);
            }
        }

        if (list.Count == 0){
            GameObject gameObjectPatern = Instantiate(templeSimplePatterns[0]);
            gameObjectPatern.SetActive(false);
            poolOfTempleSimple.Add(gameObjectPatern);
            return gameObjectPatern.GetComponent<PatternController>();
        }

        int x = Random.Range(0, list.Count);
        return list[x].GetComponent<PatternController>();
    }
    
    /// <summary>
    /// scale becomes the x of localScale, so -1 mirrors the pattern and 1 leaves it unmirrored.
    /// Pooled copies keep the last scale written, which is why both paths write it every call.
    /// </summary>
    public PatternController GetPatternForTempleRight(float scale)
    {
        Log.Var("Corner piece with scale " + scale);
        List<GameObject> list = new List<GameObject>();
        
        for (var i = 0; i < poolOfTempleRight.Count; i++)
        {
            if (!poolOfTempleRight[i].activeSelf)
            {
                list.Add(poolOfTempleRight[i]);
            }
        }
        
        if (list.Count == 0)
        {
            GameObject gameObjectPatern = Instantiate(templeRightPatterns[0]);
            gameObjectPatern.SetActive(false);
            poolOfTempleRight.Add(gameObjectPatern);
            gameObjectPatern.transform.localScale = new Vector3(scale, 1, 1);
            return gameObjectPatern.GetComponent<PatternController>();
        }
        
        int x = Random.Range(0, list.Count);

        list[x].transform.localScale = new Vector3(scale, 1, 1);
        return list[x].GetComponent<PatternController>();
    }

    /// <summary>
    /// Takes no scale, so a copy keeps whatever x scale it already has.
    /// </summary>
    public PatternController GetPatternForTempleHole() {
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolOfTempleHole.Count; i++) {
            if (!poolOfTempleHole[i].activeSelf) {
                list.Add(poolOfTempleHole[i]);
            }
        }

        if (list.Count == 0) {
            GameObject gameObjectPatern = Instantiate(templeHolePatterns[0]);
            gameObjectPatern.SetActive(false);
            poolOfTempleHole.Add(gameObjectPatern);
            return gameObjectPatern.GetComponent<PatternController>();
        }

        int x = Random.Range(0, list.Count);
        
        return list[x].GetComponent<PatternController>();
    }

    /// <summary>
    /// Same scheme as GetPatternForTempleRight, including the x-scale write, for the side-hole
    /// pool.
    /// </summary>
    public PatternController GetPatternForTempleSidehole(float scale) {
        print("right a scale je  " + scale);
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolOfTempleSideHole.Count; i++) {
            if (!poolOfTempleSideHole[i].activeSelf) {
                list.Add(poolOfTempleSideHole[i]);
            }
        }

        if (list.Count==0) {
            GameObject gameObjectPatern = Instantiate(templeSideHolePatterns[0]);
            gameObjectPatern.SetActive(false);
            poolOfTempleSideHole.Add(gameObjectPatern);
            gameObjectPatern.transform.localScale = new Vector3(scale, 1, 1);
            return gameObjectPatern.GetComponent<PatternController>();
        }

        int x = Random.Range(0, list.Count);

        list[x].transform.localScale = new Vector3(scale, 1, 1);
        
        return list[x].GetComponent<PatternController>();
    }

    /// <summary>
    /// Random free T pattern, grown from templeTPatterns[0] when none is free.
    /// </summary>
    public PatternController GetPatternForTempleT() {
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolOfTempleT.Count; i++) {
            if (!poolOfTempleT[i].activeSelf) {
                list.Add(poolOfTempleT[i]);
            }
        }

        if (list.Count == 0) {
            GameObject gameObjectPatern = Instantiate(templeTPatterns[0]);
            gameObjectPatern.SetActive(false);
            poolOfTempleT.Add(gameObjectPatern);
            return gameObjectPatern.GetComponent<PatternController>();
        }

        int x = Random.Range(0, list.Count);
        
        return list[x].GetComponent<PatternController>();
    }

    #endregion

    /// <summary>
    /// Random free stairs-up pattern, grown from stairsUpPatterns[0].
    /// </summary>
    public PatternController GetPatternForStairsUp(){
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolOfStairsUp.Count; i++){
            if (!poolOfStairsUp[i].activeSelf){
                list.Add(poolOfStairsUp[i]);
            }
        }

        if (list.Count == 0){
            GameObject gameObjectPatern = Instantiate(stairsUpPatterns[0]);
            gameObjectPatern.SetActive(false);
            poolOfStairsUp.Add(gameObjectPatern);
            return gameObjectPatern.GetComponent<PatternController>();
        }

        int x = Random.Range(0, list.Count);
        return list[x].GetComponent<PatternController>();
    }

    /// <summary>
    /// Random free stairs-down pattern, grown from stairsDownPatterns[0].
    /// </summary>
    public PatternController GetPatternForStairsDown(){
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolOfStairsDown.Count; i++){
            if (!poolOfStairsDown[i].activeSelf){
                list.Add(poolOfStairsDown[i]);
            }
        }

        if (list.Count == 0){
            GameObject gameObjectPatern = Instantiate(stairsDownPatterns[0]);
            gameObjectPatern.SetActive(false);
            poolOfStairsDown.Add(gameObjectPatern);
            return gameObjectPatern.GetComponent<PatternController>();
        }

        int x = Random.Range(0, list.Count);
        return list[x].GetComponent<PatternController>();
    }
    /// <summary>
    /// Random free zigurat pattern, grown from ziguratPatterns[0].
    /// </summary>
    public PatternController GetPatternForZigurat(){
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolOfZiguratPatterns.Count; i++){
            if (!poolOfZiguratPatterns[i].activeSelf){
                list.Add(poolOfZiguratPatterns[i]);
            }
        }

        if (list.Count == 0){
            GameObject gameObjectPatern = Instantiate(ziguratPatterns[0]);
            gameObjectPatern.SetActive(false);
            poolOfZiguratPatterns.Add(gameObjectPatern);
            return gameObjectPatern.GetComponent<PatternController>();
        }

        int x = Random.Range(0, list.Count);
        return list[x].GetComponent<PatternController>();
    }

    /// <summary>
    /// big takes precedence over rock when both are true. The fallback instantiates from the same
    /// array whose pool was searched, and the scale is written in both paths.
    /// </summary>
    public PatternController GetPatternForBend(float scale, bool big=false, bool rock=false){
        List<GameObject> list = new List<GameObject>();
        if (big){
            for (var i = 0; i < poolPatternBendBig.Count; i++){
                if (!poolPatternBendBig[i].activeSelf){
                    list.Add(poolPatternBendBig[i]);
                }
            }
        }
        else if (rock){
            for (var i = 0; i < poolPatternBendRock.Count; i++){
                if (!poolPatternBendRock[i].activeSelf){
                    list.Add(poolPatternBendRock[i]);
                }
            }
        }
        else{
            for (var i = 0; i < poolPatternBend.Count; i++){
                if (!poolPatternBend[i].activeSelf){
                    list.Add(poolPatternBend[i]);
                }
            }
        }
        

        if (list.Count == 0){
            GameObject gameObjectPatern;
            if (big){
                gameObjectPatern = Instantiate(bendBigPatterns[0]);
                gameObjectPatern.SetActive(false);
                poolPatternBendBig.Add(gameObjectPatern);
            }
            else if (rock){
                gameObjectPatern = Instantiate(bendRockPatterns[0]);
                gameObjectPatern.SetActive(false);
                poolPatternBendRock.Add(gameObjectPatern);
            }
            else{
                gameObjectPatern = Instantiate(bendPatterns[0]);
                gameObjectPatern.SetActive(false);
                poolPatternBend.Add(gameObjectPatern);
            }

            gameObjectPatern.transform.localScale = new Vector3(scale, 1, 1);
            return gameObjectPatern.GetComponent<PatternController>();
        }

        int x = Random.Range(0, list.Count);
        list[x].transform.localScale = new Vector3(scale, 1, 1);
        return list[x].GetComponent<PatternController>();
    }

    /// <summary>
    /// Bend-up version of the scaled pattern getters, using the bend-up pool and bendUpPatterns[0]
    /// as fallback.
    /// </summary>
    public PatternController GetPatternForBendUp(float scale){
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolPatternBendUp.Count; i++){
            if (!poolPatternBendUp[i].activeSelf){
                list.Add(poolPatternBendUp[i]);
            }
        }

        if (list.Count == 0){
            GameObject gameObjectPatern = Instantiate(bendUpPatterns[0]);
            gameObjectPatern.SetActive(false);
            poolPatternBendUp.Add(gameObjectPatern);
            gameObjectPatern.transform.localScale = new Vector3(scale, 1, 1);
            return gameObjectPatern.GetComponent<PatternController>();
        }

        int x = Random.Range(0, list.Count);
        list[x].transform.localScale = new Vector3(scale, 1, 1);
        return list[x].GetComponent<PatternController>();
    }

    /// <summary>
    /// Bend-hole version of the scaled pattern getters, using bendHolePatterns[0] as fallback.
    /// </summary>
    public PatternController GetPatternForBendHole(float scale){
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolPatternBendHole.Count; i++){
            if (!poolPatternBendHole[i].activeSelf){
                list.Add(poolPatternBendHole[i]);
            }
        }

        if (list.Count == 0){
            GameObject gameObjectPatern = Instantiate(bendHolePatterns[0]);
            gameObjectPatern.SetActive(false);
            poolPatternBendHole.Add(gameObjectPatern);
            gameObjectPatern.transform.localScale = new Vector3(scale, 1, 1);
            return gameObjectPatern.GetComponent<PatternController>();
        }

        int x = Random.Range(0, list.Count);
        list[x].transform.localScale = new Vector3(scale, 1, 1);
        return list[x].GetComponent<PatternController>();
    }

    /// <summary>
    /// up selects the curved-up or curved-down pool for both the search and the fallback prefab.
    /// </summary>
    public PatternController GetPatternForCurve(float scale, bool up) {
        List<GameObject> list = new List<GameObject>();
        if (up) {
            for (var i = 0; i < poolPatternCurvedUp.Count; i++) {
                if (!poolPatternCurvedUp[i].activeSelf) {
                    list.Add(poolPatternCurvedUp[i]);
                }
            }
        }
        else {
            for (var i = 0; i < poolPatternCurvedDown.Count; i++) {
                if (!poolPatternCurvedDown[i].activeSelf) {
                    list.Add(poolPatternCurvedDown[i]);
                }
            }
        }

        if (list.Count == 0) {
            GameObject gameObjectPatern = Instantiate(up ? curvedUpPattern[0] : curvedDownPattern[0]);
            gameObjectPatern.SetActive(false);
            if (up) {
                poolPatternCurvedUp.Add(gameObjectPatern);
            }
            else {
                poolPatternCurvedDown.Add(gameObjectPatern);
            }
            gameObjectPatern.transform.localScale = new Vector3(scale, 1, 1);
            return gameObjectPatern.GetComponent<PatternController>();
        }

        int x = Random.Range(0, list.Count);
        list[x].transform.localScale = new Vector3(scale, 1, 1);
        return list[x].GetComponent<PatternController>();
    }
    
    /// <summary>
    /// Under TUNEL and TUNEL_STARTER only tunnel jump obstacles qualify, while other patterns take
    /// simple and tunnel ones alike. With small set, only obstacles whose ObstacleScript.isSmall is
    /// true qualify; otherwise every free one does.
    /// </summary>
    public GameObject GetSimpleJumpObstacle(bool small, PatternType patternType){
        List<GameObject> list = new List<GameObject>();

        if (patternType != PatternType.TUNEL && patternType != PatternType.TUNEL_STARTER){
            for (var i = 0; i < poolOfSimpleJumpObstacles.Count; i++){
                if (!poolOfSimpleJumpObstacles[i].activeSelf){
                    if ((small && poolOfSimpleJumpObstacles[i].GetComponent<ObstacleScript>().isSmall) || !small){
                        list.Add(poolOfSimpleJumpObstacles[i]);
                    }
                }
            }
        }
        
        for (var i = 0; i < poolOfTunelJumpObstacles.Count; i++){
            if (!poolOfTunelJumpObstacles[i].activeSelf){
                if ((small && poolOfTunelJumpObstacles[i].GetComponent<ObstacleScript>().isSmall) || !small){
                    list.Add(poolOfTunelJumpObstacles[i]);
                }
            }
        }

        // x is drawn before the empty check. Random.Range(0, 0) returns 0, and x is used only when
        // the list is non-empty.
        int x = UnityEngine.Random.Range(0, list.Count);
        print("velkost poolu jump" + list.Count );
        // When nothing qualifies, a new tunelJumpObstacles[0] copy joins the tunnel pool; tunnel
        // obstacles are the kind every pattern type accepts.
        if (list.Count == 0){
            GameObject tempGameObject = Instantiate(tunelJumpObstacles[0]);
            tempGameObject.SetActive(false);
            poolOfTunelJumpObstacles.Add(tempGameObject);
            return tempGameObject;
        }

        return list[x];
    }

    /// <summary>
    /// Same filtering as GetSimpleJumpObstacle, applied to the slide pools.
    /// </summary>
    public GameObject GetSimpleSlideObstacle(bool small, PatternType patternType){
        List<GameObject> list = new List<GameObject>();
        
        if (patternType != PatternType.TUNEL && patternType != PatternType.TUNEL_STARTER){
            for (var i = 0; i < poolOfSimpleSlideObstacles.Count; i++){
                if (!poolOfSimpleSlideObstacles[i].activeSelf){
                    if ((small && poolOfSimpleSlideObstacles[i].GetComponent<ObstacleScript>().isSmall) || !small){
                        list.Add(poolOfSimpleSlideObstacles[i]);
                    }
                }
            }
        }
        for (var i = 0; i < poolOfTunelSlideObstacles.Count; i++){
            if (!poolOfTunelSlideObstacles[i].activeSelf){
                if ((small && poolOfTunelSlideObstacles[i].GetComponent<ObstacleScript>().isSmall) || !small){
                    list.Add(poolOfTunelSlideObstacles[i]);
                }
            }
        }
        print("velkost poolu slide " + list.Count);
        int x = UnityEngine.Random.Range(0, list.Count);

        // A tunnel pattern grows the tunnel pool, since it only takes tunnel obstacles.
        if (list.Count == 0){
            bool tunel = patternType == PatternType.TUNEL || patternType == PatternType.TUNEL_STARTER;
            GameObject tempGameObject = Instantiate(tunel ? tunelSlideObstacles[0] : simpleSlideObstacles[0]);
            tempGameObject.SetActive(false);
            (tunel ? poolOfTunelSlideObstacles : poolOfSimpleSlideObstacles).Add(tempGameObject);
            return tempGameObject;
        }

        return list[x];
    }

    /// <summary>
    /// Obstacles whose name contains Bomberman are left out while the player has run less than 1500
    /// or noBomb is set. At distance 1000 they are excluded; at 2000 with noBomb false they compete
    /// with the rest. Instantiated names end in (Clone), which Contains tolerates.
    /// </summary>
    public GameObject GetSimpleTripObstacle(bool noBomb = false){
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolOfSimpleTripObstacles.Count; i++){
            if (!poolOfSimpleTripObstacles[i].activeSelf){
                if (!(player.playerDistanceRan < 1500 || noBomb) || !poolOfSimpleTripObstacles[i].name.Contains("Bomberman")){
                    list.Add(poolOfSimpleTripObstacles[i]);
                }
            }
        }

        int x = UnityEngine.Random.Range(0, list.Count);

        if (list.Count == 0){
            GameObject tempGameObject = Instantiate(simpleTripObstacles[0]);
            tempGameObject.SetActive(false);
            poolOfSimpleTripObstacles.Add(tempGameObject);
            return tempGameObject;
        }

        return list[x];
    }

    /// <summary>
    /// Plain random pick among free spike obstacles, grown from simpleSpikeObstacles[0] when none
    /// is free.
    /// </summary>
    public GameObject GetSimpleSpikeObstacle(){
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolOfSimpleSpikeObstacles.Count; i++){
            if (!poolOfSimpleSpikeObstacles[i].activeSelf){
                list.Add(poolOfSimpleSpikeObstacles[i]);
            }
        }

        int x = UnityEngine.Random.Range(0, list.Count);

        if (list.Count == 0){
            GameObject tempGameObject = Instantiate(simpleSpikeObstacles[0]);
            tempGameObject.SetActive(false);
            poolOfSimpleSpikeObstacles.Add(tempGameObject);
            return tempGameObject;
        }

        return list[x];
    }
    

    /// <summary>
    /// Index 1 is straight, 2 right, 3 T, 4 zigzag, 5 bend and 6 big bend. Any other index, or no
    /// free copy, logs an error and returns null. This getter never creates copies, so callers must
    /// handle null.
    /// </summary>
    public GameObject GetClassicDecor(int index){
        Log.Game("Getting classic decor");
        List<GameObject> list = new List<GameObject>();
            
        switch (index){
            case 1:
                for (var i = 0; i < poolOfclassicStraight.Count; i++){
                    if (!poolOfclassicStraight[i].activeSelf){
                        list.Add(poolOfclassicStraight[i]);
                    }
                }
                break;
            case 2:
                for (var i = 0; i < poolOfClassicRight.Count; i++){
                    if (!poolOfClassicRight[i].activeSelf){
                        list.Add(poolOfClassicRight[i]);
                    }
                }
                break;
            case 3:
                for (var i = 0; i < poolOfclassicT.Count; i++){
                    if (!poolOfclassicT[i].activeSelf){
                        list.Add(poolOfclassicT[i]);
                    }
                }
                break;
            case 4:
                for (var i = 0; i < poolOfclassicZigZag.Count; i++){
                    if (!poolOfclassicZigZag[i].activeSelf){
                        list.Add(poolOfclassicZigZag[i]);
                    }
                }
                break;
            case 5:
                for (var i = 0; i < poolOfclassicBend.Count; i++){
                    if (!poolOfclassicBend[i].activeSelf){
                        list.Add(poolOfclassicBend[i]);
                    }
                }
                break;
            case 6:
                for (var i = 0; i < poolOfclassicBendBig.Count; i++){
                    if (!poolOfclassicBendBig[i].activeSelf){
                        list.Add(poolOfclassicBendBig[i]);
                    }
                }
                break;
        }
        if (list.Count > 0){
            int x = Random.Range(0, list.Count);
            Log.Game("Returning " + list[x].name);
            return list[x];
        }
        Log.Error("No objects to return");
        return null;
    }
    /// <summary>
    /// Index 1 is straight, 2 right, 3 T, 4 zigzag, 5 bridges, 6 bend and 7 big bend. Like
    /// GetClassicDecor it never grows its pools, but it returns null without logging.
    /// </summary>
    public GameObject GetIslandsDecor(int index){
        List<GameObject> list = new List<GameObject>();
            
        switch (index){
            case 1:
                for (var i = 0; i < poolOfislandsStraight.Count; i++){
                    if (!poolOfislandsStraight[i].activeSelf){
                        list.Add(poolOfislandsStraight[i]);
                    }
                }
                break;
            case 2:
                for (var i = 0; i < poolOfislandsRight.Count; i++){
                    if (!poolOfislandsRight[i].activeSelf){
                        list.Add(poolOfislandsRight[i]);
                    }
                }
                break;
            case 3:
                for (var i = 0; i < poolOfislandsT.Count; i++){
                    if (!poolOfislandsT[i].activeSelf){
                        list.Add(poolOfislandsT[i]);
                    }
                }
                break;
            case 4:
                for (var i = 0; i < poolOfIslandsZigZag.Count; i++){
                    if (!poolOfIslandsZigZag[i].activeSelf){
                        list.Add(poolOfIslandsZigZag[i]);
                    }
                }
                break;
            case 5:
                for (var i = 0; i < poolOfislandsBridges.Count; i++){
                    if (!poolOfislandsBridges[i].activeSelf){
                        list.Add(poolOfislandsBridges[i]);
                    }
                }
                break;
            case 6:
                for (var i = 0; i < poolOfIslandsBend.Count; i++){
                    if (!poolOfIslandsBend[i].activeSelf){
                        list.Add(poolOfIslandsBend[i]);
                    }
                }
                break;
            case 7:
                for (var i = 0; i < poolOfIslandsBendBig.Count; i++){
                    if (!poolOfIslandsBendBig[i].activeSelf){
                        list.Add(poolOfIslandsBendBig[i]);
                    }
                }
                break;
        }
        if (list.Count > 0){
            int x = Random.Range(0, list.Count);
            return list[x];
        }
        return null;
    }


    /// <summary>
    /// The jungle getters pick a random free copy, or instantiate a random prefab of the matching
    /// array and pool it inactive. They return null only if that array is empty.
    /// </summary>
    public GameObject GetJungleNormalDecor(){
        
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolOfJungleNormal.Count; i++){
            if (!poolOfJungleNormal[i].activeSelf){
                list.Add(poolOfJungleNormal[i]);
            }
        }
        if (list.Count > 0){
            int x = Random.Range(0, list.Count);
            return list[x];
        }
        GameObject obj = Instantiate(jungleNormalDecors[Random.Range(0, jungleNormalDecors.Length)]);
        obj.SetActive(false);
        poolOfJungleNormal.Add(obj);
        return obj;

    }
    /// <summary>
    /// Same scheme as GetJungleNormalDecor for the stairs-up pool.
    /// </summary>
    public GameObject GetJungleStairsUpDecor(){
        
        print("volam hore");
        
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolOfJungleStairsUp.Count; i++){
            if (!poolOfJungleStairsUp[i].activeSelf){
                list.Add(poolOfJungleStairsUp[i]);
            }
        }
        if (list.Count > 0){
            int x = Random.Range(0, list.Count);
            return list[x];
        }
        
        GameObject obj = Instantiate(jungleStairsUpDecors[Random.Range(0, jungleStairsUpDecors.Length)]);
        obj.SetActive(false);
        poolOfJungleStairsUp.Add(obj);
        return obj;
    }
    
    /// <summary>
    /// Returns the first free copy in list order instead of a random one, and grows only from
    /// jungleStairsDownDecors[0].
    /// </summary>
    public GameObject GetJungleStairsDownDecor(){
        
        print("volam dole");
        GameObject valueToReturn = null;
        
        for (var i = 0; i < poolOfJungleStairsDown.Count; i++){
            if (!poolOfJungleStairsDown[i].activeSelf){
                valueToReturn = poolOfJungleStairsDown[i];
                break;
            }
        }

        if (valueToReturn != null){
           return valueToReturn; 
        }

        GameObject obj = Instantiate(jungleStairsDownDecors[0]);
        obj.SetActive(false);
        poolOfJungleStairsDown.Add(obj);
        return obj;
    }
    
    /// <summary>
    /// Same scheme as GetJungleNormalDecor for the T pool.
    /// </summary>
    public GameObject GetJungleTDecor(){
        
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolOfJungleT.Count; i++){
            if (!poolOfJungleT[i].activeSelf){
                list.Add(poolOfJungleT[i]);
            }
        }
        if (list.Count > 0){
            int x = Random.Range(0, list.Count);
            return list[x];
        }
        GameObject obj = Instantiate(jungleTDecors[Random.Range(0, jungleTDecors.Length)]);
        obj.SetActive(false);
        poolOfJungleT.Add(obj);
        return obj;
    }

    /// <summary>
    /// Same scheme as GetJungleNormalDecor for the corner pool.
    /// </summary>
    public GameObject GetJungleCornerDecor(){
        
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolOfJungleCorner.Count; i++){
            if (!poolOfJungleCorner[i].activeSelf){
                list.Add(poolOfJungleCorner[i]);
            }
        }
        if (list.Count > 0){
            int x = Random.Range(0, list.Count);
            return list[x];
        }
        GameObject obj = Instantiate(jungleCornerDecors[Random.Range(0, jungleCornerDecors.Length)]);
        obj.SetActive(false);
        poolOfJungleCorner.Add(obj);
        return obj;
    }
    /// <summary>
    /// Returns the first inactive starter, or creates and pools a new one; the pool starts with
    /// two.
    /// </summary>
    public GameObject GetJungleStarter(){
        GameObject starter = null;
        for (var i = 0; i < jungleStarterSpawned.Count; i++){
            if (!jungleStarterSpawned[i].activeSelf){
                starter = jungleStarterSpawned[i];
                break;
            }
        }
        if (starter == null){
            GameObject obj = Instantiate(jungleStarter);
            obj.SetActive(false);
            jungleStarterSpawned.Add(obj);
            starter = obj;
        }

        return starter;
    }
    
    /// <summary>
    /// Same scheme as GetJungleNormalDecor for the bend pool.
    /// </summary>
    public GameObject GetJungleBendDecor(){
        
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolOfJungleBend.Count; i++){
            if (!poolOfJungleBend[i].activeSelf){
                list.Add(poolOfJungleBend[i]);
            }
        }
        if (list.Count > 0){
            int x = Random.Range(0, list.Count);
            return list[x];
        }
        GameObject obj = Instantiate(jungleBendDecors[Random.Range(0, jungleBendDecors.Length)]);
        obj.SetActive(false);
        poolOfJungleBend.Add(obj);
        return obj;
    }
    
    /// <summary>
    /// Same scheme as GetJungleNormalDecor for the bend-up pool.
    /// </summary>
    public GameObject GetJungleBendUpDecor(){
        
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolOfJungleBendUp.Count; i++){
            if (!poolOfJungleBendUp[i].activeSelf){
                list.Add(poolOfJungleBendUp[i]);
            }
        }
        if (list.Count > 0){
            int x = Random.Range(0, list.Count);
            return list[x];
        }
        GameObject obj = Instantiate(jungleBendUpDecors[Random.Range(0, jungleBendUpDecors.Length)]);
        obj.SetActive(false);
        poolOfJungleBendUp.Add(obj);
        return obj;
    }
    
    
    
    /// <summary>
    /// Same scheme as GetJungleNormalDecor for the curve-up pool.
    /// </summary>
    public GameObject GetJungleCurveUpDecor(){
        
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolOfJungleCurveUp.Count; i++){
            if (!poolOfJungleCurveUp[i].activeSelf){
                list.Add(poolOfJungleCurveUp[i]);
            }
        }
        if (list.Count > 0){
            int x = Random.Range(0, list.Count);
            return list[x];
        }
        GameObject obj = Instantiate(jungleCurveUpDecors[Random.Range(0, jungleCurveUpDecors.Length)]);
        obj.SetActive(false);
        poolOfJungleCurveUp.Add(obj);
        return obj;
    }
    
    /// <summary>
    /// Same scheme as GetJungleNormalDecor for the curve-down pool.
    /// </summary>
    public GameObject GetJungleCurveDownDecor(){
        
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < poolOfJungleCurveDown.Count; i++){
            if (!poolOfJungleCurveDown[i].activeSelf){
                list.Add(poolOfJungleCurveDown[i]);
            }
        }
        if (list.Count > 0){
            int x = Random.Range(0, list.Count);
            return list[x];
        }
        GameObject obj = Instantiate(jungleCurveDownDecors[Random.Range(0, jungleCurveDownDecors.Length)]);
        obj.SetActive(false);
        poolOfJungleCurveDown.Add(obj);
        return obj;
    }
    
    
    ////TUNEL
    
    public GameObject GetTunelCornerDecor(){
        
        // X.i.GOLDEN_TUNEL, set by GetTunelStarter, selects the golden or the normal pool. Each
        // branch searches only its own pool and grows it with a random prefab from its own array.
        List<GameObject> list = new List<GameObject>();

        if (X.i.GOLDEN_TUNEL){ //GoldenTunel
            for (var i = 0; i < poolOfGoldTunelCorner.Count; i++){
                if (!poolOfGoldTunelCorner[i].activeSelf){
                    list.Add(poolOfGoldTunelCorner[i]);
                }
            }

            if (list.Count > 0){
                int x = Random.Range(0, list.Count);
                return list[x];
            }

            GameObject goldDecor = Instantiate(tunelGoldCornerDecors[Random.Range(0, tunelGoldCornerDecors.Length)]);
            goldDecor.SetActive(false);
            poolOfGoldTunelCorner.Add(goldDecor);
            return goldDecor;
        }
        
        //Normal tunel
        
        for (var i = 0; i < poolOfTunelCorner.Count; i++){
            if (!poolOfTunelCorner[i].activeSelf){
                list.Add(poolOfTunelCorner[i]);
            }
        }

        if (list.Count > 0){
            int x = Random.Range(0, list.Count);
            return list[x];
        }

        
        GameObject obj = Instantiate(tunelCornerDecors[Random.Range(0, tunelCornerDecors.Length)]);
        obj.SetActive(false);
        poolOfTunelCorner.Add(obj);
        return obj;
    }
    
    /// <summary>
    /// Same golden/normal split as GetTunelCornerDecor for T decors.
    /// </summary>
    public GameObject GetTunelTDecor(){
        
        List<GameObject> list = new List<GameObject>();

        if (X.i.GOLDEN_TUNEL){
            for (var i = 0; i < poolOfGoldTunelT.Count; i++){
                if (!poolOfGoldTunelT[i].activeSelf){
                    list.Add(poolOfGoldTunelT[i]);
                }
            }

            if (list.Count > 0){
                int x = Random.Range(0, list.Count);
                return list[x];
            }

            GameObject goldDecor = Instantiate(tunelGoldTDecors[Random.Range(0, tunelGoldTDecors.Length)]);
            goldDecor.SetActive(false);
            poolOfGoldTunelT.Add(goldDecor);
            return goldDecor;
        }

        for (var i = 0; i < poolOfTunelT.Count; i++){
            if (!poolOfTunelT[i].activeSelf){
                list.Add(poolOfTunelT[i]);
            }
        }

        if (list.Count > 0){
            int x = Random.Range(0, list.Count);
            return list[x];
        }

        GameObject obj = Instantiate(tunelTDecors[Random.Range(0, tunelTDecors.Length)]);
        obj.SetActive(false);
        poolOfTunelT.Add(obj);
        return obj;
    }
    
    
    /// <summary>
    /// Rolls a fresh 50/50 for X.i.GOLDEN_TUNEL on every call (Random.value &gt;= 0.5) and returns
    /// the matching single starter. The corner and T getters read that flag later, so this call
    /// decides which tunnel pools they use.
    /// </summary>
    public GameObject GetTunelStarter(){
        X.i.GOLDEN_TUNEL = Random.value >= 0.5f;
        if (!X.i.GOLDEN_TUNEL) return tunelStarterSpawned;
        else return tunelGoldStarterSpawned;
    }


    /// <summary>
    /// The sea getters grow from element [0] of their array when nothing is free.
    /// </summary>
    public GameObject GetSeaNormalDecor(){
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < seaNormalSpawned.Count; i++){
            if (!seaNormalSpawned[i].activeSelf){
                list.Add(seaNormalSpawned[i]);
            }
        }

        if (list.Count > 0){
            int x = Random.Range(0, list.Count);
            return list[x];
        }

        GameObject obj = Instantiate(seaNormalDecors[0]);
        obj.SetActive(false);
        seaNormalSpawned.Add(obj);
        return obj;
    }
    /// <summary>
    /// Same scheme as GetSeaNormalDecor for the sea T pool.
    /// </summary>
    public GameObject GetSeaTDecor(){
        List<GameObject> list = new List<GameObject>();

        for (var i = 0; i < seaTSpawned.Count; i++){
            if (!seaTSpawned[i].activeSelf){
                list.Add(seaTSpawned[i]);
            }
        }

        if (list.Count > 0){
            int x = Random.Range(0, list.Count);
            return list[x];
        }

        GameObject obj = Instantiate(seaTDecors[0]);
        obj.SetActive(false);
        seaTSpawned.Add(obj);
        return obj;
    }
    /// <summary>
    /// big selects the big-bend pool and prefab for both the search and the fallback.
    /// </summary>
    public GameObject GetSeaBendDecor(bool big=false){
        List<GameObject> list = new List<GameObject>();
        if (big){
            for (var i = 0; i < seaBendBigSpawned.Count; i++){
                if (!seaBendBigSpawned[i].activeSelf){
                    list.Add(seaBendBigSpawned[i]);
                }
            }
        }
        else{
            for (var i = 0; i < seaBendSpawned.Count; i++){
                if (!seaBendSpawned[i].activeSelf){
                    list.Add(seaBendSpawned[i]);
                }
            }
        }
        
        if (list.Count > 0){
            int x = Random.Range(0, list.Count);
            return list[x];
        }

        GameObject obj = Instantiate(big ? seaBendBigDecors[0] : seaBendDecors[0]);
        obj.SetActive(false);
        (big ? seaBendBigSpawned : seaBendSpawned).Add(obj);
        return obj;
    }
    
    
}
