/*
 * Shows a one-time tutorial overlay per station. AlreadyCompleted checks a PlayerPrefs flag and,
 * if the tutorial is still due, remembers the selector object. Activate then shows the station's
 * page and starts a one-second read delay. Update turns submit presses into Proceed calls, which
 * step pages until the last one, then hide the overlay, save the completion flag and message the
 * selector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoDor;

public class StationTutorialManager : MonoBehaviour
{
    public enum Station
    {
        None,
        Armor,
        Dye,
        Loot,
        Weapon,
        Rune
    }

    Station curStation = Station.Armor;

    public CanvasGroup MainCanvas;
    public CanvasGroup ArmorStationUI;
    public CanvasGroup DyeStationUI;
    public CanvasGroup LootStationUI;
    public CanvasGroup WeaponStationUI;
    public CanvasGroup RuneStationUIPg1;
    public CanvasGroup RuneStationUIPg2;
    public CanvasGroup RuneStationUIPg3;

    IEnumerator timer;
    int curPageNum;
    bool activated = false;
    public bool isActivated { get { return activated; } }

    bool allowProceed;

    GameObject curSelector;

    int playerNum;

    public bool AlreadyCompleted(Station station, GameObject select)
    {

        if (station is Station.None)
        {
            return true;
        }
        // Keys read like CompletedArmorTut, and a value of 1 marks the tutorial done. None counts
        // as done, so it never shows a tutorial.
        if (PlayerPrefs.GetInt("Completed" + station.ToString() + "Tut", 0) is 1)
        {
            return true;
        }

        // curSelector is stored only on the not-completed path, and Proceed later sends
        // PlayerEnter to it, so Activate needs a preceding false result from this method.
        curSelector = select;
        return false;
    }

    public void Activate(Station station, int pNum)
    {
        if (station is Station.None)
        {
            return;
        }

        playerNum = pNum;

        UI.UI_Manager.instance.lastselect = null;

        MainCanvas.alpha = 1;

        activated = true;

        curStation = station;

        curPageNum = 0;

        // Stops a read timer left from an earlier activation so two coroutines don't both write
        // allowProceed.
        if(timer != null)
        {
            StopCoroutine(timer);
        }

        timer = ReadTimer();
        StartCoroutine(timer);

        switch (curStation)
        {
            case Station.Armor:
                ArmorStationUI.alpha = 1;
                break;
            case Station.Dye:
                DyeStationUI.alpha = 1;
                break;
            case Station.Loot:
                LootStationUI.alpha = 1;
                break;
            case Station.Weapon:
                WeaponStationUI.alpha = 1;
                break;
            case Station.Rune:
                RuneStationUIPg1.alpha = 1;
                break;
        }
    }

    void Update()
    {
        if (!activated)
        {
            return;
        }

        // Only input slot 0's submit is checked, whatever playerNum was passed to Activate; the
        // input is reset after use so one press advances one page.
        if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Submit, 0))
        {
            Proceed();
            Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Submit, 0);
        }
    }

    public void Proceed()
    {
        if (!allowProceed)
            return;

        switch (curStation)
        {
            case Station.Armor:
                ArmorStationUI.alpha = 0;
                break;
            case Station.Dye:
                DyeStationUI.alpha = 0;
                break;
            case Station.Loot:
                LootStationUI.alpha = 0;
                break;
            case Station.Weapon:
                WeaponStationUI.alpha = 0;
                break;
            case Station.Rune:
                // Rune has two pages. The first press swaps Pg1 for Pg2 and curPageNum becomes 1,
                // keeping the overlay open. The second press hides Pg2 and sets -1, which the
                // increment turns to 0, closing it. Other stations leave curPageNum at 0 and close
                // on the first press.
                if (curPageNum == 0)
                {
                    RuneStationUIPg1.alpha = 0;
                    RuneStationUIPg2.alpha = 1;
                }
                else if (curPageNum == 1)
                {
                    RuneStationUIPg2.alpha = 0;
                    curPageNum = -1;
                }
                curPageNum++;
                break;
        }

        // The read delay only applies after Activate, so the second rune page can be dismissed at
        // once.
        if(curPageNum <= 0)
        {
            MainCanvas.alpha = 0;
            activated = false;
            PlayerPrefs.SetInt("Completed" + curStation.ToString() + "Tut", 1);
            allowProceed = false;
            curSelector.SendMessage("PlayerEnter", playerNum);
        }
    }

    IEnumerator ReadTimer()
    {
        allowProceed = false;
        yield return new WaitForSeconds(1);
        allowProceed = true;
        timer = null;
    }
}
