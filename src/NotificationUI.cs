/*
 * Routes notifications to pooled message slots. Start aligns the right-side parent's height with
 * the left one in co-op. Notification fills in a default duration and color, then hands the text
 * to the first idle slot of one of two slot arrays.
 */
using UnityEngine;

public class NotificationUI : MonoBehaviour
{
    [SerializeField]
    Color defaultMessageColor;

    [SerializeField]
    RectTransform rightSideParent;

    [SerializeField]
    RectTransform leftsideParent;

    [SerializeField]
    NotificationUIMessage[] p1Messages;

    [SerializeField]
    NotificationUIMessage[] p2Messages;

    public float notificationDuration = 2;

    // Start is called before the first frame update
    void Start()
    {
        if(PlayerData.PlayerDataManager.coopMode)
        {
            rightSideParent.anchoredPosition = new Vector2(rightSideParent.anchoredPosition.x, leftsideParent.anchoredPosition.y);
        }
    }

    public void Notification(string message, int playerNum = 0, Color color = default(Color), float duration = -1)
    {
        if (duration < 0)
        {
            duration = notificationDuration;
        }

        // default(Color) is fully transparent black, so that exact color can't be requested; it is
        // always replaced by defaultMessageColor.
        if(color == default(Color))
        {
            color = defaultMessageColor;
        }

        // Only player 0 in co-op uses p1Messages; single-player calls and any other player number
        // use p2Messages. If every slot in the chosen array is active, the message is dropped.
        if (playerNum is 0 && PlayerData.PlayerDataManager.coopMode)
        {
            for(int i =0; i < p1Messages.Length; i++)
            {
                if (!p1Messages[i].active)
                {
                    p1Messages[i].Notification(message, color, duration);
                    break;
                }

            }
        }
        else
        {
            for (int i = 0; i < p2Messages.Length; i++)
            {
                if (!p2Messages[i].active)
                {
                    p2Messages[i].Notification(message, color, duration);
                    break;
                }
            }
        }
    }
}
