/*
 * Turns the sword's trigger contacts into hits during a swing. StartAttack and EndAttack switch
 * isAttacking on and off, and both trigger callbacks send every contact to Hit, which ignores
 * contacts outside a swing and anything tagged Player. enemiesAttacked links these calls:
 * StartAttack empties it, and Hit records each enemy, boss or heart it strikes. Because
 * OnTriggerStay fires on every physics step, that record is what holds a target to one hit per
 * swing. Jars and animals are not recorded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Animations
{
    //The sword's trigger: while a swing is on (StartAttack..EndAttack) every enemy or boss it touches takes one hit of that swing,
    //and it breaks jars and startles animals, as the other weapons do.
    public class SwordHitDetector : MonoBehaviour
    {
        public float baseDamage = 1.0f;
        public float knockbackForce = 1.0f;
        public float stunTime = 0.3f;

        public bool isAttacking { get; private set; }
        private PlayerController player;
        /// <summary>
        /// Holds the struck enemy's own object, or for a boss piece its boss's object, so several
        /// pieces of one boss share a single entry.
        /// </summary>
        private List<GameObject> enemiesAttacked = new List<GameObject>();

        public void StartAttack()
        {
            enemiesAttacked.Clear();
            isAttacking = true;
        }

        /// <summary>
        /// With clearHits false the entries stay until the next StartAttack empties them.
        /// </summary>
        public void EndAttack(bool clearHits)
        {
            isAttacking = false;
            if (clearHits)
            {
                enemiesAttacked.Clear();
            }
        }

        void OnTriggerEnter(Collider other)
        {
            Hit(other);
        }

        void OnTriggerStay(Collider other)
        {
            Hit(other);
        }

        void Hit(Collider other)
        {
            if (!isAttacking || other.gameObject.tag == "Player")
                return;
            // Found on the first hit and cached; later steps use player without a check, so the
            // detector needs a PlayerController above it.
            if (!player)
                player = GetComponentInParent<PlayerController>();

            AnimalPoof animalPoof = other.GetComponent<AnimalPoof>();
            if (animalPoof)
            {
                animalPoof.Poof();
            }
            JarHealth jar = other.GetComponent<JarHealth>();
            if (jar)
            {
                jar.Smash(true);
            }
            AjudicatorHeart heart = other.GetComponent<AjudicatorHeart>();
            if (heart && !enemiesAttacked.Contains(other.gameObject))
            {
                enemiesAttacked.Add(other.gameObject);
                heart.Hit();
            }

            //A boss piece takes the hit for its boss, once a swing
            EnemyData enemy = other.GetComponent<EnemyData>();
            BossPiece boss = other.GetComponent<BossPiece>();
            // An EnemyData collider is struck itself; a collider with only a BossPiece stands for
            // its boss; a collider with neither ends here.
            GameObject struck = enemy ? other.gameObject : boss ? boss.bossData.gameObject : null;
            if (!struck || enemiesAttacked.Contains(struck))
                return;

            enemiesAttacked.Add(struck);
            int playerNum = player.playerNum;

            //Crit is a percent chance; a crit hits for double
            bool isCrit = Random.Range(0f, 100f) < PlayersManagementSystem.instance.GetPlayerManager(playerNum).Crit;
            // With baseDamage 1 and a Crit of 25, a roll below 25 deals 2 and anything else deals
            // 1.
            float damage = isCrit ? baseDamage * 2f : baseDamage;

            // Boss hits get no knockback, rumble or passives, and shake the camera only while the
            // boss can be hurt.
            if (boss)
            {
                boss.DoDamage(damage, playerNum, "Sword", isCrit);
                if (!boss.isInvincible && CameraController.Get)
                    CameraController.Get.swordShake = true;
                return;
            }

            Vector3 dir = other.transform.position - player.transform.position;
            dir.y = 0;
            // Knockback stays horizontal, and if the enemy stands exactly on the player it falls
            // back to the player's facing.
            dir = dir.sqrMagnitude > 0 ? dir.normalized : player.transform.forward;

            if (CameraController.Get)
                CameraController.Get.swordShake = true;
            if (ControllerRumble.Get)
                ControllerRumble.Get.AddRumble(0.1f, new Vector2(0.5f, 0.5f));

            player.SetLastHitEnemy(other.gameObject);
            enemy.DoDamage(damage, playerNum, "Sword", other.transform.position, isCrit);

            EnemyMover mover = other.GetComponent<EnemyMover>();
            if (mover)
            {
                mover.Knockback(knockbackForce, dir, stunTime, playerNum);
            }

            PassiveAbilitiesPlayer passives = player.GetComponent<PassiveAbilitiesPlayer>();
            if (passives)
            {
                passives.DoPassives(mover, damage, enemy, true);
            }
        }
    }
}
