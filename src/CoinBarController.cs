/*
 * Fills a UI coin bar with coins collected in the game view and triggers the special ability once
 * the bar is full. Each AddCoin method takes a coin from a 100-slot pool, maps its position from
 * main-camera world space to UI-camera world space and sends it flying to the bar. When the coin
 * lands, CoinMoveToBarScript calls IncreaseCoinBar, which raises uiMask. ResetBar, EmptyCoinBar
 * and DecreaseCoinBar reopen the bar, and InstantiatePoolOfCoins must run before any coin is
 * added.
 */
using UnityEngine;

public class CoinBarController : MonoBehaviour
{

    /// <summary>
    /// Static handle set in Awake; landing coins call IncreaseCoinBar through it.
    /// </summary>
    public static CoinBarController Instance;

    private Vector3 _v3PositionOfEmptyCoinBar;
    private Vector3 _v3PositionOfFullCoinBar;

    /// <summary>
    /// Once true, IncreaseCoinBar returns at once, so coins stop moving the bar until ResetBar or
    /// DecreaseCoinBar clears it.
    /// </summary>
    private bool _bIsFull;
    /// <summary>
    /// While set, reaching the top does not mark the bar full; only ResetBar clears it.
    /// </summary>
    private bool _bDecreasing;

    public Transform positionForCoinsToMove;
    public Transform uiMask;
    public float increaseValue;

    public GameObject coinToMovePrefab;
    /// <summary>
    /// Incremented before use, so the first coin handed out is slot 1, and slot 0 comes after slot
    /// 99.
    /// </summary>
    private int _iNextCoinIndex;

    public Camera mainCamera, uiCamera;
    public Transform semenoVrch;

    public Color bronzeColor, silverColor, goldColor;

    public GameObject[] poolOfCoins;

    public ParticleSystem invulnerabilityGlow, magnetGlow;

    public Material invulnerabiltiyMaterial;

    public GameObject idolForMovingFromBarToPlayer;

    private Color invulnerabilityStarterColor;

    public GameObject fullBarEffektParticle;

    void Awake()
    {
        Instance = this;
        // Empty and full differ only in y (-4.69 and 0.35); x and z keep the mask's scene
        // position.
        _v3PositionOfEmptyCoinBar = new Vector3(uiMask.localPosition.x, -4.69f, uiMask.localPosition.z);
        _v3PositionOfFullCoinBar = new Vector3(uiMask.localPosition.x, 0.35f, uiMask.localPosition.z);

        invulnerabilityStarterColor = new Color32(27, 116, 120, 45);
    }

    void Start()
    {
        uiMask.localPosition = _v3PositionOfEmptyCoinBar;
        fullBarEffektParticle.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void InstantiatePoolOfCoins()
    {
        // The 100 here must match the wrap limit in GetNextFreeCoin.
        poolOfCoins = new GameObject[100];

        for (int i = 0; i < 100; i++)
        {
            poolOfCoins[i] = Instantiate(coinToMovePrefab);
        }
    }

    public void ResetBar()
    {
        uiMask.localPosition = _v3PositionOfEmptyCoinBar;                
        // The active power-up may be missing here, so its rotation is stopped only when one
        // exists.
        if (UIController.Instance.currentActivePowerUp != null)
        {
            UIController.Instance.currentActivePowerUp.canRotate = false;
        }
        fullBarEffektParticle.SetActive(false);
        _bIsFull = false;
        _bDecreasing = false;
    }

    public void EmptyCoinBar(Vector3 starterPos)
    {
    
        idolForMovingFromBarToPlayer.SetActive(true);

        // Maps from UI-camera world space to screen space to main-camera world space, so the idol
        // starts where the bar appears on screen.
        Vector3 pos = uiCamera.WorldToScreenPoint(starterPos);
        idolForMovingFromBarToPlayer.transform.position = mainCamera.ScreenToWorldPoint(pos);

        // Clears the full and decreasing flags, so new coins can fill the bar again while the idol
        // flies.
        ResetBar();

        idolForMovingFromBarToPlayer.GetComponent<IdolMovingScript>().StartMoving();


    }

    public void DecreaseCoinBar(int currentAbility)
    {
        _bDecreasing = true;   
        _bIsFull = false;
    }

    public bool IsBarFull()
    {
        return _bIsFull;
    }

    public void TurnOffCurrentAbility()
    {
        // Every case clears PLAYER_ABILITY_ACTIVE, which lets the next full bar call
        // UseSpecialAbility again.
        switch (GameController.PLAYER_ABILITY)
        {
            case PLAYER_ABIL.MAGNET:
                // The magnet sound and effect are stopped here only when
                // PlayerController_1.MAGNET_ON is already false.
                if (!PlayerController_1.MAGNET_ON)
                {
                    AudioControllerScript.Instance.StopMagnetActive();
                    UIController.Instance.playerController.DisableMagnet(false);
                }
                GameController.PLAYER_ABILITY_ACTIVE = false;
                break;
            case PLAYER_ABIL.INVULNERABILITY:
                // Animation, effect and sound are switched off only when
                // DISTANCE_WITH_INVULNERABILITY is below 20.
                if (GameController.DISTANCE_WITH_INVULNERABILITY < 20)
                {
                    print("vypinam invulnerabilitu");
                    PlayerController_1.ANIM.SetTrigger("run");
                    PlayerController_1.ANIM.SetBool("InvulnerabilityOn", false);
                    UIController.Instance.playerController.DisableInvulnerability(true);
                    AudioControllerScript.Instance.StopInvulnerabilityActive();
                }
                GameController.PLAYER_ABILITY_ACTIVE = false;
                break;
            case PLAYER_ABIL.REVIVE:
                GameController.PLAYER_ABILITY_ACTIVE = false;
                break;
            case PLAYER_ABIL.GOLDEN_COINS:
                GameController.PLAYER_ABILITY_ACTIVE = false;
                break;
        }

        fullBarEffektParticle.gameObject.SetActive(false);

        UIController.Instance.currentActivePowerUp.canRotate = false;

    }

    /// <summary>
    /// Hands out pool slots in ring order: after slot 99 the index becomes 100 and wraps to 0.
    /// Scale is reset to 0.9 because FallInBar shrank the coin to 0.4.
    /// </summary>
    public GameObject GetNextFreeCoin()
    {
        _iNextCoinIndex++;
        if (_iNextCoinIndex >= 100)
        {
            _iNextCoinIndex = 0;            
        }

        poolOfCoins[_iNextCoinIndex].transform.localScale = new Vector3(0.9f,0.9f,1f);

        poolOfCoins[_iNextCoinIndex].SetActive(true);
        return poolOfCoins[_iNextCoinIndex];
    }

    public void AddCoinBronze(Vector3 coinPlace)
    {              
        GameObject coin = GetNextFreeCoin();
        Vector3 pos = mainCamera.WorldToScreenPoint(coinPlace);
        coin.transform.position = uiCamera.ScreenToWorldPoint(pos);
        // Bronze, silver and gold differ only in the value 1, 2 or 3, which CoinMoveToBarScript
        // passes back to IncreaseCoinBar.
        coin.GetComponent<CoinMoveToBarScript>().MoveToBarPosition(positionForCoinsToMove.position,semenoVrch, 1);
    }

    public void AddCoinSilver(Vector3 coinPlace)
    {
        GameObject coin = GetNextFreeCoin();
        Vector3 pos = mainCamera.WorldToScreenPoint(coinPlace);
        coin.transform.position = uiCamera.ScreenToWorldPoint(pos);
        coin.GetComponent<CoinMoveToBarScript>().MoveToBarPosition(positionForCoinsToMove.position, semenoVrch, 2);
    }

    public void AddCoinGold(Vector3 coinPlace)
    {
        GameObject coin = GetNextFreeCoin();
        Vector3 pos = mainCamera.WorldToScreenPoint(coinPlace);
        coin.transform.position = uiCamera.ScreenToWorldPoint(pos);
        coin.GetComponent<CoinMoveToBarScript>().MoveToBarPosition(positionForCoinsToMove.position, semenoVrch, 3);
    }
    

    public void IncreaseCoinBar(float value)
    {
        // Coins that land while the player is DEAD or BURNED, or after the bar is full, change
        // nothing.
        if (PlayerController_1.PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.DEAD || PlayerController_1.PLAYER_MOVEMENT_VAR == PLAYER_MOVEMENT.BURNED)
            return;
        if (_bIsFull)
            return;

        // rychleji hybe nebo je to pomalejsi
        if(PlayerController_1.MAGNET_ON || PlayerController_1.ANIM)
        {
            value *= 0.5f;
        }

        // Each landing coin raises the mask by increaseValue; with 0.5, for example, eleven coins
        // take it from -4.69 to 0.81, past 0.35.
        uiMask.localPosition = new Vector3(uiMask.localPosition.x, uiMask.localPosition.y + increaseValue, uiMask.localPosition.z);
        if (uiMask.localPosition.y >= _v3PositionOfFullCoinBar.y)
        {
            // With _bDecreasing set, the bar stays not full, so every further coin past the top
            // runs this block again.
            if (!_bDecreasing)
            {
                _bIsFull = true;
            }

            #region GLOW EFFECT
            UIController.Instance.currentActivePowerUp.canRotate = true;
            fullBarEffektParticle.SetActive(true);
            #endregion
            invulnerabiltiyMaterial.color = invulnerabilityStarterColor;
            // The ability and its ready sound are requested only when no ability is active.
            if (GameController.PLAYER_ABILITY_ACTIVE == false)
            {
                UIController.Instance.UseSpecialAbility();
                AudioControllerScript.Instance.PlayAbilityReady();
            }
        }
    }
}
