/*
 * Opens two external web pages when a player inside the trigger presses Interact. Whichever player
 * enters, only player 0's input is read and only player 0's prompt is toggled.
 */
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class KickStarterBoard : MonoBehaviour
{
    private bool isTouching;

    // Update is called once per frame
    void Update()
    {
        if (isTouching && LannoDor.Game_InputManager.instance.CheckUIActionInput(LannoDor.InputData.UIActions.Interact, 0))
        {
            StartCoroutine(LinkOut());
            // Clears the press so that one tap starts the coroutine only once.
            LannoDor.Game_InputManager.instance.ResetUIActionInput(LannoDor.InputData.UIActions.Interact, 0);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            UI_Manager.instance.ShowPlayerButton(true, 0);
            isTouching = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            UI_Manager.instance.ShowPlayerButton(false, 0);
            isTouching = false;
        }
    }

    private IEnumerator LinkOut()
    {
        Application.OpenURL("http://shortlink.example/board");
        // A 0.02 second wait separates the two OpenURL calls across frames.
        yield return new WaitForSeconds(0.02f);
        Application.OpenURL("http://campaign.example/project");
    }
}
