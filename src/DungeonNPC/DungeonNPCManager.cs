/*
 * Sets up a randomly dressed dungeon NPC and defines the teleporter-charging NPC. On Start,
 * DungeonNPCmanager shows one random adventurer model and caches the first child Animator.
 * ChooseType then picks an NPC behaviour, gives it that animator and picks three dye values, each
 * from an enum ordinal band tied to the behaviour. SetColor applies those dyes to every armor
 * piece under the animator, and only then is the chosen behaviour component enabled.
 * DungeonSkipNPC spends boss currency to charge the portal in two stages, each raising the track
 * and difficulty.
 */
using ArmorColors;
using DungeonData;
using DungeonNPC;
using PlayerData;
using PlayerItems;
using UnityEngine;

public class DungeonNPCmanager : MonoBehaviour
{
    [Header("Types")]
    public SacrificeArmorNPC ArmorNPC;
    public SacrificeHealthNPC HealthNPC;
    public SpendCoresNPC CoresNPC;
    public WeaponMatchNPC WeaponNPC;
    public GameObject[] Adventurers;
    private Animator animator;
    [HideInInspector]
    public ArmorColorSetPiece[] armors;
    private ColorsToSet primaryColor;
    private ColorsToSet secondaryColor;
    private ColorsToSet tertiaryColor;

    private void Start()
    {
        // Integer Random.Range excludes its maximum, so the index is 0 to Length-1 and exactly one
        // adventurer stays active.
        int adventurer = Random.Range(0, Adventurers.Length);
        for (int i = 0; i < Adventurers.Length; i++)
        {
            if (i == adventurer)
            {
                Adventurers[i].SetActive(true);
            }
            else
            {
                Adventurers[i].SetActive(false);
            }
        }
        // This must run before ChooseType, which hands this animator to the chosen NPC and has
        // SetColor search for armor pieces beneath it.
        animator = GetComponentInChildren<Animator>();
        ChooseType();
    }
    public void SetSeed()
    {
        // The index is post-incremented, so repeated calls give consecutive seeds: seed 100 with
        // index 2 seeds 102 and leaves index 3. Only random calls made after this one follow the
        // seed.
        Random.seed = SeedManager.seed + SeedManager.seedindex++;
    }

    private void ChooseType()
    {
        int type = Random.Range(0, 3);
        switch (type)
        {
            case 0:
                ArmorNPC.animator = animator;
                // Integer Random.Range excludes its maximum, so this picks ordinal 22, 23 or 24.
                // Each branch draws its three dyes from its own ordinal bands.
                primaryColor = (ColorsToSet)Random.Range(22, 25);
                secondaryColor = (ColorsToSet)Random.Range(0, 5);
                tertiaryColor = (ColorsToSet)Random.Range(0, 5);
                SetColor();
                // The behaviour is enabled only after its animator and colors are set.
                ArmorNPC.enabled = true;
                break;
            case 1:
                HealthNPC.animator = animator;
                primaryColor = (ColorsToSet)Random.Range(6, 9);
                secondaryColor = (ColorsToSet)Random.Range(13, 17);
                tertiaryColor = (ColorsToSet)Random.Range(13, 17);
                SetColor();
                HealthNPC.enabled = true;
                break;
            case 2:
                CoresNPC.animator = animator;
                primaryColor = (ColorsToSet)Random.Range(18, 21);
                secondaryColor = (ColorsToSet)Random.Range(29, 34);
                tertiaryColor = (ColorsToSet)Random.Range(29, 34);
                SetColor();
                CoresNPC.enabled = true;
                break;
            case 3:
                WeaponNPC.animator = animator;
                primaryColor = (ColorsToSet)Random.Range(0, 5);
                secondaryColor = (ColorsToSet)Random.Range(9, 13);
                tertiaryColor = (ColorsToSet)Random.Range(9, 13);
                SetColor();
                WeaponNPC.enabled = true;
                break;
        }
    }

    private void SetColor()
    {
        // The pieces are kept in the public armors field. Every piece gets the same three dyes,
        // converted from enum values by PlayerItemManager.
        armors = animator.GetComponentsInChildren<ArmorColorSetPiece>();

        for (int i = 0; i < armors.Length; i++)
        {
            armors[i].PrimaryDye = PlayerItemManager.GetDyeFromEnum(primaryColor);
            armors[i].SecondaryDye = PlayerItemManager.GetDyeFromEnum(secondaryColor);
            armors[i].TertiaryDye = PlayerItemManager.GetDyeFromEnum(tertiaryColor);
            // This is called after all three dyes are assigned, so the mesh picks up the full set
            // at once.
            armors[i].SetMeshColors();
        }
    }
}

namespace DungeonNPC
{
    public class DungeonSkipNPC : DungeonNPCBase
    {
        [SerializeField]
        private DistortPortal distortPortal;
        [SerializeField]
        private GameObject chaosCrystal1, chaosCrystal2;
        /// <summary>
        /// This marks the first charge as done. It is never cleared here, so the second and later
        /// uses all take the super-charge branch.
        /// </summary>
        private bool Overcharged = false;
        private int Cost = 1;

        protected override void Awake()
        {
            base.Awake();
        }

        public override bool CheckAble()
        {
            // The NPC is usable when the balance covers Cost: with Cost 1, a balance of 1 passes
            // and 0 fails.
            if (PlayerDataManager.instance.Data.BossCurrency - Cost >= 0)
            {
                return true;
            }
            return false;
        }

        public override void SelectObject()
        {
            PlayerDataManager.instance.Data.BossCurrency -= Cost;
            // The UI shows the new balance right after the deduction.
            UI.UI_Manager.instance.UpdateBossCurrency(PlayerDataManager.instance.Data.BossCurrency);
            if (!Overcharged)
            {
                Overcharged = true;
                conversation[0].Dialogue = conversation[3].Dialogue;
                UI.UI_Manager.instance._NotificationUI.Notification("Teleporter Over-charged");
                // These static settings raise the track and difficulty for what follows. The
                // second stage raises them again.
                PlayerDataManager._CurrentTrack = PlayerDataManager.TrackTypes.Coastal;
                PlayerDataManager._CurrentDifficulty = PlayerDataManager.DifficultyTypes.Hard;
                distortPortal.OverChargePortal(0);
                endConvo = responseConvo[0];
                chaosCrystal1.SetActive(true);
            }
            else if (Overcharged)
            {
                UI.UI_Manager.instance._NotificationUI.Notification("Teleporter Super-charged");
                PlayerDataManager._CurrentTrack = PlayerDataManager.TrackTypes.Mountain;
                PlayerDataManager._CurrentDifficulty = PlayerDataManager.DifficultyTypes.Insane;
                distortPortal.OverChargePortal(1);
                endConvo = responseConvo[1];
                chaosCrystal2.SetActive(true);
            }
            animator.SetTrigger(UseAnim);
            // Every use, in either stage, sets this flag and plays the trigger animation.
            PlayerManager.BossDamageTaken = true;
            // The sound plays only when an AudioHQ instance exists.
            if (AudioHQ.instance)
            {
                AudioHQ.instance.Play_SX_Player_Teleporter_Placed();
            }
        }
    }
}
