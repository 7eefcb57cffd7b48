/*
 * Records one granted stat bonus and the add flag used when it is reapplied.
 */
using PlayerItems;

namespace Shrines
{
    public class ShrineEffect
    {
        public StatBonus r;
        public bool add;
    }
}
