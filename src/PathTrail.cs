/*
 * Resets a platform's path trail each time it is enabled and, at crossings, shows only the branch
 * chosen by TurnRight or TurnLeft.
 */
using UnityEngine;

public class PathTrail : MonoBehaviour {
    [Header("Paths parts")]
    public PathPart mainPart;
    public bool hasCrossing;
    public BoxCollider swipingCollider;
    public PathPart rightPathPart;
    public PathPart leftPathPart;

    private void OnEnable() {
        Reset();
    }

    public void Reset() {
        // Needs a PlatformScript on the direct parent. When the parent is mirrored (x scale -1),
        // non-bend pieces mirror the trail; bend and curve types are left alone, as PlatformScript
        // flips their colliders instead.
        PlatformScript platformScript = transform.parent.GetComponent<PlatformScript>();
        if (platformScript.platformType != PlatformType.BEND && platformScript.platformType != PlatformType.BEND_UP && platformScript.platformType != PlatformType.BEND_HOLE && platformScript.platformType != PlatformType.BEND_BIG && platformScript.platformType != PlatformType.CURVE_UP && platformScript.platformType != PlatformType.CURVE_DOWN && transform.parent.localScale.x == -1) {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        mainPart.Reset();
        mainPart.gameObject.SetActive(true);
        // Both branches start hidden until a turn picks one.
        if (hasCrossing) {
            rightPathPart.Reset();
            rightPathPart.gameObject.SetActive(false);
            leftPathPart.Reset();
            leftPathPart.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Activating one branch always hides the other; without a crossing these calls do nothing.
    /// </summary>
    public void TurnRight() {
        if (hasCrossing) {
            rightPathPart.gameObject.SetActive(true);
            leftPathPart.gameObject.SetActive(false);
        }
    }

    public void TurnLeft() {
        if (hasCrossing) {
            leftPathPart.gameObject.SetActive(true);
            rightPathPart.gameObject.SetActive(false);
        }
    }
}
