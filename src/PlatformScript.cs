/*
 * Manages one pooled track piece across enable/disable cycles. On enable it re-arms its colliders,
 * registers its sprinting road with SpawningController, subscribes DespawnPlatform to that
 * controller's spawnedPlatformsOnScene event, and starts a coroutine that fetches a pattern
 * matching its type and places it on the piece. On disable it undoes this by unsubscribing, hiding
 * and dropping the pattern, and removing the sprinting road. Pieces tagged Tutorial skip both
 * paths.
 */
using System.Collections;
using UnityEngine;

public class PlatformScript : MonoBehaviour {
    [Header("Platform variables")]
    public PlatformType platformType;
    public PlatformTheme platformTheme;
    public bool starter;

    [Header("Attached objects")]
    public Transform[] endOfPlatformPosition;
    public GameObject[] rotatePosColliders;
    public GameObject sprintingRoad;
    public GameObject spawningColliderLeft;
    public GameObject spawningColliderRight;
    public PatternController patternAttached;
    public PathTrail platformPath;
    /// <summary>
    /// OnEnable only creates a new spawn coroutine while this is null.
    /// </summary>
    IEnumerator spawningObjectOnEnable = null;
    /// <summary>
    /// False until the first OnEnable finishes, so that first enable skips the rotate colliders,
    /// the coroutine and the event subscription; later enables run them.
    /// </summary>
    bool _bCanSpawn;

    void OnEnable() {
        if (tag == "Tutorial") {
            return;
        }

        if (_bCanSpawn) {
            //Spawn rotate colliders
            if (rotatePosColliders.Length > 0) {
                for (int i = 0; i < rotatePosColliders.Length; i++) {
                    rotatePosColliders[i].SetActive(true);
                }
            }

            if (spawningObjectOnEnable == null) {
                Log.Game("Piece spawned: " + this.gameObject.name);
                spawningObjectOnEnable = SpawningObjectsCoroutine();
                // Starter pieces create the coroutine but never run it, so they never get a
                // pattern and the field stays non-null until the piece is disabled.
                if (starter == false) {
                    StartCoroutine(spawningObjectOnEnable);
                }
            }

            // Invoking the controller's event disables every subscribed piece through
            // DespawnPlatform. OnDisable removes an equal delegate, which matches because it has
            // the same target and method.
            SpawningController.i.spawnedPlatformsOnScene += new SpawningController.SpawnedPlatforms(DespawnPlatform);
        }

        _bCanSpawn = true;

        if (sprintingRoad != null) {
            // Added on every enable, including the first, and removed in OnDisable.
            SpawningController.i.sprintingRoads.Add(sprintingRoad);
        }

        if (spawningColliderLeft != null) {
            spawningColliderLeft.SetActive(true);
        }

        if (spawningColliderRight != null) {
            spawningColliderRight.SetActive(true);
        }

        //If curved temple we flip the colliders
        if (platformType == PlatformType.BEND || platformType == PlatformType.BEND_BIG || platformType == PlatformType.BEND_HOLE || platformType == PlatformType.BEND_UP || platformType == PlatformType.CURVE_UP || platformType == PlatformType.CURVE_DOWN) {
            Collider[] _colliders = GetComponentsInChildren<Collider>(true);
            foreach (Collider _collider in _colliders) {
                _collider.transform.localScale = new Vector3(transform.localScale.x, 1, 1);
            }
        }
    }

    public void DespawnPlatform() {
        gameObject.SetActive(false);
    }

    void OnDisable() {
        if (tag == "Tutorial") {
            return;
        }


        // Removing a delegate that was never added, as after the first enable, leaves the event
        // unchanged.
        SpawningController.i.spawnedPlatformsOnScene -= new SpawningController.SpawnedPlatforms(DespawnPlatform);

        // The pattern is deactivated and forgotten so the next enable spawns a fresh one.
        if (patternAttached != null) {
            patternAttached.gameObject.SetActive(false);
            patternAttached = null;
        }

        if (sprintingRoad != null) {
            sprintingRoad.SetActive(false);
            SpawningController.i.sprintingRoads.Remove(sprintingRoad);
        }

        // A disable stops the spawning coroutine, so a reused piece spawns a pattern again.
        spawningObjectOnEnable = null;
    }
    IEnumerator SpawningObjectsCoroutine() {

        // Waits one frame, so the pattern copies the pose the piece has after any changes made in
        // the frame it was enabled.
        yield return null;
        //Try to place object/pattern

        patternAttached = SpawnPattern();

        if (patternAttached != null) {
            // Type and theme are read from X.i before SpawnObjectsInPattern is called.
            patternAttached.currentPatternType = X.i.CURRENT_PATTERN_TYPE;
            patternAttached.currentPlatformTheme = X.i.CURRENT_PLATFORM_THEME;
            patternAttached.SpawnObjectsInPattern();
            // Polls each frame until the pattern reports it has finished spawning.
            while (patternAttached.IsSpawning() == true) {
                yield return null;
            }
        }
        spawningObjectOnEnable = null;
    }

    void SpawnCoins() {
    }

    PatternController SpawnPattern() {
        PatternController _pattern = null;
        // Maps the piece type to a SpawningController getter; mirror-aware getters receive the
        // piece's x scale, and unlisted types get no pattern.
        switch (platformType) {
            case PlatformType.FOWARD:
                _pattern = SpawningController.i.GetPatternForTempleNormal();
                break;
            case PlatformType.RIGHT:
                _pattern = SpawningController.i.GetPatternForTempleRight(transform.localScale.x);
                break;
            case PlatformType.T:
                _pattern = SpawningController.i.GetPatternForTempleT();
                break;
            case PlatformType.STAIRS_UP:
                _pattern = SpawningController.i.GetPatternForStairsUp();
                break;
            case PlatformType.STAIRS_DOWN:
                _pattern = SpawningController.i.GetPatternForStairsDown();
                break;
            case PlatformType.ZIGURAT:
                _pattern = SpawningController.i.GetPatternForZigurat();
                break;
            case PlatformType.HOLE:
                _pattern = SpawningController.i.GetPatternForTempleHole();
                break;
            case PlatformType.SIDEHOLE:
                _pattern = SpawningController.i.GetPatternForTempleSidehole(transform.localScale.x);
                break;
            case PlatformType.BEND:
                // ROCK-themed bends pass true as the third argument; BEND_BIG passes true as the
                // second.
                if (platformTheme == PlatformTheme.ROCK) {
                    _pattern = SpawningController.i.GetPatternForBend(transform.localScale.x, false, true);
                } else {
                    _pattern = SpawningController.i.GetPatternForBend(transform.localScale.x, false, false);
                }
                break;
            case PlatformType.BEND_BIG:
                _pattern = SpawningController.i.GetPatternForBend(transform.localScale.x, true, false);
                break;
            case PlatformType.BEND_UP:
                _pattern = SpawningController.i.GetPatternForBendUp(transform.localScale.x);
                break;
            case PlatformType.BEND_HOLE:
                _pattern = SpawningController.i.GetPatternForBendHole(transform.localScale.x);
                break;
            case PlatformType.CURVE_UP:
                _pattern = SpawningController.i.GetPatternForCurve(transform.localScale.x, true);
                break;
            case PlatformType.CURVE_DOWN:
                _pattern = SpawningController.i.GetPatternForCurve(transform.localScale.x, false);
                break;
            default:
                break;
        }

        // The pattern takes the piece's world position and rotation before activation; a null
        // result leaves patternAttached null.
        if (_pattern != null) {
            _pattern.transform.position = transform.position;
            _pattern.transform.rotation = transform.rotation;
            _pattern.gameObject.SetActive(true);
        }
        return _pattern;
    }
}
