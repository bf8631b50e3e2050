// Stand-in for Unity's Animator and AnimatorControllerParameter (UnityEngine): keeps the parameters, plays nothing.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public class Animator : Behaviour
    {
        // Runtime values live outside the component's fields, so a clone starts fresh as in Unity.
        class Values
        {
            public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
            public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        }
        static readonly ConditionalWeakTable<Animator, Values> values = new ConditionalWeakTable<Animator, Values>();
        Values V => values.GetValue(this, _ => new Values());

        AnimatorControllerParameter[] _parameters = new AnimatorControllerParameter[0];

        /// <summary>The controller's parameters (set by the host).</summary>
        public AnimatorControllerParameter[] parameters => (AnimatorControllerParameter[])_parameters.Clone();

        /// <summary>Host: gives this animator its controller's parameters.</summary>
        internal void SetParameters(params AnimatorControllerParameter[] list) => _parameters = list ?? new AnimatorControllerParameter[0];

        public void SetTrigger(string name) => V.bools[name] = true;
        public void ResetTrigger(string name) => V.bools[name] = false;
        public void SetBool(string name, bool value) => V.bools[name] = value;
        public bool GetBool(string name) => V.bools.TryGetValue(name, out var b) && b;
        public void SetFloat(string name, float value) => V.floats[name] = value;
        public float GetFloat(string name) => V.floats.TryGetValue(name, out var f) ? f : 0f;

        /// <summary>Host: whether a trigger is set and not yet reset.</summary>
        internal bool GetTrigger(string name) => GetBool(name);
    }
}
