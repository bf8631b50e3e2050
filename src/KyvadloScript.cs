/*
 * Swings a transform about y between -40 and 40 degrees with easing, one way every two seconds.
 */
using UnityEngine;

public class KyvadloScript : MonoBehaviour
{
    public Transform kyvadlo;

    private void FixedUpdate()
    {
        kyvadlo.localRotation = Quaternion.Euler(0, Mathf.SmoothStep(-40, 40, Mathf.PingPong(Time.time / 2, 1)), 0);
    }
}
