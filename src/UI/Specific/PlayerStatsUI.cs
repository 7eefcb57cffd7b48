/*
 * Fills the buffs panel for one player: Open reads that player's bonus stats and writes each one
 * as signed text, then shows the equipped trinket's description. Nothing is cached, so each call
 * to Open reads the current values.
 */
using PlayerData;
using PlayerItems;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Specific
{
    // The pause menu's buffs panel: the bonus stats the player has gathered this run and the trinket equipped.
    public class PlayerStatsUI : MonoBehaviour
    {
        public Text HealthText;
        public Text DamageText;
        public Text CritText;
        public Text SpeedText;
        public Text AoEDamageText;
        public Text AoECooldownText;
        public Text ChargesText;
        public Text ChargeDamageText;
        public Text ChargeCooldownText;
        public Text LuckText;
        public Text TrinketText;

        public void Open(int playerNum)
        {
            // The stats come from the manager for playerNum, so the panel shows whichever player
            // was passed in.
            PlayerManager.PlayerBonusStats bonus = PlayersManagementSystem.instance.GetPlayerManager(playerNum)._BonusStats;

            HealthText.text = Signed(bonus.HealthMax);
            DamageText.text = Signed(bonus.Damage);
            // Only Crit has "%" added; the other stats are shown as bare numbers.
            CritText.text = Signed(bonus.Crit) + "%";
            SpeedText.text = Signed(bonus.Speed);
            AoEDamageText.text = Signed(bonus.AoEDamage);
            AoECooldownText.text = Signed(bonus.AoECooldown);
            ChargesText.text = Signed(bonus.Charges);
            ChargeDamageText.text = Signed(bonus.ChargeDamage);
            ChargeCooldownText.text = Signed(bonus.ChargeCooldown);
            LuckText.text = Signed(bonus.Luck);

            // EquippedTrinket is indexed by player number, and an empty slot blanks the text.
            TrinketBonus trinket = PlayerItemManager.GameData.EquippedTrinket[playerNum];
            TrinketText.text = trinket != null ? trinket.Description : string.Empty;
        }

        string Signed(float value)
        {
            // Only values of zero or more get a "+", because ToString already writes the minus
            // sign: 2.5 gives "+2.5", 0 gives "+0" and -1 gives "-1".
            return (value >= 0 ? "+" : string.Empty) + value.ToString();
        }
    }
}
