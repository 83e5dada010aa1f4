/*
 * Holds long and short voice clips plus the weights for long, short or silent replies.
 */
using UnityEngine;

public class RandomValues
{
    public AudioClip[] longClips;
    public AudioClip[] shortClips;
    public int longFreq;
    public int shortFreq;
    public int nothingFreq;
}
