/*
 * Armor vendor built on ShopBase. Stock scales with difficulty, and each purchase charges the
 * current price, then raises it by addCost and grants a shield pickup. After each purchase the
 * offer line is rewritten with the new price and remaining stock, using singular or plural
 * wording.
 */
using UnityEngine;

public class ShieldShop : ShopBase {

    protected override void Awake()
    {
        // base.Awake has already adjusted Cost and called Setup, so the line written here shows
        // the final starting price and stock.
        base.Awake();

        //Dialogue
        if (Stock > 1)
        {
            conversation[0].Dialogue = "I can reinforce your armor, for " + Cost + " Cores. I have " + Stock + " reinforcements remaining.";
        }
        else
        {
            conversation[0].Dialogue = "I can reinforce your armor, for " + Cost + " Cores. I have " + Stock + " reinforcement remaining.";
        }
    }

    public override void Setup()
    {
        // Integer division: difficulty 0 to 2 gives 2 reinforcements, and 3 to 5 gives 3.
        this.Stock = (int)PlayerData.PlayerDataManager._CurrentDifficulty / 3 + 2;
    }

    public override void SelectObject()
    {
        base.SelectObject();
        if (Stock > 0)
        {
            // base.SelectObject has already charged the old Cost, so the raise applies to the next
            // purchase. It adds nothing when a guard seal has set addCost to 0. DialogCallback
            // decremented Stock before this call, so Stock above zero means another purchase
            // remains.
            Cost += addCost;
        }
        if (Stock > 1)
        {
            conversation[0].Dialogue = "I can reinforce your armor, for " + Cost + " Cores. I have " + Stock + " reinforcements remaining.";
        }
        else
        {
            conversation[0].Dialogue = "I can reinforce your armor, for " + Cost + " Cores. I have " + Stock + " reinforcement remaining.";
        }
        PlayersManagementSystem.instance.GetPlayerManager(playerInteracting.playerNum).ShieldPickup();
        PlayersManagementSystem.instance.GetPlayerManager(playerInteracting.playerNum).m_TempShield -= 2;
        AudioHQ.instance.Play_SX_Player_Pickup_Armor();
    }

    public override bool CheckAble()
    {
        if (!base.CheckAble())
        {
            return false;
        }
        // On top of the base currency check, the buy option is offered only while the interacting
        // player's Shield is below 6.
        if (PlayersManagementSystem.instance.GetPlayerManager(playerInteracting.playerNum).Shield < 6)
        {
            return true;
        }
        return false;
    }
}
