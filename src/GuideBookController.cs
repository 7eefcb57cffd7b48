/*
 * Pages a sprite book with horizontal input: Start subscribes to the horizontal axis event,
 * ActivateBook resets to page 0, and each axis event steps one page while the book is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Rewired;
using LannoDor;

public class GuideBookController : MonoBehaviour
{
    public Image bookPage;
    public Sprite[] pageSprites;
    int curPage = 0;
    bool activated = false;

    

    // Start is called before the first frame update
    void Start()
    {
        Game_InputManager._HorizontalAxisEvent.AddListener(HorizontalInput);
    }

    public void ActivateBook(bool activate)
    {
        activated = activate;
        curPage = 0;
        bookPage.sprite = pageSprites[curPage];
    }

    void HorizontalInput(InputActionEventData action)
    {
        if (!activated)
            return;

        // A positive axis moves forward and a negative one moves back, clamped to the array; with
        // 3 sprites, curPage 2 stays 2 on further right input.
        if (action.GetAxis() > 0 && curPage < pageSprites.Length - 1)
        {
            curPage++;
        }
        else if (action.GetAxis() < 0 && curPage > 0)
        {
            curPage--;
        }

        bookPage.sprite = pageSprites[curPage];
    }
}
