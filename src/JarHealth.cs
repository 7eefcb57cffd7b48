/*
 * A breakable prop that acts only on its first accepted smash. It hides itself, detaches and shows
 * a broken replacement object, and plays a break sound chosen by audioType. It may then spawn
 * pickups before it removes itself through the pool or Destroy. Cat-tail props hand the broken
 * object to ShrapnelManager and leave early with no loot. Loot checks run in this order: dungeon
 * crate loot, then tutorial health and shield pickups, then a one-in-ten currency drop.
 */
using UnityEngine;

public class JarHealth : MonoBehaviour
{
   public GameObject breakTargert;

    public bool isCatTail;
    public bool spawnLoot;
    public bool spawnCores;
    public bool isTutObj;
    public bool ignorePlayer;
    public enum AudioType
    {
        NoSound,
        Wood,
        Ceramic,
        Glass,
        Plant,
        Metal,
        Crystal,
        Mushroom,
    }
    public AudioType audioType;
    /// <summary>
    /// Set on the first accepted Smash so that later calls return at once. It is set even when
    /// breakTargert is unassigned, and in that case nothing else happens.
    /// </summary>
    private bool alreadyTriggered;

    public void Smash(bool player)
    {
        // A smash with player true is rejected before the flag is set. A later non-player smash
        // can therefore still break an ignorePlayer prop.
        if(alreadyTriggered || (ignorePlayer && player))
        {
            return;
        }
        alreadyTriggered = true;

        if(breakTargert)
        {
            PlayerData.PlayerDataManager.instance.AddBreakable();
            gameObject.SetActive(false);
            breakTargert.SetActive(true);
            // Unparenting keeps the broken object in the scene after this object is deactivated
            // and removed below.
            breakTargert.gameObject.transform.parent = null;
            GameObject shrapnel = breakTargert;

            // Only broken objects with an ExplosionTest somewhere in their hierarchy are
            // registered as shrapnel.
            if (breakTargert.GetComponentInChildren<ExplosionTest>())
            {
                ShrapnelManager.Get.AddShrapnel(shrapnel);
            }

            if (AudioHQ.instance)
            {
                switch (audioType)
                {
                    case AudioType.NoSound:
                        break;
                    case AudioType.Wood:
                        AudioHQ.instance.Play_SX_Grassland_Break_ToolRack(breakTargert);
                        break;
                    case AudioType.Ceramic:
                        AudioHQ.instance.Play_SX_Grassland_Break_Pot(breakTargert);
                        break;
                    case AudioType.Glass:
                        AudioHQ.instance.Play_SX_Milera_Glass_Breaking(breakTargert);
                        break;
                    case AudioType.Plant:
                        AudioHQ.instance.Play_SX_Grassland_Break_TallGrass(breakTargert);
                        break;
                    case AudioType.Metal:
                        AudioHQ.instance.Play_SX_Milera_Machine_Breaking(breakTargert);

                        break;
                    case AudioType.Crystal:
                        AudioHQ.instance.Play_SX_Milera_Rock_Crystals_Breaking(breakTargert);
                        break;
                    case AudioType.Mushroom:
                        AudioHQ.instance.Play_SX_Milera_Mushroom_Cut(breakTargert);
                        break;
                }
            }
            // Cat-tail props skip every loot branch and the crate-smash sound below.
            if (isCatTail)
            {
                ShrapnelManager.Get.AddCatTail(shrapnel);
                if (GetComponent<DralaVia.Pooling.PoolID>())
                {
                    DralaVia.Pooling.ObjectPoolingManager.instance.Destroy(gameObject);
                }
                else
                {
                    Destroy(gameObject);
                }
                return;
            }
          

            // Tutorial objects with spawnLoot fall to the next branch instead, which drops one
            // health and one shield pickup at height 1.75.
            if (spawnLoot && !isTutObj)
            {
                // In an aberrant room the special pickup drops once. Resetting the room type to
                // None makes the next crate in that room drop normal loot.
                if (DungeonData.LocalDungeonData.instance && DungeonData.LocalDungeonData.instance.CurrentRoom._Type == DungeonData.RoomTypes.Abberant)
                {
                    Loot.LootManager.SpawnPickupAberrant(transform.position);
                    DungeonData.LocalDungeonData.instance.CurrentRoom._Type = DungeonData.RoomTypes.None;
                }
                else
                {
                    Loot.LootManager.SpawnPickup(transform.position);
                }
                PlayerData.PlayerDataManager.instance.Analytics.AddCrate();
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Crate_Smash(breakTargert);
                }
            }
            else if (isTutObj && spawnLoot)
            {
                DralaVia.Pooling.ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Health"), new Vector3(transform.position.x, 1.75f, transform.position.z), Quaternion.identity);
                DralaVia.Pooling.ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Shield"), new Vector3(transform.position.x, 1.75f, transform.position.z), Quaternion.identity);
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Crate_Smash(breakTargert);
                }
            }
            else if (spawnCores && UnityEngine.Random.Range(0, 10) == 0)
            {
                DralaVia.Pooling.ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Currency"), new Vector3(transform.position.x, 0.5f, transform.position.z), Quaternion.identity);
            }

            // Instances with a PoolID go back to the pool; others are destroyed.
            if (GetComponent<DralaVia.Pooling.PoolID>())
            {
                DralaVia.Pooling.ObjectPoolingManager.instance.Destroy(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
