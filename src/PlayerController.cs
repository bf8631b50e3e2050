/*
 * Runs the player character through a run. It picks and shows the selected character rig, and it
 * moves trParent along the current platform's path points with a DOTween path tween. It turns
 * swipes and device tilt into turns, side steps, jumps and slides, and it switches the rig to a
 * ragdoll on death. Each frame, Update adds up distance run, reads the animator's JumpHeight float
 * to set jump, slide and shadow state, and raycasts downward to find fatal falls. Each power-up or
 * ability builds a DOTween sequence that pauses itself after its start phase, and Update resumes
 * it once playerDistanceRan passes a stored end distance. Run state is shared through X.i,
 * UIManager.i, AudioManager.i and ObjectivesController.i.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class PlayerController : MonoBehaviour {

    [Header("Player objects")]
    public Animator animMale;
    public Animator animFemale;
    public Animator animHans;
    public GameObject[] objMales;
    public GameObject[] objFemales;
    public GameObject objHans;
    /// <summary>
    /// Transform of the animator object in use for the selected character. InitCharacter sets it,
    /// and GetChildrenObjects collects bones and colliders beneath it, so it must be set before
    /// that method runs.
    /// </summary>
    public Transform trActive;
    [Space]
    public Animator animPlayer;
    public Transform trParent;
    public Transform trHorizontal;
    public Transform trCharacter;
    public GameObject objShadow;
    public Transform trRay;
    /// <summary>
    /// GetChildrenObjects puts the first Rigidbody of this object's whole hierarchy at index 0.
    /// Every ragdoll loop starts at index 1, so only the bones under trActive are frozen or freed.
    /// </summary>
    public List<Rigidbody> bones;
    /// <summary>
    /// While running, colliders[0] is the collider kept enabled. The others are switched on only
    /// when Die turns the rig into a ragdoll.
    /// </summary>
    public List<Collider> colliders;
    public GameObject objMagnetCollider;


    [Header("Player particles")]
    public ParticleSystem psCoinCollected;
    public ParticleSystem psJumpDust;
    public ParticleSystem psSlideDust;
    public ParticleSystem[] psShield;
    public ParticleSystem[] psMagnet;
    public ParticleSystem psIdol;
    public ParticleSystem psAbilityCoinsRevive;
    public ParticleSystem psAbilityRevive;

    [Header("Path objects")]
    public PlatformScript currPlatf;
    public PathPart currPath;
    /// <summary>
    /// The path tween that moves trParent. StartRunning and PathChanged replace it, SetTweenSpeed
    /// scales its timeScale, and PausePlayer and ResumePlayer pause and play it.
    /// </summary>
    public Tween activeTween;


    public Material matInvulnerability;
    [Header("Because of tunels")]
    public Collider removerCollider;
    public Color fogNormal;


    [Header("King kong")]
    public Transform trKingKong;
    public Animator animKingKong;

    [Header("Player variables")]
    public PLAYER_STATE playerState;
    public PLAYER_MOVEMENT playerMovementState;
    /// <summary>
    /// The tilt that gives full side offset. With 0.25, an Input.acceleration.x of 0.25 or more
    /// reaches maximalHorizontalDistance.
    /// </summary>
    public float accelerometerSensitivity = 0.25f;
    /// <summary>
    /// Turns X.i.playerSpeed into the path tween's units per second. CalculateNewSpeedMultiplier
    /// overwrites it from distance run, so the value set here only affects tweens built before the
    /// first recalculation.
    /// </summary>
    public float speedMultiplier = 1.18f;
    /// <summary>
    /// While true, a left or right swipe turns the platform path and clears this flag. Otherwise
    /// the same swipe becomes a forced side step with a trip.
    /// </summary>
    public bool CAN_SWIPE_ROTATE;
    /// <summary>
    /// Read by Revive. When true, the player is put back in front of the platform's first rotate
    /// collider and the turn is made without a swipe.
    /// </summary>
    public bool ROTATION_DEATH;

    /// <summary>
    /// Update's downward raycast uses the first mask to decide death. The second mask is used only
    /// afterwards, to decide whether the death counts as a splash.
    /// </summary>
    public LayerMask dyingLayerMask;
    public LayerMask dyingLayerMask_NoDeathLayer;

    public Vector3 hipsPos;
    [Header("Player one run variables")]
    public float playerDistanceRan;
    public float playerDistanceSlowdown;
    public int playerCoinsCollected;
    public Vector3 playerPrevPos;
    public Vector3 playerDeathPos;
    public int playerDeathCount;
    public CHEST_LEVEL playerFoundChest;
    public int CHEST_SPAWNED;

    [Header("Player tutorial")]
    public int tutorialPhase;
    public bool SLOWING_DOWN;
    public Tween tutorialTween;

    [Header("Player power ups variables")]
    public bool MAGNET_ACTIVE;

    public float maximalHorizontalDistance = 0.6f;
    /// <summary>
    /// Starts at -1 so the first InitCharacter always applies a character. After that, repeat calls
    /// with an unchanged X.i.selectedCharacter return at once.
    /// </summary>
    private int currChar = -1;
    /// <summary>
    /// Reused by every raycast in Update, so it holds the most recent hit.
    /// </summary>
    private RaycastHit hit;
    /// <summary>
    /// The trip recovery sequence. It is non-null from a first trip until that sequence completes.
    /// </summary>
    private Tween tweenTrip;
    /// <summary>
    /// The tweenSprint and tweenMagnet fields hold pickup sequences, and the tweenAbil fields hold
    /// ability sequences. Each holds the paused sequence of an active effect, and its OnComplete
    /// sets the field back to null.
    /// </summary>
    private Tween tweenSprint;
    private Tween tweenMagnet;
    private Tween tweenAbilSprint;
    private Tween tweenAbilMagnet;
    private Tween tweenAbilGolden;
    private Tween tweenAbilRevive;
    /// <summary>
    /// The intro or trip sequence that moves trKingKong. Trip kills it before starting its own.
    /// </summary>
    private Tween tweenKingKong;
    /// <summary>
    /// A value of -1 means no end is pending. Any other value is the whole distance at which Update
    /// ends the effect. Example: Invulnerability(50) at 123.7 distance stores 123 + 50 = 173, and
    /// the shield ends on the first frame the distance exceeds 173.
    /// </summary>
    private int abilShieldDistance = -1;
    private int abilMagnetDistance = -1;
    private int abilCoinsDistance = -1;
    private int abilReviveDistance = -1;
    /// <summary>
    /// True from the first trip until the trip sequence completes, so further trips in that window
    /// start no second recovery sequence.
    /// </summary>
    private bool TRIPPING;
    /// <summary>
    /// While true, Swiped ignores input and FixedUpdate skips tilt steering.
    /// </summary>
    private bool PAUSED;
    /// <summary>
    /// The sharedMaterials of the active mesh. Colour tweens on them change the shared material
    /// objects, so every renderer using those materials is tinted too.
    /// </summary>
    private Material[] characterMaterials;

    [Header("DEBUG")]
    public TextMeshProUGUI txtPlayerSpeed;

    private void OnEnable()
    {
        // Subscribing here and removing the handler in OnDisable means a disabled controller gets
        // no swipes, and re-enabling never adds the handler twice.
        SwipeController.FINGER_SWIPE_DELEGATE += Swiped;
    }

    private void OnDisable()
    {
        SwipeController.FINGER_SWIPE_DELEGATE -= Swiped;
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        // The order matters: InitCharacter sets trActive, GetChildrenObjects searches beneath
        // trActive, and ResetChildrenObjects works on the lists just filled.
        InitCharacter();
        GetChildrenObjects();
        ResetChildrenObjects();
    }

    private void InitCharacter()
    {
        if (currChar == X.i.selectedCharacter)
        {
            return;
        }
        currChar = X.i.selectedCharacter;

        // Selection 27 uses the objHans rig and its mesh. Every other value is split into a gender
        // and an outfit index.
        if (currChar == 27)
        {
            animPlayer = animHans;
            animHans.gameObject.SetActive(true);
            animMale.gameObject.SetActive(false);
            animFemale.gameObject.SetActive(false);

            objHans.SetActive(true);

            trActive = animHans.transform;
            characterMaterials = objHans.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
        } else
        {
            // In each block of four selections, the first two are male and the last two female,
            // and the block number picks the mesh. Selection 5 gives 5 % 4 = 1 (male) and index 1,
            // and selection 6 gives 2 (female) and index 1.
            bool male = currChar % 4 < 2 ? true : false;
            int index = Mathf.FloorToInt(currChar / 4.0f);

            if (male)
            {
                animPlayer = animMale;
                animHans.gameObject.SetActive(false);
                animMale.gameObject.SetActive(true);
                animFemale.gameObject.SetActive(false);

                for (int x = 0; x < objMales.Length; x++)
                {
                    // Only the mesh at index stays active, and the others are hidden. The
                    // materials used for tinting come from that same mesh.
                    objMales[x].SetActive(x == index);
                }

                trActive = animMale.transform;
                characterMaterials = objMales[index].GetComponent<SkinnedMeshRenderer>().sharedMaterials;
            }
            else
            {
                animPlayer = animFemale;
                animHans.gameObject.SetActive(false);
                animMale.gameObject.SetActive(false);
                animFemale.gameObject.SetActive(true);

                for (int x = 0; x < objFemales.Length; x++)
                {
                    objFemales[x].SetActive(x == index);
                }

                trActive = animFemale.transform;
                characterMaterials = objFemales[index].GetComponent<SkinnedMeshRenderer>().sharedMaterials;
            }
        }

        // Coin mesh is 0 for selections below 16. Otherwise it is (currChar - 17) / 2 + 1 with
        // integer division: 17 and 18 give 1, 19 gives 2 and 27 gives 6, and 16 gives 1 because -1
        // / 2 truncates to 0.
        if (currChar < 16)
        {
            UIManager.i.gameCoinMesh = 0;

        } else
        {
            UIManager.i.gameCoinMesh = ((currChar - 17) / 2) + 1;
        }
    }

    private void GetChildrenObjects()
    {
        // Both lists are cleared first, so a character change replaces their contents instead of
        // adding to them.
        bones.Clear();
        colliders.Clear();

        Rigidbody[] tempBones = trActive.GetComponentsInChildren<Rigidbody>();
        Collider[] tempColliders = trActive.GetComponentsInChildren<Collider>();

        for (int x = 0; x < tempBones.Length; x++)
        {
            bones.Add(tempBones[x]);
        }

        for (int x = 0; x < tempColliders.Length; x++)
        {
            colliders.Add(tempColliders[x]);
        }

        // GetComponentsInChildren includes this object itself, so index 0 gets the first Rigidbody
        // and Collider of the whole hierarchy. An empty result would throw at the [0] index.
        bones.Insert(0, GetComponentsInChildren<Rigidbody>()[0]);
        colliders.Insert(0, GetComponentsInChildren<Collider>()[0]);
    }

    private void ResetChildrenObjects()
    {
        // Starting at 1 leaves the entry at index 0 untouched. The character's bones become
        // kinematic, stop moving and keep their rotation, so the animator alone drives them.
        for (int x = 1; x < bones.Count; x++)
        {
            bones[x].isKinematic = true;
            bones[x].constraints = RigidbodyConstraints.FreezeRotation;

            bones[x].velocity = Vector3.zero;
        }

        // Every collider is turned off, and then only colliders[0] is turned back on for running.
        foreach (Collider col in colliders)
        {
            col.enabled = false;
        }
        colliders[0].enabled = true;
    }

    /// <summary>
    /// Brings the controller back to a fresh-run state. It clears animator triggers, reapplies the
    /// character, and resets effects, abilities, chest and tutorial state, environment and
    /// difficulty counters on X.i, transforms, run statistics and the trip and sprint tweens.
    /// </summary>
    public void ResetEverything(PlatformScript startingPlaftorm = null)
    {
        // Reset animation
        foreach (AnimatorControllerParameter paramater in animPlayer.parameters)
        {
            if (paramater.type == AnimatorControllerParameterType.Trigger)
            {
                animPlayer.ResetTrigger(paramater.name);
            }
        }

        InitCharacter();
        GetChildrenObjects();
        ResetChildrenObjects();

        animPlayer.enabled = true;
        // colliders[0] stays off from here until the last line of this method, so it is disabled
        // while trParent and the other transforms are moved back to zero.
        colliders[0].enabled = false;

        playerState = PLAYER_STATE.NONE;
        playerMovementState = PLAYER_MOVEMENT.IDLE;

        // Resetting character color
        psShield[0].Stop();
        psShield[1].Stop();
        psMagnet[0].Stop();
        psMagnet[1].Stop();
        for (int x = 0; x < characterMaterials.Length; x++)
        {
            // A duration of 0 sets white at once, undoing the black tint left by a burn.
            characterMaterials[x].DOColor(Color.white, 0);
        }

        // Abilities
        X.i.PLAYER_ABILITY_ACTIVE = false;

        objMagnetCollider.SetActive(false);
        MAGNET_ACTIVE = false;
        AudioManager.i.StopLoopingSound(SND_GM.MAGNET);

        playerFoundChest = CHEST_LEVEL.NONE;
        UIManager.i.GameResetChestInUpperPanel();

        UIManager.i.gameBestDistanceIngame_1.SetActive(false);
        UIManager.i.gameBestDistanceIngame_2.SetActive(false);

        CHEST_SPAWNED = 0;

        PAUSED = false;

        tutorialPhase = 0;
        tutorialTween = null;
        SLOWING_DOWN = false;
        objShadow.SetActive(true);
        GetComponentInChildren<PlayerTriggerScript>().lastSpawnFrom = -1;
        GetComponentInChildren<PlayerTriggerScript>().passedPlatf = null;
        RenderSettings.fogColor = fogNormal;

        X.i.CURRENT_ENVIRONMENT = 1;
        X.i.SEGMENT_COUNTER = 0;

        X.i.CURRENT_PATTERN_TYPE = PatternType.CLASSIC;
        X.i.CURRENT_PLATFORM_THEME = PlatformTheme.NORMAL;

        // Difficulty starts at 0, and its first step is set to X.i.DIFFICULTY_INCREMENTATOR.
        X.i.NEXT_DIFFICULTY = X.i.DIFFICULTY_INCREMENTATOR;
        X.i.CURRENT_DIFFICULTY_COUNTER = 0;
        X.i.GAME_DIFFICULTY = 0;

        ObjectivesController.i.ResetDistances();

        trParent.localPosition = Vector3.zero;
        trParent.localRotation = Quaternion.identity;
        trCharacter.localPosition = Vector3.zero;
        // trKingKong is parked 3 units behind and hidden until StartRunning's intro shows it.
        trKingKong.localPosition = -Vector3.forward * 3f;
        trKingKong.gameObject.SetActive(false);

        playerDistanceRan = 0f;
        playerCoinsCollected = 0;
        playerDeathCount = 0;
        // Setting the previous position to the current one means the next Update counts no
        // distance for the jump back to the origin.
        playerPrevPos = trParent.position;
        hit = new RaycastHit();

        // Complete(true) runs the remaining callbacks, so a running trip or shield sequence does
        // its own ending work (state, flags, particles, sound) before its field is dropped.
        if (tweenTrip != null)
        {
            tweenTrip.Complete(true);
        }
        if (tweenSprint != null)
        {
            tweenSprint.Complete(true);
        }

        tweenTrip = null;
        tweenSprint = null;

        // Without a starting platform, currPlatf and currPath keep their values, and StartRunning
        // reuses currPath or falls back to the platform's main part.
        if (startingPlaftorm != null)
        {
            currPlatf = startingPlaftorm;
            currPath = null;
        }

        colliders[0].enabled = true;
    }

    /// <summary>
    /// Puts the character in a standing idle pose outside a run. Unlike ResetChildrenObjects, it
    /// also includes the bone at index 0, leaves rotation unconstrained, and disables every
    /// collider including colliders[0].
    /// </summary>
    public void SetToIdle()
    {
        InitCharacter();
        animPlayer.enabled = true;
        // Set all the colliders off
        foreach (Collider col in colliders)
        {
            col.enabled = false;
        }
        
        // Set all the bones off
        foreach (Rigidbody rb in bones)
        {
            rb.isKinematic = true;
            rb.constraints = RigidbodyConstraints.None;
            rb.velocity = Vector3.zero;
        }
        // Reset animation
        foreach (AnimatorControllerParameter paramater in animPlayer.parameters)
        {
            if (paramater.type == AnimatorControllerParameterType.Trigger)
            {
                animPlayer.ResetTrigger(paramater.name);
            }
        }

        // Set animation on idle
        animPlayer.SetTrigger("idle");
        // 0.04 is the same ground height Update keeps for trHorizontal when JumpHeight is 0.
        trHorizontal.localPosition = Vector3.up * 0.04f;
        trCharacter.localPosition = Vector3.zero;
    }

    public void StartRunning()
    {
        // ResetEverything is called without a platform here, so currPath survives it and is only
        // filled below when it is null.
        ResetEverything();
        
        // Player needs to know where is the first track he is going to follow
        if (currPath == null)
        {
            if (currPlatf == null)
            {
                Log.Error("There is no platform");
                return;
            }
            // Settings first platform
            currPath = currPlatf.platformPath.mainPart;
        }

        // Moving character alongside the platform
        activeTween = trParent.DOPath(currPath.pathPoints, X.i.playerSpeed * speedMultiplier, PathType.Linear, PathMode.Full3D).SetOptions(false, AxisConstraint.None, AxisConstraint.X).SetLookAt(0.01f).SetEase(Ease.Linear).SetSpeedBased(true);

        // Starting run animation
        animPlayer.SetTrigger("run");
        playerMovementState = PLAYER_MOVEMENT.RUNNING;
        UIManager.i.RUNNING = true;
        
        // King kong
        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(() =>
        {
            trKingKong.localPosition = Vector3.back * 2.5f;
        });
        seq.AppendCallback(() =>
        {
            trKingKong.gameObject.SetActive(true);
        });
        seq.AppendCallback(() => {
            animKingKong.SetTrigger("Run");
        });
        seq.AppendCallback(() =>
        {
            AudioManager.i.PlaySound(SND_GM.ROAR, 1f);
        });
        seq.Append(trKingKong.DOLocalMoveZ(-3.3f, 3.5f).SetEase(Ease.Linear));
        seq.AppendCallback(() =>
        {
            StopKingKong();
        });
        seq.OnComplete(() => {
            tweenKingKong = null;
        });
        tweenKingKong = seq;
    }

    /// <summary>
    /// Shows the swipe hint for the current phase and eases Time.timeScale toward 0.001, nearly
    /// freezing play. Play stays frozen until Swiped gets the expected swipe and calls
    /// TutorialSpeedUp.
    /// </summary>
    public void TutorialSlowDown()
    {
        UIManager.i.GameTutorialSwipe(tutorialPhase);

        SLOWING_DOWN = true;

        float slowDownTime = 1.2f;

        // The slow-down takes 2 seconds in phases 0 and 4, 0.6 seconds in phase 7, and 1.2 seconds
        // otherwise.
        if (tutorialPhase == 0 || tutorialPhase == 4)
        {
            slowDownTime = 2f;
        }
        if (tutorialPhase == 7)
        {
            slowDownTime = 0.6f;
        }

        Log.Var("Slowing from here");

        // SetUpdate(true) runs the tween on unscaled time. A tween on scaled time would slow
        // itself down as it lowers timeScale.
        tutorialTween = DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 0.001f, slowDownTime).SetUpdate(true);

        // Swiped has no case for phase 6. When this slow-down finishes, play speeds up again and
        // the phase moves to 7 without any swipe.
        if (tutorialPhase == 6)
        {
            tutorialTween.OnComplete(() =>
            {
                tutorialTween = null;
                TutorialSpeedUp(true);
                tutorialPhase++;
            });
        } else
        {
            tutorialTween.OnComplete(() =>
            {
                tutorialTween = null;
            });
        }
    }

    /// <summary>
    /// Ends a tutorial slow-down. With speedUp true, Time.timeScale eases back to 1 over 0.25
    /// seconds; with false, it eases to 0.5, which is what phase 7 uses.
    /// </summary>
    public void TutorialSpeedUp(bool speedUp = true)
    {
        UIManager.i.GameTutorialStopSwiping();
        SLOWING_DOWN = false;

        // tutorialTween is null once the slow-down tween has completed and cleared itself; DOTween's
        // Pause and Complete then do nothing.
        tutorialTween.Pause();
        // Complete snaps timeScale to the slow-down's end value of 0.001, and the new tween below
        // starts from that value.
        tutorialTween.Complete();
        tutorialTween = null;

        if (speedUp)
        {
            DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 1f, 0.25f).SetUpdate(true);
        } else
        {
            DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 0.5f, 0.25f).SetUpdate(true);
        }
    }

    // GAMEPLAY

    public void PausePlayer()
    {
        // Only the animator and the path tween are paused. Trip, shield, magnet and trKingKong
        // tweens are separate tweens and keep running.
        animPlayer.enabled = false;
        PAUSED = true;
        activeTween.Pause();
    }

    public void ResumePlayer()
    {
        animPlayer.enabled = true;
        PAUSED = false;
        activeTween.Play();
    }

    public void PathChanged(PathPart part)
    {
        // Every tween on trParent is killed before the next one is built, so two path tweens never
        // run at once.
        trParent.DOKill();
        currPath = part;
        if (currPath == null)
        {
            Log.Error("There is no path");
            return;
        }
        // The speed multiplier is refreshed from the current distance before it is baked into the
        // new tween's units-per-second speed.
        CalculateNewSpeedMultiplier();
        currPath = PathPart.GetShortPath(currPath, trParent.position);
        // Special bend "double" path
        if (currPath.platform.platformType == PlatformType.BEND || currPath.platform.platformType == PlatformType.BEND_UP || currPath.platform.platformType == PlatformType.BEND_HOLE || currPath.platform.platformType == PlatformType.BEND_BIG || currPath.platform.platformType == PlatformType.CURVE_UP || currPath.platform.platformType == PlatformType.CURVE_DOWN)
        {
            activeTween = trParent.DOPath(currPath.pathPoints, X.i.playerSpeed * speedMultiplier, PathType.CatmullRom, PathMode.Full3D).SetOptions(false, AxisConstraint.None, AxisConstraint.X).SetLookAt(0.01f).SetEase(Ease.Linear).SetSpeedBased(true);
        }
        // Other paths are simply calculated
        else
        {
            activeTween = trParent.DOPath(currPath.pathPoints, X.i.playerSpeed * speedMultiplier, PathType.Linear, PathMode.Full3D).SetOptions(false, AxisConstraint.None, AxisConstraint.X).SetLookAt(0.01f).SetEase(Ease.Linear).SetSpeedBased(true);
        }
        // A new tween starts at timeScale 1, so the sprint or slow factor must be applied again
        // here.
        SetTweenSpeed();
    }

    public void Swiped(SWIPE swipe)
    {
        Log.State("SWIPED " + swipe);

        // Swipes are ignored while not running, while paused, and after a burn or death.
        if (!UIManager.i.RUNNING || PAUSED || playerMovementState == PLAYER_MOVEMENT.BURNED || playerMovementState == PLAYER_MOVEMENT.DEAD)
        {
            return;
        }

        // While the first tutorial is on and the second is not, a swipe acts only during a
        // slow-down and only if it matches the phase. Phases ask for right, up, up, down, left,
        // down, then up at 7. The return below means normal controls never apply in this mode.
        if (X.i.TUTORIAL_GAME_1 && !X.i.TUTORIAL_GAME_2)
        {
            if (SLOWING_DOWN)
            {
                switch (tutorialPhase)
                {
                    case 0: // Right
                        if (swipe == SWIPE.RIGHT)
                        {
                            currPlatf.platformPath.TurnRight();
                            TutorialSpeedUp(true);
                            CAN_SWIPE_ROTATE = false;
                            tutorialPhase++;
                        }
                        break;
                    case 1: // Jump
                        if (swipe == SWIPE.UP)
                        {
                            playerState = PLAYER_STATE.JUMPING;
                            animPlayer.ResetTrigger("run");
                            animPlayer.ResetTrigger("sprint");
                            animPlayer.ResetTrigger("slide");
                            animPlayer.SetTrigger("jump");
                            AudioManager.i.PlaySound(SND_CH.JUMP, 1f);
                            TutorialSpeedUp(true);
                            tutorialPhase++;
                        }
                        break;
                    case 2: // Jump
                        if (swipe == SWIPE.UP)
                        {
                            playerState = PLAYER_STATE.JUMPING;
                            animPlayer.ResetTrigger("run");
                            animPlayer.ResetTrigger("sprint");
                            animPlayer.ResetTrigger("slide");
                            animPlayer.SetTrigger("jump");
                            AudioManager.i.PlaySound(SND_CH.JUMP, 1f);
                            TutorialSpeedUp(true);
                            tutorialPhase++;
                        }
                        break;
                    case 3: // Down
                        if (swipe == SWIPE.DOWN)
                        {
                            playerState = PLAYER_STATE.SLIDING;
                            animPlayer.ResetTrigger("run");
                            animPlayer.ResetTrigger("sprint");
                            animPlayer.ResetTrigger("jump");
                            animPlayer.SetTrigger("slide");
                            psSlideDust.Play();
                            AudioManager.i.PlaySound(SND_CH.SLIDE, 1f);
                            TutorialSpeedUp(true);
                            tutorialPhase++;
                        }
                        break;
                    case 4: // Left
                        if (swipe == SWIPE.LEFT)
                        {
                            currPlatf.platformPath.TurnLeft();
                            TutorialSpeedUp(true);
                            CAN_SWIPE_ROTATE = false;
                            tutorialPhase++;
                        }
                        break;
                    case 5: // Down
                        if (swipe == SWIPE.DOWN)
                        {
                            playerState = PLAYER_STATE.SLIDING;
                            animPlayer.ResetTrigger("run");
                            animPlayer.ResetTrigger("sprint");
                            animPlayer.ResetTrigger("jump");
                            animPlayer.SetTrigger("slide");
                            psSlideDust.Play();
                            AudioManager.i.PlaySound(SND_CH.SLIDE, 1f);
                            TutorialSpeedUp(true);
                            tutorialPhase++;
                        }
                        break;
                    case 7: //Jump
                        if (swipe == SWIPE.UP)
                        {
                            playerState = PLAYER_STATE.JUMPING;
                            animPlayer.ResetTrigger("run");
                            animPlayer.ResetTrigger("sprint");
                            animPlayer.ResetTrigger("slide");
                            animPlayer.SetTrigger("jump");
                            AudioManager.i.PlaySound(SND_CH.JUMP, 1f);
                            // Phase 7 also shows tutorial text 2 for 2 seconds, sets the ability
                            // requirement to 200 coins, and leaves time at half speed.
                            UIManager.i.GameTutorialShowText(2, 2f);
                            X.i.playerAbilityRequired = 200;
                            UIManager.i.gameUpperProgress.coinsRequired = 200;
                            TutorialSpeedUp(false);
                            tutorialPhase++;
                        }
                        break;
                }
            }
            
            return;
        }

        switch (swipe)
        {
            // Turn left
            case SWIPE.LEFT:
                // A turn is possible only once per CAN_SWIPE_ROTATE window. Without it, the swipe
                // trips the player and snaps them to the left edge.
                if (CAN_SWIPE_ROTATE)
                {
                    currPlatf.platformPath.TurnLeft();
                    CAN_SWIPE_ROTATE = false;
                } else
                {
                    Trip();
                    trHorizontal.localPosition = -Vector3.right * maximalHorizontalDistance + Vector3.up * 0.04f;
                    // On WOODEN or ROCK, a second Trip follows at once. The first one sets
                    // TRIPPED, so the second finds TRIPPED and kills the player, unless they are
                    // sprinting or burned, where both calls return early. WOODEN also pushes the
                    // player 0.1 further out.
                    if (currPlatf.platformTheme == PlatformTheme.WOODEN || currPlatf.platformTheme == PlatformTheme.ROCK)
                    {
                        Trip();
                    }
                    if (currPlatf.platformTheme == PlatformTheme.WOODEN)
                    {
                        trHorizontal.localPosition = -Vector3.right * (maximalHorizontalDistance + 0.1f) + Vector3.up * 0.04f;
                    }
                }
                break;
            case SWIPE.RIGHT:
                if (CAN_SWIPE_ROTATE)
                {
                    currPlatf.platformPath.TurnRight();
                    CAN_SWIPE_ROTATE = false;
                }
                else
                {
                    Trip();
                    // This sets x to +maximalHorizontalDistance with y at 0. Update puts y back to
                    // 0.04 on the next frame where JumpHeight is 0.
                    trHorizontal.localPosition = Vector3.right * maximalHorizontalDistance;
                    if (currPlatf.platformTheme == PlatformTheme.WOODEN || currPlatf.platformTheme == PlatformTheme.ROCK)
                    {
                        Trip();
                    }
                    if (currPlatf.platformTheme == PlatformTheme.WOODEN)
                    {
                        trHorizontal.localPosition = Vector3.right * (maximalHorizontalDistance + 0.1f) + Vector3.up * 0.04f;
                    }
                }
                break;
            case SWIPE.UP:
                // A jump is allowed only while JumpHeight is below 0.2. That covers near the
                // ground and sliding (negative values), but not high in a jump.
                if (animPlayer.GetFloat("JumpHeight") < 0.2f)
                {
                    playerState = PLAYER_STATE.JUMPING;
                    // The other movement triggers are cleared first. Animator triggers stay set
                    // until a transition uses them, so a pending one could fire after the jump.
                    animPlayer.ResetTrigger("run");
                    animPlayer.ResetTrigger("sprint");
                    animPlayer.ResetTrigger("slide");
                    animPlayer.SetTrigger("jump");
                    AudioManager.i.PlaySound(SND_CH.JUMP, 1f);
                }
                break;
            case SWIPE.DOWN:
                // Sliding has no guard and can interrupt any state, including a jump.
                playerState = PLAYER_STATE.SLIDING;
                animPlayer.ResetTrigger("run");
                animPlayer.ResetTrigger("sprint");
                animPlayer.ResetTrigger("jump");
                animPlayer.SetTrigger("slide");
                psSlideDust.Play();
                AudioManager.i.PlaySound(SND_CH.SLIDE, 1f);
                break;
        }
    }

    // Player barier events
    public void Trip()
    {
        // Sprinting (the shield) and burning make the player immune to trips.
        if (playerMovementState == PLAYER_MOVEMENT.SPRINTING || playerMovementState == PLAYER_MOVEMENT.BURNED)
        {
            return;
        }

        AudioManager.i.PlaySound(SND_CH.TRIP, 1f);

        // A trip while still slowed or tripped is fatal. trKingKong keeps its current local
        // position after its tweens are killed, then jumps to the first ragdoll collider over 1.25
        // seconds while Die starts the ragdoll.
        if (playerMovementState == PLAYER_MOVEMENT.SLOW_RUN || playerMovementState == PLAYER_MOVEMENT.TRIPPED)
        {
            Vector3 pos = trKingKong.localPosition;
            tweenTrip.Kill();
            tweenTrip = null;

            trKingKong.DOKill();
            trKingKong.localPosition = pos;

            trKingKong.gameObject.SetActive(true);
            animKingKong.SetTrigger("JumpKill");
            trKingKong.DOMove(colliders[1].transform.position, 1.25f).SetEase(Ease.InOutQuad);
            AudioManager.i.PlaySound(SND_GM.ROAR, 1f);
            TRIPPING = false;
            Die();
            return;
        }

        // A first trip sets TRIPPED, so the next CalculateNewSpeedMultiplier and SetTweenSpeed use
        // X.i.playerSlowMultiplier.
        playerMovementState = PLAYER_MOVEMENT.TRIPPED;
        playerState = PLAYER_STATE.NONE;

        // Trip animation
        animPlayer.SetTrigger("stumble");
        AudioManager.i.PlaySound(SND_GM.ROAR, 1f);

        // Objectives
        ObjectivesController.i.AddValue(ObjectiveType.CLOSE_UPS, 1);
        // Objectives record the distance of this trip, as the end of a stretch run without
        // tripping.
        ObjectivesController.i.distanceWithoutTrip = playerDistanceRan;

        if (!TRIPPING)
        {
            // King kong
            if (tweenKingKong != null)
            {
                tweenKingKong.Kill();
            }
            
            tweenKingKong = null;
            TRIPPING = true;

            // These calls run while the state is TRIPPED, so the animator speed and the tween
            // timeScale drop to the slow multiplier at once.
            CalculateNewSpeedMultiplier();
            SetTweenSpeed();
            
            // After a 0.5 second delay, the state becomes SLOW_RUN unless dead, sprinting or
            // burned. trKingKong is pulled in to at most 4 units back, rushes to -2.5 in 0.25
            // seconds, drops back to -3.3 over 3.75 seconds with InQuart easing, and then
            // StopKingKong hides it.
            Sequence seq = DOTween.Sequence();
            seq.AppendCallback(() => {
                if (playerMovementState != PLAYER_MOVEMENT.DEAD && playerMovementState != PLAYER_MOVEMENT.SPRINTING && playerMovementState != PLAYER_MOVEMENT.BURNED)
                {
                    playerMovementState = PLAYER_MOVEMENT.SLOW_RUN;
                }
            });
            if (trKingKong.localPosition.z <= -4)
            {
                seq.AppendCallback(() => {
                    trKingKong.localPosition = Vector3.back * 4f;
                });
            }

            seq.AppendCallback(() => {
                trKingKong.gameObject.SetActive(true);
            });
            seq.AppendCallback(() => {
                animKingKong.SetTrigger("Run");
            });
            seq.Append(trKingKong.DOLocalMoveZ(-2.5f, 0.25f).SetEase(Ease.Linear));
            seq.Append(trKingKong.DOLocalMoveZ(-3.3f, 3.75f).SetEase(Ease.InQuart));
            seq.AppendCallback(() =>
            {
                StopKingKong();
            });
            // Inserted at time 0, this 4 second tween raises X.i.playerSlowMultiplier to 1. It
            // recalculates speed on every update, so the player's speed recovers gradually over
            // the same 4 seconds as trKingKong's movement.
            seq.Insert(0, DOTween.To(() => { return X.i.playerSlowMultiplier; }, x => { X.i.playerSlowMultiplier = x; }, 1, 4.0f).OnUpdate(() => {
                CalculateNewSpeedMultiplier();
                SetTweenSpeed();
            }));
            seq.SetDelay(0.5f);
            seq.OnComplete(() =>
            {
                tweenTrip = null;
                TRIPPING = false;
                // The multiplier goes back to 0.75, so the next trip again starts from 0.75 before
                // easing up to 1.
                X.i.playerSlowMultiplier = 0.75f;

                if (playerMovementState != PLAYER_MOVEMENT.DEAD && playerMovementState != PLAYER_MOVEMENT.SPRINTING && playerMovementState != PLAYER_MOVEMENT.BURNED)
                {
                    playerMovementState = PLAYER_MOVEMENT.RUNNING;
                }
            });
            tweenTrip = seq;
        }
    }

    /// <summary>
    /// Blackens the character and sets BURNED. That blocks steering, swipes and Update's fall
    /// deaths, but unlike Die it does not start the ragdoll.
    /// </summary>
    public void PlayerBurn()
    {
        if (playerMovementState == PLAYER_MOVEMENT.DEAD)
        {
            return;
        }

        // Invulnerability state
        if (playerMovementState == PLAYER_MOVEMENT.SPRINTING)
        {
            return;
        }

        animPlayer.SetTrigger("Burn");
        BurnPlayerMaterial();
        playerMovementState = PLAYER_MOVEMENT.BURNED;
        AudioManager.i.PlaySound(SND_CH.BURN, 1f);
    }

    public void DieSpecially(bool explode)
    {
        if (playerMovementState == PLAYER_MOVEMENT.DEAD)
        {
            return;
        }

        // Invulnerability state
        if (playerMovementState == PLAYER_MOVEMENT.SPRINTING)
        {
            return;
        }

        // The explode path frees every bone and gives each an impulse forward, upward and randomly
        // sideways, then burns the character. The other path only shakes the camera and plays the
        // trip sound before Die.
        if (explode)
        {
            for (int x = 1; x < bones.Count; x++)
            {
                bones[x].isKinematic = false;
                bones[x].constraints = RigidbodyConstraints.None;

                bones[x].AddForce(transform.forward * 0.2f, ForceMode.Impulse);
                bones[x].AddForce(transform.up * 0.6f, ForceMode.Impulse);
                bones[x].AddForce(transform.right * UnityEngine.Random.Range(-1f, 1f) * 0.5f, ForceMode.Impulse);
            }

            animPlayer.SetTrigger("Burn");
            BurnPlayerMaterial();
        } else
        {
            UIManager.i.GameCameraShake(0.5f, 0.15f);
            AudioManager.i.PlaySound(SND_CH.TRIP, 1f);
        }
        Die();
    }

    private void BurnPlayerMaterial()
    {
        for (int x = 0; x < characterMaterials.Length; x++)
        {
            characterMaterials[x].DOColor(Color.black, 0.25f);
        }
    }

    public void Die()
    {
        if (playerMovementState == PLAYER_MOVEMENT.DEAD)
        {
            return;
        }

        // Invulnerability state
        if (playerMovementState == PLAYER_MOVEMENT.SPRINTING)
        {
            return;
        }

        // A death during a tutorial slow-down kills that tween and restores normal time at once.
        if (Time.timeScale != 1)
        {
            tutorialTween.Kill();
            Time.timeScale = 1;
        }

        // Killing trParent's tweens stops movement along the path at the point of death.
        trParent.DOKill();

        playerMovementState = PLAYER_MOVEMENT.DEAD;
        playerDeathPos = trParent.position;
        playerDeathCount++;

        objShadow.SetActive(false);

        // Stoping magnet
        if (MAGNET_ACTIVE)
        {
            MAGNET_ACTIVE = false;

            if (X.i.PLAYER_ABILITY_ACTIVE && X.i.PLAYER_ABILITY == PLAYER_ABIL.MAGNET) {
                tweenAbilMagnet.Complete(true);
            } else
            {
                tweenMagnet.Complete(true);
            }
            
            ObjectivesController.i.AddValue(ObjectiveType.DIE_WITH_MAGNET, 1);
            AudioManager.i.StopLoopingSound(SND_GM.MAGNET);
        }

        // The coin and revive ability sequences are completed, so their particle-stop callbacks
        // run and their fields return to null.
        if (tweenAbilRevive != null)
        {
            tweenAbilRevive.Complete(true);
        }
        if (tweenAbilGolden != null)
        {
            tweenAbilGolden.Complete(true);
        }

        Log.Game("You are dead");
        animPlayer.enabled = false;

        // Enabling ragdol
        for (int x = 1; x < bones.Count; x++)
        {
            bones[x].angularVelocity = Vector3.zero;
            bones[x].velocity = Vector3.zero;
            
            bones[x].isKinematic = false;
            bones[x].constraints = RigidbodyConstraints.None;
        }

        // Every collider is enabled for the ragdoll. Each bone then gets a 5.5 impulse along
        // trParent's forward, and afterwards colliders[0] alone is turned off again.
        foreach (Collider col in colliders)
        {
            col.enabled = true;
        }

        for (int x = 1; x < bones.Count; x++)
        {
            bones[x].AddForce(trParent.forward * 5.5f, ForceMode.Impulse);
        }
        colliders[0].enabled = false;

        // Clearing RUNNING stops Update's distance counting and FixedUpdate's tilt steering.
        UIManager.i.RUNNING = false;
        UIManager.i.GamePlayerDied();
    }

    private void FixedUpdate()
    {
        // Controller horizontal movement
        if (UIManager.i.RUNNING && playerMovementState != PLAYER_MOVEMENT.DEAD && playerMovementState != PLAYER_MOVEMENT.BURNED && !PAUSED)
        {
            // The side offset eases toward the tilt target. With acceleration.x 0.125 and
            // sensitivity 0.25, the target is 0.6 * 0.5 = 0.3, and at the default 0.02 second
            // fixed step the factor 5 * 0.02 = 0.1 moves 10% of the way each step. y and z are
            // written as 0 here, and Update puts y back.
            trHorizontal.localPosition = Vector3.right * Mathf.Lerp(trHorizontal.localPosition.x, maximalHorizontalDistance * Mathf.Clamp(Input.acceleration.x / accelerometerSensitivity, -1, 1), 5 * Time.fixedDeltaTime);
        }

    }

    private void Update()
    {
        if (animPlayer == null || trActive == null)
        {
            return;
        }

        // Controlling player movement state within the arena
        if (UIManager.i.RUNNING)
        {
            // Distance grows only on frames where trParent moved. Places that teleport it, such as
            // ResetEverything and Revive, reset playerPrevPos so the teleport is not counted.
            if (trParent.position != playerPrevPos)
            {
                playerDistanceRan += (trParent.position - playerPrevPos).magnitude;
                playerPrevPos = trParent.position;

                // Abil shield reset
                if (abilShieldDistance != -1)
                {
                    if (abilShieldDistance < playerDistanceRan)
                    {
                        if (X.i.PLAYER_ABILITY_ACTIVE && X.i.PLAYER_ABILITY == PLAYER_ABIL.INVULNERABILITY)
                        {
                            DisableInvulnerabilityAbil();
                        } else
                        {
                            DisableInvulnerability();
                        }
                    }
                }

                // Abil magnet reset
                if (abilMagnetDistance != -1)
                {
                    if (abilMagnetDistance < playerDistanceRan)
                    {
                        if (X.i.PLAYER_ABILITY_ACTIVE && X.i.PLAYER_ABILITY == PLAYER_ABIL.MAGNET)
                        {
                            DisableMagnetAbil();
                        } else
                        {
                            DisableMagnet();
                        }
                    }
                }

                // Abil coins reset
                if (abilCoinsDistance != -1)
                {
                    if (abilCoinsDistance < playerDistanceRan)
                    {
                        DisableGoldenCoinsAbil();
                    }
                }

                // Abil revive reset
                if (abilReviveDistance != -1)
                {
                    if (abilReviveDistance < playerDistanceRan)
                    {
                        DisableReviveAbil();
                    }
                }

            }


            // JumpHeight drives the pose. 0 means grounded, a positive value lifts trHorizontal by
            // that amount, and a negative value means sliding.
            if (animPlayer.GetFloat("JumpHeight") == 0)
            {
                playerState = PLAYER_STATE.NONE;
                if (playerMovementState != PLAYER_MOVEMENT.DEAD)
                {
                    objShadow.SetActive(true);

                    // This restores ground height after FixedUpdate or a side step wrote y as 0.
                    if (trHorizontal.localPosition.y != 0.04f)
                    {
                        trHorizontal.localPosition = new Vector3(trHorizontal.localPosition.x, 0.04f, 0);
                    }
                } else
                {
                    objShadow.SetActive(false);
                }
                
            }
            else if (animPlayer.GetFloat("JumpHeight") > 0)
            {
                playerState = PLAYER_STATE.JUMPING;
                objShadow.SetActive(false);

                trHorizontal.localPosition = new Vector3(trHorizontal.localPosition.x, (0.04f + animPlayer.GetFloat("JumpHeight")));
            }
            else
            {
                // A slide stretches and shifts the shadow. With JumpHeight -0.5, its y scale is 1
                // + 0.6 = 1.6 and its z offset is 0.3.
                playerState = PLAYER_STATE.SLIDING;

                trHorizontal.localPosition = new Vector3(trHorizontal.localPosition.x, 0.04f);
                objShadow.transform.localScale = new Vector3(1, 1 + (animPlayer.GetFloat("JumpHeight") * -1.2f));
                objShadow.transform.localPosition = new Vector3(0, 0.01f, animPlayer.GetFloat("JumpHeight") * -0.6f);
            }

            // If player falls into the abys
            if (Physics.Raycast(trRay.position, -Vector3.up, out hit, 20, dyingLayerMask))
            {

                // While he isn't jumping
                if (playerState != PLAYER_STATE.JUMPING)
                {
                    // When not jumping, a hit on any dying layer other than layer 9 kills the
                    // player.
                    if (playerMovementState != PLAYER_MOVEMENT.DEAD && playerMovementState != PLAYER_MOVEMENT.BURNED && hit.collider.gameObject.layer != 9)
                    {
                        Die();
                        // A second ray with the other mask decides the follow-up. A hit on layer 4
                        // counts FALL_INTO_THE_WATER and plays the splash.
                        if (Physics.Raycast(trRay.position, -Vector3.up, out hit, 20, dyingLayerMask_NoDeathLayer))
                        {
                            if (hit.collider.gameObject.layer == 4)
                            {
                                if (playerMovementState == PLAYER_MOVEMENT.SPRINTING)
                                {
                                    return;
                                }
                                ObjectivesController.i.AddValue(ObjectiveType.FALL_INTO_THE_WATER, 1);
                                AudioManager.i.PlaySound(SND_CH.SPLASH, 1f);
                            }
                        }
                    }
                }
                // While trying to escape - jumping
                else
                {
                    // While jumping, only a hit on layer 11 kills the player, so jumping over
                    // other dying ground is survived.
                    if (hit.collider.gameObject.layer == 11 && playerMovementState != PLAYER_MOVEMENT.DEAD && playerMovementState != PLAYER_MOVEMENT.BURNED)
                    {
                        Die();
                        if (Physics.Raycast(trRay.position, -Vector3.up, out hit, 20, dyingLayerMask_NoDeathLayer))
                        {
                            if (hit.collider.gameObject.layer == 4)
                            {
                                if (playerMovementState == PLAYER_MOVEMENT.SPRINTING)
                                {
                                    return;
                                }
                                ObjectivesController.i.AddValue(ObjectiveType.FALL_INTO_THE_WATER, 1);
                                AudioManager.i.PlaySound(SND_CH.SPLASH, 1f);
                            }
                        }
                    }
                }
            }
        }
    }

    public void EnteringTunel()
    {
        // Entering fades the fog to black over 0.5 seconds.
        DOTween.To(() => { return RenderSettings.fogColor; }, x => { RenderSettings.fogColor = x; }, Color.black, 0.5f);
    }

    public void ExitingTunel()
    {
        // Exiting waits 5 seconds, then fades the fog to white over 0.5 seconds and to fogNormal
        // over 0.35 seconds.
        Sequence seq = DOTween.Sequence();

        seq.AppendInterval(5.0f);
        seq.Append(DOTween.To(() => { return RenderSettings.fogColor; }, x => { RenderSettings.fogColor = x; }, Color.white, 0.5f));
        seq.Append(DOTween.To(() => { return RenderSettings.fogColor; }, x => { RenderSettings.fogColor = x; }, fogNormal, 0.35f));
    }

    public void PlayCoinParticles(int value, Vector3 pos)
    {
        psCoinCollected.transform.position = pos;

        var mainModule = psCoinCollected.main;

        // Values 1 to 3 pick a particle colour. Any other value keeps the colour from the previous
        // call.
        switch (value)
        {
            case 1:
                // The hue is given on a 0 to 255 scale and divided by 255, because HSVToRGB takes
                // hue in the 0 to 1 range.
                mainModule.startColor = Color.HSVToRGB(23.0f / 255f, 0.94f, 0.61f);
                break;
            case 2:
                mainModule.startColor = Color.HSVToRGB(0f, 0f, 0.71f);
                break;
            case 3:
                mainModule.startColor = Color.HSVToRGB(42.0f / 255f, 0.79f, 0.97f);
                break;
        }

        psCoinCollected.Play();
    }

    /// <summary>
    /// Each sprinting road is shown only if the state is SPRINTING at the moment of this call.
    /// Later state changes do not update the roads until it is called again.
    /// </summary>
    public void RefreshInvulnerabilityRoads()
    {
        for (int x = 0; x < SpawningController.i.sprintingRoads.Count; x++)
        {
            if (playerMovementState == PLAYER_MOVEMENT.SPRINTING)
            {
                SpawningController.i.sprintingRoads[x].SetActive(true);
            }
            else
            {
                SpawningController.i.sprintingRoads[x].SetActive(false);
            }

        }
    }

    private void CalculateNewSpeedMultiplier()
    {
        float distanceRan = playerDistanceRan;

        // The multiplier grows linearly from 1.1 to 1.5 over the first 5000 units and then stays
        // at 1.5. At 2500 units it is 1.1 + 0.00008 * 2500 = 1.3.
        if (distanceRan <= 5000)
        {
            speedMultiplier = 1.1f;
            speedMultiplier += 0.08f / 1000.0f * distanceRan;
        } else
        {
            speedMultiplier = 1.5f;
        }

        // RunningSpeed is scaled by the same sprint or slow factor that SetTweenSpeed puts on the
        // path tween, so the animation speed follows the actual movement speed.
        if (playerMovementState == PLAYER_MOVEMENT.SPRINTING)
        {
            animPlayer.SetFloat("RunningSpeed", speedMultiplier * X.i.playerSprintMultiplier);
        } else if (playerMovementState == PLAYER_MOVEMENT.SLOW_RUN || playerMovementState == PLAYER_MOVEMENT.TRIPPED)
        {
            animPlayer.SetFloat("RunningSpeed", speedMultiplier * X.i.playerSlowMultiplier);
        } else
        {
            animPlayer.SetFloat("RunningSpeed", speedMultiplier);
        }

        if (txtPlayerSpeed.gameObject.activeInHierarchy)
        {
            txtPlayerSpeed.text = X.i.playerSpeed + " * " + speedMultiplier;
        }

        // Magnet particles still playing after the magnet has ended are stopped here.
        if (!MAGNET_ACTIVE && psMagnet[0].isPlaying)
        {
            psMagnet[0].Stop();
            psMagnet[1].Stop();
        }
    }

    private void SetTweenSpeed()
    {
        // timeScale multiplies the tween's speed. A slow factor of 0.75 with a multiplier of 1.3
        // gives 0.975 * X.i.playerSpeed.
        if (playerMovementState == PLAYER_MOVEMENT.SPRINTING)
        {
            activeTween.timeScale = X.i.playerSprintMultiplier;
        } else if (playerMovementState == PLAYER_MOVEMENT.SLOW_RUN || playerMovementState == PLAYER_MOVEMENT.TRIPPED)
        {
            activeTween.timeScale = X.i.playerSlowMultiplier;
        } else
        {
            activeTween.timeScale = 1;
        }
    }

    /// <summary>
    /// Freezes the ragdoll back into the animated pose and restarts the run animation. It leaves
    /// colliders[0] off and pauses the player at the end of the frame.
    /// </summary>
    public void ResetPos()
    {
        for (int x = 1; x < bones.Count; x++)
        {
            bones[x].velocity = Vector3.zero;
            bones[x].angularVelocity = Vector3.zero;
            bones[x].isKinematic = true;
            bones[x].constraints = RigidbodyConstraints.FreezeRotation;
        }
        for (int x = 1; x < bones.Count; x++)
        {
            bones[x].velocity = Vector3.zero;
            bones[x].angularVelocity = Vector3.zero;
        }
        foreach (Collider col in colliders)
        {
            col.enabled = false;
        }

        trHorizontal.localPosition = Vector3.up * 0.04f;
        trCharacter.localPosition = Vector3.zero;

        animPlayer.enabled = true;

        // Reset animation
        foreach (AnimatorControllerParameter paramater in animPlayer.parameters)
        {
            if (paramater.type == AnimatorControllerParameterType.Trigger)
            {
                animPlayer.ResetTrigger(paramater.name);
            }
        }
        animPlayer.SetTrigger("run");

        // Resetting character color
        for (int x = 0; x < characterMaterials.Length; x++)
        {
            characterMaterials[x].DOColor(Color.white, 0.1f);
        }

        // Abilities
        X.i.PLAYER_ABILITY_ACTIVE = false;

        // Adding a little of invulnerability when swap is called
        playerMovementState = PLAYER_MOVEMENT.SPRINTING;
        // SPRINTING is set only long enough for RefreshInvulnerabilityRoads to switch the
        // sprinting roads on. The state then returns to RUNNING without another refresh, so the
        // roads stay on.
        RefreshInvulnerabilityRoads();

        playerMovementState = PLAYER_MOVEMENT.RUNNING;
        // The coroutine pauses the player at the end of the current frame, not immediately.
        StartCoroutine(PauseAfterFrame());

        trKingKong.gameObject.SetActive(false);
    }
    
    public void Revive(bool full = false)
    {
        // Puts the player back into running state on the current platform. The bones are refrozen,
        // every collider is turned off, revive objectives are counted, and the animation and
        // colours are reset.
        currPlatf.platformPath.Reset();
        playerMovementState = PLAYER_MOVEMENT.RUNNING;
        playerState = PLAYER_STATE.NONE;
        UIManager.i.RUNNING = true;
        for (int x = 1; x < bones.Count; x++)
        {
            bones[x].velocity = Vector3.zero;
            bones[x].angularVelocity = Vector3.zero;
            bones[x].isKinematic = true;
            bones[x].constraints = RigidbodyConstraints.FreezeRotation;
        }
        for (int x = 1; x < bones.Count; x++)
        {
            bones[x].velocity = Vector3.zero;
            bones[x].angularVelocity = Vector3.zero;
        }

        foreach (Collider col in colliders)
        {
            col.enabled = false;
        }
        ObjectivesController.i.AddValue(ObjectiveType.USE_REVIVE, 1);
        ObjectivesController.i.distanceWithoutRevive = playerDistanceRan;
        ObjectivesController.i.reviveUsed++;

        trHorizontal.localPosition = Vector3.up * 0.04f;
        trCharacter.localPosition = Vector3.zero;

        animPlayer.enabled = true;

        // Reset animation
        foreach (AnimatorControllerParameter paramater in animPlayer.parameters)
        {
            if (paramater.type == AnimatorControllerParameterType.Trigger)
            {
                animPlayer.ResetTrigger(paramater.name);
            }
        }
        animPlayer.SetTrigger("run");

        // Resetting character color
        for (int x = 0; x < characterMaterials.Length; x++)
        {
            characterMaterials[x].DOColor(Color.white, 0.1f);
        }

        // Abilities
        X.i.PLAYER_ABILITY_ACTIVE = false;

        // A partial revive turns the sprinting roads on and pauses at the end of the frame. A full
        // revive instead goes through TheRealRevive below.
        if (!full)
        { 

            // Adding a little of invulnerability when swap is called
            playerMovementState = PLAYER_MOVEMENT.SPRINTING;
            RefreshInvulnerabilityRoads();

            playerMovementState = PLAYER_MOVEMENT.RUNNING;
            StartCoroutine(PauseAfterFrame());
        }


        // Rotation death
        if (ROTATION_DEATH)
        {

            // The player is placed 2 units before the platform's first rotate collider, and
            // playerPrevPos is moved too so the jump back is not counted as distance.
            currPath = currPlatf.platformPath.mainPart;
            trParent.position = currPlatf.rotatePosColliders[0].transform.position - currPlatf.rotatePosColliders[0].transform.forward * 2;
            playerPrevPos = trParent.position;

            // On a RIGHT platform, the turn follows the x scale: a positive scale turns right and
            // a negative (mirrored) scale turns left. Other platform types pick a side at random.
            if (currPlatf.platformType == PlatformType.RIGHT)
            {
                if (currPlatf.transform.localScale.x > 0)
                {
                    currPlatf.platformPath.TurnRight();
                } else
                {
                    currPlatf.platformPath.TurnLeft();
                }
            } else
            {
                if (UnityEngine.Random.value > 0.5)
                {
                    currPlatf.platformPath.TurnRight();
                }
                else
                {
                    currPlatf.platformPath.TurnLeft();
                }
            }

        }

        if (full)
        {
            TheRealRevive();
        } else
        {
            trKingKong.gameObject.SetActive(false);
        }
    }

    private IEnumerator PauseAfterFrame()
    {
        yield return new WaitForEndOfFrame();

        PausePlayer();
    }
    
    /// <summary>
    /// Turns colliders[0] back on and gives 50 units of shield before hiding trKingKong.
    /// </summary>
    public void TheRealRevive()
    {
        // Turning on the player
        colliders[0].enabled = true;

        // Adding a little of invulnerability when swap is called
        Invulnerability(50);

        StopKingKong();
    }

    /// <summary>
    /// Shield pickup. The sequence tints the shield at once, shows the sprinting roads, rebuilds
    /// the path tween at sprint speed, and pauses. Once resumed, it flashes toward its end colour
    /// for 2 seconds, then returns to RUNNING, hides the roads and restores normal speed.
    /// </summary>
    public void Invulnerability(int distance)
    {
        if (playerMovementState == PLAYER_MOVEMENT.DEAD)
        {
            return;
        }

        if (playerMovementState == PLAYER_MOVEMENT.BURNED)
        {
            return;
        }

        // If already invulnerable, completing
        if (playerMovementState == PLAYER_MOVEMENT.SPRINTING)
        {
            if (X.i.PLAYER_ABILITY_ACTIVE && X.i.PLAYER_ABILITY == PLAYER_ABIL.INVULNERABILITY)
            {
                tweenAbilSprint.Complete(true);
            }
            else
            {
                tweenSprint.Complete(true);
            }
        }

        abilShieldDistance = (int) playerDistanceRan + distance;
        var mainModule1 = psShield[0].main;
        var mainModule2 = psShield[1].main;
        // The same gradient is written to both particle modules. The colour tween later edits
        // tempGrad and copies it to both modules on each update.
        var tempGrad = new ParticleSystem.MinMaxGradient(new Color32(27, 116, 120, 45));
        mainModule1.startColor = tempGrad;
        mainModule2.startColor = tempGrad;

        psShield[0].Play();
        psShield[1].Play();
        playerMovementState = PLAYER_MOVEMENT.SPRINTING;
        
        AudioManager.i.PlayLoopingSound(SND_GM.SHIELD, 1f);
        Sequence seq = DOTween.Sequence();
        seq.Append(matInvulnerability.DOColor(new Color32(27, 116, 120, 45), "_TintColor", 0));
        seq.AppendCallback(() => {
            RefreshInvulnerabilityRoads();
        });
        seq.AppendCallback(() =>
        {
            // PathChanged runs while the state is SPRINTING, so the rebuilt path tween gets
            // X.i.playerSprintMultiplier as its timeScale.
            PathChanged(currPath);
        });
        seq.AppendCallback(() => {
            // The sequence pauses itself here. tweenSprint is assigned below, before the
            // sequence's first update, so it already refers to this sequence.
            tweenSprint.Pause();
        });
        // InOutFlash with an overshoot of 5 makes the tint flash 5 times during the 2 second fade.
        seq.Append(matInvulnerability.DOColor(new Color(0.5f, 0.1f, 0.05f, 0.45f), "_TintColor", 2f).SetEase(Ease.InOutFlash, 5, 1));
        seq.Join(DOTween.To(() => { return tempGrad.color; }, x => { tempGrad.color = x; }, new Color(0.5f, 0.1f, 0.05f, 0.45f), 2f).SetEase(Ease.InOutFlash, 5, 1).OnUpdate(() => {
            mainModule1.startColor = tempGrad;
            mainModule2.startColor = tempGrad;
        }));
        seq.AppendCallback(() => {
            playerMovementState = PLAYER_MOVEMENT.RUNNING;
        });
        seq.AppendCallback(() =>
        {
            RefreshInvulnerabilityRoads();
        });
        seq.AppendCallback(() =>
        {
            CalculateNewSpeedMultiplier();
        });
        seq.AppendCallback(() =>
        {
            SetTweenSpeed();
        });
        // This callback at 0.05 seconds lies after the pause point, so colliders[0] is re-enabled
        // only once the shield's ending phase starts.
        seq.InsertCallback(0.05f, () => {
            if (!colliders[0].enabled)
            {
                colliders[0].enabled = true;
            }
        });
        seq.OnComplete(() => {
            tweenSprint = null;
            psShield[0].Stop();
            psShield[1].Stop();

            AudioManager.i.StopLoopingSound(SND_GM.SHIELD);
        });
        tweenSprint = seq;
        seq.Play();
    }


    /// <summary>
    /// Ability version of the shield. It follows the same pattern, but stops the particles and then
    /// waits 0.8 seconds before invulnerability ends, and on completion it clears the ability flag
    /// and resets the ability UI.
    /// </summary>
    public void InvulnerabilityAbil(int distance)
    {
        if (playerMovementState == PLAYER_MOVEMENT.DEAD)
        {
            return;
        }

        if (playerMovementState == PLAYER_MOVEMENT.BURNED)
        {
            return;
        }

        // If already invulnerable, completing
        if (playerMovementState == PLAYER_MOVEMENT.SPRINTING)
        {
            // When already sprinting, only the pickup shield sequence is completed here.
            tweenSprint.Complete(true);
        }

        abilShieldDistance = (int)playerDistanceRan + distance;
        var mainModule1 = psShield[0].main;
        var mainModule2 = psShield[1].main;
        var tempGrad = new ParticleSystem.MinMaxGradient(new Color32(27, 116, 120, 45));
        mainModule1.startColor = tempGrad;
        mainModule2.startColor = tempGrad;

        psShield[0].Play();
        psShield[1].Play();
        playerMovementState = PLAYER_MOVEMENT.SPRINTING;

        AudioManager.i.PlayLoopingSound(SND_GM.SHIELD, 1f);
        Sequence seq = DOTween.Sequence();
        seq.Append(matInvulnerability.DOColor(new Color32(27, 116, 120, 45), "_TintColor", 0));
        seq.AppendCallback(() => {
            RefreshInvulnerabilityRoads();
        });
        seq.AppendCallback(() =>
        {
            PathChanged(currPath);
        });
        seq.AppendCallback(() => {
            tweenAbilSprint.Pause();
        });
        seq.Append(matInvulnerability.DOColor(new Color(0.5f, 0.1f, 0.05f, 0.45f), "_TintColor", 2f).SetEase(Ease.InOutFlash, 5, 1));
        seq.Join(DOTween.To(() => { return tempGrad.color; }, x => { tempGrad.color = x; }, new Color(0.5f, 0.1f, 0.05f, 0.45f), 2f).SetEase(Ease.InOutFlash, 5, 1).OnUpdate(() => {
            mainModule1.startColor = tempGrad;
            mainModule2.startColor = tempGrad;
        }));
        seq.AppendCallback(() => {
            psShield[0].Stop();
            psShield[1].Stop();
        });
        seq.AppendInterval(0.8f);
        seq.AppendCallback(() => {
            playerMovementState = PLAYER_MOVEMENT.RUNNING;
        });
        seq.AppendCallback(() =>
        {
            RefreshInvulnerabilityRoads();
        });
        seq.AppendCallback(() =>
        {
            CalculateNewSpeedMultiplier();
        });
        seq.AppendCallback(() =>
        {
            SetTweenSpeed();
        });
        seq.InsertCallback(0.05f, () => {
            if (!colliders[0].enabled)
            {
                colliders[0].enabled = true;
            }
        });
        seq.OnComplete(() => {
            tweenAbilSprint = null;
            AudioManager.i.StopLoopingSound(SND_GM.SHIELD);
            UIManager.i.GameAbilityDeactivateParticles();
            X.i.PLAYER_ABILITY_ACTIVE = false;
            UIManager.i.gameUpperProgress.ResetPanel();
        });
        tweenAbilSprint = seq;
        seq.Play();
    }

    /// <summary>
    /// Every update for 0.5 seconds, trKingKong is put back at the world position it had when this
    /// was called, so movement of its parent does not carry it along. It is then hidden.
    /// </summary>
    private void StopKingKong()
    {
        Vector3 kingKongPosition = trKingKong.position;
        float tempF = 0;

        DOTween.To(() => { return tempF; }, x => { tempF = x; }, 1, 0.5f).SetEase(Ease.Linear).OnUpdate(() =>
        {
            trKingKong.position = kingKongPosition;
        }).OnComplete(() =>
        {
            trKingKong.gameObject.SetActive(false);
        });
    }

    private void DisableInvulnerability()
    {
        Log.State("Disabling invulnerability");

        abilShieldDistance = -1;
        // Resumes the paused shield sequence so it plays its ending phase.
        tweenSprint.Play();
    }

    private void DisableInvulnerabilityAbil()
    {
        Log.State("Disabling invulnerability ability");

        abilShieldDistance = -1;
        tweenAbilSprint.Play();
    }

    /// <summary>
    /// Magnet pickup. The collider component and looping sound start at once, and the sequence
    /// activates the magnet object, plays the particles and pauses. After Update resumes it, 0.05
    /// seconds pass, the object is deactivated and the particles stop.
    /// </summary>
    public void Magnet(int distance)
    {
        if (playerMovementState == PLAYER_MOVEMENT.DEAD)
        {
            return;
        }

        if (playerMovementState == PLAYER_MOVEMENT.BURNED)
        {
            return;
        }

        // If magnet already active, completing
        if (MAGNET_ACTIVE)
        {
            // If a magnet is already running, the active magnet sequence (ability or pickup) is
            // completed before this one replaces it.
            if (X.i.PLAYER_ABILITY_ACTIVE && X.i.PLAYER_ABILITY == PLAYER_ABIL.MAGNET)
            {
                tweenAbilMagnet.Complete(true);
            } else
            {
                tweenMagnet.Complete(true);
            }
        }

        abilMagnetDistance = (int)playerDistanceRan + distance;
        MAGNET_ACTIVE = true;
        AudioManager.i.PlayLoopingSound(SND_GM.MAGNET, 0.6f);
        objMagnetCollider.GetComponent<Collider>().enabled = true;

        Sequence seq = DOTween.Sequence();
        // Turn on magnet collider and particles
        seq.AppendCallback(() => {
            objMagnetCollider.SetActive(true);
        });
        seq.AppendCallback(() => {
            psMagnet[0].Play();
            psMagnet[1].Play();
        });
        seq.AppendCallback(() => {
            tweenMagnet.Pause();
        });
        // Wait for a little bit
        seq.AppendInterval(0.05f);
        seq.AppendCallback(() => {
            objMagnetCollider.SetActive(false);
        });
        // Turn off magnet particles
        seq.AppendCallback(() => {
            psMagnet[0].Stop();
            psMagnet[1].Stop();
        });
        seq.OnComplete(() =>
        {
            tweenMagnet = null;
            MAGNET_ACTIVE = false;
            AudioManager.i.StopLoopingSound(SND_GM.MAGNET);
        });
        tweenMagnet = seq;
        seq.Play();
    }


    /// <summary>
    /// Ability version of the magnet. It completes only the pickup magnet sequence, and its
    /// OnComplete also clears the ability flag and resets the ability UI.
    /// </summary>
    public void MagnetAbil(int distance)
    {
        if (playerMovementState == PLAYER_MOVEMENT.DEAD)
        {
            return;
        }

        if (playerMovementState == PLAYER_MOVEMENT.BURNED)
        {
            return;
        }

        // If magnet already active, completing
        if (MAGNET_ACTIVE)
        {
            tweenMagnet.Complete(true);
        }

        abilMagnetDistance = (int)playerDistanceRan + distance;
        MAGNET_ACTIVE = true;
        AudioManager.i.PlayLoopingSound(SND_GM.MAGNET, 0.6f);
        objMagnetCollider.GetComponent<Collider>().enabled = true;

        Sequence seq = DOTween.Sequence();
        // Turn on magnet collider and particles
        seq.AppendCallback(() => {
            objMagnetCollider.SetActive(true);
        });
        seq.AppendCallback(() => {
            psMagnet[0].Play();
            psMagnet[1].Play();
        });
        seq.AppendCallback(() => {
            tweenAbilMagnet.Pause();
        });
        // Wait for a little bit
        seq.AppendInterval(0.05f);
        seq.AppendCallback(() => {
            objMagnetCollider.SetActive(false);
        });
        // Turn off magnet particles
        seq.AppendCallback(() => {
            psMagnet[0].Stop();
            psMagnet[1].Stop();
        });
        seq.OnComplete(() =>
        {
            tweenAbilMagnet = null;
            MAGNET_ACTIVE = false;
            AudioManager.i.StopLoopingSound(SND_GM.MAGNET);
            UIManager.i.GameAbilityDeactivateParticles();
            X.i.PLAYER_ABILITY_ACTIVE = false;
            UIManager.i.gameUpperProgress.ResetPanel();
        });
        tweenAbilMagnet = seq;
        seq.Play();
    }

    private void DisableMagnet()
    {
        Log.State("Disabling magnet");

        abilMagnetDistance = -1;
        tweenMagnet.Play();
    }

    private void DisableMagnetAbil()
    {
        Log.State("Disabling magnet ability");

        abilMagnetDistance = -1;
        tweenAbilMagnet.Play();
    }

    public void IdolCollected()
    {
        psIdol.Play();
    }

    /// <summary>
    /// Plays the golden particle burst for 0.1 seconds and then pauses. DisableGoldenCoinsAbil
    /// resumes it for 0.1 seconds more before the particles stop.
    /// </summary>
    public void EnableGoldenCoinsAbil(int distance)
    {
        if (playerMovementState == PLAYER_MOVEMENT.DEAD)
        {
            return;
        }

        if (playerMovementState == PLAYER_MOVEMENT.BURNED)
        {
            return;
        }

        if (tweenAbilGolden != null)
        {
            tweenAbilGolden.Complete(true);
        }

        abilCoinsDistance = (int)playerDistanceRan + distance;
        var mainModule = psAbilityCoinsRevive.main;
        // psAbilityCoinsRevive is shared with the revive ability, so each enable method sets its
        // own start colour before playing.
        mainModule.startColor = new ParticleSystem.MinMaxGradient(Color.HSVToRGB(44.0f / 255.0f, 0.79f, 0.84f));

        Sequence seq = DOTween.Sequence();

        seq.AppendCallback(() => {
            psAbilityCoinsRevive.Play();
        });

        seq.AppendInterval(0.1f);

        seq.AppendCallback(() => {
            tweenAbilGolden.Pause();
        });

        seq.AppendInterval(0.1f);

        seq.AppendCallback(() => {
            psAbilityCoinsRevive.Stop();
        });
        seq.OnComplete(() => {
            tweenAbilGolden = null;
        });
        // This sequence has no Play call. It starts under DOTween's autoplay setting.
        tweenAbilGolden = seq;
    }

    /// <summary>
    /// Called from Update once the distance passes abilCoinsDistance. It clears the ability flag
    /// and the ability UI, then resumes the paused particle sequence.
    /// </summary>
    public void DisableGoldenCoinsAbil()
    {
        Log.State("Disabling golden coins");

        UIManager.i.GameAbilityDeactivateParticles();
        X.i.PLAYER_ABILITY_ACTIVE = false;
        UIManager.i.gameUpperProgress.ResetPanel();
        abilCoinsDistance = -1;
        tweenAbilGolden.Play();
    }

    /// <summary>
    /// Same pattern as the golden coins ability, with its own particle colour and its own end
    /// distance, abilReviveDistance.
    /// </summary>
    public void EnableReviveAbil(int distance)
    {
        if (playerMovementState == PLAYER_MOVEMENT.DEAD)
        {
            return;
        }

        if (playerMovementState == PLAYER_MOVEMENT.BURNED)
        {
            return;
        }

        if (tweenAbilRevive != null)
        {
            tweenAbilRevive.Complete(true);
        }

        abilReviveDistance = (int)playerDistanceRan + distance;
        var mainModule = psAbilityCoinsRevive.main;
        mainModule.startColor = new ParticleSystem.MinMaxGradient(Color.HSVToRGB(10.0f / 255.0f, 0.86f, 0.91f));

        Sequence seq = DOTween.Sequence();

        seq.AppendCallback(() => {
            psAbilityCoinsRevive.Play();
        });
        
        seq.AppendInterval(0.1f);

        seq.AppendCallback(() => {
            tweenAbilRevive.Pause();
        });

        seq.AppendInterval(0.1f);

        seq.AppendCallback(() => {
            psAbilityCoinsRevive.Stop();
        });
        seq.OnComplete(() => {
            tweenAbilRevive = null;
        });
        tweenAbilRevive = seq;
    }

    public void PlayReviveAbilityParticles()
    {
        // For 1 second, a dummy tween moves the particles to bones[1] on every update, so they
        // follow the first bone under the character.
        psAbilityRevive.transform.position = bones[1].transform.position;
        psAbilityRevive.Play();

        float temp = 0;
        DOTween.To(() => { return temp; }, x => { temp = x; }, 1, 1f).SetEase(Ease.Linear).OnUpdate(() => {
            psAbilityRevive.transform.position = bones[1].transform.position;
        });

    }

    public void DisableReviveAbil()
    {
        Log.State("Disabling revive");
        UIManager.i.GameAbilityDeactivateParticles();
        X.i.PLAYER_ABILITY_ACTIVE = false;
        UIManager.i.gameUpperProgress.ResetPanel();
        abilReviveDistance = -1;
        tweenAbilRevive.Play();
    }

    /// <summary>
    /// Only plays psJumpDust; it changes no state.
    /// </summary>
    public void JumpEndedEvent()
    {
        psJumpDust.Play();
    }
}
