/*
 * Slides the object along local x to the slot number times -1.3, keeping y and z.
 * SetTargetPosition restarts progress. FixedUpdate then lerps from the current position by a
 * growing factor and snaps onto the target once progress reaches 0.95.
 */
using UnityEngine;

public class ScrollInStoreForSkinsScript : MonoBehaviour
{
    Vector3 _v3TargetPosition = Vector3.zero;

    private bool _bMove;

    float speed = 5.5f;
    float step;
    float progress = 0;

    // Use this for initialization
    void Start()
    {
        // With the default 0.02 s fixed step, step is 0.11, so the slide ends on the ninth step,
        // at progress 0.99.
        step = speed * Time.fixedDeltaTime;
    }

    void FixedUpdate()
    {
        if (_bMove)
        {
            progress += step;
            transform.localPosition = Vector3.Lerp(transform.localPosition, _v3TargetPosition, progress);
            if (progress >= 0.95f)
            {
                transform.localPosition = _v3TargetPosition;
                progress = 0;
                _bMove = false;
            }
        }
    }

    public void SetTargetPosition(int position)
    {
        progress = 0;
        _bMove = true;
        // Slot 3, for example, targets x = -3.9.
        _v3TargetPosition = new Vector3(-1.3f * position, transform.localPosition.y, transform.localPosition.z);
    }
}
