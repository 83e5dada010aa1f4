/*
 * A button that gives feedback by scale. Pressing it shrinks it to 95% of the scale saved in Start
 * and plays a click. Releasing or leaving restores that scale. The built-in colour transition is
 * switched off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SuperButton : Button
{
    const float coefLong = 0.03f;
    const float coefShort = 0.012f;

    public ButtonClickedEvent buttonEvents;

    Vector3 startSize;

    RectTransform child;

    protected override void Start()
    {
        base.Start();
        base.transition = Transition.None;
        startSize = transform.localScale;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        transform.localScale = startSize * .95f;
        SoundManager.Instance.Click();
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        transform.localScale = startSize;
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        transform.localScale = startSize;
    }
}
