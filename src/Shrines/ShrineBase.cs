/*
 * Runs the shared interaction flow for shrines. Trigger colliders mark nearby players, and Update
 * opens an option dialogue when one of them presses Interact. When the player accepts,
 * DialogCallback decrements Uses and calls the subclass SelectObject, which must leave endConvo
 * ready to be shown as the closing line. Once that line finishes, the next Submit press routes to
 * AButton_Special, which ends the interaction through LeaveSelect and PlayerLeave. Static rune
 * lists are shared by every shrine; the helpers grant or remove random runes, record each change
 * in ShrineManager, and reseed through SetSeed.
 */
using System;
using System.Collections.Generic;
using DungeonData;
using ParticlePlayground;
using PlayerData;
using PlayerItems;
using Rewired;
using LannoDor;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Shrines
{
	public class ShrineBase : MonoBehaviour
	{
		private void Awake()
		{
			Game_InputManager._VerticalAxisEvent.AddListener(new UnityAction<InputActionEventData>(this.VerticalInput));
			Game_InputManager._HorizontalAxisEvent.AddListener(new UnityAction<InputActionEventData>(this.HorizontalInput));
			// Refills the static rune lists shared by all shrines before Setup, the subclass hook,
			// runs.
			if (!ShrineBase.statRunesSet)
			{
				this.PopulateRunes();
			}
			this.Setup();
		}

		public virtual void Update()
		{
			for (int i = 0; i < this.touchingPlayers.Length; i++)
			{
				// Acts only for slots below playerCount, when that player is neither recalling nor
				// attacking and no rune, weapon-swap, pause, options or guide-book screen is open.
				if ((this.touchingPlayers[i] || this.playerInteracting) && i < PlayersManagementSystem.instance.playerCount && (!PlayersManagementSystem.instance.GetPlayerController(i).GetIsRecalling() && !PlayersManagementSystem.instance.GetPlayerController(i).GetIsAttacking()) && UI_Manager.instance.currentState != UI_Manager.UIState.Rune && UI_Manager.instance.currentState != UI_Manager.UIState.WeaponSwap && UI_Manager.instance.currentState != UI_Manager.UIState.Paused && UI_Manager.instance.currentState != UI_Manager.UIState.Options && UI_Manager.instance.currentState != UI_Manager.UIState.GuideBook)
				{
					if (this.playerInteracting)
					{
						// While someone is interacting, Submit and Cancel are handled for every
						// slot that passes the check, not only the interacting player's slot.
						this.ButtonInput();
					}
					else if (!UI_Manager.instance.DialogueUp && this.Uses > 0 && Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Interact, i))
					{
						// A new interaction starts only when no dialogue is up and uses remain.
						this.PlayerEnter(i);
						this.EnterSelect();
					}
				}
			}
		}

		public void HorizontalInput(InputActionEventData action)
		{
			if (!this.playerInteracting)
			{
				return;
			}
			// Axis values above zero map to true; all others, zero included, map to false.
			this.HorizontalEvent(action.GetAxis() > 0f);
		}

		public void VerticalInput(InputActionEventData action)
		{
			if (!this.playerInteracting)
			{
				return;
			}
			this.VerticalEvent(action.GetAxis() > 0f);
		}

		private void ButtonInput()
		{
			// Reads the Submit and Cancel actions of player index 0. specialInput switches to the
			// closing handlers once the end dialogue has finished.
			if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Submit, 0))
			{
				if (!this.specialInput)
				{
					this.AButton();
				}
				else
				{
					this.AButton_Special();
				}
				// The action is cleared after handling so the same press is not read again.
				this.ResetAInput();
				return;
			}
			if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Cancel, 0))
			{
				if (!this.specialInput)
				{
					this.BButton();
				}
				else
				{
					this.BButton_Special();
				}
				this.ResetBInput();
			}
		}

		private void PlayerEnter(int playerNum)
		{
			UI_Manager.instance.currentState = UI_Manager.UIState.ObjectSelect;
			UI_Manager.instance.ShowPlayerButton(false, playerNum);
			PlayersManagementSystem.instance.DisableAllPlayersMovement();
			this.playerInteracting = PlayersManagementSystem.instance.GetPlayerController(playerNum);
			// Walks the player to playerPos, facing along its forward vector.
			PlayersManagementSystem.instance.GetPlayerController(playerNum).WalkToPosition(this.playerPos.position, string.Empty, 0f, this.playerPos.position + this.playerPos.transform.forward, false, default(Vector3), null, false);
			this.ResetAInput();
			AudioHQ.instance.Play_SX_UI_NPC_Dialogue_Open();
			// CheckAble is evaluated once, when the dialogue opens; the answer comes back through
			// DialogCallback.
			UI_Manager.instance._DialogueManager.StartOptionBark(this.conversation, this.CheckAble(), new UnityAction<bool>(this.DialogCallback));
		}

		public void PlayerLeave()
		{
			this.ResetBInput();
			PlayersManagementSystem.instance.EnableAllPlayersMovement();
			// The prompt returns only if the shrine still has uses.
			if (this.Uses > 0 && this.playerInteracting)
			{
				UI_Manager.instance.ShowPlayerButton(true, this.playerInteracting.playerNum);
			}
			EventSystem.current.SetSelectedGameObject(null);
			UI_Manager.instance.currentState = UI_Manager.UIState.None;
			EventSystem.current.SetSelectedGameObject(null);
			// Cleared last because the check above reads it.
			this.playerInteracting = null;
		}

		public void PopulateRunes()
		{
			// List order is kept from the master list, since GrantStatRune picks by position (0,
			// 1, 2, 5 and 6).
			ShrineBase.StatBonuses.Clear();
			for (int i = 0; i < PlayerItemManager.GameData.MASTER_STAT_BONUSES_LIST.Count; i++)
			{
				ShrineBase.StatBonuses.Add(PlayerItemManager.GameData.MASTER_STAT_BONUSES_LIST[i]);
			}
			// Only passive bonuses flagged AllowInBuild can be granted.
			ShrineBase.PassiveRunes = PlayerItemManager.GameData.MASTER_PASSIVE_BONUSES_LIST.FindAll((PassiveBonus obj) => obj.AllowInBuild);
		}

		public void DialogCallback(bool choice)
		{
			if (choice)
			{
				// Decremented before SelectObject, so subclasses see the uses left after this one.
				this.Uses--;
				this.SelectObject();
				if (this.Uses <= 0)
				{
					for (int i = 0; i < this.Orbs.Length; i++)
					{
						this.Orbs[i].SetActive(false);
					}
					for (int j = 0; j < this.BreakableOrbs.Length; j++)
					{
						// ExplosionSpots is indexed in step with BreakableOrbs, so it needs at
						// least as many entries.
						this.BreakableOrbs[j].GetComponent<ExplosionTest>().SetHitPos(this.ExplosionSpots[j].position);
						this.BreakableOrbs[j].SetActive(true);
					}
					for (int k = 0; k < this.Particles.Length; k++)
					{
						this.Particles[k].Emit(false);
					}
					this.Beam.Stop();
					this.PointLight.enabled = false;
					// Overlay is optional; when it is set, UsedOverlay must be set too.
					if (this.Overlay != null)
					{
						this.Overlay.SetActive(false);
						this.UsedOverlay.SetActive(true);
					}
				}
				// SelectObject must have set endConvo; it takes the portrait of the first
				// conversation line.
				this.endConvo.Picture = this.conversation[0].Picture;
				UI_Manager.instance._DialogueManager.StartOptionEndBark(this.endConvo, delegate()
				{
					// Once the closing line finishes, the next Submit goes to AButton_Special.
					this.specialInput = true;
				});
			}
			else
			{
				this.LeaveSelect();
				this.PlayerLeave();
			}
		}

		public void SetSeed()
		{
			// The post-increment gives each call a new seed: seed 1000 with index 4 seeds 1004 and
			// leaves the index at 5.
			UnityEngine.Random.seed = SeedManager.seed + SeedManager.seedindex++;
		}

		public void GrantStatRune(UnityAction<StatBonus> callback = null)
		{
			this.SetSeed();
			StatBonus statBonus;
			// With fewer than 2 bonus HealthMax, the whole list is eligible; otherwise entry 0 is
			// excluded. For example, eight entries give Range(1, 8), which picks indices 1 to 7.
			if (PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum)._BonusStats.HealthMax < 2)
			{
				statBonus = ShrineBase.StatBonuses[UnityEngine.Random.Range(0, ShrineBase.StatBonuses.Count)];
			}
			else
			{
				statBonus = ShrineBase.StatBonuses[UnityEngine.Random.Range(1, ShrineBase.StatBonuses.Count)];
			}
			// A player with 2 or more bonus Charges who draws entry 2 is re-rolled to entry 5 or
			// 6.
			if (PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum)._BonusStats.Charges >= 2 && statBonus == ShrineBase.StatBonuses[2])
			{
				statBonus = ShrineBase.StatBonuses[UnityEngine.Random.Range(5, 7)];
			}
			string stat = statBonus.DisplayName.ToString();
			// Cooldown types are announced as Decreased and all others as Increased;
			// RemoveStatRune uses the opposite wording.
			if (statBonus.Type == PlayerManager.BaseStatType.ChargeCooldown || statBonus.Type == PlayerManager.BaseStatType.AoECooldown)
			{
				UI_Manager.instance._NotificationUI.Notification(stat + " Decreased", this.playerInteracting.playerNum, default(Color), -1f);
			}
			else
			{
				UI_Manager.instance._NotificationUI.Notification(stat + " Increased", this.playerInteracting.playerNum, default(Color), -1f);
			}
			PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).AddStatBonus(statBonus, true, true);
			ShrineEffect item = new ShrineEffect
			{
				r = statBonus,
				add = true
			};
			ShrineManager.ShrineEffects[this.playerInteracting.playerNum].Add(item);
			this.ShrineBuffSound();
			if (callback != null)
			{
				// The callback receives the bonus actually applied, after any re-roll.
				callback(statBonus);
			}
		}

		public void RemoveStatRune()
		{
			this.SetSeed();
			StatBonus chargeRune = null;
			int chargeIndex = -1;
			// With one charge or fewer, the entry keyed Charge is taken out so it cannot be drawn.
			if (PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).GetChargesAvailable() <= 1)
			{
				chargeRune = ShrineBase.StatBonuses.Find((StatBonus val) => val.Keycode == "Charge");
				chargeIndex = ShrineBase.StatBonuses.IndexOf(chargeRune);
				ShrineBase.StatBonuses.Remove(chargeRune);
			}
			StatBonus bonus = ShrineBase.StatBonuses[UnityEngine.Random.Range(0, ShrineBase.StatBonuses.Count)];
			string stat = bonus.DisplayName.ToString();
			if (bonus.Type == PlayerManager.BaseStatType.ChargeCooldown || bonus.Type == PlayerManager.BaseStatType.AoECooldown)
			{
				UI_Manager.instance._NotificationUI.Notification(stat + " Increased", this.playerInteracting.playerNum, default(Color), -1f);
			}
			else
			{
				UI_Manager.instance._NotificationUI.Notification(stat + " Decreased", this.playerInteracting.playerNum, default(Color), -1f);
			}
			PlayersManagementSystem.instance.GetPlayerManager(this.playerInteracting.playerNum).AddStatBonus(bonus, false, true);
			ShrineEffect item = new ShrineEffect
			{
				r = bonus,
				add = false
			};
			ShrineManager.ShrineEffects[this.playerInteracting.playerNum].Add(item);
			this.ShrineDebuffSound();
			// Reinserted at its old index so the positional picks in GrantStatRune still line up.
			// If no Charge entry was found, chargeRune stays null and nothing is restored.
			if (chargeRune != null)
			{
				ShrineBase.StatBonuses.Insert(chargeIndex, chargeRune);
			}
		}

		public void GrantPassiveRune()
		{
			this.SetSeed();
			PassiveBonus passiveBonus = ShrineBase.PassiveRunes[UnityEngine.Random.Range(0, ShrineBase.PassiveRunes.Count)];
			// Removed from the shared list so it is not granted again until PopulateRunes refills
			// it. On an empty list, Range(0, 0) returns 0 and the indexer throws.
			ShrineBase.PassiveRunes.Remove(passiveBonus);
			passiveBonus.SetPassive();
			passiveBonus.ActivatePassive(this.playerInteracting.playerNum);
			UI_Manager.instance._NotificationUI.Notification(passiveBonus.Keycode + " Activated", this.playerInteracting.playerNum, default(Color), -1f);
			ShrineManager.PassiveShrineEffects[this.playerInteracting.playerNum].Add(passiveBonus);
			this.ShrineBuffSound();
		}

		public void ShrineBuffSound()
		{
			// Skipped when no AudioHQ instance exists.
			if (AudioHQ.instance)
			{
				AudioHQ.instance.Play_SX_Shrine_Buff(base.gameObject);
			}
		}

		public void ShrineDebuffSound()
		{
			if (AudioHQ.instance)
			{
				AudioHQ.instance.Play_SX_Shrine_Debuff(base.gameObject);
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			if (this.Uses > 0 && other.tag == "Player")
			{
				// playerNum indexes the two-slot touchingPlayers array, so only players 0 and 1
				// fit.
				this.touchingPlayers[other.GetComponent<PlayerController>().playerNum] = true;
				UI_Manager.instance.ShowPlayerButton(true, other.GetComponent<PlayerController>().playerNum);
			}
		}

		private void OnTriggerExit(Collider other)
		{
			// Unlike entry, exit ignores Uses, so a player leaving a spent shrine is still
			// cleared.
			if (other.tag == "Player")
			{
				UI_Manager.instance.ShowPlayerButton(false, other.GetComponent<PlayerController>().playerNum);
				this.touchingPlayers[other.GetComponent<PlayerController>().playerNum] = false;
			}
		}

		public void ResetAInput()
		{
			// Clears Unity's input axes, then the Submit action for player 0.
			Input.ResetInputAxes();
			Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Submit, 0);
		}

		public void ResetBInput()
		{
			Input.ResetInputAxes();
			Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Cancel, 0);
		}

		public virtual void Setup()
		{
		}

		public virtual void HorizontalEvent(bool dir)
		{
		}

		public virtual void VerticalEvent(bool dir)
		{
		}

		public virtual void AButton()
		{
			// Default Submit skips the text being typed out.
			UI_Manager.instance._DialogueManager.ForceSkipText();
		}

		public virtual void AButton_Special()
		{
			UI_Manager.instance._DialogueManager.StopDialogue();
			this.LeaveSelect();
			this.PlayerLeave();
			// Cleared so the next interaction starts with the normal handlers.
			this.specialInput = false;
		}

		public virtual void BButton()
		{
		}

		public virtual void BButton_Special()
		{
		}

		public virtual void EnterSelect()
		{
		}

		public virtual void LeaveSelect()
		{
		}

		public virtual void SelectObject()
		{
		}

		public virtual bool CheckAble()
		{
			return true;
		}

		public ShrineType Type;

		/// <summary>
		/// Decremented on each accepted choice. At zero the shrine switches to its spent visuals
		/// and Update stops starting interactions.
		/// </summary>
		public int Uses = 1;

		public Transform playerPos;

		public GameObject[] Orbs;

		public PlaygroundParticlesC[] Particles;

		public ParticleSystem Beam;

		public GameObject[] BreakableOrbs;

		public Light PointLight;

		public Transform[] ExplosionSpots;

		public DialogueManager.ConversationLineData[] conversation;

		public GameObject Overlay;

		public GameObject UsedOverlay;

		/// <summary>
		/// Set or filled by SelectObject and shown by DialogCallback.
		/// </summary>
		protected DialogueManager.ConversationLineData endConvo;

		protected static List<PassiveBonus> PassiveRunes = new List<PassiveBonus>();

		protected static List<StatBonus> StatBonuses = new List<StatBonus>();

		/// <summary>
		/// One flag per player slot, set and cleared by the trigger callbacks.
		/// </summary>
		protected bool[] touchingPlayers = new bool[2];

		protected bool specialInput;

		protected PlayerController playerInteracting;

		private static bool statRunesSet = false;
	}
}
