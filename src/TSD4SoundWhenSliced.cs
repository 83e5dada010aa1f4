/*
 * When a slice is handled, plays the assigned clip from a temporary object at this object's
 * position. Nothing plays if no clip is set.
 */
using UnityEngine;

/// <summary>
/// Plays a sound when sliced
/// </summary>
public class TSD4SoundWhenSliced : AbstractSliceHandler {

    public AudioClip clip;

    public override void handleSlice(GameObject[] results)
    {
        if (clip != null)
        {
            GameObject soundEffect = new GameObject();
            soundEffect.transform.position = transform.position;
            
            AudioSource source = soundEffect.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            // Waiting clip.length seconds before destroying the object lets playback finish first.
            Destroy(soundEffect, clip.length);
        }
    }

}
