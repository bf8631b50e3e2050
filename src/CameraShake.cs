using UnityEngine;

/// <summary>
/// Shakes the virtual camera: while shakeActive, each frame offsets its local position by a random
/// vector of up to m_Range on each axis; the offset is removed when shaking stops.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public float m_Range;
    public bool shakeActive;
    Vector3 offset;

    void LateUpdate()
    {
        transform.localPosition -= offset;
        offset = shakeActive ? new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * m_Range : Vector3.zero;
        transform.localPosition += offset;
    }
}
