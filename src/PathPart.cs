/*
 * Holds a polyline of world-space points copied from marker transforms, measures it, and trims its
 * start toward a position. Awake and Reset rebuild pathPoints from the markers' current positions,
 * so Reset undoes any trimming done by GetShortPath.
 */
using UnityEngine;

public class PathPart : MonoBehaviour {
    [Header("Path pieces")]
    public Transform[] pathTransforms;
    public Vector3[] pathPoints;

    public GameObject startingCollider;
    public PlatformScript platform;

    void Awake() {
        platform = this.transform.parent.GetComponentInParent<PlatformScript>();
        pathPoints = new Vector3[pathTransforms.Length];
        for (int i = 0; i < pathTransforms.Length; i++) {
            pathPoints[i] = pathTransforms[i].position;
        }
    }

    public void Reset() {
        if (startingCollider != null) {
            startingCollider.SetActive(true);
        }
        pathPoints = new Vector3[pathTransforms.Length];
        for (int i = 0; i < pathTransforms.Length; i++) {
            pathPoints[i] = pathTransforms[i].position;
        }
    }

    public float GetLength() {
        float length = 0;
        // -1 marks fewer than two points; otherwise segment lengths are summed, e.g.
        // (0,0,0),(3,4,0),(3,4,5) gives 5 + 5 = 10.
        if (pathPoints.Length < 2) {
            return -1;
        }
        for (int i = 0; i < pathPoints.Length - 1; i++) {
            length += Vector3.Distance(pathPoints[i], pathPoints[i + 1]);
        }
        return length;
    }

    /// <summary>
    /// Mutates and returns p, and needs at least two points. Projects pos onto the first segment:
    /// points (0,0,0),(10,0,0) and pos (4,3,0) give dist 4, so point 0 becomes (4,0,0). Past the
    /// segment end, the first point is dropped and the next segment is tried; with only two points
    /// left, the path collapses onto its end.
    /// </summary>
    public static PathPart GetShortPath(PathPart p, Vector3 pos) {
        Vector3 d1 = pos - p.pathPoints[0];
        Vector3 dir = (p.pathPoints[1] - p.pathPoints[0]).normalized;

        float dMag = Vector3.Distance(p.pathPoints[0], p.pathPoints[1]);
        float dist = Vector3.Dot(dir, d1);

        if (dist <= 0f) {
            // no need to edit points because its going to old point
            p.pathPoints[0] = p.pathPoints[0];
        }

        if (dist >= dMag) {
            if (p.pathPoints.Length > 2) {
                Vector3[] temp = new Vector3[p.pathPoints.Length - 1];
                for (int i = 1; i < p.pathPoints.Length; i++) {
                    temp[i - 1] = p.pathPoints[i];
                }
                p.pathPoints = temp;
                return PathPart.GetShortPath(p, pos);
            } else {
                p.pathPoints[0] = p.pathPoints[1];
                return p;
            }
        }
        Vector3 disVec = dir * dist;
        Vector3 pos1 = p.pathPoints[0] + disVec;
        p.pathPoints[0] = pos1;
        return p;
    }
}
