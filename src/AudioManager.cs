using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music, one-off sounds and the current hero's voice. Every AudioSource it plays must be on this
/// object or under it, so that Init can mute them all when sound is off in the save data.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get; private set; }

    public MusicPlayer Music;
    public SoundsPlayer Sounds;

    private float _musicVolume;
    private Coroutine _fade;

    public void Init()
    {
        Instance = this;
        _musicVolume = Music.Source.volume;

        bool mute = !SimpleSingelton<SaveDataFile>.Instance.Data.SoundsAndMusic;
        foreach (AudioSource source in GetComponentsInChildren<AudioSource>())
        {
            source.mute = mute;
        }
    }

    /// <summary>
    /// Fades the music to silence or back to its starting volume over the given seconds of real
    /// time, so it also fades while the game is paused. Zero seconds sets it at once.
    /// </summary>
    public void SetMusicSilences(bool isSilent, float duration)
    {
        if (_fade != null)
        {
            StopCoroutine(_fade);
        }
        _fade = StartCoroutine(FadeMusic(isSilent ? 0f : _musicVolume, duration));
    }

    private IEnumerator FadeMusic(float target, float duration)
    {
        AudioSource source = Music.Source;
        float start = source.volume;
        float time = 0;
        while (time < duration)
        {
            source.volume = Mathf.Lerp(start, target, time / duration);
            yield return null;
            time += Time.unscaledDeltaTime;
        }
        source.volume = target;
        _fade = null;
    }

    [Serializable]
    public class MusicPlayer
    {
        public AudioSource Source;
        [SerializeField] private AudioClip _menuLoop;
        [SerializeField] private AudioClip _mainLoop;
        [SerializeField] private AudioClip _dead;

        public void PlayMenuLoop()
        {
            Play(_menuLoop, true);
        }

        public void PlayMainLoop()
        {
            Play(_mainLoop, true);
        }

        public void PlayDead()
        {
            Play(_dead, false);
        }

        public void Stop()
        {
            Source.Stop();
        }

        private void Play(AudioClip clip, bool isLoop)
        {
            Source.clip = clip;
            Source.loop = isLoop;
            Source.Play();
        }
    }

    /// <summary>
    /// One sound on its own AudioSource, whose clip the scene sets.
    /// </summary>
    [Serializable]
    public class Sound
    {
        [SerializeField] private AudioSource _source;

        public void Play()
        {
            Play(true);
        }

        /// <summary>
        /// Without restart a sound still playing is left to finish instead of starting over.
        /// </summary>
        public void Play(bool isRestart)
        {
            if (isRestart || !_source.isPlaying)
            {
                _source.Play();
            }
        }
    }

    [Serializable]
    public class SoundsPlayer
    {
        public HeroSounds Hero;

        public Sound Turning;
        public Sound Shoot;
        public Sound ShootEmpty;
        public Sound ShootTake;
        public Sound ShootCub;
        public Sound CubCrash;
        public Sound CoinTake;
        public Sound ShieldTake;
        public Sound ShieldEnd;
        public Sound Death;
        public Sound ShopBuy;
        public Sound LotteryStart;
        public Sound LotteryCubesCollided;
        public Sound LotteryFinishHero;
        public Sound LotteryFinishCoins;
    }

    [Serializable]
    public class HeroSoundsEntry
    {
        public string PrefabName;
        public AudioClip Hit;
        public AudioClip Idle;
        public AudioClip IdleVar;
        public bool IsWithoutMusic;
    }

    /// <summary>
    /// The current hero's sounds on one AudioSource. Every hero prefab needs an entry.
    /// </summary>
    [Serializable]
    public class HeroSounds
    {
        [SerializeField] private AudioSource _source;
        [SerializeField] private List<HeroSoundsEntry> _heroes;

        private HeroSoundsEntry _current;
        private bool _isPaused;

        public bool IsHeroWithoutMusic
        {
            get { return _current.IsWithoutMusic; }
        }

        /// <summary>
        /// Takes the name of the hero's object; the "(Clone)" that Instantiate adds is ignored.
        /// </summary>
        public void SwitchToHero(string name)
        {
            Stop();
            string prefabName = name.Replace("(Clone)", string.Empty);
            _current = _heroes.Find(entry => entry.PrefabName == prefabName);
        }

        public void PlayHit()
        {
            Play(_current.Hit);
        }

        public void PlayIdle()
        {
            Play(_current.Idle);
        }

        public void PlayIdleVar()
        {
            Play(_current.IdleVar);
        }

        public void Stop()
        {
            _isPaused = false;
            _source.Stop();
        }

        /// <summary>
        /// Pausing holds a playing sound; unpausing resumes only a sound that was held.
        /// </summary>
        public void OnPauseGame(bool isPause)
        {
            if (isPause)
            {
                if (_source.isPlaying)
                {
                    _isPaused = true;
                    _source.Pause();
                }
            }
            else if (_isPaused)
            {
                _isPaused = false;
                _source.Play();
            }
        }

        private void Play(AudioClip clip)
        {
            _isPaused = false;
            _source.clip = clip;
            _source.Play();
        }
    }
}
