/*
 * Trades the interacting player's shields for stat runes, with the shield cost depending on Uses.
 */
namespace Shrines
{
	public class SacrificeArmorShrine : ShrineBase
	{
		public override bool CheckAble()
		{
			// Allowed only if the shields cover GetCost; for example, 2 shields with Uses 2 (cost
			// 2) leaves 0 and passes.
			return PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).Shield - this.GetCost() >= 0;
		}

		public override void SelectObject()
		{
			// Uses 0, 1 and 2 cost 3, 2 and 1 shields, each granting one rune. The last two cases
			// also rewrite the text of conversation[1]. Any other value takes and grants nothing.
			int uses = this.Uses;
			if (uses != 0)
			{
				if (uses != 1)
				{
					if (uses == 2)
					{
						PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).LoseShield_Shrine(1);
						base.GrantStatRune(null);
						this.conversation[1].Dialogue = "- Accept Your Fate (Sacrifice 2 Shields)";
					}
				}
				else
				{
					PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).LoseShield_Shrine(2);
					base.GrantStatRune(null);
					this.conversation[1].Dialogue = "- Accept Your Fate (Sacrifice 3 Shields)";
				}
			}
			else
			{
				PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).LoseShield_Shrine(3);
				base.GrantStatRune(null);
			}
			if (this.Uses > 0)
			{
				this.endConvo = this.conversation[3];
			}
			else
			{
				this.endConvo = this.conversation[4];
			}
		}

		private int GetCost()
		{
			int result = 0;
			int uses = this.Uses;
			if (uses != 1)
			{
				if (uses != 2)
				{
					if (uses == 3)
					{
						result = 1;
					}
				}
				else
				{
					result = 2;
				}
			}
			else
			{
				result = 3;
			}
			return result;
		}
	}
}
