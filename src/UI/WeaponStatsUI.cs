/*
 * Fills a weapon stats panel for one player with a simple view (fill bars, weight and passive
 * icons) and a detail view (text values and passive descriptions). WeaponSetup caches the player's
 * current weapon in the weapon field, and SimpleStats and DetailStats then read that cached weapon
 * together with the player's live stats from PlayersManagementSystem. Show toggles the panel
 * between open and hidden through its CanvasGroup. While open, Update polls player 0's Cancel and
 * Dash inputs and clears each press after handling it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PlayerItems;
using LannoDor;

namespace UI{
	public class WeaponStatsUI : MonoBehaviour {

		public CanvasGroup Canvas;

		[Header("Weapon UI")]
		public Text WeaponName;
		public Text Type;
		[Header("Simple UI")]
		public Image DamageSlider;
		public Image DamageBonusSlider, DamageActiveSlider;
		public Vector2 DamageValues;
		public Image MovementSlider;
		public Image MovementBonusSlider, MovementActiveSlider;
		public Vector2 SpeedValues;
		public Image ChargeSlider;
		public Image ChargeBonusSlider, ChargeActiveSlider;
		public Vector2 ChargeDamageValues, ChargeCooldownValues;
		public Image AoESlider;
		public Image AoEBonusSlider, AoEActiveSlider;
		public Vector2 AoEDamageValues, AoECooldownValues;
		public Transform PassivesHolder;
		[Header("Detail UI")]
		public Text WeightText;
		public Text DPS;
		public Text DamageText;
		public Text SpeedText;
		public Text KnockbackText;
		public Text AoEDamageText;
		public Text AoECooldownText;
		public Text ChargesText;
		public Text ChargeDamageText;
		public Text ChargeCooldownText;
		public Text CritText;
		public Transform DetailPassivesHolder;

		/// <summary>
		/// Set by WeaponSetup. SimpleStats, DetailStats and their callers (Show, BButton,
		/// ActivateRune) read it, so Setup has to run first.
		/// </summary>
		WeaponCreationManager.Weapon weapon;
		
		/// <summary>
		/// isOpen gates Update. canReturn picks which branch BButton takes. specialInput stops Dash
		/// from being handled.
		/// </summary>
		bool isOpen, canReturn, specialInput;
		bool showInfo;
		
		void Update()
		{
			if (!isOpen)
			{
				return;
			}
			// Cancel is tested first, so when both inputs arrive in the same frame only Cancel is
			// handled. Input is read for player 0 only, whatever playerNum the panel was set up
			// with.
			if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Cancel, 0))
			{
				BButton(0);
				ResetBInput();
			}
			else if (!specialInput && Game_InputManager.instance.CheckGameActionInput(InputData.GameActions.Dash, 0))
			{
				XButton();
				ResetXInput();
			}
		}
		
		public void Setup(int playerNum)
		{
			WeaponSetup(playerNum);
		}
		void WeaponSetup(int playerNum)
		{
			weapon = PlayerItemManager.GameData.CurWeapon[playerNum];

			WeaponName.text = weapon.Name;
			// The weapon's core class is cast to int and used as an index into RarityColors, so
			// that array needs an entry for every class value.
			WeaponName.color = UI_Manager.instance.RarityColors[(int)weapon.Core.Class];
			if (weapon.Base.Type == WeaponCreationManager.WeaponType.Medium2H)
			{
				Type.text = "Medium " + weapon.descriptor.ToString();
			}
			else if (weapon.Base.Type == WeaponCreationManager.WeaponType.Heavy2H)
			{
				Type.text = "Heavy  " + weapon.descriptor.ToString();
			}
			else
			{
				Type.text = weapon.Base.Type.ToString() + " " + weapon.descriptor.ToString();
			}

			SimpleStats(playerNum);
			DetailStats(playerNum);
		}

		/// <summary>
		/// Each ratio is the stat's distance from the range's x value divided by the range's width.
		/// For example, with DamageValues (10, 30), a damage of 20 gives (20 - 10) / 20 = 0.5.
		/// </summary>
		void SimpleStats(int playerNum)
		{
			float damageRatio = (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Damage - DamageValues.x)
				/ (DamageValues.y - DamageValues.x);
			float moveRatio = (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Speed - SpeedValues.x)
				/ (SpeedValues.y - SpeedValues.x);
			// Charge and AoE combine two stats: a higher damage and a shorter cooldown both raise
			// the ratio. The sum is divided by the two y values added together, not by a width.
			float chargeRatio = (PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeDamage - ChargeDamageValues.x
			                     + (ChargeCooldownValues.x - PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeCooldown))
				/ (ChargeDamageValues.y + ChargeCooldownValues.y);
			float aoeRatio = (PlayersManagementSystem.instance.GetPlayerManager(playerNum).AoEDamage - AoEDamageValues.x
			                  + (AoECooldownValues.x - PlayersManagementSystem.instance.GetPlayerManager(playerNum).AoECooldown))
				/ (AoEDamageValues.y + AoECooldownValues.y);

			// For the five listed weapon types, the speed-based moveRatio is replaced by a fixed
			// weight from 1 to 9. Each weight depends on whether AttackSpeed is above, below or
			// equal to that class's pivot. A Medium weapon at AttackSpeed 1.2 gets 4, and one at
			// 0.8 gets 6. Any other type keeps its speed ratio.
			switch (weapon.Base.Type) {
			case WeaponCreationManager.WeaponType.Light:
				if (weapon.Base.AttackSpeed > 0.9f) {
					moveRatio = 1f;
				} else if (weapon.Base.AttackSpeed < 0.9f) {
					moveRatio = 3f;
				} else {
					moveRatio = 2f;
				}
				break;
			case WeaponCreationManager.WeaponType.Medium:
				if (weapon.Base.AttackSpeed > 1.0f) {
					moveRatio = 4f;
				} else if (weapon.Base.AttackSpeed < 1.0f) {
					moveRatio = 6f;
				} else {
					moveRatio = 5f;
				}
				break;
			case WeaponCreationManager.WeaponType.Medium2H:
				if (weapon.Base.AttackSpeed > 1.0f) {
					moveRatio = 4f;
				} else if (weapon.Base.AttackSpeed < 1.0f) {
					moveRatio = 6f;
				} else {
					moveRatio = 5f;
				}
				break;
			case WeaponCreationManager.WeaponType.Heavy:
				if (weapon.Base.AttackSpeed > 1.1f) {
					moveRatio = 7f;
				} else if (weapon.Base.AttackSpeed < 1.1f) {
					moveRatio = 9f;
				} else {
					moveRatio = 8f;
				}
				break;
			case WeaponCreationManager.WeaponType.Heavy2H:
				if (weapon.Base.AttackSpeed > 1.1f) {
					moveRatio = 7f;
				} else if (weapon.Base.AttackSpeed < 1.1f) {
					moveRatio = 9f;
				} else {
					moveRatio = 8f;
				}
				break;
			}
			
			// The damage bar is filled from the weapon's DPS divided by the width of DamageValues,
			// not from damageRatio. For example, a DPS of 15 with the range (10, 30) fills 15 / 20
			// = 0.75.
			DamageSlider.fillAmount = WeaponCreationManager.GetWeaponDPS(weapon.Base.Type,
			                                                             PlayersManagementSystem.instance.GetPlayerManager(playerNum).Damage,
			                                                             PlayersManagementSystem.instance.GetPlayerManager(playerNum).AttackSpeed, playerNum)
				/ (DamageValues.y - DamageValues.x);
			
			MovementSlider.fillAmount = moveRatio / (SpeedValues.y - SpeedValues.x);
			// The weight label shows the raw moveRatio, so for the listed types it shows the
			// whole-number weight.
			WeightText.text = moveRatio.ToString();
			
			ChargeSlider.fillAmount = chargeRatio;
			
			AoESlider.fillAmount = aoeRatio;
			
			// Every icon slot is hidden first, so slots left over from a weapon that had more
			// passives do not stay visible.
			foreach (Transform t in PassivesHolder.transform)
			{
				t.gameObject.SetActive(false);
			}
			
			if (weapon.Passives != null && weapon.Passives.Count > 0)
			{
				for (int i = 0; i < weapon.Passives.Count; i ++)
				{
					// Passives beyond the number of child slots are not shown. The early return is
					// safe here because nothing follows the loop.
					if (i >= PassivesHolder.childCount)
					{
						return;
					}
					GameObject child = PassivesHolder.GetChild(i).gameObject;
					child.GetComponent<Image>().sprite = weapon.Passives[i].Icon;
					child.SetActive(true);
				}
			}
		}
		void DetailStats(int playerNum)
		{
			DPS.text = (WeaponCreationManager.GetWeaponDPS(weapon.Base.Type,
			                                               PlayersManagementSystem.instance.GetPlayerManager(playerNum).Damage,
			                                               PlayersManagementSystem.instance.GetPlayerManager(playerNum).AttackSpeed, playerNum)).ToString("F1");
			DamageText.text = PlayersManagementSystem.instance.GetPlayerManager(playerNum).Damage.ToString();
			// Speed is shown multiplied by ten with one decimal place. For example, 0.55 is shown
			// as "5.5".
			SpeedText.text = (PlayersManagementSystem.instance.GetPlayerManager(playerNum).Speed * 10.0f).ToString("F1");
			KnockbackText.text = PlayersManagementSystem.instance.GetPlayerManager(playerNum).Knockback.ToString();
			AoEDamageText.text = PlayersManagementSystem.instance.GetPlayerManager(playerNum).AoEDamage.ToString();
			AoECooldownText.text = PlayersManagementSystem.instance.GetPlayerManager(playerNum).AoECooldown.ToString();
			ChargesText.text = PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeMax.ToString();
			ChargeCooldownText.text = PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeCooldown.ToString();
			ChargeDamageText.text = PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeDamage.ToString();
			CritText.text = PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit.ToString() + "%";
			
			foreach (Transform t in DetailPassivesHolder.transform)
			{
				t.gameObject.SetActive(false);
			}
			
			if (weapon.Passives != null && weapon.Passives.Count > 0)
			{
				for (int i = 0; i < weapon.Passives.Count; i ++)
				{
					if (i >= DetailPassivesHolder.childCount)
					{
						return;
					}
					GameObject child = DetailPassivesHolder.GetChild(i).gameObject;
					child.GetComponent<Text>().text = weapon.Passives[i].Description;
					child.SetActive(true);
				}
			}
		}
		
		/// <summary>
		/// Show works as a toggle: a first call opens and refreshes the panel, and a second call
		/// hides it and resets canReturn and specialInput. Because alpha, interactable and
		/// blocksRaycasts all change together, a hidden panel also stops taking clicks.
		/// </summary>
		public void Show(int playerNum)
		{
			if (!isOpen)
			{
				Canvas.alpha = 1.0f;
				Canvas.interactable = true;
				Canvas.blocksRaycasts = true;
				SimpleStats(playerNum);
				DetailStats(playerNum);
				isOpen = true;
			}
			else
			{
				EventSystem.current.SetSelectedGameObject(null);
				canReturn = false;
				Canvas.alpha = 0f;
				Canvas.interactable = false;
				Canvas.blocksRaycasts = false;
				isOpen = false;
				specialInput = false;
			}
		}
		
		void XButton()
		{
		}
		
		void YButton()
		{
		}
		
		/// <summary>
		/// If canReturn is set, Cancel only refreshes the stats and clears the selection. Otherwise
		/// it closes the panel through Show and hands control back via UI_Manager.ReturnFromRuneUI.
		/// </summary>
		void BButton(int playerNum)
		{
			if (canReturn)
			{
				specialInput = false;
				canReturn = false;
				SimpleStats(playerNum);
				DetailStats(playerNum);
				EventSystem.current.SetSelectedGameObject(null);
			}
			else
			{
				Show(playerNum);
				UI_Manager.instance.ReturnFromRuneUI();
			}
		}

		public void ResetBInput()
		{
			// Input.ResetInputAxes resets Unity's own input state, and the game input manager's
			// flag is cleared as well, so the handled press is not picked up again.
			Input.ResetInputAxes();
			Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Cancel, 0);
		}
		public void ResetXInput()
		{
			Input.ResetInputAxes();
			Game_InputManager.instance.ResetGameActionInput(InputData.GameActions.Dash, 0);
		}
		public void ResetYInput()
		{
			Input.ResetInputAxes();
			Game_InputManager.instance.ResetGameActionInput(InputData.GameActions.Recall, 0);
		}

		/// <summary>
		/// Refreshes both views from the player's current stats.
		/// </summary>
		public void ActivateRune(int playerNum)
		{
			SimpleStats(playerNum);
			DetailStats(playerNum);
		}
	}
}
