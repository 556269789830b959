/*
 * Plays one-shot sound effects through a small pool of AudioSources, loading each clip from
 * Resources on first use and caching it. The music and effects switches start from stored
 * preferences. Turning effects off stops every source and makes Play return early.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    public enum Sound
    {
        buttonDown,
        crash,
        coin,
        diamondCounter,
        notification,
    }

    private static SoundManager instance;
    public static SoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public string sfxPath = "Audio/Sfx/";
    public AudioSource[] sfxSources;
    public int sfxSourcesCount = 4;
    public float randomPitchRange = 0.05f;

    public bool music_on = true;
    public bool sfx_on = true;

    private Dictionary<Sound, AudioClip> clips = new Dictionary<Sound, AudioClip>();
    private int nextSourceIndex;

    void Awake()
    {
        // Stored as 1 or 0; any value other than 1 reads as off, and a missing key reads as on.
        music_on = GameDataManager.PlayerPrefsGetInt("music_on", 1) == 1;
        sfx_on = GameDataManager.PlayerPrefsGetInt("sfx_on", 1) == 1;

        // A pool is created only when none is assigned, adding sfxSourcesCount sources to this
        // object.
        if (sfxSources == null || sfxSources.Length == 0)
        {
            sfxSources = new AudioSource[sfxSourcesCount];
            for (int i = 0; i < sfxSourcesCount; i++)
            {
                sfxSources[i] = gameObject.AddComponent<AudioSource>();
            }
        }
    }

    public void SwitchMusicState()
    {
        music_on = !music_on;
    }

    public void SwitchSfxState()
    {
        sfx_on = !sfx_on;
        if (!sfx_on)
        {
            for (int i = 0; i < sfxSources.Length; i++)
            {
                sfxSources[i].Stop();
            }
        }
    }

    public void Play(Sound sound, bool randomPitch = false)
    {
        Play(sound, 1f, randomPitch);
    }

    public void Play(Sound sound, float volume, bool randomPitch)
    {
        if (!sfx_on)
            return;

        AudioClip clip = GetClip(sound);
        if (clip == null)
            return;

        AudioSource source = GetFreeSource();
        source.Stop();
        source.clip = clip;
        source.volume = volume;
        // With randomPitchRange 0.05, the pitch varies between 0.95 and 1.05.
        source.pitch = randomPitch ? 1f + Random.Range(-randomPitchRange, randomPitchRange) : 1f;
        source.Play();
    }

    AudioClip GetClip(Sound sound)
    {
        AudioClip clip;
        if (!clips.TryGetValue(sound, out clip))
        {
            // The path is sfxPath plus the enum name, for example "Audio/Sfx/coin". A clip that
            // fails to load is cached as null, so the load is not retried.
            clip = Resources.Load(sfxPath + sound.ToString()) as AudioClip;
            clips[sound] = clip;
        }
        return clip;
    }

    AudioSource GetFreeSource()
    {
        for (int i = 0; i < sfxSources.Length; i++)
        {
            if (!sfxSources[i].isPlaying)
                return sfxSources[i];
        }
        // When every source is busy, sources are reused in turn, and Play stops whatever that
        // source was playing.
        nextSourceIndex = (nextSourceIndex + 1) % sfxSources.Length;
        return sfxSources[nextSourceIndex];
    }
}
