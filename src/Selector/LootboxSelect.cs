/*
 * Runs a lootbox station with four tiers, indexes 0 to 3 in curSelection, cast to
 * Loot.LootBoxTypes as Common, Uncommon, Rare and Epic. CheckAllBoxes shows the highest tier the
 * player owns, and CheckAvailableBoxes refreshes the count, the button and the box look for the
 * current tier. AButton spends a box and starts its Open animation; BoxOpened, called while
 * opening, fills the reward cards, and Show reveals them one at a time before offering Continue.
 * AButton_Special then closes the box, and a BoxOpened call outside an opening starts CloseBox,
 * which shrinks Parent, reselects a tier, and grows it back. The openingLootbox, resettingBox,
 * canOpen and specialInput flags gate which step may run next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ParticlePlayground;

using PlayerItems;
using UI;

using LannoDor;

namespace Selector
{
	public class LootboxSelect : ObjectSelect 
	{
		/// <summary>
		/// Reward card slots: Canvi, Texti, Imagi and CanBeTexti are indexed together, and Splines
		/// and Explosions must be at least as long as Canvi because StartCloseBox walks all of
		/// them.
		/// </summary>
		public CanvasGroup[] Canvi;
		public Text[] Texti;
		public Image[] Imagi;
		public Text[] CanBeTexti;

		public PlaygroundParticlesC[] Splines;
		public PlaygroundParticlesC[] Explosions;

		public CanvasGroup Button;
		public CanvasGroup BackButton;
		public CanvasGroup SwapButton;

		public Image ButtonImage;
		public Text ButtonText;

		public Text AmountText;

		public new GameObject Parent;
		public GameObject glowObject;

		public treasureTable tTable;

		public Material EmptyMat;
		public Material DefaultMat;

		/// <summary>
		/// True from AButton until Show finishes, which blocks AButton_Special until every reward
		/// is revealed.
		/// </summary>
		private bool openingLootbox;
		/// <summary>
		/// True from AButton_Special until CloseBox finishes, which blocks both opening and a
		/// second close.
		/// </summary>
		private bool resettingBox;

		/// <summary>
		/// Set by CheckAvailableBoxes from the current tier's count and required by AButton.
		/// </summary>
		private bool canOpen;

		public override void Setup ()
		{
			for (int i = 0; i < Canvi.Length; i++)
			{
				Canvi[i].alpha = 0;
			}

			Button.alpha = 0;
			BackButton.alpha = 0;
			SwapButton.alpha = 0;

			AmountText.text = "";

			// The Epic box is stopped here; WaitSetup's check 0.1 seconds later picks the actual
			// tier and restarts its animation.
			curSelection = 3;
			objects[curSelection].GetComponentInChildren<Animator>().speed = 0f;

			StartCoroutine(WaitSetup());
		}

		IEnumerator WaitSetup ()
		{
			yield return new WaitForSeconds(0.1f);

			if (CheckAllBoxes())
				glowObject.SetActive(true);
		}

		private bool CheckAllBoxes ()
		{
			// Every box is hidden first so that exactly one is visible afterwards.
			foreach (GameObject obj in objects)
				obj.SetActive(false);

			// Tiers are tried from Epic down to Common, so with 0 Epic and 2 Rare boxes
			// curSelection becomes 2.
			if (PlayerItemManager.GameData.EpicLootBoxes > 0)
			{
				curSelection = 3;
				objects[curSelection].SetActive(true);
				objects[curSelection].GetComponentInChildren<Animator>().speed = 1f;
				
				MeshRenderer[] meshi = objects[curSelection].GetComponentsInChildren<MeshRenderer>();
				for (int j = 0; j < meshi.Length; j++)
					meshi[j].material = DefaultMat;

				return true;
			}
			else if (PlayerItemManager.GameData.RareLootBoxes > 0)
			{
				curSelection = 2;
				objects[curSelection].SetActive(true);
				objects[curSelection].GetComponentInChildren<Animator>().speed = 1f;

				MeshRenderer[] meshi = objects[curSelection].GetComponentsInChildren<MeshRenderer>();
				for (int j = 0; j < meshi.Length; j++)
					meshi[j].material = DefaultMat;

				return true;
			}
			else if (PlayerItemManager.GameData.UncommonLootBoxes > 0)
			{
				curSelection = 1;
				objects[curSelection].SetActive(true);
				objects[curSelection].GetComponentInChildren<Animator>().speed = 1f;

				MeshRenderer[] meshi = objects[curSelection].GetComponentsInChildren<MeshRenderer>();
				for (int j = 0; j < meshi.Length; j++)
					meshi[j].material = DefaultMat;

				return true;
			}
			else if (PlayerItemManager.GameData.CommonLootBoxes > 0)
			{
				curSelection = 0;
				objects[curSelection].SetActive(true);
				objects[curSelection].GetComponentInChildren<Animator>().speed = 1f;

				MeshRenderer[] meshi = objects[curSelection].GetComponentsInChildren<MeshRenderer>();
				for (int j = 0; j < meshi.Length; j++)
					meshi[j].material = DefaultMat;

				return true;
			}
			else
			{
				// When no boxes are owned, curSelection keeps its previous value and that box is
				// shown with the empty material; the result false keeps the glow off.
				objects[curSelection].SetActive(true);
		
				MeshRenderer[] meshi = objects[curSelection].GetComponentsInChildren<MeshRenderer>();
				for (int j = 0; j < meshi.Length; j++)
					meshi[j].material = EmptyMat;

				return false;
			}
		}

		public override void EnterSelect ()
		{
			SwapButton.alpha = 1;

			// Fills the count and the button for the tier chosen by CheckAllBoxes before the
			// player sees the view.
			CheckAvailableBoxes();

			UI_Manager.instance.PlayerUIHolder.alpha = 0;
			UI_Manager.instance.PlayerUI[0].BossCurrencyHolder.gameObject.SetActive(false);
			glowObject.SetActive(false);
			UI_Manager.instance.lastselect = null;

			AudioHQ.instance.Play_SX_UI_Patch_Note();
			// curSelection is passed as the audio loot type, which relies on indexes 0 to 3
			// matching the enum.
			AudioHQ.instance.SetState_Player_Loot_Type((Loot.LootBoxTypes)curSelection);

			PlayersManagementSystem.instance.DisableAllPlayersMovement();
		}

		public override void LeaveSelect ()
		{
			if (AudioHQ.instance)
				AudioHQ.instance.Play_SX_UI_Patch_Note();

			BackButton.alpha = 0;
			Button.alpha = 0;
			SwapButton.alpha = 0;

			AmountText.text = "";

			UI_Manager.instance.PlayerUIHolder.alpha = 1;
			UI_Manager.instance.PlayerUI[0].BossCurrencyHolder.gameObject.SetActive(true);
			UI_Manager.instance.currentState = UI_Manager.UIState.None;

			// Re-runs tier selection on exit so the idle box and glow reflect boxes spent during
			// the visit.
			if (CheckAllBoxes())
				glowObject.SetActive(true);
			
			PlayersManagementSystem.instance.EnableAllPlayersMovement();
		}

		public override void ChangeShown ()
		{
			if (AudioHQ.instance)
			{
				AudioHQ.instance.Play_SX_UI_Lootchest_Next();
				AudioHQ.instance.SetState_Player_Loot_Type((Loot.LootBoxTypes)curSelection);
			}

			CheckAvailableBoxes();
		}

		/// <summary>
		/// Only indexes 0 to 3 are handled; another value leaves canOpen as it was.
		/// </summary>
		private void CheckAvailableBoxes ()
		{
			switch (curSelection)
			{
				case 0:
					if (PlayerItemManager.GameData.CommonLootBoxes > 0)
					{
						AmountText.text = PlayerItemManager.GameData.CommonLootBoxes.ToString();
						canOpen = true;
					}
					else
					{
						canOpen = false;
					}
					break;
				case 1:
					if (PlayerItemManager.GameData.UncommonLootBoxes > 0)
					{
						AmountText.text = PlayerItemManager.GameData.UncommonLootBoxes.ToString();
						canOpen = true;
					}
					else
					{
						canOpen = false;
					}
					break;
				case 2:
					if (PlayerItemManager.GameData.RareLootBoxes > 0)
					{
						AmountText.text = PlayerItemManager.GameData.RareLootBoxes.ToString();
						canOpen = true;
					}
					else
					{
						canOpen = false;
					}
					break;
				case 3:
					if (PlayerItemManager.GameData.EpicLootBoxes > 0)
					{
						AmountText.text = PlayerItemManager.GameData.EpicLootBoxes.ToString();
						canOpen = true;
					}
					else
					{
						canOpen = false;
					}
					break;
			}

			if (canOpen)
			{
				Button.alpha = 1;
				BackButton.alpha = 1;

				// The button is shown in both branches; only its label and colours tell whether
				// the tier can be opened.
				ButtonText.text = "Open";
				ButtonImage.color = new Color(1f, 1f, 1f);
				ButtonText.color = new Color(0.784f, 0.784f, 0.784f);

				objects[curSelection].GetComponentInChildren<Animator>().speed = 1f;
				objects[curSelection].SetActive(true);
				
				MeshRenderer[] meshi = objects[curSelection].GetComponentsInChildren<MeshRenderer>();
				for (int j = 0; j < meshi.Length; j++)
					meshi[j].material = DefaultMat;
			}
			else
			{
				// An empty tier shows the text None and a frozen box with the empty material
				// instead of a zero count.
				AmountText.text = "None";
				Button.alpha = 1;
				BackButton.alpha = 1;
				
				ButtonText.text = "Unavailable";
				ButtonImage.color = new Color(0.153f, 0.153f, 0.153f);
				ButtonText.color = new Color(0.243f, 0.243f, 0.243f);

				objects[curSelection].GetComponentInChildren<Animator>().speed = 0f;

				MeshRenderer[] meshi = objects[curSelection].GetComponentsInChildren<MeshRenderer>();
				for (int j = 0; j < meshi.Length; j++)
					meshi[j].material = EmptyMat;
			}
		}

		private void UseBox ()
		{
			switch (curSelection)
			{
				case 0:
					// Only reached after AButton has checked canOpen, so the count is at least 1
					// before the decrement.
					PlayerItemManager.GameData.CommonLootBoxes -= 1;
					break;
				case 1:
					PlayerItemManager.GameData.UncommonLootBoxes -= 1;
					break;
				case 2:
					PlayerItemManager.GameData.RareLootBoxes -= 1;
					break;
				case 3:
					PlayerItemManager.GameData.EpicLootBoxes -= 1;
					break;
			}

			tTable.checkBox();
		}

		public override void AButton ()
		{
			// Refuses a second open while the animator is still in its Open state, while a close
			// is running, or when the tier is empty.
			if (!objects[curSelection].GetComponentInChildren<Animator>().GetBool("Open") && !resettingBox && canOpen)
			{
				UseBox();

				AudioHQ.instance.Play_SX_UI_Lootchest_Open();
				objects[curSelection].GetComponentInChildren<Animator>().SetBool("Open", true);
				
				openingLootbox = true;
				// From here on ButtonInput routes Submit to AButton_Special instead of AButton.
				specialInput = true;
				
				Button.alpha = 0;
				BackButton.alpha = 0;
				SwapButton.alpha = 0;

				AmountText.text = "";
			}
		}

		public override void AButton_Special ()
		{
			// Only acts after Show has finished, which is when the Continue label is up.
			if (!openingLootbox && !resettingBox)
			{
				if (AudioHQ.instance)
					AudioHQ.instance.Play_SX_UI_Lootchest_Close();

				Button.alpha = 0;
				BackButton.alpha = 0;

				resettingBox = true;
				// resettingBox is set before the close starts so another Submit cannot start it
				// again.
				StartCloseBox();
			}
		}

		public void BoxOpened ()
		{
			// The same entry point serves both phases: a call while not opening is taken as the
			// end of the close, and starts CloseBox.
			if (!openingLootbox)
			{
				StartCoroutine(CloseBox());
				return;
			}

			// The offering is fetched before the tier check below, so zeroing a count does not
			// change this opening's rewards.
			List<Loot.LootBoxLoot> offering = Loot.LootManager.GetLootBoxLoot((Loot.LootBoxTypes)curSelection);

			switch ((Loot.LootBoxTypes)curSelection)
			{
				case Loot.LootBoxTypes.Common:
					// When no item of the tier's category is both allowed in the build and still
					// locked, the remaining boxes of that tier are zeroed; for example, once every
					// allowed weapon is unlocked the Epic count becomes 0.
					if (PlayerItemManager.GameData.MASTER_ARMORDYE_LIST.FindAll(val => {
						return val.AllowInBuild && !val.IsUnlocked;
					}).Count <= 0)
						PlayerItemManager.GameData.CommonLootBoxes = 0;
					break;
				case Loot.LootBoxTypes.Uncommon:
					if (PlayerItemManager.GameData.MASTER_PASSIVE_BONUSES_LIST.FindAll(val => {
						return val.AllowInBuild && !val.IsUnlocked;
					}).Count <= 0)
						PlayerItemManager.GameData.UncommonLootBoxes = 0;
					break;
				case Loot.LootBoxTypes.Rare:
					if (PlayerItemManager.GameData.MASTER_ARMORPIECES_LIST.FindAll(val => {
						return val.AllowInBuild && !val.IsUnlocked;
					}).Count <= 0)
						PlayerItemManager.GameData.RareLootBoxes = 0;
					break;
				case Loot.LootBoxTypes.Epic:
					if (PlayerItemManager.GameData.MASTER_WEAPONS_LIST.FindAll(val => {
						return val.AllowInBuild && !val.IsUnlocked;
					}).Count <= 0)
						PlayerItemManager.GameData.EpicLootBoxes = 0;
					break;
			}

			for (int i = 0; i < Canvi.Length; i++)
			{
				// Cards beyond the offering's size are hidden, so a two-item offering leaves any
				// later slots inactive.
				if (i < offering.Count)
				{
					Canvi[i].gameObject.SetActive(true);
					Canvi[i].alpha = 0;
					
					// The keycode is the default label; runes and weapons swap it for their
					// matching master-list entry when one is found.
					Texti[i].text = offering[i].Keycode;

					if (offering[i].Type == Loot.LootBoxLoot.LootType.Rune)
					{
						CanBeTexti[i].text = "Can now be found on weapons in the world";
						for (int j = 0; j < PlayerItemManager.GameData.MASTER_PASSIVE_BONUSES_LIST.Count; j++)
						{
							if (PlayerItemManager.GameData.MASTER_PASSIVE_BONUSES_LIST[j].Keycode == offering[i].Keycode)
							{
								Texti[i].text = PlayerItemManager.GameData.MASTER_PASSIVE_BONUSES_LIST[j].Description;
								break;
							}
						}
					}
					else if (offering[i].Type == Loot.LootBoxLoot.LootType.Weapon)
					{
						CanBeTexti[i].text = "Can now be found " + '\n' + " in the world";
						for (int j = 0; j < PlayerItemManager.GameData.MASTER_WEAPONS_LIST.Count; j++)
						{
							if (PlayerItemManager.GameData.MASTER_WEAPONS_LIST[j].Keycode == offering[i].Keycode)
							{
								Texti[i].text = PlayerItemManager.GameData.MASTER_WEAPONS_LIST[j].DisplayName;
								break;
							}
						}
					}
					else if (offering[i].Type == Loot.LootBoxLoot.LootType.Armor)
					{
						if (offering[i].Keycode.Contains(" Head"))
						{
							// Armor labels rename the slot word, so a keycode ending in " Head"
							// reads "... Helmet"; a keycode with none of these words keeps its
							// keycode.
							Texti[i].text = offering[i].Keycode.Replace(" Head", " Helmet");
						}
						else if (offering[i].Keycode.Contains(" Shoulders"))
						{
							Texti[i].text = offering[i].Keycode.Replace(" Shoulders", " Spaulders");
						}
						else if (offering[i].Keycode.Contains(" Arms"))
						{
							Texti[i].text = offering[i].Keycode.Replace(" Arms", " Gauntlets");
						}
						else if (offering[i].Keycode.Contains(" Chest"))
						{
							Texti[i].text = offering[i].Keycode.Replace(" Chest", " Cuirass");
						}
						else if (offering[i].Keycode.Contains(" Legs"))
						{
							Texti[i].text = offering[i].Keycode.Replace(" Legs", " Greaves");
						}

						CanBeTexti[i].text = "Can now be equipped at the armor shop";
					}
					else if (offering[i].Type == Loot.LootBoxLoot.LootType.Dye)
					{
						CanBeTexti[i].text = "Can be applied to armor at the dye shop";
					}

					// Runes and weapons are coloured by their Class; other types use entry 0, and
					// armor is then overridden to entry 2.
					if (offering[i].Type == Loot.LootBoxLoot.LootType.Rune || offering[i].Type == Loot.LootBoxLoot.LootType.Weapon)
						Texti[i].color = UI_Manager.instance.RarityColors[(int)offering[i].Class];
					else
						Texti[i].color = UI_Manager.instance.RarityColors[0];

					if (offering[i].Type == Loot.LootBoxLoot.LootType.Armor)
						Texti[i].color = UI_Manager.instance.RarityColors[2];

					Imagi[i].sprite = offering[i].Icon;
				}
				else
				{
					Canvi[i].gameObject.SetActive(false);
				}
			}
			
			// Reads offering[0], so the offering must not be empty, and that first item's type
			// picks the sound for every card in the reveal.
			StartCoroutine(Show(offering.Count, offering[0].Type));
		}

		IEnumerator Show (int lootCount, Loot.LootBoxLoot.LootType t)
		{
			// Each card takes 0.75 seconds (a 0.6 second spline, then the burst and card, then
			// 0.15 seconds), so three rewards take 2.25 seconds before Continue appears.
			for (int i = 0; i < lootCount; i++)
			{
				Splines[i].Emit(true);

				switch (t)
                {
					case Loot.LootBoxLoot.LootType.Armor:
						{
							AudioHQ.instance.Play_SX_Milera_Loot_Armor_Unlocked(gameObject);
							break;
						}
					case Loot.LootBoxLoot.LootType.Dye:
						{
							AudioHQ.instance.Play_SX_Milera_Loot_Dye_Unlocked(gameObject);
							break;
						}
					case Loot.LootBoxLoot.LootType.Rune:
						{
							AudioHQ.instance.Play_SX_Milera_Loot_Enchantment_Unlocked(gameObject);
							break;
						}
					case Loot.LootBoxLoot.LootType.Weapon:
						{
							AudioHQ.instance.Play_SX_Milera_Loot_Sword_Unlocked(gameObject);
							break;
						}
				}

				yield return new WaitForSeconds(0.6f);

				Explosions[i].Emit(true);
				Canvi[i].alpha = 1;

				yield return new WaitForSeconds(0.15f);
			}

			Button.alpha = 1;
			ButtonText.text = "Continue";

			// Clearing the flag is what lets AButton_Special accept Continue.
			openingLootbox = false;
		}

		void StartCloseBox ()
		{
			// Hides every card slot and stops its particles, not just the ones used by this
			// opening.
			for (int i = 0; i < Canvi.Length; i++)
			{
				Canvi[i].alpha = 0;
				Splines[i].Emit(false);
				Explosions[i].Emit(false);
			}

			objects[curSelection].GetComponentInChildren<Animator>().SetBool("Open", false);
		}

		IEnumerator CloseBox ()
		{
			float timeSoFar = 0f;

			// Each step moves a growing fraction, timeSoFar / 0.4, of the remaining distance
			// toward the target; the value snaps once within 0.01, and the fraction reaches 1 at
			// 0.4 seconds, so the shrink ends by then.
			while (Parent.transform.localScale != Vector3.zero)
			{
				Parent.transform.localScale = Vector3.Lerp(Parent.transform.localScale, Vector3.zero, timeSoFar / 0.4f);
				if (Vector3.Distance(Parent.transform.localScale, Vector3.zero) < 0.01f)
					Parent.transform.localScale = Vector3.zero;

				timeSoFar += Time.deltaTime;
				yield return null;
			}

			// If this tier is now empty, another tier is chosen while Parent is at zero scale, so
			// the switch is not seen.
			switch(curSelection){
                case 0:
                    if (PlayerItemManager.GameData.CommonLootBoxes == 0) CheckAllBoxes();
                    break;
                case 1:
                    if (PlayerItemManager.GameData.UncommonLootBoxes == 0) CheckAllBoxes();
                    break;
                case 2:
                    if (PlayerItemManager.GameData.RareLootBoxes == 0) CheckAllBoxes();
                    break;
                case 3:
                    if (PlayerItemManager.GameData.EpicLootBoxes == 0) CheckAllBoxes();
                    break;
            }

			CheckAvailableBoxes();

			// A 0.25 second pause at zero scale comes before the box grows back the same way.
			yield return new WaitForSeconds(0.25f);

			timeSoFar = 0f;

			while (Parent.transform.localScale != Vector3.one)
			{
				Parent.transform.localScale = Vector3.Lerp(Parent.transform.localScale, Vector3.one, timeSoFar / 0.4f);
				if (Vector3.Distance(Parent.transform.localScale, Vector3.one) < 0.01f)
					Parent.transform.localScale = Vector3.one;

				timeSoFar += Time.deltaTime;
				yield return null;
			}

			AmountText.enabled = true;

			SwapButton.alpha = 1;
			BackButton.alpha = 1;

			// Both flags are cleared last, so AButton and normal button routing only resume once
			// the box is back at full size.
			resettingBox = false;
			specialInput = false;
		}
	}
}
