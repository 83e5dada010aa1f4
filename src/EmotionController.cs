/*
 * Drives the bear's face by swapping textures on its skinned mesh: material slot 1 holds the mouth
 * and slot 2 the eyes. Sprites are copied into standalone textures at Start. A timed SetMouth or
 * SetEyes locks that slot and uses Invoke to restore the previous state after the given seconds.
 * While the mouth is Talking, Update walks a fixed frame table to animate speech.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class EmotionController : MonoBehaviour
{
    public List<Sprite> mouthSprites;
    public List<Sprite> eyesSprites;
    public List<Sprite> talkingSprites;

    Texture[] mouthTextures;
    Texture[] eyesTextures;
    Texture[] talkingTextures;

    SkinnedMeshRenderer bearMesh;

    EyesType prevEyesType;
    EyesType currentEyesType;

    MouthType prevMouth;
    MouthType currentMouth;

    public bool lockMouth = false;
    bool lockEyes = false;

    public static EmotionController Instance;

    float talkingTimer = 0f;
    float nextTalkingTime = 0f;
    int currentFrame = 0;

    /// <summary>
    /// Paired tables for the talking loop. When the timer passes frames[k]/90 seconds, the step
    /// moves to k+1 and shows talkingTextures[picNumbers[k+1]]. For example, past 5/90 ≈ 0.056 s it
    /// shows texture 2. Past 67/90 s the step wraps to 0 and the timer restarts.
    /// </summary>
    int[] picNumbers = new int[] {0, 1, 2, 1, 2, 0, 2, 1, 2, 0 };
    int[] frames = new int[] { 1, 5, 11, 17, 23, 30, 38, 48, 57, 67 };

	// Use this for initialization
	void Start () {
        Instance = this;
        ConvertSpritesToTextures();

        bearMesh = GetComponent<SkinnedMeshRenderer>();
	}

    public void Say(AudioClip clip, bool isShort = false, bool force = false)
    {
        // A locked mouth drops the clip unless force is true. Even then SetMouth returns early on
        // the lock, so only the sound plays.
        if (!lockMouth || force)
        {
            if (clip != null)
            {
                SetMouth(isShort ? MouthType.Smile : MouthType.Talking, clip.length);
                SoundManager.Instance.PlayClip(clip, 1f, 1f);
            }
        }
    }

    public void SetMouth(MouthType mouthType, float time = 0)
    {
        if (lockMouth)
            return;

        prevMouth = currentMouth;
        currentMouth = mouthType;

        // Talking has no static texture; AnimateTalking supplies its frames each Update.
        if (mouthType != MouthType.Talking)
        {
            bearMesh.materials[1].SetTexture("_MainTex", mouthTextures[(int)mouthType]);
        }
        if (time > 0)
        {
            lockMouth = true;
            // Invoke finds the method by its string name, so this literal must match
            // BackToPrevMouth.
            Invoke("BackToPrevMouth", time);
        }
    }

    void AnimateTalking()
    {
        talkingTimer += Time.deltaTime;
        if (talkingTimer > frames[currentFrame] / 90f)
        {
            if(currentFrame == picNumbers.Length - 1)
            {
                currentFrame = 0;
                talkingTimer = 0;
            } else
            {
                currentFrame++;
            }
            bearMesh.materials[1].SetTexture("_MainTex", talkingTextures[picNumbers[currentFrame]]);
        }
    }

    void Update()
    {
        if (currentMouth == MouthType.Talking)
        {
            AnimateTalking();
        }
    }

    public void BackToPrevMouth()
    {
        // The lock is cleared first so the following SetMouth is not rejected. Calling it without
        // a time reapplies the previous mouth without locking again.
        lockMouth = false;
        currentMouth = prevMouth;
        SetMouth(currentMouth);
    }

    public void SetEyes(EyesType type, float time = 0)
    {
        if (lockEyes)
            return;

        prevEyesType = currentEyesType;
        currentEyesType = type;

        bearMesh.materials[2].SetTexture("_MainTex", eyesTextures[(int)type]);

        if (time > 0)
        {
            lockEyes = true;
            Invoke("BackToPrevEyes", time);
        }
    }

    public void BackToPrevEyes()
    {
        lockEyes = false;
        currentEyesType = prevEyesType;
        SetEyes(currentEyesType);
    }

    void ConvertSpritesToTextures()
    {
        mouthTextures = new Texture[mouthSprites.Count];
        for (int i = 0; i < mouthSprites.Count; i++)
        {
            mouthTextures[i] = GetTextureFromSprite(mouthSprites[i]);
        }

        eyesTextures = new Texture[eyesSprites.Count];
        for (int i = 0; i < eyesSprites.Count; i++)
        {
            eyesTextures[i] = GetTextureFromSprite(eyesSprites[i]);
        }

        talkingTextures = new Texture[talkingSprites.Count];
        for (int i = 0; i < talkingSprites.Count; i++)
        {
            talkingTextures[i] = GetTextureFromSprite(talkingSprites[i]);
        }
    }

    Texture GetTextureFromSprite(Sprite sprite)
    {
        Rect rect = sprite.rect;
        // Copies only the sprite's rect out of its source texture, which must be readable for
        // GetPixels to succeed.
        var tex = new Texture2D((int)rect.width, (int)rect.height);
        var pix = sprite.texture.GetPixels(
                    (int)rect.x, (int)rect.y,
                    (int)rect.width, (int)rect.height);
        tex.SetPixels(pix);
        tex.Apply();
        return tex;
    }
}
