using UnityEngine;

[DisallowMultipleComponent]
public class SwipeController : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Sweet hack to have it as a delegate-driven-event.
    /// </summary>
    public delegate void FingerSwipe(SWIPE swipe);
    /// <summary>
    /// Static, so every listener shares one delegate across scenes; swipes are dropped while it is
    /// null.
    /// </summary>
    public static FingerSwipe FINGER_SWIPE_DELEGATE;

    /// <summary>
    /// Percent length to be reached to recognize swipe from nor horizontal nor vertical axes.
    /// </summary>
    [Header("Settings")]
    [Tooltip("Percentual length of screen size to reconize swipe")]
    [Range(0.0f, 0.5f)]
    public float lengthOfSwipe = 0.1f;

    /// <summary>
    /// Duration during finger is swiping.
    /// </summary>
    [Tooltip("Duration of finger moving util recognize swipe")]
    [Range(0.02f, 1.0f)]
    public float durationOfSwipe = 0.02f;

    /// <summary>
    /// Current horizontal resolution of mobile settings.
    /// </summary>    
    private float _fHorizontalRes;

    /// <summary>
    /// Current vertical resolution of mobile settings.
    /// </summary>    
    private float _fVerticalRes;

    /// <summary>
    /// Minimal length to be reached to recognize swing from non horizontal nor vertical axes.
    /// </summary>
    private float _fMinLength;

    /// <summary>
    /// Storing starting point of mouse button tap.
    /// </summary>
    private Vector3 _v3StarterMouseButtonPos;

    /// <summary>
    /// Bool to detect when finger is releaseed.
    /// </summary>
    private bool _bFingerDown;

    /// <summary>
    /// Timing measuring swing duration towards to durationSwing limit.
    /// </summary>
    private float _fTimer;

    /// <summary>
    /// Check if you want swipe to be recognize, on reaching minimal swipe length, otherwise it will be recognize after swipe duration
    /// </summary>
    [Tooltip("Check if you want swipe to be recognize, on reaching minimal swipe length, otherwise it will be recognize after swipe duration")]
    [SerializeField]
    private bool recognizeOnMinimalLength = true;

    #endregion

    #region Unity_Runtime

    /// <summary>
    /// Get current resolution and set minimum length to reconize swipe.
    /// </summary>
    void Awake()
    {
        //Disable multiple touch to prevent bug where device has multi-finger detection (Samsung devices) 
        //- this reset the mouse button down data while other finger is pressed
        Input.multiTouchEnabled = false;

        _fHorizontalRes = Screen.width;
        _fVerticalRes = Screen.height;
        // Minimum length scales with screen height on both axes, e.g. 1920 high at 0.1 gives 192
        // pixels.
        _fMinLength = _fVerticalRes * lengthOfSwipe;
        print("Horizontal " + _fHorizontalRes + " Vertical " + _fVerticalRes + " Min " + _fMinLength);
    }

    /// <summary>
    /// Tracks finger press and release and recognizes swipe after swipe duration.
    /// </summary>
    void Update()
    {
        //reset dragging if game is not running
        if (!UIManager.i.RUNNING)
        {
            // Clearing the press here means a touch held across a pause must be lifted and pressed
            // again to count.
            _bFingerDown = false;
            return;
        }

        //if game is running
        if (Input.GetMouseButtonDown(0))
        {
            _bFingerDown = true;
            _v3StarterMouseButtonPos = Input.mousePosition;
            // The timer restarts on each press so duration is measured per gesture.
            _fTimer = 0f;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            _bFingerDown = false;
        }

        if (_bFingerDown)
        {
            // Unscaled time keeps recognition working while the game time scale is slowed or zero.
            _fTimer += Time.unscaledDeltaTime;

            // Once the duration passes, the swipe is classified by direction alone; with
            // recognizeOnMinimalLength only once the finger has moved the minimal length.
            if (_fTimer > durationOfSwipe && (!recognizeOnMinimalLength || Vector3.Distance(Input.mousePosition, _v3StarterMouseButtonPos) > _fMinLength))
            {
                SwipeAfterTime();
            }
        }
    }

    /// <summary>
    /// Used to detect swipe after minimal swipe length is done.
    /// </summary>
    void FixedUpdate()
    {
        //reset dragging if game is not running
        if (!UIManager.i.RUNNING)
        {
            _bFingerDown = false;
            return;
        }

        // Without listeners there is no point testing lengths, and calling a null delegate would
        // throw.
        if (FINGER_SWIPE_DELEGATE == null)
        {
            return;
        }

        //if game is running
        if (_bFingerDown && recognizeOnMinimalLength)
        {
            // Horizontal checks come first, so a diagonal past the threshold on both axes reports
            // left or right.
            if (Input.mousePosition.x > _v3StarterMouseButtonPos.x + _fMinLength)
            {
                FINGER_SWIPE_DELEGATE(SWIPE.RIGHT);
                EndSwipe();
            }
            else if (Input.mousePosition.x < _v3StarterMouseButtonPos.x - _fMinLength)
            {
                FINGER_SWIPE_DELEGATE(SWIPE.LEFT);
                EndSwipe();
            }
            else if (Input.mousePosition.y > _v3StarterMouseButtonPos.y + _fMinLength)
            {
                FINGER_SWIPE_DELEGATE(SWIPE.UP);
                EndSwipe();
            }
            else if (Input.mousePosition.y < _v3StarterMouseButtonPos.y - _fMinLength)
            {
                FINGER_SWIPE_DELEGATE(SWIPE.DOWN);
                EndSwipe();
            }
        }
    }

    #endregion

    #region Class_Methods

    /// <summary>
    /// After durationSwipe time hit calculate vertical/horizontal direction and sending swipe signal with right direction.
    /// </summary>
    void SwipeAfterTime()
    {
        if (FINGER_SWIPE_DELEGATE == null)
        {
            return;
        }

        //calculate vertical and horizontal direction
        float horDirection = (Input.mousePosition.x - _v3StarterMouseButtonPos.x) / _fVerticalRes;
        float verDirection = (Input.mousePosition.y - _v3StarterMouseButtonPos.y) / _fVerticalRes;

        //send swipe with direction        
        if (Mathf.Abs(verDirection) > Mathf.Abs(horDirection))
        {
            if (verDirection > 0f)
            {
                FINGER_SWIPE_DELEGATE(SWIPE.UP);
                EndSwipe();
            }
            else
            {
                FINGER_SWIPE_DELEGATE(SWIPE.DOWN);
                EndSwipe();
            }
        }
        else
        {
            if (horDirection > 0f)
            {
                FINGER_SWIPE_DELEGATE(SWIPE.RIGHT);
                EndSwipe();
            }
            else if (horDirection < 0f)
            {
                FINGER_SWIPE_DELEGATE(SWIPE.LEFT);
                EndSwipe();
            }
        }
    }

    /// <summary>
    /// End reconize swipe and release finger.
    /// </summary>
    private void EndSwipe()
    {
        // Clearing the flag stops both Update and FixedUpdate from firing the same gesture again.
        _bFingerDown = false;
    }
#endregion
}
