using UnityEngine;

/// <summary>
/// Spins a power-up about its up axis while canRotate is set. canBeSpawned is cleared by the
/// pattern that places the power-up.
/// </summary>
public class PowerUpsRotation : MonoBehaviour
{
    public bool canRotate = true;
    public bool canBeSpawned = true;
    /// <summary>
    /// Degrees per second.
    /// </summary>
    public float speed = 90f;

    void Update()
    {
        if (canRotate) transform.Rotate(Vector3.up * speed * Time.deltaTime);
    }
}
