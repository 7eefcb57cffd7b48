using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.Events;

namespace Cutscene
{
    // A scripted sequence run one event after another. Each event turns its objects on and off, takes the players to its place if
    // it has one (behind a fade: the screen fades back in on them), and raises its actions, then waits its duration before the
    // next one, or, with a negative duration, waits to be moved on from outside (an NPC reaching a path node, a camera fade
    // ending). After the last event the cutscene hands the camera and the UI back to the game.
    public class CutsceneController : MonoBehaviour
    {
        [System.Serializable]
        public class CutsceneEvent
        {
            public ActivateObjects activateData;
            public UnityEvent actions;
            public Transform playersTo;
            public float duration = -1;
        }

        public CutsceneEvent[] events;

        int curEvent = -1;
        IEnumerator waiting;

        // Runs the event after the current one, skipping `skip` more.
        public void NextEvent(int skip)
        {
            RunEvent(curEvent + 1 + skip);
        }

        public void DelayedNextEvent(float delay)
        {
            StopWaiting();
            waiting = WaitThenNext(delay);
            StartCoroutine(waiting);
        }

        // Makes the given event the current one without running it: the next NextEvent runs the one after it.
        public void OverrideCurEvent(int eventNum)
        {
            StopWaiting();
            curEvent = eventNum;
        }

        public ActivateObjects[] GetActivateData()
        {
            List<ActivateObjects> data = new List<ActivateObjects>();
            for (int i = 0; i < events.Length; i++)
            {
                if (events[i].activateData != null)
                {
                    data.Add(events[i].activateData);
                }
            }
            return data.ToArray();
        }

        void RunEvent(int eventNum)
        {
            StopWaiting();
            curEvent = eventNum;

            if (curEvent < 0 || curEvent >= events.Length)
            {
                End();
                return;
            }

            CutsceneEvent e = events[curEvent];
            if (e.activateData != null)
            {
                e.activateData.Apply();
            }
            if (e.playersTo != null)
            {
                MovePlayers(e.playersTo);
            }
            if (e.actions != null)
            {
                e.actions.Invoke();
            }
            if (e.duration >= 0)
            {
                DelayedNextEvent(e.duration);
            }
        }

        // Side by side at the place, facing its way; the camera joins them and the screen fades back in
        void MovePlayers(Transform place)
        {
            for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
            {
                PlayerController player = PlayersManagementSystem.instance.GetPlayerController(i);
                player.transform.position = place.position + place.right * i;
                player.transform.forward = place.forward;
            }
            CameraController.Get.Recall();
            UI_Manager.instance._CameraFade.Fade(false, 0.25f);
        }

        IEnumerator WaitThenNext(float delay)
        {
            yield return new WaitForSeconds(delay);
            waiting = null;
            NextEvent(0);
        }

        void StopWaiting()
        {
            if (waiting != null)
            {
                StopCoroutine(waiting);
                waiting = null;
            }
        }

        void End()
        {
            curEvent = -1;
            if (UI_Manager.instance)
            {
                UI_Manager.instance.inCutscene = false;
            }
            if (CameraController.Get)
            {
                CameraController.Get.disableTracking = false;
            }
        }
    }
}
