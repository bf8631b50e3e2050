// Stand-in for Cinemachine 2.x (Cinemachine): CinemachineVirtualCamera, LensSettings, CinemachineComposer; plain holders, no camera control.
using UnityEngine;

namespace Cinemachine
{
    [System.Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
    }

    /// <summary>Base of the pipeline components a virtual camera holds.</summary>
    public abstract class CinemachineComponentBase : MonoBehaviour { }

    public class CinemachineComposer : CinemachineComponentBase
    {
        public float m_ScreenY = 0.5f;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = new LensSettings { FieldOfView = 40f };

        /// <summary>The pipeline component of type T on this camera, added on first ask.</summary>
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            var c = GetComponent<T>();
            return c != null ? c : gameObject.AddComponent<T>();
        }
    }
}
