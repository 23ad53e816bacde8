// Unity stand-in: UnityEngine.AudioClip and AudioSource; no sound is played, a clip "plays" for its length in real time.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // A blank clip lasts one second.
        internal AudioClip()
        {
            length = 1f;
        }

        public float length { get; internal set; }

        // Nothing is held in memory here.
        public bool UnloadAudioData()
        {
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        double m_End;
        double m_Left;
        bool m_Playing;
        bool m_Paused;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;

        // Audio does not follow Time.timeScale.
        public bool isPlaying
        {
            get { return m_Playing && (loop || Time.realtime < m_End); }
        }

        // After Pause, Play goes on from where it stopped.
        public void Play()
        {
            m_Playing = clip != null;
            if (m_Playing)
                m_End = Time.realtime + (m_Paused ? m_Left : clip.length);
            m_Paused = false;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public void Pause()
        {
            if (!isPlaying)
                return;
            m_Left = m_End - Time.realtime;
            m_Playing = false;
            m_Paused = true;
        }
    }
}
