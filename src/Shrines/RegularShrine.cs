/*
 * Grants a stat rune on selection, except that a boss shrine first raises the interacting player's
 * bonus max health.
 */
using System;

namespace Shrines
{
	public class RegularShrine : ShrineBase
	{
		public override void SelectObject()
		{
			if (this.isBossShrine)
			{
				// Below 2 bonus health, adds 1 and records the effect in that player's
				// ShrineEffects; for example, 0 becomes 1 and 1 becomes 2, after which runes are
				// granted instead.
				if (PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum)._BonusStats.HealthMax < 2)
				{
					PlayerItems.StatBonus statBonus = new PlayerItems.StatBonus();
					statBonus.Amount = 1f;
					statBonus.Type = PlayerData.PlayerManager.BaseStatType.HealthMax;
					PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).AddStatBonus(statBonus, true, true);
					ShrineEffect item = new ShrineEffect
					{
						r = statBonus,
						add = true
					};
					ShrineManager.ShrineEffects[this.playerInteracting.playerNum].Add(item);
					UI.UI_Manager.instance._NotificationUI.Notification("Health Increased", this.playerInteracting.playerNum, default(UnityEngine.Color), -1f);
					this.ShrineBuffSound();
				}
				else
				{
					base.GrantStatRune(null);
				}
			}
			else
			{
				base.GrantStatRune(null);
			}
			this.endConvo = this.conversation[3];
		}

		public bool isBossShrine;
	}
}
