// Stand-in for Unity's Animator and AnimatorControllerParameter (UnityEngine): keeps the parameters; plays only the host's blank placeholder clips.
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
            public PlaceholderClip playing;
            public float clipTime;
        }

        /// <summary>Host: a blank clip started by its trigger; for length seconds the float curve rises to peak and falls back to 0 (a half sine), then endEvent goes to this object's scripts.</summary>
        internal class PlaceholderClip
        {
            public string trigger, curve, endEvent;
            public float length, peak;
        }

        /// <summary>Host: the placeholder clips (set from the scene's data).</summary>
        List<PlaceholderClip> clips = new List<PlaceholderClip>();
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

        /// <summary>Called by the frame loop after Update, as Unity's animation update: starts the clip of a set trigger, moves the playing one on.</summary>
        internal void StandInUpdate(float deltaTime)
        {
            if (!enabled) return;
            var v = V;
            foreach (var c in clips)
                if (GetBool(c.trigger)) { v.bools[c.trigger] = false; v.playing = c; v.clipTime = 0f; }
            var p = v.playing;
            if (p == null) return;
            v.clipTime += deltaTime;
            bool done = v.clipTime >= p.length;
            if (!string.IsNullOrEmpty(p.curve)) SetFloat(p.curve, done ? 0f : p.peak * Mathf.Sin(Mathf.PI * v.clipTime / p.length));
            if (!done) return;
            v.playing = null;
            if (!string.IsNullOrEmpty(p.endEvent)) gameObject.SendMessageToScripts(p.endEvent, null);
        }

        /// <summary>Host: whether a trigger is set and not yet reset.</summary>
        internal bool GetTrigger(string name) => GetBool(name);
    }
}
