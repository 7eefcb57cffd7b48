// The boss lair as the dungeon and training scenes hold it (BossLair): each boss slot holds its prefab from Resources/Bosses, asleep
// until the lair spawns it (a boss's variants share its prefab), and each
// boss's refs hold its room, colour LUT, intro camera spot and the two spots where the exit portals open.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Bosses;
using UnityEngine;

public static class BossLairScene
{
    const int WallLayer = 9;   // the walls' layer, in the turtles' wallLayers (512)

    static readonly Dictionary<string, string> prefabs = new Dictionary<string, string>
    {
        ["wormBoss"] = "WormBoss", ["mechaWormBoss"] = "WormBoss", ["iceWormBoss"] = "WormBoss", ["snakeBoss"] = "CoastalWormBoss",
        ["forestDragonBoss"] = "GrasslandsTurtleBoss", ["turtleBoss"] = "TurtleBoss", ["iceDragonBoss"] = "TundraTurtleBoss",
        ["spawnerBoss"] = "SpawnerBoss", ["ruinsSpawnerBoss"] = "SpawnerBoss", ["tundraSpawnerBoss"] = "TundraSpawnerBoss",
        ["forestGolemBoss"] = "GolemBoss", ["golemBoss"] = "GolemBoss", ["mountainGolemBoss"] = "GolemBoss",
        ["builderBoss"] = "BuilderBoss", ["sandDunesBuilderBoss"] = "BuilderBoss", ["keepBuilderBoss"] = "BuilderBoss",
        ["dieBoss"] = "DieBoss", ["keepDiceBoss"] = "DieBoss", ["machineBoss"] = "MachineBoss", ["foundryBoss"] = "FoundryBoss",
        ["plantBoss"] = "TentacleBoss", ["krakenBoss"] = "TentacleBoss", ["finalBoss"] = "Adjudicator",
    };

    /// <summary>Creates the lair (inactive, with the other components given) for the caller to place and activate.</summary>
    public static GameObject Create(params Type[] components)
    {
        // BossLair is listed first. SceneWiring fills its null GameObject slots with empty
        // placeholders, and the prefab bosses below replace them.
        GameObject go = SceneWiring.Create("BossLair", new[] { typeof(BossLair) }.Concat(components).ToArray());
        BossLair lair = go.GetComponent<BossLair>();
        FieldInfo[] fields = typeof(BossLair).GetFields();
        foreach (FieldInfo refsField in fields.Where(f => f.FieldType == typeof(BossRefs)))
        {
            // Each BossRefs field must pair with exactly one GameObject field, named X for XRefs
            // or XBossRefs. Single throws when there is none or there are two.
            FieldInfo slot = fields.Single(f => f.FieldType == typeof(GameObject) && (refsField.Name == f.Name + "Refs" || refsField.Name == f.Name + "BossRefs"));
            // A slot missing from the table keeps its empty placeholder, so it gets no turtle and
            // no pillars.
            if (prefabs.TryGetValue(slot.Name, out string prefab))
            {
                // Destroy takes effect at the end of the frame, and the slot points at the new
                // boss before then.
                UnityEngine.Object.Destroy((GameObject)slot.GetValue(lair));
                GameObject boss = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Bosses/" + prefab), go.transform);
                // The boss stands ten units in front of the lair's centre, the same spot as the
                // intro pan.
                boss.transform.localPosition = new Vector3(0, 0, 10);
                slot.SetValue(lair, boss);
            }
            var refs = (BossRefs)refsField.GetValue(lair);
            TurtleBossController turtle = ((GameObject)slot.GetValue(lair)).GetComponent<TurtleBossController>();
            // The room gets pillars only when the slot's boss has a TurtleBossController.
            refs.gameObjects = new[] { Room(Spot(go, slot.Name + "Room", Vector3.zero), turtle) };
            if (turtle)   // a charging turtle may fall at a wall: its treasure drops in the middle of its room
                turtle.treasureSpawnLocation = Spot(go, slot.Name + "Treasure", new Vector3(0, 0, 5));
            // Every boss's refs get their own pair of spots, all named End0 and End1. They sit 10
            // apart, 6 units behind the lair's centre.
            refs.endTeleporterSpots = new[] { Spot(go, "End0", new Vector3(-5, 0, -6)), Spot(go, "End1", new Vector3(5, 0, -6)) };
            refs.introPanSpot = Spot(go, "Pan", new Vector3(0, 0, 10));
            // The LUT is looked up by slot name; Resources.Load gives null when there is no such
            // texture.
            refs.LUT = Resources.Load<Texture2D>("LUT/" + slot.Name);
        }
        return go;
    }

    /// <summary>The Tombs seal beside the lair: a spot and a seal piece per track, and its way out, a portal to the run's results
    /// (isTombsSealTeleporter), closed until the seal lights up.</summary>
    public static void TombsSeal(TombsSealEvents seal)
    {
        // There are three tracks, with spots at x -4, 0 and 4 (track * 4 - 4) at z 60, and their
        // pieces 6 units further out at z 66.
        seal.tpSpots = new Transform[3];
        seal.sealPieces = new GameObject[3];
        for (int track = 0; track < 3; track++)
        {
            seal.tpSpots[track] = Spot(seal.gameObject, "SealSpot" + track, new Vector3(track * 4 - 4, 0, 60));
            seal.sealPieces[track] = Spot(seal.gameObject, "SealPiece" + track, new Vector3(track * 4 - 4, 0, 66)).gameObject;
            seal.sealPieces[track].SetActive(false);
        }
        seal.exitPortal = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Environment/PortalDoor"), seal.transform);
        seal.exitPortal.SetActive(false);
        // The portal stands at z 64, between the spots and the seal pieces.
        seal.exitPortal.transform.localPosition = new Vector3(0, 0, 64);
        seal.exitPortal.GetComponent<DistortPortal>().isTombsSealTeleporter = true;
    }

    // The boss's room: its four walls (the game's walls, on the walls' layer, which a charging boss stops at) around the boss and the
    // players' spot; a turtle's room holds the pillars that stun it when its charge breaks one
    static GameObject Room(Transform room, bool pillars)
    {
        // The walls are centred on z 5 and sit 21 units out each way. The room spans x -21..21 and
        // z -16..26, and the 42-long walls meet at the corners.
        foreach (Vector3 side in new[] { Vector3.forward, Vector3.back, -Vector3.right, Vector3.right })
        {
            Transform wall = Spot(room.gameObject, "Wall", new Vector3(0, 2, 5) + side * 21);
            wall.gameObject.layer = WallLayer;
            wall.gameObject.tag = "Wall";
            // The forward and back walls (x == 0) run along x, and the side walls run along z.
            wall.gameObject.AddComponent<BoxCollider>().size = side.x == 0 ? new Vector3(42, 4, 1) : new Vector3(1, 4, 42);
        }
        // The pillars stand at x ±9 and z -3 or 13, symmetric about the room's centre at z 5.
        if (pillars)
            foreach (Vector3 spot in new[] { new Vector3(-9, 0, -3), new Vector3(9, 0, -3), new Vector3(-9, 0, 13), new Vector3(9, 0, 13) })
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Bosses/Parts/TurtlePillar"), room).transform.localPosition = spot;
        return room.gameObject;
    }

    static Transform Spot(GameObject parent, string name, Vector3 position)
    {
        var spot = new GameObject(name).transform;
        // worldPositionStays is false, so the position below is relative to the parent.
        spot.SetParent(parent.transform, false);
        spot.localPosition = position;
        return spot;
    }
}
