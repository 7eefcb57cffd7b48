using UnityEngine;

namespace Traps
{
    // An object a room layout places in a dungeon room; the traps derive from it.
    public abstract class RoomObject : MonoBehaviour
    {
        protected void Awake()
        {
        }
    }
}
