/*
 * Drives one coin: it shows one mesh variant with a material chosen by tag, spins in the tutorial,
 * turns gold during that ability, and is pulled toward the player by a magnet. Magnet trigger
 * enter and exit toggle the pull and capture the player transform. Update then lerps the coin in
 * and hands it to the player's trigger script. Update's gold swap indexes objCoins by currCoin, so
 * ChangeMeshAndColor must have set it first.
 */
using UnityEngine;
using DG.Tweening;

public class CoinRotation : MonoBehaviour
{
    public float speed = 3f;
    public Transform playerPosition;
    public GameObject[] objCoins;

    /// <summary>
    /// -1 means no variant shown yet, so ChangeMeshAndColor skips hiding a previous one.
    /// </summary>
    private int currCoin = -1;
    private Transform tr;
    private float step, pullProgress;
    private bool MAGNET;

    private bool _bCanChange = true;

    private Vector3 rotVector = Vector3.right;

    const string strTut = "Tutorial";
    const string strBro = "BronzeCoin";
    const string strSil = "SilverCoin";
    const string strGol = "GoldCoin";

    void Awake()
    {
        for (int i = 0; i < objCoins.Length; ++i)
            objCoins[i].SetActive(false);
        currCoin = -1;
        // Rotation and scaling act on the first child when there is one, otherwise on the coin
        // itself.
        if (transform.childCount == 0)
            tr = transform;
        else
            tr = transform.GetChild(0).transform;
        // For example, speed 3 with a 0.02 s fixed step gives 0.06.
        step = speed * Time.fixedDeltaTime;
    }

    void OnEnable()
    {
        if (X.i == null)
            return;
        if (!X.i.isInitialized)
            return;
        tr.localScale = new Vector3(1, 1, 1);
        pullProgress = 0;
        _bCanChange = true;
        // Only in the first tutorial stage and under a Tutorial-tagged parent: lay the coin on its
        // side, spin about the up axis, and offset the start angle by 15 degrees per unit of local
        // z.
        if (X.i.TUTORIAL_GAME_1 && !X.i.TUTORIAL_GAME_2 && transform.parent.tag.Equals(strTut))
        {
            tr.localRotation = Quaternion.Euler(Vector3.back * 90f);
            rotVector = Vector3.up;
            tr.localRotation = Quaternion.Euler(tr.localEulerAngles + rotVector * tr.localPosition.z * 15f);
            Rotate();
        }
    }

    public void ChangeMeshAndColor(int id = 0)
    {
        if (id != currCoin)
        {
            if (currCoin != -1)
                objCoins[currCoin].SetActive(false);
            objCoins[id].SetActive(true);
            currCoin = id;
        }

        // The material is taken at index id from the array for the coin's tag; any other tag
        // leaves the material unchanged.
        if (gameObject.CompareTag(strBro))
        {
            objCoins[id].GetComponent<MeshRenderer>().material = X.i.matCoinsBronze[id];
        }
        else if (gameObject.CompareTag(strSil))
        {
            objCoins[id].GetComponent<MeshRenderer>().material = X.i.matCoinsSilver[id];
        }
        else if (gameObject.CompareTag(strGol))
        {
            objCoins[id].GetComponent<MeshRenderer>().material = X.i.matCoinsGold[id];
        }
    }

    public void Rotate()
    {
        // Each 0.5 s loop adds 180 degrees and Incremental loops keep adding, so the coin spins at
        // 360 degrees per second without end.
        tr.DOLocalRotate(tr.localEulerAngles + rotVector * 180f, .5f, RotateMode.Fast).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
    }

    void OnDisable()
    {
        // Stops the endless spin and resets the angle, so a later enable starts from identity.
        tr.DOKill();
        tr.localRotation = Quaternion.identity;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "MagnetCollider")
        {
            MAGNET = true;
            // The pull target for Update is found under the magnet collider's parent.
            playerPosition = other.transform.parent.GetComponentInChildren<PlayerTriggerScript>().transform;
        }
        if (other.tag == "RemoveCoin")
            gameObject.SetActive(false);
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "MagnetCollider")
        {
            MAGNET = false;
        }
    }

    void Update()
    {
        if (X.i.PLAYER_ABILITY_ACTIVE)
            if (X.i.PLAYER_ABILITY == PLAYER_ABIL.GOLDEN_COINS)
                if (_bCanChange)
                {
                    // The gold swap runs once per enable, because OnEnable resets the flag.
                    _bCanChange = false;
                    gameObject.tag = strGol;
                    objCoins[currCoin].GetComponent<MeshRenderer>().material = X.i.matCoinsGold[currCoin];
                }
        // The pull needs the coin inside the magnet trigger, an active magnet source, and a
        // distance under 3 units to a point 0.6 above the player.
        if (MAGNET)
            if (UIManager.i.player.MAGNET_ACTIVE || (GameController.PLAYER_ABILITY_ACTIVE && GameController.PLAYER_ABILITY == PLAYER_ABIL.MAGNET))
                if (Vector3.Distance(transform.position, playerPosition.position + Vector3.up * .6f) < 3f)
                {
                    // pullProgress grows every frame, so the lerp speeds up; after about seven
                    // frames at 0.06, pullProgress reaches 0.4 and the coin counts as collected.
                    pullProgress += step;
                    transform.position = Vector3.Lerp(transform.position, playerPosition.position + Vector3.up * .6f, pullProgress);
                    if (pullProgress >= .4f)
                        playerPosition.GetComponent<PlayerTriggerScript>().ExternalTriggerCall(gameObject);
                }
    }
}
