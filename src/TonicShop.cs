/*
 * A shop whose purchase grants one random stat bonus. Awake refills the static StatBonuses from
 * the master list, so all tonic shops share that list. SelectObject counts the tonic and calls
 * GrantStatBonus, which applies the bonus, notifies the player and logs it in
 * ShrineManager.ShrineEffects so RedoShrineEffects can reapply it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using PlayerItems;
using PlayerData;
using Shrines;
using UI;

public class TonicShop : ShopBase
{
    protected static List<StatBonus> StatBonuses = new List<StatBonus>();

    protected override void Awake()
    {
        base.Awake();

        conversation[0].Dialogue = "I'll sell you one of my invigorating Tonics for only " + Cost + " Cores!";
        StatBonuses.Clear();
        for (int i = 0; i < PlayerItemManager.GameData.MASTER_STAT_BONUSES_LIST.Count; i++) {
            StatBonuses.Add(PlayerItemManager.GameData.MASTER_STAT_BONUSES_LIST[i]);
        }
    }

    public override void Setup()
    {
        Stock = 1;
    }

    public override void SelectObject()
    {
        base.SelectObject();
        PlayerDataManager.TonicsThisRun++;
        GrantStatBonus();
    }

    public void GrantStatBonus(UnityAction<StatBonus> callback = null)
    {
        SetSeed();

        StatBonus r;

        // Index 0 can be drawn only while the player's HealthMax bonus is below 2; from 2 on, the
        // draw starts at index 1.
        if (PlayersManagementSystem.instance.GetPlayerManager(playerInteracting.playerNum)._BonusStats.HealthMax < 2) {
            r = StatBonuses[UnityEngine.Random.Range(0, StatBonuses.Count)];
        } else {
            r = StatBonuses[UnityEngine.Random.Range(1, StatBonuses.Count)];
        }

        if(PlayersManagementSystem.instance.GetPlayerManager(playerInteracting.playerNum)._BonusStats.Charges >= 2)
        {
            // With Charges at 2 or more, a draw of index 2 is replaced by index 5 or 6, because
            // the upper bound 7 is exclusive. This means the list needs at least seven entries.
            if (r == StatBonuses[2])
                r = StatBonuses[UnityEngine.Random.Range(5, 7)];
        }

        Debug.Log("Granting Stat Rune: " + r.DisplayName + " | " + r.Amount);
        string s = r.DisplayName.ToString();
        if(r.Type == PlayerManager.BaseStatType.ChargeCooldown || r.Type == PlayerManager.BaseStatType.AoECooldown)
        {
            UI_Manager.instance._NotificationUI.Notification(s + " Decreased", playerInteracting.playerNum);
        }
        else
        {
            UI_Manager.instance._NotificationUI.Notification(s + " Increased", playerInteracting.playerNum);
        }

        PlayersManagementSystem.instance.GetPlayerManager(playerInteracting.playerNum).AddStatBonus(r);

        ShrineEffect s0 = new ShrineEffect();
        s0.r = r;
        s0.add = true;
        ShrineManager.ShrineEffects[playerInteracting.playerNum].Add(s0);

        if (AudioHQ.instance)
            AudioHQ.instance.Play_SX_Shrine_Buff(gameObject);

        // The callback receives the granted bonus after it has been applied and logged.
        if(callback != null)
        {
            callback(r);
        }
    }
}
