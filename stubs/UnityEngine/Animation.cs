// Stand-in for the Unity engine: Animator parameters and states, legacy Animation clips and states (plain records, nothing animates).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public struct AnimatorStateInfo
    {
        public int shortNameHash;
    }

    // Parameters are kept by their hash; a trigger is a bool that SetTrigger sets.
    public class Animator : Behaviour
    {
        readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        AnimatorStateInfo m_State;

        public bool isInitialized { get { return true; } }

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        public void SetBool(string name, bool value) { m_Bools[StringToHash(name)] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return m_Bools.TryGetValue(id, out v) && v; }
        public void SetTrigger(string name) { SetBool(name, true); }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { m_Floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return m_Floats.TryGetValue(id, out v) ? v : 0f; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return m_State; }

        // Stand-in only: the host names the current state ("Base Layer.Idle" or "Idle").
        public void SetCurrentState(string name)
        {
            string shortName = name.Substring(name.LastIndexOf('.') + 1);
            m_State.shortNameHash = StringToHash(shortName);
        }
    }

    public class AnimationClip : Object
    {
    }

    // An Object, so `if (state)` tests that the clip exists.
    public class AnimationState : Object
    {
        public AnimationClip clip;
        public float speed = 1f;
        public float normalizedTime;
        public bool enabled;
        public WrapMode wrapMode;
    }

    // Legacy animation: states by name; Play and CrossFade only mark states playing (time is left where it is).
    // A clone starts with fresh states of the same clips, as the states are not saved with the component in Unity.
    public class Animation : Behaviour
    {
        List<AnimationState> m_States = new List<AnimationState>();
        int m_StatesOf; // the instance id these states belong to
        public AnimationClip clip;

        List<AnimationState> States()
        {
            if (m_StatesOf != GetInstanceID())
            {
                m_States = m_States.ConvertAll(s => NewState(s.clip, s.name));
                m_StatesOf = GetInstanceID();
            }
            return m_States;
        }
        static AnimationState NewState(AnimationClip clip, string name) { return new AnimationState { name = name, clip = clip }; }

        public AnimationState this[string name]
        {
            get { foreach (var s in States()) if (s.name == name) return s; return null; }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            States().Add(NewState(clip, newName));
            if (!this.clip) this.clip = clip;
        }
        public void RemoveClip(string clipName)
        {
            var s = this[clipName];
            if (s) m_States.Remove(s);
        }

        public bool IsPlaying(string name) { var s = this[name]; return s && s.enabled; }

        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = this[animation];
            if (!s) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            foreach (var o in m_States) if (o != s) o.enabled = false;
            s.enabled = true;
            return true;
        }
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(animation, mode); }

        public void Rewind(string name) { var s = this[name]; if (s) s.normalizedTime = 0f; }
    }
}
