// Stand-in for Unity's Camera (UnityEngine): a simple perspective or orthographic model on a 1080x1920 screen, no rendering.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float ScreenW = 1080f, ScreenH = 1920f;

        public float fieldOfView { get; set; } = 60f;
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public RenderTexture targetTexture { get; set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in EngineHost.ActiveComponents<Camera>())
                    if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        float TanHalf => (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        /// <summary>Half the view's height at distance z: orthographicSize, or the frustum's (0 at the camera).</summary>
        float HalfHeight(float z) => orthographic ? orthographicSize : TanHalf * z;

        /// <summary>Screen pixels plus z, the distance in front of the camera, to a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = HalfHeight(p.z);
            var local = new Vector3((p.x / ScreenW * 2f - 1f) * h * (ScreenW / ScreenH), (p.y / ScreenH * 2f - 1f) * h, p.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>A world point to screen pixels; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = WorldToViewportPoint(p);
            return new Vector3(v.x * ScreenW, v.y * ScreenH, v.z);
        }

        /// <summary>A world point to 0..1 viewport coordinates; z is the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float z = local.z;
            if (z == 0f) z = 1e-5f;
            return new Vector3((local.x / (HalfHeight(z) * (ScreenW / ScreenH)) + 1f) * 0.5f, (local.y / HalfHeight(z) + 1f) * 0.5f, local.z);
        }
    }
}
