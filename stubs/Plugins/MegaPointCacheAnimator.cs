// Stand-in for the MegaFiers point-cache animator (MegaPointCacheAnimator), which can't be had
// here. It keeps the playing clip and its time only; no mesh is deformed.
using System;
using UnityEngine;

public class MegaPointCacheAnimator : MonoBehaviour
{
    public string currentClip = "Idle";
    public float time;
    public bool freezeTime;
    public string nextAnimation;
    public string[] loopClips = { "Idle" };
    public float clipLength = 1f;

    /// <summary>
    /// Plays the clip from time 0; the current clip keeps its time.
    /// </summary>
    public void PlayClip(string name)
    {
        if (name == currentClip)
            return;
        currentClip = name;
        time = 0f;
    }

    public void SetTime(float t)
    {
        time = t;
    }

    /// <summary>
    /// True while a play-once clip (one not in loopClips) runs.
    /// </summary>
    public bool IsPlayingClamp()
    {
        return !IsLoop(currentClip) && time < clipLength;
    }

    bool IsLoop(string clip)
    {
        return loopClips != null && Array.IndexOf(loopClips, clip) >= 0;
    }

    void Update()
    {
        if (freezeTime)
            return;

        time += Time.deltaTime;

        if (time < clipLength)
            return;

        if (IsLoop(currentClip))
        {
            time = clipLength > 0f ? time % clipLength : 0f;
        }
        else if (!string.IsNullOrEmpty(nextAnimation))
        {
            string next = nextAnimation;
            nextAnimation = null;
            currentClip = next;
            time = 0f;
        }
        else
        {
            currentClip = loopClips != null && loopClips.Length > 0 ? loopClips[0] : "Idle";
            time = 0f;
        }
    }
}
