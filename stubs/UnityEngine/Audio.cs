// Stand-in for the Unity engine: audio sources and clips (plain records of what was played, no sound).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    // A source plays, for a clip with a length, until that much game time has passed (without one: for good).
    public class AudioSource : Behaviour
    {
        public struct PlayedClip
        {
            public AudioClip clip;
        }

        // Every AudioSource.PlayClipAtPoint (stand-in only).
        public static readonly List<PlayedClip> playedAtPoint = new List<PlayedClip>();
        static void HostReset() { playedAtPoint.Clear(); }

        bool m_Playing;
        float m_StartTime;
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        // Stand-in only: how many Play, PlayDelayed and PlayOneShot calls, and the last clip played.
        public int playCount;
        public int oneShotCount;
        public AudioClip lastPlayed;

        public bool isPlaying
        {
            get
            {
                if (!m_Playing) return false;
                if (!clip || clip.length <= 0f || pitch == 0f) return true;
                return Time.time < m_StartTime + clip.length / Math.Abs(pitch);
            }
        }

        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay)
        {
            m_Playing = true;
            m_StartTime = Time.time + Math.Max(0f, delay);
            playCount++; lastPlayed = clip;
        }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            playCount++; oneShotCount++; lastPlayed = clip;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            playedAtPoint.Add(new PlayedClip { clip = clip });
        }
    }
}
