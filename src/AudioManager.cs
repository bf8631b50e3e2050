using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds and music. One-shot sounds share one source at X.i.soundVolume times
/// the level asked for; each looping sound gets its own looping source; the music source plays
/// the menu or the run music at X.i.musicVolume. The clip arrays are indexed by SND_UI, SND_CH
/// and SND_GM; a missing clip is skipped.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager i;

    [Header("Music")]
    public AudioClip menuMusic;
    public AudioClip runMusic;

    [Header("Sounds")]
    public AudioClip[] uiSounds;
    public AudioClip[] chSounds;
    public AudioClip[] gmSounds;

    [Header("Sources")]
    public AudioSource musicSource;
    public AudioSource soundSource;
    Dictionary<SND_GM, AudioSource> loopSources = new Dictionary<SND_GM, AudioSource>();

    void Awake()
    {
        i = this;
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        soundSource = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Called once the game is loaded: sets the saved music volume and starts the menu music.
    /// </summary>
    public void InitAndStart()
    {
        MusicVolumeChanged();
        PlayMusic(menuMusic);
    }

    public void StartRunning()
    {
        PlayMusic(runMusic);
    }

    public void StopRunning()
    {
        PlayMusic(menuMusic);
    }

    public void MusicVolumeChanged()
    {
        musicSource.volume = X.i.musicVolume;
    }

    public void PlaySound(SND_UI sound, float volume = 1) { PlayOneShot(uiSounds, (int)sound, volume); }
    public void PlaySound(SND_CH sound, float volume = 1) { PlayOneShot(chSounds, (int)sound, volume); }
    public void PlaySound(SND_GM sound, float volume = 1) { PlayOneShot(gmSounds, (int)sound, volume); }

    /// <summary>
    /// Starts sound looping on its own source (from the beginning if it already plays) until
    /// StopLoopingSound(sound).
    /// </summary>
    public void PlayLoopingSound(SND_GM sound, float volume)
    {
        AudioClip clip = GetClip(gmSounds, (int)sound);
        if (clip == null) return;
        AudioSource source;
        if (!loopSources.TryGetValue(sound, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.loop = true;
            loopSources[sound] = source;
        }
        source.clip = clip;
        source.volume = X.i.soundVolume * volume;
        source.Play();
    }

    public void StopLoopingSound(SND_GM sound)
    {
        AudioSource source;
        if (loopSources.TryGetValue(sound, out source)) source.Stop();
    }

    void PlayMusic(AudioClip clip)
    {
        musicSource.clip = clip;
        musicSource.Play();
    }

    void PlayOneShot(AudioClip[] clips, int index, float volume)
    {
        AudioClip clip = GetClip(clips, index);
        if (clip != null) soundSource.PlayOneShot(clip, X.i.soundVolume * volume);
    }

    AudioClip GetClip(AudioClip[] clips, int index)
    {
        return clips != null && index < clips.Length ? clips[index] : null;
    }
}
