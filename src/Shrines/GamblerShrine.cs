/*
 * Rolls a seeded random number when a player accepts the shrine and runs one of the private effect
 * methods. Each effect sets endConvo.Dialogue from Replies, and most of them also change the
 * player's health, stats or runes. SelectObject is the entry point: ShrineBase calls it from
 * DialogCallback after decrementing Uses, then reads endConvo to show the closing reply. Most stat
 * changes are applied through the player manager's AddStatBonus and also recorded as ShrineEffect
 * entries in the per-player ShrineManager list. Several methods reseed through SetSeed before
 * rolling, so outcomes follow SeedManager's seed and index.
 */
using System;
using UnityEngine;

namespace Shrines
{
	public class GamblerShrine : ShrineBase
	{
		public override void SelectObject()
		{
			base.SetSeed();
			// Random.Range with int bounds excludes the maximum, so num runs from 0 to 1000. Most
			// branches take a band of 50 values: 120 calls Three, 960 calls Fourteen (band
			// 950–989) and 995 calls Sixteen (band 990–999).
			int num = UnityEngine.Random.Range(0, 1001);
			if (num < 50)
			{
				this.One();
			}
			else if (num < 100)
			{
				this.Two();
			}
			else if (num < 150)
			{
				this.Three();
			}
			else if (num < 200)
			{
				// Fifteen, the reply-only outcome, is reached from three bands: 150–199, 500–549
				// and 750–799.
				this.Fifteen();
			}
			else if (num < 250)
			{
				this.Four();
			}
			else if (num < 300)
			{
				this.Five();
			}
			else if (num < 350)
			{
				// Six and Thirteen both lead to RemoveStatRune, so the stat-loss outcome covers
				// 300–399 together with 700–749 and 850–899.
				this.Six();
			}
			else if (num < 400)
			{
				this.Thirteen();
			}
			else if (num < 450)
			{
				// Seven forwards to Twelve, a random stat rune, and Fourteen later does the same.
				this.Seven();
			}
			else if (num < 450)
			{
				this.Eight();
			}
			else if (num < 500)
			{
				this.Nine();
			}
			else if (num < 550)
			{
				this.Fifteen();
			}
			else if (num < 600)
			{
				this.Ten();
			}
			else if (num < 650)
			{
				this.Eleven();
			}
			else if (num < 700)
			{
				this.Twelve();
			}
			else if (num < 750)
			{
				this.Thirteen();
			}
			else if (num < 800)
			{
				this.Fifteen();
			}
			else if (num < 850)
			{
				this.One();
			}
			else if (num < 900)
			{
				this.Thirteen();
			}
			else if (num < 950)
			{
				this.Eight();
			}
			else if (num < 990)
			{
				this.Fourteen();
			}
			else if (num < 1000)
			{
				this.Sixteen();
			}
			// Name is set after the effect runs, because the effect methods write only Dialogue
			// and ShrineBase adds the Picture afterwards.
			this.endConvo.Name = "The Gambler";
		}

		/// <summary>
		/// Heals a random number of single pickups, from one up to the missing health. For example,
		/// HealthMax 6 and Health 3 give missingHealth 3 and Range(1, 4), so one to three
		/// HealthPickup calls.
		/// </summary>
		private void One()
		{
			base.SetSeed();
			int missingHealth = PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).HealthMax - PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).Health;
			// At full health the bound is raised to 1, so Range(1, 2) still yields one pickup.
			if (missingHealth <= 0)
			{
				missingHealth = 1;
			}
			int heals = UnityEngine.Random.Range(1, missingHealth + 1);
			for (int i = 0; i < heals; i++)
			{
				PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).HealthPickup();
			}
			this.endConvo.Dialogue = this.Replies[0];
			this.ShrineBuffSound();
		}

		private void Two()
		{
			base.SetSeed();
			// Range(1, 3) yields 1 or 2, so the player loses one or two health in single-point
			// hits.
			int num = UnityEngine.Random.Range(1, 3);
			for (int i = 0; i < num; i++)
			{
				PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).LoseHealth(1, null, false);
			}
			this.endConvo.Dialogue = this.Replies[1];
			this.ShrineDebuffSound();
		}

		private void Three()
		{
			base.SetSeed();
			// Also 1 or 2, used here as the HealthMax bonus.
			int num = UnityEngine.Random.Range(1, 3);
			PlayerItems.StatBonus statBonus = new PlayerItems.StatBonus();
			statBonus.Amount = num;
			statBonus.Type = PlayerData.PlayerManager.BaseStatType.HealthMax;
			// The second AddStatBonus argument matches the add flag stored in the ShrineEffect
			// below: true here, false in the penalty effects.
			PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).AddStatBonus(statBonus, true, true);
			ShrineEffect item = new ShrineEffect
			{
				r = statBonus,
				add = true
			};
			// Recorded per player in ShrineManager.ShrineEffects; playerNum indexes that
			// collection.
			ShrineManager.ShrineEffects[this.playerInteracting.playerNum].Add(item);
			this.endConvo.Dialogue = this.Replies[2];
			UI.UI_Manager.instance._NotificationUI.Notification("Health Increased", this.playerInteracting.playerNum, default(Color), -1f);
			this.ShrineBuffSound();
		}

		/// <summary>
		/// Fixed penalty with no roll, so there is no SetSeed call. One HealthMax is applied with
		/// add false and recorded the same way.
		/// </summary>
		private void Four()
		{
			PlayerItems.StatBonus statBonus = new PlayerItems.StatBonus();
			statBonus.Amount = 1f;
			statBonus.Type = PlayerData.PlayerManager.BaseStatType.HealthMax;
			PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).AddStatBonus(statBonus, false, true);
			ShrineEffect item = new ShrineEffect
			{
				r = statBonus,
				add = false
			};
			ShrineManager.ShrineEffects[this.playerInteracting.playerNum].Add(item);
			this.endConvo.Dialogue = this.Replies[3];
			UI.UI_Manager.instance._NotificationUI.Notification("Health Decreased", this.playerInteracting.playerNum, default(Color), -1f);
			this.ShrineDebuffSound();
		}

		private void Five()
		{
			PlayerItems.StatBonus statBonus = new PlayerItems.StatBonus();
			statBonus.Amount = 15f;
			statBonus.Type = PlayerData.PlayerManager.BaseStatType.Speed;
			PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).AddStatBonus(statBonus, true, true);
			ShrineEffect item = new ShrineEffect
			{
				r = statBonus,
				add = true
			};
			ShrineManager.ShrineEffects[this.playerInteracting.playerNum].Add(item);
			this.endConvo.Dialogue = this.Replies[4];
			UI.UI_Manager.instance._NotificationUI.Notification("Speed Greatly Increased", this.playerInteracting.playerNum, default(Color), -1f);
			this.ShrineBuffSound();
		}

		private void Six()
		{
			this.Thirteen();
		}

		private void Seven()
		{
			this.Twelve();
		}

		/// <summary>
		/// Rolls a Shield bonus of 1 to 3 (Range(1, 4)). Unlike the other stat effects, it is not
		/// added to ShrineEffects.
		/// </summary>
		private void Eight()
		{
			PlayerItems.StatBonus statBonus = new PlayerItems.StatBonus();
			base.SetSeed();
			int amount = UnityEngine.Random.Range(1, 4);
			statBonus.Amount = (float)amount;
			statBonus.Type = PlayerData.PlayerManager.BaseStatType.Shield;
			PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).AddStatBonus(statBonus, true, true);
			this.endConvo.Dialogue = this.Replies[7];
			this.ShrineBuffSound();
		}

		private void Nine()
		{
			PlayerItems.StatBonus statBonus = new PlayerItems.StatBonus();
			statBonus.Amount = 3f;
			statBonus.Type = PlayerData.PlayerManager.BaseStatType.Luck;
			PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).AddStatBonus(statBonus, true, true);
			ShrineEffect item = new ShrineEffect
			{
				r = statBonus,
				add = true
			};
			ShrineManager.ShrineEffects[this.playerInteracting.playerNum].Add(item);
			// Also spawns an item box at ChestLocation, which must be assigned for this outcome.
			Loot.LootManager.SpawnItemBox(this.ChestLocation.position, false);
			this.endConvo.Dialogue = this.Replies[8];
			this.ShrineBuffSound();
		}

		private void Ten()
		{
			PlayerItems.StatBonus statBonus = new PlayerItems.StatBonus();
			statBonus.Amount = 40f;
			statBonus.Type = PlayerData.PlayerManager.BaseStatType.Damage;
			PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).AddStatBonus(statBonus, true, true);
			ShrineEffect item = new ShrineEffect
			{
				r = statBonus,
				add = true
			};
			ShrineManager.ShrineEffects[this.playerInteracting.playerNum].Add(item);
			this.endConvo.Dialogue = this.Replies[9];
			UI.UI_Manager.instance._NotificationUI.Notification("Damage Greatly Increased", this.playerInteracting.playerNum, default(Color), -1f);
			this.ShrineBuffSound();
		}

		private void Eleven()
		{
			PlayerItems.StatBonus statBonus = new PlayerItems.StatBonus();
			statBonus.Amount = 20f;
			statBonus.Type = PlayerData.PlayerManager.BaseStatType.Damage;
			PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).AddStatBonus(statBonus, false, true);
			ShrineEffect item = new ShrineEffect
			{
				r = statBonus,
				add = false
			};
			ShrineManager.ShrineEffects[this.playerInteracting.playerNum].Add(item);
			this.endConvo.Dialogue = this.Replies[10];
			UI.UI_Manager.instance._NotificationUI.Notification("Damage Decreased", this.playerInteracting.playerNum, default(Color), -1f);
			this.ShrineDebuffSound();
		}

		private void Twelve()
		{
			// GrantStatRune picks, applies and records the rune and plays the buff sound itself,
			// so only the reply is set here.
			base.GrantStatRune(null);
			this.endConvo.Dialogue = this.Replies[11];
		}

		private void Thirteen()
		{
			// RemoveStatRune applies, records and plays the debuff sound itself.
			this.RemoveStatRune();
			this.endConvo.Dialogue = this.Replies[12];
		}

		private void Fourteen()
		{
			this.Twelve();
		}

		/// <summary>
		/// No stat change: only the reply and the debuff sound.
		/// </summary>
		private void Fifteen()
		{
			this.endConvo.Dialogue = this.Replies[14];
			this.ShrineDebuffSound();
		}

		private void Sixteen()
		{
			int healthMax = PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).HealthMax;
			// Amount is HealthMax minus one and is recorded with add false. For example, HealthMax
			// 6 gives a removal of 5, and HealthMax 1 gives an amount of 0.
			int num = healthMax - 1;
			PlayerItems.StatBonus statBonus = new PlayerItems.StatBonus();
			statBonus.Amount = num;
			statBonus.Type = PlayerData.PlayerManager.BaseStatType.HealthMax;
			PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).AddStatBonus(statBonus, false, true);
			ShrineEffect item = new ShrineEffect
			{
				r = statBonus,
				add = false
			};
			ShrineManager.ShrineEffects[this.playerInteracting.playerNum].Add(item);
			statBonus = new PlayerItems.StatBonus();
			// Paired with the health loss, a 300 Damage bonus is applied and recorded as an add.
			statBonus.Amount = 300f;
			statBonus.Type = PlayerData.PlayerManager.BaseStatType.Damage;
			PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).AddStatBonus(statBonus, true, true);
			item = new ShrineEffect
			{
				r = statBonus,
				add = true
			};
			ShrineManager.ShrineEffects[this.playerInteracting.playerNum].Add(item);
			this.endConvo.Dialogue = this.Replies[15];
			this.ShrineBuffSound();
		}

		public Transform ChestLocation;

		/// <summary>
		/// Read by fixed index up to 15 (in Sixteen), so the array needs at least 16 entries.
		/// Indices 5, 6 and 13 are not read here.
		/// </summary>
		public string[] Replies;
	}
}
