/*
 * Runs an NPC that starts co-op when selected, or ends it if co-op is already on. In Start, if
 * co-op is active, it hides the NPC body, mesh and stand and switches to the already-in-co-op
 * dialogue. Otherwise it starts a coroutine that, after a short delay, dresses the NPC in the
 * second player's equipped armor and tints its mesh with a saved color.
 */
using PlayerItems;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DungeonNPC
{
    public class CoopToggleNPC : DungeonNPCBase
    {
        public GameObject NPC;
        public GameObject NPCSkinnedMesh;
        public GameObject Stand;
        /// <summary>
        /// Dialogue used in place of conversation while co-op is active.
        /// </summary>
        public DialogueManager.ConversationLineData[] conversationAlreadyCoop;

        /// <summary>
        /// Attachment points for each armor slot, passed to AddArmorPieceNPC.
        /// </summary>
        public List<Transform> headparent;
        public List<Transform> chestParent;
        public List<Transform> capeParent;
        public List<Transform> armsParents;
        public List<Transform> shouldersParents;
        public List<Transform> legsParents;

        protected override void Start()
        {
            base.Start();

            if (PlayerData.PlayerDataManager.coopMode)
            {
                this.NPC.gameObject.SetActive(false);
                this.NPCSkinnedMesh.gameObject.SetActive(false);
                this.conversation = this.conversationAlreadyCoop;
                this.Stand.SetActive(false);
            }
            else
            {
                StartCoroutine(this.SetArmor());
            }
        }

        private IEnumerator SetArmor()
        {
            // Waits a quarter second before the equipped armor is read.
            yield return new WaitForSeconds(.25f);

            // Index 1 is the second entry in EquippedArmorSet.
            PlayerArmorSet p2Set = PlayerItemManager.EquippedArmorSet[1];
            PlayerItemManager.AddArmorPieceNPC(p2Set.HeadPiece, this.headparent);
            PlayerItemManager.AddArmorPieceNPC(p2Set.ChestPiece, this.chestParent);
            PlayerItemManager.AddArmorPieceNPC(p2Set.ArmsPiece, this.armsParents);
            PlayerItemManager.AddArmorPieceNPC(p2Set.ShouldersPiece, this.shouldersParents);
            PlayerItemManager.AddArmorPieceNPC(p2Set.LegsPiece, this.legsParents);
            PlayerItemManager.AddArmorPieceNPC(p2Set.CapePiece, this.capeParent);

            Color tmpColor;
            // Uses "#666666" when no PlayerColor1 is saved, and leaves the tint alone if parsing
            // fails. Reading .material gives this renderer its own material instance.
            if (ColorUtility.TryParseHtmlString(PlayerPrefs.GetString("PlayerColor1", "#666666"), out tmpColor))
            {
                NPCSkinnedMesh.GetComponent<SkinnedMeshRenderer>().material.color = tmpColor;
            }
        }

        protected override void Awake()
        {
            base.Awake();
        }


        public override void SelectObject()
        {
            // Switches co-op to the opposite of its current state.
            if (PlayerData.PlayerDataManager.coopMode)
            {
                PlayersManagementSystem.instance.EndCoop();
            }
            else
            {
                PlayersManagementSystem.instance.StartCoop();

            }
            // Both branches end on the first response line.
            this.endConvo = this.responseConvo[0];
        }
    }
}
