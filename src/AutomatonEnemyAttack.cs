/*
 * Drives a pooled enemy's spin attack. Attack starts SpinAttack when the cooldown allows.
 * SpinAttack fires the animation, schedules a sound and any modifier projectile, then sphere-casts
 * for players and NugBuddy on each frame while damage is enabled. StartHurting opens the damage
 * window, and StopSpinning or interruptAttack ends the spin. After the spin, the coroutine waits,
 * frees enemyMover.isAttacking, then waits again before canAttack returns. Initialize and
 * Deactivate reset this state around pooling.
 */
using UnityEngine;
using DralaVia.Pooling;

public class AutomatonEnemyAttack : EnemyAttack, iPoolable {
    public float timeAfterAttack = 1.0f;
    public float chargeCooldown = 2.0f;

    private bool isSpinning;
    private bool canHurt;
    public float attackRadius = 1.5f;

    /// <summary>
    /// Stays false for the whole spin plus both waits. Initialize restores it because Deactivate
    /// can stop SpinAttack before the coroutine sets it back.
    /// </summary>
    private bool canAttack = true;

    public GameObject model;
    private Animator animator;

    private int raycastMask;
    private RaycastHit hit;

    [HideInInspector]
    public bool interruptAttack;

    private void Awake() {
        animator = model.GetComponent<Animator>();
    }

    public void Initialize() {
        interruptAttack = false;
        canAttack = true;
    }
    public void Deactivate() {
        StopAllCoroutines();
    }

    /// <summary>
    /// When still cooling down, isAttacking is cleared at once so the mover does not wait on an
    /// attack that never starts.
    /// </summary>
    public override void Attack() {
        if (canAttack) {
            StartCoroutine(SpinAttack());
        } else {
            enemyMover.isAttacking = false;
        }
    }

    private System.Collections.IEnumerator SpinAttack() {
        canAttack = false;
        interruptAttack = false;
        isSpinning = true;
        canHurt = false;
        bool isEnhanced = false;

        animator.SetTrigger("Attack");
        StartCoroutine(SpinSound());

        // The ExplosiveShot and Bullet modifiers each add a projectile coroutine that fires 0.35 s
        // in; any other modifier adds none.
        if (GetComponent<EnemyData>()._Data.Modifier == Enemies.Enemy.EnemyModifier.ExplosiveShot) {
            StartCoroutine(SpikeAttack());
        }else if( GetComponent<EnemyData>()._Data.Modifier == Enemies.Enemy.EnemyModifier.Bullet) {
            StartCoroutine(BulletAttack());
        }

        // Only Normal rarity sets a cast length. Enhanced and any other rarity keep distance at 0,
        // and other rarities also keep whatever attackRadius was last set.
        float distance = 0;
        Ray sphereRay = new Ray(transform.position, transform.forward);
        
        if (GetComponent<EnemyData>()._Data.Rarity == Enemies.Enemy.EnemyRarity.Normal) {
            distance = 1.25f;
            attackRadius = 0.5f;
        } else if (GetComponent<EnemyData>()._Data.Rarity == Enemies.Enemy.EnemyRarity.Enhanced) {
            isEnhanced = true;
            attackRadius = 1.0f;
        }

        while (isSpinning && !interruptAttack) {
            if (canHurt) {
                if (isEnhanced) {
                    // Enhanced casts start 0.6 units ahead along transform.forward; the others
                    // start at the body's position.
                    sphereRay = new Ray(transform.position + transform.forward * 0.6f, transform.forward);
                } else {
                    sphereRay = new Ray(transform.position, transform.forward);
                }
                // The cast runs once per frame, so a target inside the sphere loses 1 health on
                // each frame that canHurt stays true.
                RaycastHit[] hits = Physics.SphereCastAll(sphereRay, attackRadius, distance);
                for( int i = 0; i < hits.Length; i++) {
                    if (hits[i].collider.tag == "Player") {
                        PlayersManagementSystem.instance.GetPlayerManager(hits[i].collider.GetComponent<PlayerController>().playerNum).LoseHealth(1, gameObject);
                    }else if (hits[i].collider.gameObject.GetComponent<NugBuddy>()) {
                        NugBuddy.Get.LoseHealth(1);
                    }
                }
            }
            yield return null;
        }

        // With the defaults, the mover is released 1 s after the spin ends and another attack is
        // allowed 2 s after that, 3 s in all.
        yield return new WaitForSeconds(timeAfterAttack);
        enemyMover.isAttacking = false;

        yield return new WaitForSeconds(chargeCooldown);
        canAttack = true;
    }

    private System.Collections.IEnumerator SpikeAttack() {
        yield return new WaitForSeconds(0.35f);

        GetComponent<SpecialEnemyModifier>().Automaton_Spikeball();
    }
    private System.Collections.IEnumerator BulletAttack() {
        yield return new WaitForSeconds(0.35f);

        GetComponent<SpecialEnemyModifier>().Automaton_Bullet();

        // Audio - tripple fire from the red charger
        if (AudioHQ.instance != null) {
            AudioHQ.instance.Play_SX_Charger_Red_TrippleBullet(this.gameObject);
        }
    }

    private System.Collections.IEnumerator SpinSound() {
        yield return new WaitForSeconds(0.25f);

        //Audio - chargers dash speed has increased
        if (AudioHQ.instance != null ) { 
            AudioHQ.instance.Play_SX_Charger_Charge(this.gameObject);
        }
    }

    public void StartHurting() {
        canHurt = true;
    }

    public void StopSpinning() {
        canHurt = false;
        isSpinning = false;
    }
}
