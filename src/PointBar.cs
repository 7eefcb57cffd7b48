/*
 * Renders a score as one text cell per digit, then resizes and centres a backing rect to fit the
 * digit count.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointBar : MonoBehaviour
{
    public Text[] texts;
    public GameObject[] holders;
    public RectTransform gotRect;

    void Awake()
    {
        gotRect.sizeDelta = new Vector2(65, gotRect.sizeDelta.y);
        gotRect.localPosition = new Vector2(-32, gotRect.localPosition.y);
    }

    public void updateScoreGraphics(int num)
    {
        int length = num.ToString().Length;
        // Each digit adds 59 units, plus 6 of padding; for 123 the width is 183 and x is -91.5.
        gotRect.sizeDelta = new Vector2(59 * length + 6, gotRect.sizeDelta.y);
        gotRect.localPosition = new Vector2(-gotRect.sizeDelta.x / 2, gotRect.localPosition.y);
        // Padding to seven characters fills every cell; 123 becomes "1230000".
        string tempNum = num.ToString().PadRight(7, '0');
        for (int i = 0; i < texts.Length; i++)
        {
                texts[i].text = tempNum[i].ToString();
                holders[i].SetActive(true);
        }
        // Hides the cells past the last digit; for 123, holders 6 down to 3.
        for (int i = 6; i > length - 1; i--)
        {
            holders[i].SetActive(false);
        }
    }
}
