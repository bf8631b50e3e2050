// Stand-in for DOTween's path plugin (DG.Tweening.Plugins): a path through waypoints walked at constant speed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    /// <summary>DOPath settings from SetOptions and SetLookAt.</summary>
    public struct PathOptions
    {
        internal bool closePath, hasLookAt;
        internal AxisConstraint lockPositionAxis, lockRotationAxis;
        internal float lookAhead;
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>The waypoints as a polyline (Catmull-Rom curves sampled resolution times per segment).</summary>
    public class Path
    {
        readonly List<Vector3> points = new List<Vector3>();
        readonly List<float> lengths = new List<float>();   // cumulative length at each point
        internal float length;

        internal Path(PathType type, Vector3[] wps, int resolution)
        {
            int n = wps.Length;
            if (type == PathType.CatmullRom && n > 1)
            {
                int res = Math.Max(1, resolution);
                for (int i = 0; i < n - 1; i++)
                {
                    Vector3 p0 = i > 0 ? wps[i - 1] : wps[0] * 2f - wps[1];
                    Vector3 p3 = i < n - 2 ? wps[i + 2] : wps[n - 1] * 2f - wps[n - 2];
                    for (int s = 0; s < res; s++) points.Add(CatmullRom(p0, wps[i], wps[i + 1], p3, (float)s / res));
                }
                points.Add(wps[n - 1]);
            }
            else points.AddRange(wps);
            for (int i = 0; i < points.Count; i++)
            {
                if (i > 0) length += Vector3.Distance(points[i - 1], points[i]);
                lengths.Add(length);
            }
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            return (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (t * t) + (p1 * 3f - p0 - p2 * 3f + p3) * (t * t * t)) * 0.5f;
        }

        /// <summary>The point at fraction f of the length; past the end it goes on along the last segment.</summary>
        internal Vector3 Point(float f)
        {
            int last = points.Count - 1;
            if (last < 1 || length <= 0) return points.Count > 0 ? points[last] : Vector3.zero;
            float d = Math.Max(0, f) * length;
            int i = 1;
            while (i < last && lengths[i] < d) i++;
            float seg = lengths[i] - lengths[i - 1];
            while (seg <= 0 && i > 1) { i--; seg = lengths[i] - lengths[i - 1]; }
            return seg <= 0 ? points[i] : points[i - 1] + (points[i] - points[i - 1]) * ((d - lengths[i - 1]) / seg);
        }
    }
}
