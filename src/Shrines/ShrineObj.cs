/*
 * Marks a shrine spot. It registers with ShrineManager on Awake and, once given a type, spawns
 * that type's statue from Resources as a child, plus two hidden overlays. Both overlays are handed
 * to the statue's ShrineBase, and the type overlay is also added to the dungeon's shrineOverlays.
 */
using UnityEngine;

namespace Shrines
{
    public class ShrineObj : MonoBehaviour
    {
        private ShrineType Type;

        private void Awake()
        {
            ShrineManager.Shrines.Add(this);
        }
        public void SetShrine(ShrineType type)
        {
            Type = type;

            // Chance and Soul have statue paths here, although SetShrineList never puts them in
            // the pool.
            string path = "Shrines/";
            switch (Type)
            {
                case ShrineType.Trade:
                    path += "DungeonShrineTradeStatue";
                    break;
                case ShrineType.Regular:
                    path += "DungeonShrineRegularStatue";
                    break;
                case ShrineType.SacrificeH:
                    path += "DungeonShrineSacrificeHStatue";
                    break;
                case ShrineType.SacrificeA:
                    path += "DungeonShrineSacrificeAStatue";
                    break;
                case ShrineType.Gambler:
                    path += "DungeonShrineGamblerStatue";
                    break;
                case ShrineType.Challenge:
                    path += "DungeonShrineChallengeStatue";
                    break;
                case ShrineType.Chance:
                    path += "DungeonShrineChanceStatue";
                    break;
                case ShrineType.Soul:
                    path += "DungeonShrineSoulStatue";
                    break;
            }
            GameObject shrine = Instantiate(Resources.Load<GameObject>(path), transform.position, Quaternion.identity) as GameObject;
            // The overlay name is built from the enum name, so Trade loads UI/ShrineOverlayTrade;
            // every type needs a prefab with a matching name.
            GameObject overlay = Instantiate(Resources.Load<GameObject>("UI/ShrineOverlay" + Type), transform.position, Quaternion.identity) as GameObject;
            GameObject usedOverlay = Instantiate(Resources.Load<GameObject>("UI/ShrineOverlayUsed"), transform.position, Quaternion.identity) as GameObject;
            DungeonData.LocalDungeonData.instance.shrineOverlays.Add(overlay);
            overlay.SetActive(false);
            usedOverlay.SetActive(false);
            shrine.GetComponent<ShrineBase>().Overlay = overlay;
            shrine.GetComponent<ShrineBase>().UsedOverlay = usedOverlay;
            shrine.transform.SetParent(transform);
            // Zeroing the local rotation after parenting makes the statue face the same way as
            // this spot.
            shrine.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }
}
