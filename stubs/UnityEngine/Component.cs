// Stand-in for Unity's Component, Behaviour, MonoBehaviour and ScriptableObject (UnityEngine).
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_On;
        internal bool m_Started;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        /// Enabling or disabling sends OnEnable/OnDisable when the object is active.
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_Destroyed || m_GameObject == null || !m_GameObject.Running) return;
                if (value) EngineHost.Activate(this);
                else EngineHost.Disable(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// Runs the first step at once; the rest follows in the frames (null in the active object's absence).
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (m_Destroyed || m_GameObject == null || !m_GameObject.Running)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        /// <summary>
        /// Only the IEnumerator form; Unity also stops a coroutine by its Coroutine handle or by
        /// method name.
        /// </summary>
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);

        public void StopAllCoroutines() => Coroutines.StopAll(this);

        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>
    /// Empty here: there is no CreateInstance, and no Awake, OnEnable or OnDestroy reaches it,
    /// since the host only messages MonoBehaviours, unlike Unity.
    /// </summary>
    public class ScriptableObject : Object
    {
    }
}
