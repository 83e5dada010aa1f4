/*
 * Plays short clips through soundSource only while SaveManager.soundsOn is set, and mutes or
 * unmutes musicSource from SaveManager.musicOn at start and whenever MusicVolume is called; other
 * scripts reach it through the static Instance set in Awake.
 */
using UnityEngine;

/// <summary>
/// Plays the one-shot sounds (when sounds are on) and sets the music volume.
/// </summary>
public class SoundManager : MonoBehaviour {

    public static SoundManager Instance;

    public AudioSource soundSource, musicSource;
    public AudioClip clickClip, coinClip, congratClip;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        MusicVolume();
    }

    public void PlayClip(AudioClip clip, float volume = 1, float pitch = 1)
    {
        if (!SaveManager.soundsOn || clip == null)
        {
            return;
        }

        // Every call sets the pitch, which is 1 unless a pitch is given.
        soundSource.pitch = pitch;
        soundSource.PlayOneShot(clip, volume);
    }

    public void Click()
    {
        PlayClip(clickClip);
    }

    public void Coin()
    {
        PlayClip(coinClip);
    }

    public void Congrat()
    {
        PlayClip(congratClip);
    }

    public void MusicVolume()
    {
        musicSource.volume = SaveManager.musicOn ? 1f : 0f;
    }
}
