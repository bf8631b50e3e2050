/*
 * Fills a reusable track pattern with pooled content and empties it again. SpawnObjectsInPattern
 * starts one coroutine that spreads its work over several frames: it raises the shared difficulty,
 * places decor for the current shape and environment, puts down trip and spike obstacles, rolls
 * for jump and slide obstacles, lays one coin route and may place a power-up, with
 * SpawningController.i supplying every object. Each placed object is recorded in an attached list
 * or field. OnDisable deactivates those objects, empties the lists, returns an unpicked non-chest
 * power-up to the available list and clears the coroutine handle so the pattern can be filled
 * again. Decor spawning also writes the shared pattern type and can switch the environment out of
 * the tunnel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PatternController : MonoBehaviour
{
    /// <summary>
    /// Passed into every jump and slide obstacle request, and checked against TUNEL_STARTER when
    /// tunnel decor is chosen.
    /// </summary>
    public PatternType currentPatternType = PatternType.CLASSIC;

    /// <summary>
    /// Selects which decor pieces are placed, and decides whether trip obstacles are requested with
    /// the bend flag set.
    /// </summary>
    public PatternShape patternShape;

    //Obstacle positions
    public ObstacleScript[] obstacleScriptsPositions;
    /// <summary>
    /// Each transform receives exactly one trip obstacle, which copies its position and rotation,
    /// unless the platform theme suppresses trip and spike obstacles.
    /// </summary>
    public Transform[] obstacleTripPositions;
    /// <summary>
    /// Each transform receives exactly one spike obstacle under the same theme rule as the trip
    /// positions.
    /// </summary>
    public Transform[] obstacleSpikePositions;

    //Coins positions
    public List<CoinRoute> coinRoutes;
    /// <summary>
    /// An empty array means this pattern never gets a power-up, whatever the random roll gives.
    /// </summary>
    public Transform[] positionsForAbility;

    //List of attached objects
    public List<GameObject> attachedObstacles;
    /// <summary>
    /// These lists are read by OnDisable through Count, so they must be assigned even when nothing
    /// is spawned; entries are added only by the spawning methods.
    /// </summary>
    public List<GameObject> attachedCoins;
    public List<GameObject> attachedDecors;
    /// <summary>
    /// Holds at most one power-up, the one SpawnAbility placed most recently; it stays null when
    /// the roll fails or no ability is returned.
    /// </summary>
    public GameObject attachedAbility;

    /// <summary>
    /// ROCK, ROCK_TO_TEMPLE and WOODEN skip trip and spike obstacles entirely; every other theme
    /// gets them.
    /// </summary>
    public PlatformTheme currentPlatformTheme;

    /// <summary>
    /// Non-null from the moment spawning starts until the coroutine finishes or the object is
    /// disabled, so it serves both as the running flag and as the guard against starting twice.
    /// </summary>
    IEnumerator spawningCoroutineVar;
    /// <summary>
    /// Cycles through 1 to 15 across every coin this instance lays, over all spawns, because
    /// OnDisable never resets it; its position in the cycle picks the coin tier.
    /// </summary>
    int counter;

    /// <summary>
    /// Runs when the pattern is disabled and deactivates everything it attached, so the same
    /// pattern can be filled from scratch on the next spawn.
    /// </summary>
    void OnDisable()
    {
        // Null entries are skipped; each other coin is deactivated before the list is emptied.
        for (int i = 0; i < attachedCoins.Count; i++)
        {
            if (attachedCoins[i] != null)
            {
                attachedCoins[i].SetActive(false);
                attachedCoins[i] = null;
            }
        }
        attachedCoins.Clear();

        for (int i = 0; i < attachedObstacles.Count; i++)
        {
            if (attachedObstacles[i] != null)
            {
                attachedObstacles[i].SetActive(false);
                attachedObstacles[i] = null;
            }
        }
        attachedObstacles.Clear();

        if (attachedAbility != null)
        {
            // Skipped when the power-up is already back in the available list, so it is never
            // added twice; the reference is dropped either way.
            if (!SpawningController.i.availablePowerUps.Contains(attachedAbility))
            {
                // Logged only for a power-up that is not already back in the available list.
                Log.State("Despawning ability " + attachedAbility.name);
                // Tags are matched case-insensitively on the substring, so a chest-tagged object
                // is only deactivated; it is neither counted as missed nor added back to the
                // available list.
                if (!attachedAbility.tag.ToLower().Contains("chest"))
                {
                    // Counts as a missed power-up only if the object is still active at disable
                    // time and UIManager.i reports RUNNING.
                    if (attachedAbility.activeSelf && UIManager.i.RUNNING) ObjectivesController.i.AddValue(ObjectiveType.MISSED_POWERUP, 1);
                    SpawningController.i.availablePowerUps.Add(attachedAbility);

                }

                attachedAbility.SetActive(false);

            }
            attachedAbility = null;
        }

        for (int i = 0; i < attachedDecors.Count; i++)
        {
            if (attachedDecors[i] != null)
            {
                attachedDecors[i].SetActive(false);
                attachedDecors[i] = null;
            }
        }
        attachedDecors.Clear();
        // A disable stops the spawning coroutine, so its handle is cleared for the reuse.
        spawningCoroutineVar = null;

    }

    /// <summary>
    /// Reports whether a spawn pass is in progress, meaning the coroutine handle is set.
    /// </summary>
    public bool IsSpawning()
    {
        if (spawningCoroutineVar != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Calls made while a pass is running are ignored, so one pass fills the pattern at a time.
    /// </summary>
    public void SpawnObjectsInPattern()
    {
        if (spawningCoroutineVar == null)
        {
            spawningCoroutineVar = SpawningCoroutine();
            StartCoroutine(spawningCoroutineVar);
        }
    }

    /// <summary>
    /// Every pass moves the shared difficulty forward and then fills the pattern in stages,
    /// yielding one frame between stages to spread the work.
    /// </summary>
    IEnumerator SpawningCoroutine()
    {

        // For example, a counter of 11 with NEXT_DIFFICULTY at 10 and difficulty 2 raises
        // difficulty to 3 and moves the threshold up by DIFFICULTY_INCREMENTATOR; difficulty stops
        // rising once it reaches 5.
        X.i.CURRENT_DIFFICULTY_COUNTER++;
        if (X.i.CURRENT_DIFFICULTY_COUNTER > X.i.NEXT_DIFFICULTY && X.i.GAME_DIFFICULTY < 5)
        {
            X.i.GAME_DIFFICULTY++;
            X.i.NEXT_DIFFICULTY += X.i.DIFFICULTY_INCREMENTATOR;
        }

        // Decor goes first, because SpawnDecors can change CURRENT_ENVIRONMENT, and the obstacle
        // stage below reads that value.
        SpawnDecors();
        yield return null;

        if (currentPlatformTheme != PlatformTheme.ROCK && currentPlatformTheme != PlatformTheme.ROCK_TO_TEMPLE && currentPlatformTheme != PlatformTheme.WOODEN)
        {
            for (int i = 0; i < obstacleTripPositions.Length; i++)
            {
                // The argument is true only for BEND, BEND_BIG, BEND_UP, CURVE_UP and CURVE_DOWN
                // shapes.
                var obstacle = SpawningController.i.GetSimpleTripObstacle(
                        patternShape == PatternShape.BEND ||
                        patternShape == PatternShape.BEND_BIG ||
                        patternShape == PatternShape.BEND_UP ||
                        patternShape == PatternShape.CURVE_UP ||
                        patternShape == PatternShape.CURVE_DOWN
                    );
                obstacle.transform.position = obstacleTripPositions[i].transform.position;
                obstacle.transform.rotation = obstacleTripPositions[i].transform.rotation;
                // The first child is switched on every time, so a reused obstacle always starts
                // with it shown, whatever state it was left in.
                obstacle.transform.GetChild(0).gameObject.SetActive(true);
                obstacle.SetActive(true);
                // Trip and spike obstacles are not parented to this pattern; they keep the world
                // pose copied from their position transforms.
                attachedObstacles.Add(obstacle);
            }

            for (int i = 0; i < obstacleSpikePositions.Length; i++)
            {
                var obstacle = SpawningController.i.GetSimpleSpikeObstacle();
                obstacle.transform.position = obstacleSpikePositions[i].transform.position;
                obstacle.transform.rotation = obstacleSpikePositions[i].transform.rotation;

                obstacle.SetActive(true);
                attachedObstacles.Add(obstacle);
            }
        }

        yield return null;

        // Jump and slide obstacles are rolled in about 90% of passes; the roll is bypassed while
        // TUTORIAL_GAME_1 is set and TUTORIAL_GAME_2 is not.
        if (UnityEngine.Random.value > .1f || (X.i.TUTORIAL_GAME_1 && !X.i.TUTORIAL_GAME_2))
        {
            // The current difficulty acts as a budget for how many jump and slide obstacles are
            // placed; each placement spends one.
            int spawnLimit = X.i.GAME_DIFFICULTY;

            if (spawnLimit == 0)
            {
                // At difficulty 0 the budget becomes 1 about one time in ten, and 0 otherwise.
                spawnLimit = UnityEngine.Random.value > .9f ? 1 : 0;
            }

            // During the first tutorial game, obstacles are held back until the player's
            // tutorialPhase reaches 6.
            if (!X.i.TUTORIAL_GAME_1 || X.i.TUTORIAL_GAME_2 || UIManager.i.player.tutorialPhase >= 6)
            {
                for (int i = 0; i < obstacleScriptsPositions.Length; i++)
                {
                    // Example with 6 slots and a budget of 2: the test 2 >= 4 * value passes for a
                    // value up to 0.5, about half the time, and the odds fall as the budget is
                    // spent. At difficulty 0 or 1 any remaining budget places an obstacle at once,
                    // and a budget larger than the slot count always passes.
                    if (spawnLimit >= (obstacleScriptsPositions.Length - spawnLimit) * UnityEngine.Random.value || ((X.i.GAME_DIFFICULTY == 1 || X.i.GAME_DIFFICULTY == 0) && spawnLimit > 0))
                    {
                        // In environment 4 a slot that passed the roll is still skipped about 40%
                        // of the time; the budget is spent only when the obstacle is actually
                        // placed.
                        if (X.i.CURRENT_ENVIRONMENT != 4 || UnityEngine.Random.value > .4f)
                        {
                            spawnLimit--;
                            GetOneObstacle(i);
                        }
                    }
                }
            }
        }

        yield return null;

        // Only one coin route is laid per pass, and only after the obstacles.
        SpawnCoins();

        yield return null;

        if (positionsForAbility.Length > 0)
        {
            // A power-up is attempted in about 35% of passes, and only when ability positions
            // exist.
            if (UnityEngine.Random.value > .65f)
            {
                SpawnAbility();
            }
        }
        yield return null;

        yield return null;
        // Clearing the handle two frames after the last stage keeps IsSpawning true until then,
        // and it lets SpawnObjectsInPattern start a new pass.
        spawningCoroutineVar = null;
    }

    /// <summary>
    /// Maps the slot's obstacle type to a jump or slide request. The _SMALL variants force the
    /// small flag, RANDOM and RANDOM_SMALL pick jump or slide with a 50/50 roll, and JUMP and SLIDE
    /// pass the slot's own isSmall value.
    /// </summary>
    private void GetOneObstacle(int i)
    {
        //Conditionals for jumps and slides
        GameObject obstacleToSpawn = null;
        if (obstacleScriptsPositions[i].obstacleType == OBSTACLE_TYPE.JUMP)
        {
            obstacleToSpawn = SpawningController.i.GetSimpleJumpObstacle(obstacleScriptsPositions[i].isSmall, currentPatternType);
        }
        else if (obstacleScriptsPositions[i].obstacleType == OBSTACLE_TYPE.SLIDE)
        {
            obstacleToSpawn = SpawningController.i.GetSimpleSlideObstacle(obstacleScriptsPositions[i].isSmall, currentPatternType);
        }
        else if (obstacleScriptsPositions[i].obstacleType == OBSTACLE_TYPE.SLIDE_SMALL)
        {
            obstacleToSpawn = SpawningController.i.GetSimpleSlideObstacle(true, currentPatternType);
        }
        else if (obstacleScriptsPositions[i].obstacleType == OBSTACLE_TYPE.JUMP_SMALL)
        {
            obstacleToSpawn = SpawningController.i.GetSimpleJumpObstacle(true, currentPatternType);

        }
        else if (obstacleScriptsPositions[i].obstacleType == OBSTACLE_TYPE.RANDOM_SMALL)
        {
            if (UnityEngine.Random.value > .5f)
            {
                obstacleToSpawn = SpawningController.i.GetSimpleJumpObstacle(true, currentPatternType);
            }
            else
            {
                obstacleToSpawn = SpawningController.i.GetSimpleSlideObstacle(true, currentPatternType);
            }
        }
        else if (obstacleScriptsPositions[i].obstacleType == OBSTACLE_TYPE.RANDOM)
        {
            if (UnityEngine.Random.value > .5f)
            {
                obstacleToSpawn = SpawningController.i.GetSimpleJumpObstacle(false, currentPatternType);
            }
            else
            {
                obstacleToSpawn = SpawningController.i.GetSimpleSlideObstacle(false, currentPatternType);
            }
        }

        // A type that matches none of the branches leaves this null, so the slot stays empty and
        // nothing is recorded.
        if (obstacleToSpawn != null)
        {
            obstacleToSpawn.transform.position = obstacleScriptsPositions[i].transform.position;
            obstacleToSpawn.transform.rotation = obstacleScriptsPositions[i].transform.rotation;
            // Unlike trip and spike obstacles, these are parented to the pattern, so they move
            // with its transform.
            obstacleToSpawn.transform.parent = this.transform;
            obstacleToSpawn.SetActive(true);
            attachedObstacles.Add(obstacleToSpawn);
        }

    }

    /// <summary>
    /// Picks one coin route at random and places a pooled coin on each of its positions. Each coin
    /// is tagged with a tier, given a growing yaw and recorded for OnDisable.
    /// </summary>
    private void SpawnCoins()
    {
        if (coinRoutes.Count == 0) return;

        // The integer overload of Random.Range excludes its upper bound, so every route index from
        // 0 to Count - 1 can be chosen.
        int spawnRoute = UnityEngine.Random.Range(0, coinRoutes.Count);

        float oneCoinRotation = 0;
        float numberOfCoin = coinRoutes[spawnRoute].coinPosition.Length;
        for (int i = 0; i < numberOfCoin; i++)
        {
            GameObject coin = SpawningController.i.GetFreeCoin();

            // Counter values 1 to 5 can become gold and 6 to 10 can become silver, while 11 to 15
            // are always bronze. If gold is off or the run distance has not passed GOLDEN_START,
            // values 1 to 5 fall back to bronze, because the silver test needs a value above 5.
            counter++;
            if (counter > 15)
            {
                counter = 1;
            }
            if (X.i.SPAWN_GOLDEN && X.i.GOLDEN_START < UIManager.i.player.playerDistanceRan  && counter <= 5)
            {
                coin.tag = "GoldCoin";
            }
            else if (X.i.SPAWN_SILVER && X.i.SILVER_START < UIManager.i.player.playerDistanceRan && counter <= 10 && counter > 5)
            {
                coin.tag = "SilverCoin";
            }
            else
            {
                coin.tag = "BronzeCoin";
            }
          
            coin.transform.position = coinRoutes[spawnRoute].coinPosition[i].position;
            // The yaw grows by 15 degrees per coin along the route (0, 15, 30 and so on), while
            // the 90-degree roll stays fixed.
            coin.transform.localRotation = Quaternion.Euler(0f, oneCoinRotation, 90);
            coin.GetComponent<CoinRotation>().ChangeMeshAndColor(UIManager.i.gameCoinMesh);
            coin.GetComponent<CoinRotation>().Rotate();
            oneCoinRotation += 15;
            attachedCoins.Add(coin);

        }
    }

    /// <summary>
    /// Chooses decor by shape first and then by environment, places it on the pattern's transform,
    /// and records the shared pattern type for the environment branches.
    /// </summary>
    private void SpawnDecors()
    {
        Log.Game($"Pattern type: {currentPatternType}, pattern shape: {patternShape}");
        // STAIRS_UP, STAIRS_DOWN and ZIGURAT are tested before the environment, so they take these
        // branches in every environment and leave CURRENT_PATTERN_TYPE unchanged.
        if (patternShape == PatternShape.STAIRS_UP)
        {
            GameObject stairsUpDecor = SpawningController.i.GetJungleStairsUpDecor();
            // Stair decor sits 1 unit below the pattern origin and copies its rotation and scale.
            stairsUpDecor.transform.position = new Vector3(transform.position.x, transform.position.y - 1f, transform.position.z);
            stairsUpDecor.transform.rotation = transform.rotation;
            stairsUpDecor.transform.localScale = transform.localScale;
            stairsUpDecor.SetActive(true);
            attachedDecors.Add(stairsUpDecor);
        }
        else if (patternShape == PatternShape.STAIRS_DOWN)
        {
            GameObject stairsDownDecor = SpawningController.i.GetJungleStairsDownDecor();
            stairsDownDecor.transform.position = new Vector3(transform.position.x, transform.position.y - 1f, transform.position.z);
            stairsDownDecor.transform.rotation = transform.rotation;
            stairsDownDecor.transform.localScale = transform.localScale;
            stairsDownDecor.SetActive(true);
            attachedDecors.Add(stairsDownDecor);
        }
        else if (patternShape == PatternShape.ZIGURAT)
        {
            GameObject seaTDecor = SpawningController.i.GetSeaTDecor();
            seaTDecor.transform.position = transform.position;
            seaTDecor.transform.rotation = transform.rotation;

            seaTDecor.SetActive(true);
            attachedDecors.Add(seaTDecor);
        }
        else if (X.i.CURRENT_ENVIRONMENT == 1)
        {
            if (patternShape == PatternShape.STRAIGHT)
            {
                GameObject seaNormalDecor = SpawningController.i.GetSeaNormalDecor();
                seaNormalDecor.transform.position = transform.position;
                seaNormalDecor.transform.rotation = transform.rotation;

                seaNormalDecor.SetActive(true);
                attachedDecors.Add(seaNormalDecor);

                GameObject classicDecor = SpawningController.i.GetClassicDecor(1);
                classicDecor.transform.position = transform.position;
                classicDecor.transform.rotation = transform.rotation;

                classicDecor.SetActive(true);
                attachedDecors.Add(classicDecor);
            }
            else if (patternShape == PatternShape.CORNER)
            {
                GameObject seaTDecor = SpawningController.i.GetSeaTDecor();
                seaTDecor.transform.position = transform.position;
                seaTDecor.transform.rotation = transform.rotation;

                seaTDecor.SetActive(true);
                attachedDecors.Add(seaTDecor);

                GameObject classicDecor = SpawningController.i.GetClassicDecor(2);
                classicDecor.transform.position = transform.position;
                classicDecor.transform.rotation = transform.rotation;
                classicDecor.transform.localScale = transform.localScale;
                classicDecor.SetActive(true);
                attachedDecors.Add(classicDecor);
            }
            else if (patternShape == PatternShape.T)
            {
                GameObject seaTDecor = SpawningController.i.GetSeaTDecor();
                seaTDecor.transform.position = transform.position;
                seaTDecor.transform.rotation = transform.rotation;

                seaTDecor.SetActive(true);
                attachedDecors.Add(seaTDecor);

                GameObject classicDecor = SpawningController.i.GetClassicDecor(3);
                classicDecor.transform.position = transform.position;
                classicDecor.transform.rotation = transform.rotation;
                classicDecor.transform.localScale = transform.localScale;
                classicDecor.SetActive(true);
                attachedDecors.Add(classicDecor);
            }
            else if (patternShape == PatternShape.BEND)
            {
                GameObject seaBendDecor = SpawningController.i.GetSeaBendDecor(false);
                seaBendDecor.transform.position = transform.position;
                seaBendDecor.transform.rotation = transform.rotation;
                seaBendDecor.SetActive(true);
                attachedDecors.Add(seaBendDecor);

                GameObject classicDecor = SpawningController.i.GetClassicDecor(5);
                classicDecor.transform.position = transform.position;
                classicDecor.transform.rotation = transform.rotation;
                classicDecor.transform.localScale = transform.localScale;
                classicDecor.SetActive(true);
                attachedDecors.Add(classicDecor);
            }
            else if (patternShape == PatternShape.BEND_BIG)
            {
                GameObject seaBendDecor = SpawningController.i.GetSeaBendDecor(true);
                seaBendDecor.transform.position = transform.position;
                seaBendDecor.transform.rotation = transform.rotation;
                seaBendDecor.SetActive(true);
                attachedDecors.Add(seaBendDecor);

                GameObject classicDecor = SpawningController.i.GetClassicDecor(6);
                classicDecor.transform.position = transform.position;
                classicDecor.transform.rotation = transform.rotation;
                classicDecor.transform.localScale = transform.localScale;
                classicDecor.SetActive(true);
                attachedDecors.Add(classicDecor);
            }
            X.i.CURRENT_PATTERN_TYPE = PatternType.CLASSIC;
        }
        else if (X.i.CURRENT_ENVIRONMENT == 2)
        {
            if (patternShape == PatternShape.STRAIGHT)
            {
                GameObject seaNormalDecor = SpawningController.i.GetSeaNormalDecor();
                seaNormalDecor.transform.position = transform.position;
                seaNormalDecor.transform.rotation = transform.rotation;

                seaNormalDecor.SetActive(true);
                attachedDecors.Add(seaNormalDecor);

                // Only this islands request is checked for null, so the straight shape can end up
                // with sea decor alone.
                GameObject islandsDecor = SpawningController.i.GetIslandsDecor(1);
                if (islandsDecor != null)
                {
                    islandsDecor.transform.position = transform.position;
                    islandsDecor.transform.rotation = transform.rotation;

                    islandsDecor.SetActive(true);
                    attachedDecors.Add(islandsDecor);
                }
            }
            else if (patternShape == PatternShape.CORNER)
            {
                GameObject seaTDecor = SpawningController.i.GetSeaTDecor();
                seaTDecor.transform.position = transform.position;
                seaTDecor.transform.rotation = transform.rotation;

                seaTDecor.SetActive(true);
                attachedDecors.Add(seaTDecor);

                GameObject islandsDecor = SpawningController.i.GetIslandsDecor(2);
                islandsDecor.transform.position = transform.position;
                islandsDecor.transform.rotation = transform.rotation;
                islandsDecor.transform.localScale = transform.localScale;
                islandsDecor.SetActive(true);
                attachedDecors.Add(islandsDecor);
            }
            else if (patternShape == PatternShape.T)
            {
                GameObject seaTDecor = SpawningController.i.GetSeaTDecor();
                seaTDecor.transform.position = transform.position;
                seaTDecor.transform.rotation = transform.rotation;

                seaTDecor.SetActive(true);
                attachedDecors.Add(seaTDecor);

                GameObject islandsDecor = SpawningController.i.GetIslandsDecor(3);
                islandsDecor.transform.position = transform.position;
                islandsDecor.transform.rotation = transform.rotation;

                islandsDecor.SetActive(true);
                attachedDecors.Add(islandsDecor);
            }
            else if (patternShape == PatternShape.BEND)
            {
                GameObject seaBendDecor = SpawningController.i.GetSeaBendDecor(false);
                seaBendDecor.transform.position = transform.position;
                seaBendDecor.transform.rotation = transform.rotation;
                seaBendDecor.SetActive(true);
                attachedDecors.Add(seaBendDecor);

                GameObject islandsDecor = SpawningController.i.GetIslandsDecor(6);
                islandsDecor.transform.position = transform.position;
                islandsDecor.transform.rotation = transform.rotation;
                islandsDecor.transform.localScale = transform.localScale;
                islandsDecor.SetActive(true);
                attachedDecors.Add(islandsDecor);
            }
            else if (patternShape == PatternShape.BEND_BIG)
            {
                GameObject seaBendDecor = SpawningController.i.GetSeaBendDecor(true);
                seaBendDecor.transform.position = transform.position;
                seaBendDecor.transform.rotation = transform.rotation;
                seaBendDecor.SetActive(true);
                attachedDecors.Add(seaBendDecor);
            }
            // The pattern type is set to ISLANDS after any environment 2 shape, including a shape
            // that placed no decor.
            X.i.CURRENT_PATTERN_TYPE = PatternType.ISLANDS;
        }
        else if (X.i.CURRENT_ENVIRONMENT == 3)
        {
            GameObject spawned = null;


            // JUNGLE is written first so that only the stairs branch below can override it.
            X.i.CURRENT_PATTERN_TYPE = PatternType.JUNGLE;

            if (patternShape == PatternShape.STRAIGHT)
            {
                spawned = SpawningController.i.GetJungleNormalDecor();
            }
            else if (patternShape == PatternShape.CORNER)
            {
                spawned = SpawningController.i.GetJungleCornerDecor();
            }
            else if (patternShape == PatternShape.T)
            {
                spawned = SpawningController.i.GetJungleTDecor();
            }
            else if (patternShape == PatternShape.BEND)
            {
                spawned = SpawningController.i.GetJungleBendDecor();
            }
            else if (patternShape == PatternShape.BEND_UP)
            {
                spawned = SpawningController.i.GetJungleBendUpDecor();
            }
            else if (patternShape == PatternShape.CURVE_UP)
            {
                spawned = SpawningController.i.GetJungleCurveUpDecor();
            }
            else if (patternShape == PatternShape.CURVE_DOWN)
            {
                spawned = SpawningController.i.GetJungleCurveDownDecor();
            }
            else if (patternShape == PatternShape.STAIRS_UP)
            {
                spawned = SpawningController.i.GetJungleStairsUpDecor();
                X.i.CURRENT_PATTERN_TYPE = PatternType.STAIRS_UP;
            }
       

            // Jungle decor is lowered by 0.75 units and copies the pattern's rotation and scale.
            spawned.transform.position = new Vector3(transform.position.x, transform.position.y - .75f, transform.position.z);
            spawned.transform.rotation = transform.rotation;
            spawned.transform.localScale = transform.localScale;
            spawned.SetActive(true);

            attachedDecors.Add(spawned);
        }
        else if (X.i.CURRENT_ENVIRONMENT == 4)
        {
            // A tunnel starter places only its own decor and returns early, so the pattern shape
            // is ignored for it.
            if (currentPatternType == PatternType.TUNEL_STARTER)
            {
                GameObject spawned = SpawningController.i.GetTunelStarter();
                spawned.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                spawned.transform.rotation = transform.rotation;
                spawned.transform.localScale = transform.localScale;
                spawned.SetActive(true);
                attachedDecors.Add(spawned);

                X.i.CURRENT_PATTERN_TYPE = PatternType.TUNEL;

                return;
            }

            GameObject spawnedDecor = null;

            // Set before the exit check, which can reset it to CLASSIC on the same call.
            X.i.CURRENT_PATTERN_TYPE = PatternType.TUNEL;

            if (patternShape == PatternShape.CORNER)
            {
                spawnedDecor = SpawningController.i.GetTunelCornerDecor();

                // The exit chance grows with SEGMENT_COUNTER once it passes 10. For example, at 15
                // the test value * 20 > 5 holds for values above 0.25, about 75%, and from 20 on
                // it passes for any value above 0.
                if (X.i.CURRENT_ENVIRONMENT == 4 && X.i.SEGMENT_COUNTER > 10 && UnityEngine.Random.value * 20 > 20 - X.i.SEGMENT_COUNTER)
                {
                    UIManager.i.player.ExitingTunel();

                    spawnedDecor.transform.GetChild(0).gameObject.SetActive(false);

                    // Leaving the tunnel switches the environment to 3, resets the segment counter
                    // and clears CHANGING_FORWARD, so the next passes use jungle decor.
                    X.i.CURRENT_ENVIRONMENT = 3;
                    if (X.i.CHANGING_FORWARD) X.i.CHANGING_FORWARD = false;
                    X.i.SEGMENT_COUNTER = 0;
                    X.i.CURRENT_PATTERN_TYPE = PatternType.CLASSIC;
                }
                else
                {
                    spawnedDecor.transform.GetChild(0).gameObject.SetActive(false);
                }
            }
            else if (patternShape == PatternShape.T)
            {
                spawnedDecor = SpawningController.i.GetTunelTDecor();

                if (X.i.CURRENT_ENVIRONMENT == 4 && X.i.SEGMENT_COUNTER > 10 && UnityEngine.Random.value * 20 > 20 - X.i.SEGMENT_COUNTER)
                {
                    UIManager.i.player.ExitingTunel();

                    spawnedDecor.transform.GetChild(0).gameObject.SetActive(false);
                    spawnedDecor.transform.GetChild(1).gameObject.SetActive(false);

                    X.i.CURRENT_ENVIRONMENT = 3;
                    if (X.i.CHANGING_FORWARD) X.i.CHANGING_FORWARD = false;
                    X.i.SEGMENT_COUNTER = 0;
                    X.i.CURRENT_PATTERN_TYPE = PatternType.CLASSIC;

                }
                else
                {
                    spawnedDecor.transform.GetChild(0).gameObject.SetActive(false);
                    spawnedDecor.transform.GetChild(1).gameObject.SetActive(false);
                }
            }

            // Tunnel decor keeps the exact pattern origin with no vertical offset, unlike the
            // jungle and stair pieces.
            spawnedDecor.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
            spawnedDecor.transform.rotation = transform.rotation;
            spawnedDecor.transform.localScale = transform.localScale;
            spawnedDecor.SetActive(true);
            attachedDecors.Add(spawnedDecor);
        }
    }

    /// <summary>
    /// Places one power-up from the pool at a random ability position and remembers it, so
    /// OnDisable can return it.
    /// </summary>
    private void SpawnAbility()
    {
        // This repeats the caller's check, so the method is also safe to call directly on a
        // pattern without positions.
        if (positionsForAbility.Length < 1) return;

        GameObject ability = SpawningController.i.GetRandomAbility();
        if (ability != null)
        {
            // The integer Random.Range excludes its upper bound, so any ability position can be
            // chosen.
            int whichPosition = UnityEngine.Random.Range(0, positionsForAbility.Length);

            ability.transform.position = positionsForAbility[whichPosition].transform.position;
            ability.gameObject.SetActive(true);

            attachedAbility = ability;
            // canBeSpawned is cleared on the first PowerUpsRotation found in the power-up's
            // hierarchy once it has been placed here.
            ability.GetComponentInChildren<PowerUpsRotation>().canBeSpawned = false;
        }
    }

}
