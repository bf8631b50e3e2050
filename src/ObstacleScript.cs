using UnityEngine;

/// <summary>
/// Marks an obstacle, or a pattern slot for one, with its kind. The player's trigger reads the kind
/// against the jump or slide state; isSmall lets the pools hand out a small one where a slot asks
/// for it.
/// </summary>
public class ObstacleScript : MonoBehaviour
{
    public bool isSmall;
    public OBSTACLE_TYPE obstacleType;
}
