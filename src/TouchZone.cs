/*
 * Turns taps and drags on one body-part collider into model animations and sounds. OnMouseDown
 * stores the start point in world space and clears the swipe flag. Once the pointer has moved more
 * than 0.2 units, OnMouseDrag freezes a push clip and scrubs it by drag length. OnMouseUp then
 * plays the spring-back clip after a drag, or a reaction chosen by zoneType after a short tap.
 * Animation goes through ModelController, and speech and eyes through EmotionController.
 */
using UnityEngine;

public class TouchZone : MonoBehaviour
{
    public TouchZoneType zoneType;

    Vector2 startPos, currentPos;

    public AudioClip[] touchPuzoLongClips;
    public AudioClip[] touchPuzoShortClips;
    public AudioClip[] touchEyesClips;

    public AudioClip touchMouseClip;

    public AudioClip fartClip;
    public AudioClip fartPhraseClip;

    bool swiped = false;

    public AudioClip jellyBack;

    float deltaX;
    float deltaY;

    void OnMouseUp()
    {
        if (swiped)
        {
            // On release the push springs back. It goes sideways when |deltaX| exceeds |deltaY|, as
            // the drag did, upward only when deltaY is positive, and otherwise only the sound plays.
            if (Mathf.Abs(deltaX) > Mathf.Abs(deltaY))
            {
                ModelController.Instance.animat.PlayClip(deltaX > 0 ? @"PushBackRight" : @"PushBackLeft");
                ModelController.Instance.animat.freezeTime = false;
                ModelController.Instance.animat.SetTime(0f);
                ModelController.Instance.animat.nextAnimation = @"PushInertia";
            }
            else if (deltaY > 0f)
            {
                ModelController.Instance.animat.freezeTime = false;
                ModelController.Instance.animat.SetTime(0f);
                ModelController.Instance.animat.PlayClip(@"PushBackUp");
                ModelController.Instance.animat.nextAnimation = @"PushInertia";
            }
            SoundManager.Instance.PlayClip(jellyBack);
        }
        else
        {
            // A release counts as a tap only when it lands less than one world unit from the press
            // point.
            Vector2 currentPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -10f));
            if (Vector2.Distance(startPos, currentPos) < 1f)
            {
                // There is no tap reaction when the scene has no MegaPointCacheAnimator or when it
                // reports IsPlayingClamp.
                if (FindObjectOfType<MegaPointCacheAnimator>() == null || FindObjectOfType<MegaPointCacheAnimator>().IsPlayingClamp())
                    return;

                // Integer Random.Range excludes its maximum, so pitch falls between 0.70 and 1.29.
                SoundManager.Instance.PlayClip(touchMouseClip, 1, Random.Range(70, 130) / 100f);
                // Mouth taps share the Head animation but have no eyes or speech case below.
                if (zoneType == TouchZoneType.Head || zoneType == TouchZoneType.Mouth)
                    ModelController.Instance.Animate(@"Head");
                else
                    ModelController.Instance.Animate(zoneType.ToString());

                switch (zoneType)
                {
                    case TouchZoneType.Head:
                        EmotionController.Instance.SetEyes(EyesType.Lock, .2f);
                        var touchEyesClip = touchEyesClips[Random.Range(0, touchEyesClips.Length)];
                        EmotionController.Instance.Say(touchEyesClip);
                        break;
                    case TouchZoneType.Puzo:

                        // Random.Range(1, 1000) gives 1 to 999, and 142 of those are multiples of
                        // 7, so the fart plays about 14% of the time. The next roll takes the long
                        // phrase for 334 of its 1000 values, about a third of the remaining taps.
                        if (Random.Range(1, 1000) % 7 == 0)
                        {
                            SoundManager.Instance.PlayClip(fartClip, 1, Random.Range(70, 130) / 100f);
                            EmotionController.Instance.Say(fartPhraseClip);
                        }
                        else if (Random.Range(0, 1000) % 3 == 0)
                            EmotionController.Instance.Say(touchPuzoLongClips[Random.Range(0, touchPuzoLongClips.Length)]);
                        else
                            EmotionController.Instance.Say(touchPuzoShortClips[Random.Range(0, touchPuzoShortClips.Length)], true);

                        EmotionController.Instance.SetEyes(EyesType.Lock, .2f);

                        break;
                    case TouchZoneType.HandRight:
                    case TouchZoneType.HandLeft:
                    case TouchZoneType.LegRight:
                    case TouchZoneType.LegLeft:
                        // Limbs play a clip named after the zone directly on the animator, in
                        // addition to the Animate call above.
                        ModelController.Instance.animat.PlayClip(zoneType.ToString());
                        break;

                }

            }
        }
    }


    void OnMouseDrag()
    {
        Vector2 currentPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -10f));
        if (Vector2.Distance(startPos, currentPos) > 0.2f)
        {
            swiped = true;
            // Deltas are start minus current, so dragging toward negative x gives a positive
            // deltaX and the PushRight clip. Example: with a start at (0,0) and the pointer at
            // (-3,1), deltaX is 3 and deltaY is -1. The sideways branch wins, and the clip is held
            // at time 0.06.
            deltaX = startPos.x - currentPos.x;
            deltaY = startPos.y - currentPos.y;

            if (Mathf.Abs(deltaX) > Mathf.Abs(deltaY))
            {
                ModelController.Instance.animat.PlayClip(deltaX >= 0 ? @"PushRight" : @"PushLeft");
                ModelController.Instance.animat.freezeTime = true;
                ModelController.Instance.animat.SetTime(Mathf.Abs(deltaX) * 0.02f);
            }
            else
            {
                ModelController.Instance.animat.PlayClip(@"PushUp");
                ModelController.Instance.animat.freezeTime = true;
                // This branch scales the signed deltaY, while the sideways branch uses the
                // absolute deltaX.
                ModelController.Instance.animat.SetTime(deltaY * 0.02f);
            }
        }
    }

    void OnMouseDown()
    {
        // Cleared on each press, so a drag from an earlier touch cannot turn this release into a
        // spring-back.
        swiped = false;
        startPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -10f));
    }
}
