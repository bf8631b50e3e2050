using UnityEngine;

/// <summary>
/// One line of coin positions in a pattern; the pattern picks one route and puts a coin on each
/// position.
/// </summary>
public class CoinRoute : MonoBehaviour
{
    public Transform[] coinPosition;
}
