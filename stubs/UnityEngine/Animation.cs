// Stand-in for the Unity engine: Animator parameters and states, legacy Animation clips and states (plain records, nothing animates).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
        public int shortNameHash;
        public float normalizedTime;
        public float length;
        public float speed;
        public bool loop;

        public int nameHash { get { return fullPathHash; } }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == fullPathHash || h == shortNameHash; }
    }

    // Parameters are kept by their hash; a trigger is a bool that SetTrigger sets and ResetTrigger clears.
    public class Animator : Behaviour
    {
        readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        AnimatorStateInfo m_State = new AnimatorStateInfo { speed = 1f, length = 1f };
        public float speed = 1f;
        public bool applyRootMotion;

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
        public void SetBool(int id, bool value) { m_Bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return m_Bools.TryGetValue(id, out v) && v; }
        public void SetTrigger(string name) { SetBool(name, true); }
        public void SetTrigger(int id) { SetBool(id, true); }
        public void ResetTrigger(string name) { SetBool(name, false); }
        public void ResetTrigger(int id) { SetBool(id, false); }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { m_Floats[id] = value; }
        // Moves the parameter toward value, closing deltaTime / (dampTime + deltaTime) of the gap.
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(StringToHash(name), value, dampTime, deltaTime); }
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float from = GetFloat(id);
            m_Floats[id] = dampTime <= 0f ? value : from + (value - from) * (deltaTime / (dampTime + deltaTime));
        }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return m_Floats.TryGetValue(id, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { m_Ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_Ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { int v; return m_Ints.TryGetValue(id, out v) ? v : 0; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return m_State; }
        public bool IsInTransition(int layerIndex) { return false; }

        // Stand-in only: the host names the current state ("Base Layer.Idle" or "Idle"; a bare name gets the "Base Layer." path).
        public void SetCurrentState(string name, float normalizedTime = 0f)
        {
            string shortName = name.Substring(name.LastIndexOf('.') + 1);
            m_State.shortNameHash = StringToHash(shortName);
            m_State.fullPathHash = StringToHash(name.Contains(".") ? name : "Base Layer." + name);
            m_State.normalizedTime = normalizedTime;
        }
        public void SetCurrentState(int hash, float normalizedTime = 0f)
        {
            m_State.fullPathHash = m_State.shortNameHash = hash;
            m_State.normalizedTime = normalizedTime;
        }
        public void SetCurrentStateTime(float normalizedTime) { m_State.normalizedTime = normalizedTime; }
    }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
        public bool legacy = true;
    }

    // An Object, so `if (state)` tests that the clip exists. time and normalizedTime are one value.
    public class AnimationState : Object
    {
        public AnimationClip clip;
        public float speed = 1f;
        public float normalizedTime;
        public float weight;
        public bool enabled;
        public WrapMode wrapMode;
        public int layer;

        public float length { get { return clip ? clip.length : 0f; } }
        public float time { get { return normalizedTime * length; } set { normalizedTime = length > 0f ? value / length : 0f; } }
    }

    // Legacy animation: states by name; Play and CrossFade only mark states playing (time is left where it is).
    // A clone starts with fresh states of the same clips, as the states are not saved with the component in Unity.
    public class Animation : Behaviour
    {
        List<AnimationState> m_States = new List<AnimationState>();
        int m_StatesOf; // the instance id these states belong to
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;

        List<AnimationState> States()
        {
            if (m_StatesOf != GetInstanceID())
            {
                m_States = m_States.ConvertAll(s => NewState(s.clip, s.name));
                m_StatesOf = GetInstanceID();
            }
            return m_States;
        }
        static AnimationState NewState(AnimationClip clip, string name) { return new AnimationState { name = name, clip = clip, wrapMode = clip ? clip.wrapMode : WrapMode.Default }; }

        public AnimationState this[string name]
        {
            get { foreach (var s in States()) if (s.name == name) return s; return null; }
        }
        public int GetClipCount() { return States().Count; }
        public AnimationClip GetClip(string name) { var s = this[name]; return s ? s.clip : null; }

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

        public bool isPlaying { get { foreach (var s in States()) if (s.enabled) return true; return false; } }
        public bool IsPlaying(string name) { var s = this[name]; return s && s.enabled; }

        public bool Play() { return clip && Play(clip.name); }
        public bool Play(PlayMode mode) { return clip && Play(clip.name, mode); }
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = this[animation];
            if (!s) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            foreach (var o in m_States) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.weight = 0f; }
            s.enabled = true; s.weight = 1f;
            return true;
        }
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(animation, mode); }

        public void Rewind() { foreach (var s in States()) s.normalizedTime = 0f; }
        public void Rewind(string name) { var s = this[name]; if (s) s.normalizedTime = 0f; }
        public void Stop() { foreach (var s in States()) Stop(s); }
        public void Stop(string name) { var s = this[name]; if (s) Stop(s); }
        static void Stop(AnimationState s) { s.enabled = false; s.weight = 0f; s.normalizedTime = 0f; }
    }
}
