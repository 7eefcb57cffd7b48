/*
 * One notification slot: Notification marks it busy, shows it and starts Pop, which sets text and
 * color, plays the pop clip, waits, plays the away clip, then hides the slot and frees it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NotificationUIMessage : MonoBehaviour
{
    public Text title;
    public bool isLeftSide;
    [HideInInspector]
    public bool active;

    public void Notification(string message, Color color, float duration = -1)
    {
        active = true;
        this.GetComponent<CanvasGroup>().alpha = 1;
        StartCoroutine(Pop(message, duration, color));
    }

    IEnumerator Pop(string message, float duration, Color color)
    {
        title.text = message;
        title.color = color;

        GetComponent<Animation>().Play("NotificationPop" + (isLeftSide ? "LeftSide" : string.Empty));

        // For example, duration 2 keeps the message up for 2.25 s, and the slot is free again 3.25
        // s after the call.
        yield return new WaitForSeconds(duration + 0.25f);

        GetComponent<Animation>().Play("NotificationAway" + (isLeftSide ? "LeftSide" : string.Empty));

        yield return new WaitForSeconds(1);

        this.GetComponent<CanvasGroup>().alpha = 0;

        active = false;
    }
}
