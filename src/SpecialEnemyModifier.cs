/*
 * Fires fixed patterns of projectiles through the inherited SpawnProjectile methods. Each pattern
 * is built from yaw offsets added to the object's current y rotation, and the x and z rotation are
 * dropped. Awake caches the EnemyData on the same object, and the bullet patterns read its
 * isSlowed flag, and in some cases its Overcharged flag, at the moment they fire. Awake must
 * therefore run before any bullet pattern is called. The explosive patterns differ only in their
 * spread angles and in the last number passed to Shoot_Explosive.
 */
using DralaVia.Pooling;
using UnityEngine;

public class SpecialEnemyModifier : SpawnProjectile {

    /// <summary>
    /// Filled by Awake. Every bullet pattern dereferences it, so a missing EnemyData component
    /// leaves it null and those calls fail.
    /// </summary>
    public EnemyData enemydata;

    private void Awake() {
        this.enemydata = this.GetComponent<EnemyData>();
    }

    public void ExplosiveDrop() {
        // A single shot straight ahead. Only the y angle is kept, so a body rotated (10,30,0)
        // fires at yaw 30 with no tilt.
        this.Shoot_Explosive(0.0f, 0.35f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y, 0.0f)), 0.0f);
    }

    public void SpecialAttack_ExplosiveDrop() {
        // Two shots at right angles to the facing, one on each side. With a yaw of 30 they go to
        // 120 and -60.
        this.Shoot_Explosive(0.0f, 0.35f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 90, 0.0f)), 75.0f);
        this.Shoot_Explosive(0.0f, 0.35f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y - 90, 0.0f)), 75.0f);
    }

    public void SpecialAttack_ExplosiveThrow() {
        // Eight shots 45 degrees apart form a full ring at 0, ±45, ±90, ±135 and 180 relative to
        // the facing.
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y, 0.0f)), 100.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 45.0f, 0.0f)), 100.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y - 45.0f, 0.0f)), 100.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 90.0f, 0.0f)), 100.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y - 90.0f, 0.0f)), 100.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 135.0f, 0.0f)), 100.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y - 135.0f, 0.0f)), 100.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 180.0f, 0.0f)), 100.0f);
    }

    public void SpecialAttack_ExplosiveThrow_Hard() {
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y, 0.0f)), 100.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 45.0f, 0.0f)), 100.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y - 45.0f, 0.0f)), 100.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 90.0f, 0.0f)), 100.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y - 90.0f, 0.0f)), 100.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 135.0f, 0.0f)), 100.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y - 135.0f, 0.0f)), 100.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 180.0f, 0.0f)), 100.0f);

        // This repeats the same eight directions with 400 instead of 100 as the last argument,
        // giving sixteen projectiles in two rings.
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y, 0.0f)), 400.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 45.0f, 0.0f)), 400.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y - 45.0f, 0.0f)), 400.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 90.0f, 0.0f)), 400.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y - 90.0f, 0.0f)), 400.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 135.0f, 0.0f)), 400.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y - 135.0f, 0.0f)), 400.0f);
        this.Shoot_Explosive(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 180.0f, 0.0f)), 400.0f);
    }

    public void Attack_Bullet() {
        // Two shots 25 degrees either side of the facing, 50 degrees apart. This is the only
        // pattern here with -0.2 as its first argument, and it passes the enemy's slow and
        // overcharge state straight through.
        this.Shoot_Directional(-0.2f, 1.0f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 25.0f, 0.0f)), enemydata.isSlowed, enemydata.Overcharged);
        this.Shoot_Directional(-0.2f, 1.0f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y - 25.0f, 0.0f)), enemydata.isSlowed, enemydata.Overcharged);
    }

    public void SpecialAttack_Bullet() {
        // Overcharged is passed as false here and in SpecialAttack_BulletThrow. Those two patterns
        // ignore overcharge, while Attack_Bullet and Automaton_Bullet pass it on.
        this.Shoot_Directional(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 90.0f, 0.0f)), enemydata.isSlowed, false);
        this.Shoot_Directional(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y - 90.0f, 0.0f)), enemydata.isSlowed, false);
    }

    public void SpecialAttack_BulletThrow() {
        // The same eight directions as the explosive ring, listed in a different order. Offsets
        // written as "+ -45" are simply -45.
        this.Shoot_Directional(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y, 0.0f)), enemydata.isSlowed, false);
        this.Shoot_Directional(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 45.0f, 0.0f)), enemydata.isSlowed, false);
        this.Shoot_Directional(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 90.0f, 0.0f)), enemydata.isSlowed, false);
        this.Shoot_Directional(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 135.0f, 0.0f)), enemydata.isSlowed, false);
        this.Shoot_Directional(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 180.0f, 0.0f)), enemydata.isSlowed, false);
        this.Shoot_Directional(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + -45.0f, 0.0f)), enemydata.isSlowed, false);
        this.Shoot_Directional(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + -90.0f, 0.0f)), enemydata.isSlowed, false);
        this.Shoot_Directional(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + -135.0f, 0.0f)), enemydata.isSlowed, false);
    }

    public void SpecialAttack_BulletThrow_Hard() {
        // Shoot_Directional_Split takes no overcharge argument. It fires the same eight directions
        // as SpecialAttack_BulletThrow, one call per direction.
        this.Shoot_Directional_Split(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y, 0.0f)), enemydata.isSlowed);
        this.Shoot_Directional_Split(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 45.0f, 0.0f)), enemydata.isSlowed);
        this.Shoot_Directional_Split(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 90.0f, 0.0f)), enemydata.isSlowed);
        this.Shoot_Directional_Split(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 135.0f, 0.0f)), enemydata.isSlowed);
        this.Shoot_Directional_Split(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 180.0f, 0.0f)), enemydata.isSlowed);
        this.Shoot_Directional_Split(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + -45.0f, 0.0f)), enemydata.isSlowed);
        this.Shoot_Directional_Split(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + -90.0f, 0.0f)), enemydata.isSlowed);
        this.Shoot_Directional_Split(0.0f, 0.5f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + -135.0f, 0.0f)), enemydata.isSlowed);
    }

    public void Automaton_Spikeball() {
        // Each spikeball starts one world unit to the right or left of the object, since
        // transform.right has unit length. Each one turns 50 degrees outward on its own side.
        this.Shoot_Explosive_Location(transform.position + transform.right, 0.4f, 0.6f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 50, 0.0f)), 300.0f);
        this.Shoot_Explosive_Location(transform.position - transform.right, 0.4f, 0.6f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y - 50, 0.0f)), 300.0f);
    }
    public void Automaton_Bullet() {
        // Five shots 72 degrees apart (360 / 5) go out at 36, 108, 180, -108 and -36. None fires
        // straight ahead, and the ring is symmetric about the facing.
        this.Shoot_Directional(0.0f, 0.75f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 36, 0.0f)), enemydata.isSlowed, enemydata.Overcharged);
        this.Shoot_Directional(0.0f, 0.75f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 108, 0.0f)), enemydata.isSlowed, enemydata.Overcharged);
        this.Shoot_Directional(0.0f, 0.75f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y + 180, 0.0f)), enemydata.isSlowed, enemydata.Overcharged);
        this.Shoot_Directional(0.0f, 0.75f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y - 108, 0.0f)), enemydata.isSlowed, enemydata.Overcharged);
        this.Shoot_Directional(0.0f, 0.75f, Quaternion.Euler(new Vector3(0.0f, transform.rotation.eulerAngles.y - 36, 0.0f)), enemydata.isSlowed, enemydata.Overcharged);
    }
}
