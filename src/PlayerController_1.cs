using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

/// <summary>
/// Drives the runner. Most of its state is shared through statics on this class and on
/// GameController, so the reset methods must set those statics back as well as the fields here.
/// </summary>
public class PlayerController_1 : MonoBehaviour
{
    #region Variables

    private Vector3 _v3StarterPlayerPosition; //Position before moving aftre end of the level 
    private Quaternion _qStarterPlayerRotation;  //Rotation before moving aftre end of the level
    private Vector3 _v3StarterKinKongDistance;  //distance of kingKong direction

    /// <summary>
    /// Holds the running trip coroutine. Being non-null means a recovery is already running, and
    /// PLayerTrip then does not start a second one. Code that stops coroutines must set this back
    /// to null.
    /// </summary>
    private IEnumerator refreshAfterTripping;  //Courotine for reseting distance after trip

    [Header("Particles")]
    public ParticleSystem slideDust;  //Reference to the dust on slide
    public ParticleSystem jumpDust;  //Reference to dust on jump
    public ParticleSystem waterPlop; //Reference to a splash on swiming
    public ParticleSystem magnetParticle; //reference to magnet particles
    public ParticleSystem magnetParticleIn; //reference to magnet particles
    public ParticleSystem invulnerabilityParticleGlow;  //Reference to the particle on invulnerability
    public ParticleSystem invulnerabilityParticlesTrail;  //Reference to particles which are on the trail of invulnerable person

    public Material invulnerabilityMaterial; //Material reference of effect on invulnerability which makes a glow effect.
    private Color invulnerabiltiyStarterColor;  //Color of material in invulnerability

    [Header("Reference to UI camera")]
    public Camera uiCamera;    // Reference of camera which is in UI

    [Header("Reference to camera movement script")]
    public CameraMovementScript cameraMovement;  //Reference of script for camera movement

    public Vector3 positionBeforeDie = Vector3.zero;  //Vector3 which stores position where did player die

    [Header("KingKong")]
    public GameObject kingKong;  //Reference to kingkong gameobject
    public Animator kingKongAnimator;  //Animator for king kong
    public Transform kingKongDistancePos;  //transform of kingKong
    public bool kingkongKillPlayer;  //Bool if kingkong was said to kill player

    [Header("Player variables")]
    public static PLAYER_MOVEMENT PLAYER_MOVEMENT_VAR;  //variable for a movement of the character
    public PLAYER_STATE playerState;  //variable for state of the character
    public PLAYER_ORIENTATION playerOrientation;  //Orientation of a player

    public float translateKoeficient = 1.5f;  //koeficient of side movement
    public float speedOfPlayer = 1f;  //speed of player
    /// <summary>
    /// Speed is divided by this. A trip sets it to 1.35, and the trip coroutine lowers it back to
    /// 1.
    /// </summary>
    private float _fDivideMultiplierForSpeed = 1f;  //Multiplier by which will be speed divided - when player is slowed down

    public bool isInRotatePos;  //If is player in rotation position
    public bool rotatePlayerOnColliderLeave;  //If is player should rotate, but has no space to do it, when is his collider leaving the triggers
    public bool rotateLeft;  //If is this rotating should be on left

    //Variables for starting point
    public Transform hipsTransform;  //transform of the hips
    private Vector3 hipsStarterPos = Vector3.zero; //position of the hips - via this position of the parent is derived starting position of child
    /// <summary>
    /// Saved in Start. Revive restores it, so a revive on raised ground does not leave the model
    /// offset.
    /// </summary>
    public float starterHeight;  //Starter height of the player - used to clear out animation glitches

    public Transform raycastingPosition;  //Transform of the raycasting position of the player
    public Transform characterTransform;  //transform of the player

    [Header("Refresh from trip time")]
    public float timeForRefreshFromStumble;  //Refresh after second of stumbling

    //On death lerping
    public bool diedAfterDidntRotate;  //Variable which tells us, if revive revived the player in a wring orientation
    public bool rotateleftOnRevive;  //If lerping should be done left on revive
    public bool rotate180degreesOnRevive;  //If lerping should be done towards backwards
    public Transform transformToPlaceOnRevive;  //Transform where player should be placed on revive

    //Ragdoll stuff
    public Rigidbody[] bones;  //all rigidbodies in character model
    public Collider[] collidersInChildren;  //All colliders in player gameobject

    public Material[] playerMaterials;
    public Animator playerAnimator;  //Animator of the player
    public GameObject playerShadow;  //Shadow of the player

    //MagnetValues
    public static bool MAGNET_ON;
    public static bool MAGNET_PLAYER_ABILITY_ON;

    public static Animator ANIM;

    private bool _bMovingUp;  //What is direction of jummp - true - jummping up, false - falling
    
    private Vector3 _v3StarterChildPosition;  //Starting position of the child - in order to move up the character
    #endregion

    /// <summary>
    ///  Method that is called before first frame of the game. Applies starting variables to the character.
    /// </summary>
    void Start()
    {
        // The starting poses are captured before any movement, because every reset method later
        // restores these exact values.
        hipsStarterPos = hipsTransform.localPosition;  //Setting starting position of the hips
        
        ANIM = playerAnimator;

        // The frame rate is capped at 30. The trip recovery uses WaitForSeconds, so its timing
        // does not depend on frame rate.
        Application.targetFrameRate = 30;

        // GetComponentsInChildren also returns the component on this object itself, and it comes
        // first. The loops below start at index 1, so the first rigidbody found keeps its own
        // settings.
        bones = GetComponentsInChildren<Rigidbody>();  //reference to all of the rigidbody bones

        collidersInChildren = GetComponentsInChildren<Collider>();  //Reference to all of the colliders in the character gameObject

        // All ragdoll colliders start off, so the limbs cannot hit triggers while the animator
        // drives the body.
        foreach (var childCollider in collidersInChildren)  //turning all of the colliders off
        {
            childCollider.enabled = false;
        }

        for (int i = 1; i < bones.Length; i++)
        {
            bones[i].isKinematic = true;
            bones[i].constraints = RigidbodyConstraints.FreezePosition;  //freezing all rigidbodies in place
        }

        // Assumes the first collider found is the character collider. The array must not be empty.
        // Death turns this collider off, and revive and the resets turn it back on.
        collidersInChildren[0].enabled = true;  //turning on the first collider which is character collider

        _v3StarterPlayerPosition = transform.position;  //Setting of the position
        _qStarterPlayerRotation = transform.rotation;  //Setting of the rotation
        // This is the ape's starting offset. A first trip snaps the ape back to it, and the
        // recovery then pulls the ape closer from there.
        _v3StarterKinKongDistance = kingKongDistancePos.localPosition;  //Setting distance of the kinKong

        starterHeight = characterTransform.localPosition.y; //Setting local height of the player

        _v3StarterChildPosition = transform.GetChild(0).transform.localPosition;  //Setting starter position of the player

        // The tint is stored so that every invulnerability activation can reapply the same
        // starting color to the shared material.
        invulnerabiltiyStarterColor = new Color32(27, 116, 120, 45);  //Starter color of the particles

        invulnerabilityMaterial.SetColor("_TintColor", invulnerabiltiyStarterColor);  //setting color
    }
    
    /// <summary>
    /// subscribing a method to events
    /// </summary>
    private void OnEnable()
    {
        // Swipes are only handled while this component is enabled, and the handler is removed in
        // OnDisable so a disabled runner gets no input.
        SwipeController.FINGER_SWIPE_DELEGATE += SwipeManager;  //Subscribing a method that takes care of a movement of a player to event that is raised after swiping
    }

    /// <summary>
    /// unsubscribing a method from events
    /// </summary>
    private void OnDisable()
    {
        SwipeController.FINGER_SWIPE_DELEGATE -= SwipeManager;  //Unsubscribing a method that takes care of a movement of a character
    }
    
    /// <summary>
    /// Method for rotating the character when it is in special trigger
    /// </summary>
    /// <param name="rotateVector">vector in which rotation will appear</param>
    /// <param name="left">is the rotation in the left</param>
    /// <returns>Whether did the rotating appeared or not</returns>
    public bool RotatePlayer(Vector3 rotateVector, bool left, out bool rotatedLeft, int index)
    {
        if (rotatePlayerOnColliderLeave|| PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.SPRINTING)   //When player does not have the space for a rotation or movement id spriting
        {
            // The invulnerable runner turns without any swipe, so the passed direction is also
            // stored for later.
            if (PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.SPRINTING)
            {
                transform.Rotate(rotateVector * (left ? -1 : 1));  //Rotation in the belonging direction
                rotateLeft = left;
            }
            else
            {
                transform.Rotate(rotateVector * (rotateLeft ? -1 : 1)); //Rotation in the belonging direction
            }

            // index chooses which platform end becomes the new lane center. It must be a valid
            // index into endOfPlatformPosition.
            GameController.PLAYER_POSITION_OF_MIDDLE = SpawningController.i.currentSpawnPlatform.endOfPlatformPosition[index].position;  //Position of a middle is set

            // These flags are cleared so one swipe produces only one turn.
            rotatePlayerOnColliderLeave = false;  //Player is no more in a position for rotation
            isInRotatePos = false;
            CameraMovementScript.ROTAION_STARTED = true;  //Rotation is set to a started one

            rotatedLeft = rotateLeft;
            //Changing an orientation of the player
            if (rotateLeft)
            {
                switch (playerOrientation)
                {
                    case PLAYER_ORIENTATION.LEFT:
                        playerOrientation = PLAYER_ORIENTATION.BACKWARD;
                        break;
                    case PLAYER_ORIENTATION.RIGHT:
                        playerOrientation = PLAYER_ORIENTATION.FORWARD;
                        break;
                    case PLAYER_ORIENTATION.FORWARD:
                        playerOrientation = PLAYER_ORIENTATION.LEFT;
                        break;
                    case PLAYER_ORIENTATION.BACKWARD:
                        playerOrientation = PLAYER_ORIENTATION.RIGHT;
                        break;
                }
            }

            else
            {
                switch (playerOrientation)
                {
                    case PLAYER_ORIENTATION.LEFT:
                        playerOrientation = PLAYER_ORIENTATION.FORWARD;
                        break;
                    case PLAYER_ORIENTATION.RIGHT:
                        playerOrientation = PLAYER_ORIENTATION.BACKWARD;
                        break;
                    case PLAYER_ORIENTATION.FORWARD:
                        playerOrientation = PLAYER_ORIENTATION.RIGHT;
                        break;
                    case PLAYER_ORIENTATION.BACKWARD:
                        playerOrientation = PLAYER_ORIENTATION.LEFT;
                        break;
                }
            }

            return true;
        }
        
        rotatedLeft = false;
        return false;  //No rotation appeared
    }

    /// <summary>
    /// Method for starting running -> it can become from doing a headstart or from start menu and after revive
    /// </summary>
    public void StartRunning()
    {
        print("startRunnning");

        PLAYER_MOVEMENT_VAR = PLAYER_MOVEMENT.RUNNING;  //player movement is set to run event
        playerState = PLAYER_STATE.NONE;

        foreach(var material in playerMaterials)
        {
            material.color = new Color(1,1,1,1);
        }

        playerAnimator.SetFloat("RunningSpeed", 1.18f);

        print("asdsdfffffffffffffffffffffffff " + GameController.HEADSTART_AVAILABLE);
        // Without a headstart the run opens with a trip, so the ape appears behind the runner at
        // once. A headstart is used up here and gives invulnerability over a distance of 500.
        if (GameController.HEADSTART_AVAILABLE == false)
        {
            PLayerTrip();
            playerAnimator.SetTrigger("run");
        }
        else
        {
            GameController.HEADSTART_AVAILABLE = false;
            UIController.Instance.UseHeadStart();
            ActivateInvulnerability(500);
        }
        

        
    }

    /// <summary>
    /// Method for burning the player without the death
    /// </summary>
    public void PlayerBurn()
    {
        if (PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.DEAD)  //if the character is already dead
        {
            print("player is already dead");
            return;
        }

        print("played burn");

        if(PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.SPRINTING)
        {
            print("ale ta chamrad nevie zdochnut");
            return;
        }

        foreach (var material in playerMaterials)
        {
            material.color = new Color(0.1f, 0.1f, 0.1f, 1);
        }

        AudioControllerScript.Instance.PlayBurn();

        playerAnimator.SetTrigger("Burn");

        PLAYER_MOVEMENT_VAR = PLAYER_MOVEMENT.BURNED;
    }

    /// <summary>
    /// Method for killing the character
    /// </summary>
    /// <param name="burn">Did the player burn uo?</param>
    public void PlayerDie(bool burn)
    {
        if (PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.DEAD)  //if the character is already dead
        {
            print("player is already dead");
            return;
        }

        print("played burn");

        if (PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.SPRINTING)
        {
            print("ale ta chamrad nevie zdochnut");
            return;
        }

        if (burn)  //When player burned up
        {
            foreach(var material in playerMaterials)
            {
                material.color = new Color(0.1f, 0.1f, 0.1f, 1);  //Color of material is set to black
            }

            // Index 0 is skipped, as in Start. The burn pushes the bones forward and up, with a
            // random sideways part. PlayerDie below then adds a forward push of its own.
            for (int i = 1; i < bones.Length; i++)
            {
                bones[i].isKinematic = false;
                bones[i].constraints = RigidbodyConstraints.None;
                bones[i].AddForce(transform.forward * 0.2f, ForceMode.Impulse);  //A little bit of force is added into direction of a movement to rigidbodies
                bones[i].AddForce(transform.up * 0.6f, ForceMode.Impulse);  //A little bit of force is added into direction of a movement to rigidbodies
                bones[i].AddForce(transform.right * (Random.Range(-1f, 1f)) * 0.5f, ForceMode.Impulse);  //A little bit of force is added into direction of a movement to rigidbodies
            }

            
            playerAnimator.SetTrigger("Burn");

            AudioControllerScript.Instance.PlayBurn();  //Turning on a sound of a burn
        }
        else
        {
            cameraMovement.BigCameraShake();  //BigCameraShake of an umera
        }

        // The burn effects are applied first, and the shared death path then sets DEAD and
        // switches to the ragdoll.
        PlayerDie();
    }

    /// <summary>
    /// Method for killing the player without burning up
    /// </summary>
    public void PlayerDie()
    {
        if (PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.DEAD)  //if the character is already dead
        {
            print("player is already dead");
            return;
        }

        print("played died");

        if (PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.SPRINTING)
        {
            print("ale ta chamrad nevie zdochnut");
            return;
        }

        PLAYER_MOVEMENT_VAR = PLAYER_MOVEMENT.DEAD;  //player movement is set to dead

        // The death position is stored for other scripts to read. It is taken before the ragdoll
        // moves the body.
        positionBeforeDie = transform.position;  //position of a character is saved

        AudioControllerScript.Instance.PlayDamageDead();

        // This must be read before DisableMagnet below clears MAGNET_ON. Otherwise the objective
        // is never counted.
        if (MAGNET_ON)  
        {
            ObjectivesController.i.AddValue(ObjectiveType.DIE_WITH_MAGNET, 1);
        }

        for (int i = 1; i < bones.Length; i++)
        {
            bones[i].isKinematic = false;
            bones[i].constraints = RigidbodyConstraints.None;
            bones[i].AddForce(transform.forward * 0.3f, ForceMode.Impulse);  //A little bit of force is added into direction of a movement to rigidbodies
        }

        // All ragdoll colliders are turned on and the main capsule is turned off, so the limbs
        // collide instead of the character collider.
        foreach (var childCollider in collidersInChildren)
        {
            childCollider.enabled = true;
        }

        collidersInChildren[0].enabled = false;  //Turning off the character collider

        playerAnimator.enabled = false;  //Turnig off animator so the ragdoll takes over

        // A death in the tutorial before stage 12 restarts the player after one second. The return
        // skips the magnet and coin bar resets, because MovePlayerToStarterPos resets those
        // through ResetEverything.
        if (UIController.Instance.tutorialOn && UIController.Instance.tutorialStage < 12)
        {
            UIController.Instance.TutorialFailMessage();

            StartCoroutine(ReviveInTutorial());
            return;
        }

        else
        {
            // From here on the tutorial counts as finished, even if it was still on.
            UIController.Instance.tutorialOn = false;
            UIController.Instance.tutorialStage = 0;

            // A revive ability that is active revives by itself after one second. Otherwise the
            // revive screen is offered only while REVIVE_COUNT is 5 or less.
            if (GameController.PLAYER_ABILITY_ACTIVE && GameController.PLAYER_ABILITY == PLAYER_ABIL.REVIVE)  //If is a ability of a player to use revive
            {
                StartCoroutine(ReviveAfterDelay()); 
            }
            else
            {
                if (GameController.REVIVE_COUNT <= 5)
                {
                    UIController.Instance.ReviveScreenIn(false);  //Calling screen for a revive
                }
                else
                {
                    UIController.Instance.ReviveScreenOff();
                }
            }
        }

        

        // Passing true also clears MAGNET_ON and resets the magnet distance, not only the
        // particles.
        DisableMagnet(true);

        CoinBarController.Instance.ResetBar();  //Starter position of a coin bar
        CoinBarController.Instance.TurnOffCurrentAbility();
    }

    /// <summary>
    /// The one-second wait lets the ragdoll fall before the runner is moved back to the start and
    /// running again.
    /// </summary>
    private IEnumerator ReviveInTutorial()
    {
        yield return new WaitForSeconds(1);

        MovePlayerToStarterPos(true);
    }

    /// <summary>
    /// with delay the player will start running after death
    /// </summary>
    private IEnumerator ReviveAfterDelay()
    {
        yield return new WaitForSeconds(1);

        RevivePLayer();
    }

    /// <summary>
    /// Method for making the character to slow down
    /// </summary>
    public void PLayerTrip()
    {
        print("played tripped " + PLAYER_MOVEMENT_VAR);

        if (PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.SLOW_RUN || PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.TRIPPED)  //Second trip while still slowed down
        {
            cameraMovement.SmallCameraShake();  //Small camera shaking because of the impact

            // The flag makes the kill start only once per chase. It is cleared again by a new
            // first trip and by MovePlayerToStarterPos.
            if (!kingkongKillPlayer)  //first trip
            {
                kingKong.GetComponent<KingKongKillScript>().KillPlayer();
                kingKongAnimator.SetTrigger("JumpKill");  //Chaning of a animation into plunging into player

                kingkongKillPlayer = true; //flag which is used to avoid second try of plunging into player

            }

            AudioControllerScript.Instance.PlayDamage();  //Playing of a sound on a trip

            playerAnimator.SetTrigger("stumble");  //change of a animation of a trip

            ObjectivesController.i.distanceWithoutTrip = UIController.Instance.distanceRun;
        }

        else if (PLAYER_MOVEMENT_VAR != PLAYER_MOVEMENT.SPRINTING && PLAYER_MOVEMENT_VAR != PLAYER_MOVEMENT.BURNED)
        {

            // Speed is divided by 1.35. The recovery lowers this by 0.01 every 0.1 s, so it takes
            // about 35 steps, roughly 3.5 s, to return to 1.
            _fDivideMultiplierForSpeed = 1.35f;  //Slowing of player

            PLAYER_MOVEMENT_VAR = PLAYER_MOVEMENT.TRIPPED;  //Player movement is set to a trip

            playerAnimator.SetTrigger("stumble");

            playerState = PLAYER_STATE.NONE;  //state of player is a one with no special category

            AudioControllerScript.Instance.PlayDamage();

            // The ape is snapped back to its starting offset, so each first trip starts the chase
            // at the same distance.
            kingKongDistancePos.localPosition = _v3StarterKinKongDistance;  //Position of kingKong is set

            kingkongKillPlayer = false;

            kingKong.SetActive(true);

            ObjectivesController.i.AddValue(ObjectiveType.CLOSE_UPS, 1);
            ObjectivesController.i.distanceWithoutTrip = UIController.Instance.distanceRun;

            // Only one recovery runs at a time. Anything that stops it without setting the field
            // to null would block every later recovery.
            if (refreshAfterTripping == null)
            {
                refreshAfterTripping = RefreshAfterTrippingCoroutine();
                StartCoroutine(refreshAfterTripping);  //Starting coroutine
            }
            
            
        }
    }

    /// <summary>
    /// Manager method which decides what to (how it should work) do when is any type of swipe is setted
    /// </summary>
    /// <param name="swipe">type of a swipe</param>
    public void SwipeManager(SWIPE swipe)
    {
        if (PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.DEAD || PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.IDLE || PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.BURNED || PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.FALLING || Time.timeScale == 0)  //no swiping when the player cannot move or the game is paused
        {
            return;
        }

        // Sprinting ignores side swipes, because the invulnerable runner turns by itself in
        // RotatePlayer.
        if(swipe == SWIPE.LEFT && PLAYER_MOVEMENT_VAR != PLAYER_MOVEMENT.SPRINTING)  //player is moving left
        {
            rotateLeft = true;

            // Near a corner the swipe only arms the turn, and RotatePlayer carries it out. On a
            // straight road the swipe calls PLayerTrip and moves to the side lane.
            if (isInRotatePos)  //if is in position of rotation
            {
                rotatePlayerOnColliderLeave = true;  //rotation will happen
                
            }
            else  //straight on road
            {
                PLayerTrip();
                // Wooden sections use lane values of plus or minus 4 instead of 2. PutPlayerToIdle
                // scales lanes by 0.3, so a lane of 2 is 0.6 units from the middle.
                if (GameController.IS_ON_WOODEN)
                {
                    GameController.PLAYER_POSITION_ON_LINE = -4;
                }
                else
                {
                    GameController.PLAYER_POSITION_ON_LINE = -2;
                }
                
            }
        }
        else if(swipe == SWIPE.RIGHT && PLAYER_MOVEMENT_VAR != PLAYER_MOVEMENT.SPRINTING)
        {
            rotateLeft = false;

            if (isInRotatePos)
            {
                rotatePlayerOnColliderLeave = true;
            }
            else
            {
                PLayerTrip();

                if (GameController.IS_ON_WOODEN)
                {
                    GameController.PLAYER_POSITION_ON_LINE = 4;
                }
                else
                {
                    GameController.PLAYER_POSITION_ON_LINE = 2;
                }
                
            }
        }
        else if(swipe == SWIPE.UP)  //player moving up
        {
            SwipeUp();
        }
        else if(swipe == SWIPE.DOWN)  //player is moving down
        {
            SwipeDown();
        }
    }

    /// <summary>
    /// Method for moving the character up
    /// </summary>
    private void SwipeUp()
    {
        print("swipe up " + playerState);
        // A jump starts only while the animator's JumpHeight is below 0.2, which stops a new jump
        // from starting while the runner is high in the air.
        if(playerAnimator.GetFloat("JumpHeight")< 0.2f)
        {
            playerState = PLAYER_STATE.JUMPING;

            _bMovingUp = true;
            // Run, sprint and slide triggers that are still queued are cleared, so they cannot
            // fire after the jump and cut it short.
            playerAnimator.ResetTrigger("run");  //resseting al of a animator triggers
            playerAnimator.ResetTrigger("sprint");
            playerAnimator.ResetTrigger("slide");
            playerAnimator.SetTrigger("jump");  //setting a trigger for jumping animation to player

            AudioControllerScript.Instance.PlayJump();  //Playing of jump sound

            print("swipe up  " + playerAnimator.GetFloat("RunningSpeed"));
        }
    }

    /// <summary>
    /// Method for moving the player down - even when player was jumping 
    /// </summary>
    private void SwipeDown()
    {
        // A slide can break off a jump. Clearing _bMovingUp ends the upward phase.
        if (_bMovingUp)
        {
            _bMovingUp = false;
        }

        slideDust.Play();  //Play of dust effect
        playerAnimator.ResetTrigger("run");
        playerAnimator.ResetTrigger("sprint");  //Resetting of player triggers
        playerAnimator.ResetTrigger("jump");
        playerAnimator.SetTrigger("slide");  //Setting of the sliding animation

        AudioControllerScript.Instance.PlaySlide();  //Managing of a sliding sound
    }

    /// <summary>
    /// Big method for reseting position of the character to the starter one - the one where is a maid waiting for you to start the game
    /// </summary>
    public void PutPlayerToIdle()
    {
        playerAnimator.enabled = true;  //turning on the animator of a player
        
        foreach (var childCollider in collidersInChildren)  //turning off also all of the colliders
        {
            childCollider.enabled = false;
        }

        foreach (var bone in bones)  //Seting of the bones back - after a burning up
        {
            bone.isKinematic = true;
            // Unlike the other resets, this leaves positions unfrozen. The bones stay still only
            // because they are kinematic.
            bone.constraints = RigidbodyConstraints.None;
            bone.velocity = Vector3.zero;
        }

        hipsTransform.localPosition = hipsStarterPos; //Setting up of the hips to saved position
        transform.GetChild(0).localPosition = _v3StarterChildPosition; //position of the child is seted to a original one

        playerAnimator.ResetTrigger("run");  //Resetting of all of the triggers
        playerAnimator.ResetTrigger("sprint");
        playerAnimator.ResetTrigger("jump");
        playerAnimator.ResetTrigger("slide");
        playerAnimator.ResetTrigger("idle");
        playerAnimator.ResetTrigger("Burn");
        playerAnimator.SetTrigger("idle");

        // The lane is set to 0 first, so the offsets below come to nothing and the runner sits
        // exactly on the lane center.
        GameController.PLAYER_POSITION_ON_LINE = 0;

        // Which world axis is across the road depends on the heading. Backward and right flip the
        // sign, so a positive lane always means the runner's right.
        if (playerOrientation == PLAYER_ORIENTATION.FORWARD)  //Positiong of player on middle of the road
        {
            transform.position = new Vector3(GameController.PLAYER_POSITION_OF_MIDDLE.x + .3f * GameController.PLAYER_POSITION_ON_LINE, transform.position.y, transform.position.z);
        }
        else if(playerOrientation == PLAYER_ORIENTATION.BACKWARD)
        {
            transform.position = new Vector3(GameController.PLAYER_POSITION_OF_MIDDLE.x - .3f * GameController.PLAYER_POSITION_ON_LINE, transform.position.y, transform.position.z);
        }
        else if(playerOrientation == PLAYER_ORIENTATION.LEFT)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, GameController.PLAYER_POSITION_OF_MIDDLE.z + 0.3f * GameController.PLAYER_POSITION_ON_LINE);
        }
        else if(playerOrientation == PLAYER_ORIENTATION.RIGHT)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, GameController.PLAYER_POSITION_OF_MIDDLE.z - 0.3f*GameController.PLAYER_POSITION_ON_LINE);
        }

        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
    }

    /// <summary>
    /// Methdo fo reviving the player
    /// </summary>
    public void RevivePLayer()
    {
        // This also stops the trip recovery, so the field is set to null further down to allow a
        // new trip to start one.
        StopAllCoroutines();

        PLAYER_MOVEMENT_VAR = PLAYER_MOVEMENT.RUNNING;  //Player movement is set to a running from a death
        playerState = PLAYER_STATE.NONE;
        
        GameController.PLAYER_POSITION_ON_LINE = 0;

        for (int i = 1; i < bones.Length; i++)  //Setting back of the ragdoll
        {
            bones[i].isKinematic = true;
            bones[i].constraints = RigidbodyConstraints.FreezePosition;
        }

        foreach (var childCollider in collidersInChildren)
        {
            childCollider.enabled = false;  //Turning of the colliders
        }

        ObjectivesController.i.AddValue(ObjectiveType.USE_REVIVE, 1);
        ObjectivesController.i.distanceWithoutRevive = UIController.Instance.distanceRun;
        ObjectivesController.i.reviveUsed++;

        refreshAfterTripping = null;  //Just in case

        _bMovingUp = false;

        collidersInChildren[0].enabled = true;

        playerAnimator.enabled = true;  //turning on the animator
        playerAnimator.ResetTrigger("Burn");
        playerAnimator.SetTrigger("run");

        kingKong.SetActive(false);  //turning of kingKong

        print("ozivuj tune");

        transform.GetChild(0).localPosition = _v3StarterChildPosition;  //Seting of a bery beggining position of child
        hipsTransform.localPosition = hipsStarterPos;
        // Only the height is restored here, so x and z of the model keep their current values.
        characterTransform.localPosition = new Vector3(characterTransform.localPosition.x, starterHeight, characterTransform.localPosition.z);  //Seting back of the height - little hack to fix the animation glitch - when revive happend on a rails, and that would mean that player would stay stuck undeground

        print("asdasdafafafafa " + characterTransform.GetComponent<CapsuleCollider>().enabled);

        foreach (var material in playerMaterials)
        {
            material.color = new Color(1, 1, 1, 1);
        }

        //In case player died and is placed on wrong orientation
        if (diedAfterDidntRotate)  //Player is placed on the revive position and rotated into the orientation he missed
        {
            print("ozivuj abo az tuna");

            Vector3 position;

            if (transformToPlaceOnRevive != null)  //Place to of position of the player
            {
                // The marker is moved 2 units forward along its parent's local z. The runner is
                // placed there, and then the marker is put back, so the marker itself ends up
                // unchanged.
                position = new Vector3(transformToPlaceOnRevive.localPosition.x, transformToPlaceOnRevive.localPosition.y, transformToPlaceOnRevive.localPosition.z);

                transformToPlaceOnRevive.localPosition = new Vector3(transformToPlaceOnRevive.localPosition.x, transformToPlaceOnRevive.localPosition.y, transformToPlaceOnRevive.localPosition.z + 2);

                transform.position = transformToPlaceOnRevive.position;

                transformToPlaceOnRevive.localPosition = position;
            }

            Vector3 turnAngles;

            // A 180 degree turn reverses the heading. The first platform end becomes the new lane
            // center.
            if (rotate180degreesOnRevive) //Rotation 180
            {
                print("ci tuna az ozivim");
                turnAngles = new Vector3(0, 180, 0);

                transform.Rotate(turnAngles);

                GameController.PLAYER_POSITION_OF_MIDDLE = SpawningController.i.currentSpawnPlatform.endOfPlatformPosition[0].position;

                rotatePlayerOnColliderLeave = false;  //Player is no more in a position for rotation
                isInRotatePos = false;
                CameraMovementScript.ROTAION_STARTED = true;  //Rotation is set to a started one

                diedAfterDidntRotate = false;
                rotate180degreesOnRevive = false;
                //Changing an orientation of the player
                switch (playerOrientation)
                {
                    case PLAYER_ORIENTATION.LEFT:
                        playerOrientation = PLAYER_ORIENTATION.RIGHT;
                        break;
                    case PLAYER_ORIENTATION.RIGHT:
                        playerOrientation = PLAYER_ORIENTATION.LEFT;
                        break;
                    case PLAYER_ORIENTATION.FORWARD:
                        playerOrientation = PLAYER_ORIENTATION.BACKWARD;
                        break;
                    case PLAYER_ORIENTATION.BACKWARD:
                        playerOrientation = PLAYER_ORIENTATION.FORWARD;
                        break;
                }
            }
            else
            {
                // A 90 degree turn in the stored direction uses the same heading steps as
                // RotatePlayer.
                turnAngles = new Vector3(0, 90, 0);

                rotateLeft = rotateleftOnRevive;

                transform.Rotate(turnAngles * (rotateLeft ? -1 : 1));

                GameController.PLAYER_POSITION_OF_MIDDLE = SpawningController.i.currentSpawnPlatform.endOfPlatformPosition[0].position;

                rotatePlayerOnColliderLeave = false;  //Player is no more in a position for rotation
                isInRotatePos = false;
                CameraMovementScript.ROTAION_STARTED = true;  //Rotation is set to a started one

                diedAfterDidntRotate = false;

                //Changing an orientation of the player
                if (rotateLeft)
                {
                    switch (playerOrientation)
                    {
                        case PLAYER_ORIENTATION.LEFT:
                            playerOrientation = PLAYER_ORIENTATION.BACKWARD;
                            break;
                        case PLAYER_ORIENTATION.RIGHT:
                            playerOrientation = PLAYER_ORIENTATION.FORWARD;
                            break;
                        case PLAYER_ORIENTATION.FORWARD:
                            playerOrientation = PLAYER_ORIENTATION.LEFT;
                            break;
                        case PLAYER_ORIENTATION.BACKWARD:
                            playerOrientation = PLAYER_ORIENTATION.RIGHT;
                            break;
                    }
                }

                else
                {
                    switch (playerOrientation)
                    {
                        case PLAYER_ORIENTATION.LEFT:
                            playerOrientation = PLAYER_ORIENTATION.FORWARD;
                            break;
                        case PLAYER_ORIENTATION.RIGHT:
                            playerOrientation = PLAYER_ORIENTATION.BACKWARD;
                            break;
                        case PLAYER_ORIENTATION.FORWARD:
                            playerOrientation = PLAYER_ORIENTATION.RIGHT;
                            break;
                        case PLAYER_ORIENTATION.BACKWARD:
                            playerOrientation = PLAYER_ORIENTATION.LEFT;
                            break;
                    }
                }

                diedAfterDidntRotate = false;
            }
        }

        // Invulnerability is set last, so it overrides the RUNNING state set above.
        ActivateInvulnerability(40);  //Invulnerability s setted

        //Setting back of the vairbales into their original variable
        transformToPlaceOnRevive = null;
        diedAfterDidntRotate = false;
        rotate180degreesOnRevive = false;
    }

    /// <summary>
    /// Method that sets all of the variables to their Starter variable
    /// </summary>
    public void ResetEverything()
    {
        StopAllCoroutines();

        print("reset everything " + gameObject.name);

        // The time scale is restored before the active check, so the pause is cleared even when
        // this object is inactive and the rest is skipped.
        Time.timeScale = 1;

        if (!gameObject.activeSelf)
        {
            print("reset everything neprebehlo na " + gameObject.name);
            return;
        }

        // The ape is placed at its marker before the marker is reset. The end of this method
        // places it again at the reset position.
        kingKong.transform.position = kingKongDistancePos.position;

        kingKongDistancePos.localPosition = _v3StarterKinKongDistance;

        kingKong.SetActive(false);

        refreshAfterTripping = null;

        // REVIVE_COUNT starts at 1. PlayerDie offers the revive screen while it is 5 or less.
        GameController.REVIVE_COUNT = 1;

        transform.position = _v3StarterPlayerPosition;
        transform.rotation = _qStarterPlayerRotation;
        
        GameController.PLAYER_ABILITY_ACTIVE = false;
        playerOrientation = PLAYER_ORIENTATION.FORWARD;

        GameController.PLAYER_POSITION_ON_LINE = 0;  
        GameController.PLAYER_POSITION_OF_MIDDLE = Vector3.zero;
        translateKoeficient = 1.5f;
        // The reset speed is 0.2, not the inspector default of 1.
        speedOfPlayer = 0.2f;
        isInRotatePos = false;
        rotatePlayerOnColliderLeave = false;
        rotateLeft = false;
        transformToPlaceOnRevive = null;


        GameController.MAGNET_ON = false;
        GameController.MAGNET_ON_PLAYER_ABILITY = false;
        
        GameController.INVULNERABILITY_ON = false;
        GameController.INVULNERABILITY_ON_PLAYER_ABILITY = false;

        

        X.i.CURRENT_ENVIRONMENT = 1;
        X.i.SEGMENT_COUNTER = 0;
        X.i.CURRENT_PATTERN_TYPE = PatternType.CLASSIC;
        X.i.CURRENT_PLATFORM_THEME = PlatformTheme.NORMAL;
        X.i.NEXT_DIFFICULTY = X.i.DIFFICULTY_INCREMENTATOR;
        X.i.CURRENT_DIFFICULTY_COUNTER = 0;
        X.i.GAME_DIFFICULTY = 0;

        playerAnimator.ResetTrigger("jump");
        playerAnimator.ResetTrigger("Burn");
        _bMovingUp = false;

        foreach (var material in playerMaterials)
        {
            material.color = new Color(1, 1, 1, 1);
        }

        GameController.DISTANCE_WITH_INVULNERABILITY = GameController.DISTANCE_WITH_INVULNERABILITY_STARTER;
        GameController.DISTANCE_WITH_MAGNET = GameController.DISTANCE_WITH_MAGNET_STARTER;

        ObjectivesController.i.distanceWithoutCoin = 0;
        ObjectivesController.i.distanceWithoutPowerUp = 0;
        ObjectivesController.i.distanceWithoutRevive = 0;
        ObjectivesController.i.distanceWithoutTrip = 0;

        CoinBarController.Instance.ResetBar();
        diedAfterDidntRotate = false;
        rotate180degreesOnRevive = false;

        // Passing true leaves the movement state unchanged and does not queue a run trigger.
        DisableInvulnerability(true);
        DisableMagnet(true);

        kingKong.transform.position = kingKongDistancePos.transform.position;

        kingKongAnimator.SetTrigger("Run");

        playerAnimator.SetTrigger("idle");

        collidersInChildren[0].enabled = true;
    }

    /// <summary>
    /// Methdo for placing the player to the starter position
    /// </summary>
    /// <param name="startRunning"></param>
    public void MovePlayerToStarterPos(bool startRunning)
    {
        print("move player to starter " + gameObject.name);
        playerAnimator.enabled = true;

        transform.position = _v3StarterPlayerPosition;
        transform.rotation = _qStarterPlayerRotation;

        transform.GetChild(0).transform.localPosition = _v3StarterChildPosition;

        hipsTransform.localPosition = hipsStarterPos;

        foreach (var childCollider in collidersInChildren)
        {
            childCollider.enabled = false;
        }

        foreach (var bone in bones)
        {
            bone.isKinematic = true;
            // Positions are frozen again, as in Start, so the kinematic bones stay exactly where
            // the animator puts them.
            bone.constraints = RigidbodyConstraints.FreezePosition;
            bone.velocity = Vector3.zero;
        }

        collidersInChildren[0].enabled = true;

        // The camera reads this flag to reset its own rotation.
        CameraMovementScript.RESET_ROTATION = true;

        if (startRunning)
        {
            PLAYER_MOVEMENT_VAR = PLAYER_MOVEMENT.RUNNING;
        }
        else
        {
            PLAYER_MOVEMENT_VAR = PLAYER_MOVEMENT.IDLE;
        }

        playerOrientation = PLAYER_ORIENTATION.FORWARD;

        GameController.PLAYER_POSITION_ON_LINE = 0;
        GameController.PLAYER_POSITION_OF_MIDDLE = Vector3.zero;
        translateKoeficient = 1.5f;
        speedOfPlayer = 0.2f;
        isInRotatePos = false;
        rotatePlayerOnColliderLeave = false;
        rotateLeft = false;

        GameController.MAGNET_ON = false;
        GameController.MAGNET_ON_PLAYER_ABILITY = false;

        GameController.INVULNERABILITY_ON = false;
        GameController.INVULNERABILITY_ON_PLAYER_ABILITY = false;

        X.i.CURRENT_ENVIRONMENT = 1;
        X.i.SEGMENT_COUNTER = 0;

        playerAnimator.ResetTrigger("idle");
        playerAnimator.ResetTrigger("run");
        playerAnimator.ResetTrigger("slide");
        playerAnimator.ResetTrigger("jump");
        playerAnimator.ResetTrigger("stumble");
        playerAnimator.ResetTrigger("Burn");

        kingKongAnimator.SetTrigger("Run");

        kingKong.transform.position = kingKongDistancePos.position;

        kingKong.SetActive(false);

        kingkongKillPlayer = false;

        foreach (var material in playerMaterials)
        {
            material.color = new Color(1, 1, 1, 1);
        }

        playerAnimator.SetBool("InvulnerabilityOn", false);

        cameraMovement.Restart();

        _fDivideMultiplierForSpeed = 1;

        #region TutorialRestart

        if (UIController.Instance.tutorialOn)
        {
            UIController.Instance.tutorialStage = 0;
        }

        if (UIController.Instance.tutorialOn && UIController.Instance.tutorialStage > 5)
        {
            UIController.Instance.tutorialOn = false;
            UIController.Instance.tutorialStage = 0;
        }

        #endregion


        // ResetEverything stops coroutines and sets idle. The start-running branch below must come
        // after it, or the idle trigger would win.
        ResetEverything();

        if (startRunning)
        {
            PLAYER_MOVEMENT_VAR = PLAYER_MOVEMENT.RUNNING;
            // The idle trigger from ResetEverything is cleared, so it cannot fire after the run
            // trigger.
            playerAnimator.ResetTrigger("idle");
            playerAnimator.SetTrigger("run");

            if (GameController.HEADSTART_AVAILABLE == false)
            {
                PLayerTrip();
                playerAnimator.SetTrigger("run");
            }
            else
            {
                GameController.HEADSTART_AVAILABLE = false;
                UIController.Instance.UseHeadStart();
                ActivateInvulnerability(500);
            }
        }
        else
        {
            PLAYER_MOVEMENT_VAR = PLAYER_MOVEMENT.IDLE;
            playerAnimator.SetTrigger("idle");
        }

        UIController.Instance.SaveProgress();

        SpawningController.i.SpawnStarter(); //respawn of a starter section
    }

    /// <summary>
    /// Method for activating a invulnerability
    /// </summary>
    public void ActivateInvulnerability()
    {
        PLAYER_MOVEMENT_VAR = PLAYER_MOVEMENT.SPRINTING;

        GameController.DISTANCE_WITH_INVULNERABILITY = GameController.DISTANCE_WITH_INVULNERABILITY_STARTER;

        RefreshInvulnerabilityRoads();

        playerAnimator.SetTrigger("sprint");
        playerAnimator.SetBool("InvulnerabilityOn", true);

        invulnerabilityParticleGlow.gameObject.SetActive(true);
        invulnerabilityParticlesTrail.gameObject.SetActive(true);

        invulnerabilityMaterial.SetColor("_TintColor", invulnerabiltiyStarterColor);
    }

    /// <summary>
    /// Method for activatign invulnerability for some custom time interval
    /// </summary>
    /// <param name="length"></param>
    public void ActivateInvulnerability(float length)
    {
        // The trip slowdown is cleared, so the invulnerable run goes at full speed.
        _fDivideMultiplierForSpeed = 1;

        PLAYER_MOVEMENT_VAR = PLAYER_MOVEMENT.SPRINTING;

        playerAnimator.SetTrigger("sprint");
        playerAnimator.SetBool("InvulnerabilityOn", true);

        // length is the distance the invulnerability lasts. For example, a headstart gives 500 and
        // a revive gives 40.
        GameController.DISTANCE_WITH_INVULNERABILITY = length;

        RefreshInvulnerabilityRoads();

        invulnerabilityParticleGlow.gameObject.SetActive(true);
        invulnerabilityParticlesTrail.gameObject.SetActive(true);

        invulnerabilityMaterial.SetColor("_TintColor", invulnerabiltiyStarterColor);
    }

    /// <summary>
    /// Manager for showing roads that should be showed on sprint
    /// </summary>
    public void RefreshInvulnerabilityRoads()
    {

        for (int i = 0; i < SpawningController.i.sprintingRoads.Count; i++)
        {
            if (PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.SPRINTING)
            {
                SpawningController.i.sprintingRoads[i].SetActive(true);
            }
            else
            {
                SpawningController.i.sprintingRoads[i].SetActive(false);
            }
            
        }

    }

    /// <summary>
    /// Method for activating a magnet
    /// </summary>
    /// <param name="collected">Did player pick up the magnet?</param>
    public void ActivateMagnet(bool collected)
    {
        if (collected)
        {
            MAGNET_ON = true;
            GameController.DISTANCE_WITH_MAGNET = GameController.DISTANCE_WITH_MAGNET_STARTER;
        }
        
        magnetParticle.gameObject.SetActive(true);
        magnetParticleIn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Method for disabling a magnet
    /// </summary>
    /// <param name="collected">Has player used the magnet</param>
    public void DisableMagnet(bool collected)
    {
        if (collected)
        {
            MAGNET_ON = false;
            GameController.DISTANCE_WITH_MAGNET = GameController.DISTANCE_WITH_MAGNET_STARTER;
        }

        magnetParticle.gameObject.SetActive(false);
        magnetParticleIn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Method for disabling an invulnerability
    /// </summary>
    /// <param name="inStart">Did we started the game?</param>
    public void DisableInvulnerability(bool inStart)
    {
        // With inStart true the movement stays as it was, so if the runner is still SPRINTING the
        // roads stay shown after the refresh.
        if (!inStart)
        {
            PLAYER_MOVEMENT_VAR = PLAYER_MOVEMENT.RUNNING;
        }

        invulnerabilityParticleGlow.gameObject.SetActive(false);
        invulnerabilityParticlesTrail.gameObject.SetActive(false);

        playerAnimator.SetBool("InvulnerabilityOn", false);

        // The run trigger is set only outside a jump or slide. The slide end event brings back
        // running for a slide.
        if(playerState == PLAYER_STATE.NONE && inStart == false)
        {
            playerAnimator.SetTrigger("run");
        }

        RefreshInvulnerabilityRoads();
    }
    
    #region Coroutines

    /// <summary>
    /// Coroutine for refreshing after tripping
    /// </summary>
    private IEnumerator RefreshAfterTrippingCoroutine()
    {
        yield return new WaitForSeconds(0.5f);

        // A death, a burn or an invulnerability during the wait must not be overwritten.
        if(PLAYER_MOVEMENT_VAR != PLAYER_MOVEMENT.DEAD && PLAYER_MOVEMENT_VAR != PLAYER_MOVEMENT.SPRINTING && PLAYER_MOVEMENT_VAR != PLAYER_MOVEMENT.BURNED)
        {
            PLAYER_MOVEMENT_VAR = PLAYER_MOVEMENT.SLOW_RUN;
        }

        while (_fDivideMultiplierForSpeed > 1f)
        {
            yield return new WaitForSeconds(0.1f);

            _fDivideMultiplierForSpeed -= 0.01f;


            kingKongDistancePos.localPosition -= new Vector3(0, 0, 0.021f);
        }

        // Repeated subtraction of 0.01 can stop slightly above or below 1, so the value is set to
        // exactly 1.
        _fDivideMultiplierForSpeed = 1;

        print("++++++++++TERAZ SOM SA REFRESHOL");

        // Once the ape has started its kill it stays active. Otherwise it leaves when the chase
        // ends.
        if (kingkongKillPlayer == false)
        {
            kingKong.SetActive(false);
        }
        

        // Set to null before the end, so a new trip can start a fresh recovery.
        refreshAfterTripping = null;

        if (PLAYER_MOVEMENT_VAR != PLAYER_MOVEMENT.DEAD && PLAYER_MOVEMENT_VAR != PLAYER_MOVEMENT.SPRINTING && PLAYER_MOVEMENT_VAR != PLAYER_MOVEMENT.BURNED)
        {
            PLAYER_MOVEMENT_VAR = PLAYER_MOVEMENT.RUNNING;
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// Event invoked when falling has started
    /// </summary>
    public void StartFalling()
    {
        _bMovingUp = false;
    }

    /// <summary>
    /// Methdo invoked when jump has started - tiggered in animator
    /// </summary>
    public void JumpStartedEvent()
    {
        print("jump started");
        playerState = PLAYER_STATE.JUMPING;
    }

    /// <summary>
    /// Event for ending of tht jummping up
    /// </summary>
    public void EventEndOfMovingUp()
    {
        print("end of moving up");

        _bMovingUp = false;
    }

    /// <summary>
    /// Event invoked when jump ended - triggered by animator
    /// </summary>
    public void JumpEndedEvent()
    {
        print("jump ended");

        playerState = PLAYER_STATE.NONE;
        jumpDust.Play();  //playong of a dust effect thata is on effect
    }

    /// <summary>
    /// Event invoked when sliding has started triggered by animator
    /// </summary>
    public void SlideStartedEvent()
    {
        playerState = PLAYER_STATE.SLIDING;  //Changing of player state to sliding, which is used to control what player can do wnd what can player not
    }

    /// <summary>
    /// Event that is called whene ending is over
    /// </summary>
    public void SlideEndedEvent()
    {
        playerState = PLAYER_STATE.NONE;  //Changed player state back t nothinf special

        if (PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.RUNNING)  //if player is just running then go back to animation of just running
        {
            playerAnimator.SetTrigger("run");
        }
        else if(PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.SPRINTING)  //if player is sprint then set the sprint trigger
        {
            playerAnimator.SetTrigger("sprint");
        }
    }

    #endregion
}
