/*
 * Animates one pooled coin into the bar in two phases run from Update. MoveToBarPosition starts a
 * lerp toward the bar point, with a random drift over the first 8 frames. Within 0.9 units,
 * FallInBar shrinks the coin and drops it to the height of the semenoVrch transform. There the
 * coin passes its value to CoinBarController.IncreaseCoinBar and deactivates itself, so the pool
 * can reuse it.
 */
using UnityEngine;

public class CoinMoveToBarScript : MonoBehaviour
{
    private Vector3 _v3PositionToMove;

    private Transform _tPositionToFall;

    private bool _bMovingToBar;
    private bool _bFallInBar;

    private int count=0;
    /// <summary>
    /// A value from 0 to 5, because the integer overload of Random.Range excludes its max.
    /// </summary>
    private int direction;
    private int value;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (_bMovingToBar)
        {
            // The factor depends on frame time: at 60 fps it covers 5% of the remaining distance
            // per frame, so the coin slows near the target.
            transform.position = Vector3.Lerp(transform.position, _v3PositionToMove, Time.deltaTime * 3f);

            if (count < 8)
            {
                switch (direction)
                {
                    case 0:
                        transform.Translate(Vector3.up * 0.1f);                        
                        break;
                    case 1:
                        transform.Translate(Vector3.up * 0.1f);
                        transform.Translate(Vector3.right * 0.1f);
                        break;
                    case 2:
                        transform.Translate(Vector3.up * 0.1f);
                        transform.Translate(Vector3.left * 0.1f);
                        break;
                    case 3:
                        transform.Translate(Vector3.right * 0.1f);
                        break;
                    case 4:
                        transform.Translate(Vector3.left * 0.1f);
                        break;
                    case 5:
                        transform.Translate(Vector3.down * 0.1f);
                        transform.Translate(Vector3.left * 0.1f);
                        break;
                }
                count++;
            }

            // Vector2 distance ignores z; MoveToBarPosition already matched z to the target.
            if (Vector2.Distance(transform.position, _v3PositionToMove) < 0.9f)
            {
                _bMovingToBar = false;
                FallInBar();
            }
        }

        if (_bFallInBar)
        {
            // Falls 0.2 units per frame, whatever the frame time.
            transform.Translate(Vector3.down * 0.2f);

            if (transform.position.y <= _tPositionToFall.position.y)
            {
                _bFallInBar = false;
                CoinBarController.Instance.IncreaseCoinBar(value);
                gameObject.SetActive(false);
            }
        }
    }

    public void  MoveToBarPosition(Vector3 pos, Transform semenoVrch, int coinValue)
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, pos.z);
        _v3PositionToMove = pos;
        _tPositionToFall = semenoVrch;
        _bMovingToBar = true;

        direction = Random.Range(0, 6);
        count = 0;
        value = coinValue;
    }

    public void FallInBar()
    {
        _bMovingToBar = false;
        _bFallInBar = true;
        transform.localScale = new Vector3(0.4f, 0.4f, 1f);
        // A random x within 0.2 of the target keeps coins from stacking in one column.
        transform.position = new Vector3(Random.Range(_v3PositionToMove.x - 0.2f, _v3PositionToMove.x + 0.2f), transform.position.y, transform.position.z);
    }
}
