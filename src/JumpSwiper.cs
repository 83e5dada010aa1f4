/*
 * Turns a drag on the bear into a jump. Pulling down sets the power, shown by the fill bar and the
 * Drag pose, while sideways motion moves the bear within x -1..1. Releasing sets an upward
 * velocity and plays Jump. jumped stays true until JumpModelController reports a landing, which
 * blocks drags in the air.
 */
using UnityEngine;
using UnityEngine.UI;

public class JumpSwiper : MonoBehaviour {

    public JumpModelController jmc;
    public Rigidbody rigid;

    Vector3 startPos = Vector3.zero;
    public float force;

    public Image powerFill;

    public float minVelocity = 10f;

    public GameObject pushingSound;

    public AudioClip jumpClip;


    float deltaY;
    /// <summary>
    /// Starts true, so a first release without dragging still launches at minVelocity, since deltaY
    /// is then 0.
    /// </summary>
    bool swiped = true;
    float startPosX;
    public bool jumped = false;

    void OnMouseDown()
    {
        startPosX = rigid.transform.position.x;
        startPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -10));
    }

    void OnMouseUp()
    {
        pushingSound.SetActive(false);
        if (swiped)
        {
            // deltaY is negative and clamped at -2.5, so the speed runs from minVelocity up to
            // minVelocity + 2.5·force. With the default 10 and a force of 4, a full pull gives 20.
            rigid.velocity = Vector3.up * (minVelocity + -deltaY * force);
            jmc.animat.freezeTime = false;
            jmc.animat.PlayClip("Jump");
            jmc.animat.SetTime(0);
            jumped = true;
            swiped = false;
            SoundManager.Instance.PlayClip(jumpClip, 0.7f, Random.Range(850f, 1300f) / 1000f);
        }
    }

    void OnMouseDrag()
    {
        if (jumped)
            return;

        Vector3 mousePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -10));

        if (Vector2.Distance(startPos, mousePos) > 0.1f)
        {
            pushingSound.SetActive(true);
            swiped = true;
            // Pulling down makes deltaY negative; after dividing by 1.5, a 3.75-unit pull reaches
            // the -2.5 cap.
            deltaY = (startPos.y - mousePos.y) / 1.5f;
            if (deltaY < 0)
            {
                deltaY = deltaY < -2.5f ? -2.5f : deltaY;
                jmc.animat.PlayClip("Drag");
                jmc.animat.freezeTime = true;
                jmc.animat.SetTime(Mathf.Abs(deltaY) * 0.01f);

                // Bar width is the pull share of 720; for example, deltaY -1.25 gives 1.25/2.5·720
                // = 360.
                powerFill.rectTransform.sizeDelta = new Vector2(deltaY / -2.5f * 720f, powerFill.rectTransform.sizeDelta.y);
            } else
            {
                swiped = false;
                jmc.animat.SetTime(0);

                powerFill.rectTransform.sizeDelta = new Vector2(0, powerFill.rectTransform.sizeDelta.y);
            }
        }
        // The offset is mirrored (start minus current) and added to the bear's x at press time,
        // then clamped to ±1. The bear closes half the gap on each drag event.
        float deltaX = startPos.x - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -10)).x;
        deltaX = startPosX + deltaX;
        deltaX = deltaX > 1 ? 1 : deltaX < -1 ? -1 : deltaX;
        rigid.transform.position = Vector3.Lerp(
            rigid.transform.position,
            new Vector3(deltaX, rigid.transform.position.y, rigid.transform.position.z),
            0.5f
        );
    }
}
