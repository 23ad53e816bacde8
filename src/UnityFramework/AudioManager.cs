/*
 * Plays background music and sound effects from AudioSources added to this object: one looping
 * source for music and a pool for effects that only grows. Awake creates the music source and the
 * first effect source, so it must have run before any play or stop call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 声音管理器：一个循环的背景音乐；音效用第一个 AudioSource，叠加的音效各用一个空闲的
    /// </summary>
    public class AudioManager : MonoSingleton<AudioManager>
    {
        private AudioSource _music;
        private List<AudioSource> _sounds = new List<AudioSource>();

        private void Awake()
        {
            _music = gameObject.AddComponent<AudioSource>();
            _music.loop = true;
            _sounds.Add(gameObject.AddComponent<AudioSource>());
        }

        /// <summary>
        /// 换成这首背景音乐并从头播放
        /// </summary>
        public void PlayMusic(AudioClip clip)
        {
            _music.clip = clip;
            _music.Play();
        }

        /// <summary>
        /// 继续 PushMusic 暂停的背景音乐（暂停时 Play 接着播放）
        /// </summary>
        public void PlayMusic()
        {
            _music.Play();
        }

        /// <summary>
        /// 暂停背景音乐
        /// </summary>
        public void PushMusic()
        {
            _music.Pause();
        }

        /// <summary>
        /// 播放音效（调用方不传 finishAction）：overlay 时与正在播放的音效一起播放，否则替换当前的音效
        /// </summary>
        public void PlaySound(AudioClip clip, bool overlay = false, float volume = 1f, Callback finishAction = null)
        {
            AudioSource source = null;
            for (int i = 0; i < _sounds.Count; i++)
            {
                // Without overlay, source 0 is always taken, which replaces whatever it is
                // playing. With overlay, index 0 is skipped and the first idle later source is
                // used; for example, with sources 0 and 1 both busy, a third source is added.
                if (!overlay || (i > 0 && !_sounds[i].isPlaying))
                {
                    source = _sounds[i];
                    break;
                }
            }
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                // Added sources stay in the pool and are reused by later overlay calls once they
                // are idle.
                _sounds.Add(source);
            }
            source.clip = clip;
            source.volume = volume;
            source.Play();
        }

        /// <summary>
        /// 停止所有音效
        /// </summary>
        public void StopSound()
        {
            for (int i = 0; i < _sounds.Count; i++)
            {
                _sounds[i].Stop();
            }
        }
    }
}
