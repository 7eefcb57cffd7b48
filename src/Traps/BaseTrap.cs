/*
 * Base for traps, holding the damage flag, delay and damage amount; each subclass implements Off
 * to stop its trap.
 */
using UnityEngine;

namespace Traps
{
    public abstract class BaseTrap : RoomObject
    {
        protected bool canDamage;
        protected float delay;
        protected int damageAmount;
        public abstract void Off();

        protected void Awake()
        {
            base.Awake();
        }
    }
}
