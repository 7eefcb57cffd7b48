/*
 * Holds one enemy's health, damage and status flags, and handles how it takes hits, shows them,
 * dies and gets reset for reuse. Awake can overwrite a boss's starting health from tables keyed by
 * difficulty, then SetData or InitialSetup copies health and damage from _Data into the private
 * fields. Both DoDamage overloads follow the same steps: a shield check, an optional splitter
 * veto, a material flash, weakness doubling, health loss, the health bar, and finally Death. Death
 * branches into Reaper, boss and ordinary enemy paths, then either destroys the object or returns
 * it to the pool. Burn, weakness, exploding and shock run as coroutines that share the status
 * flags, and Deactivate clears those flags and restores the cached materials.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DralaVia.Pooling;
using Enemies;
using Loot;
using PlayerData;

/// <summary>
/// Contains base data for all enemy types, and its spawning settings.
/// </summary>
public class EnemyData : MonoBehaviour, iPoolable
{
    #region fields
    /// <summary>
    /// whether or not the enemy is alive
    /// </summary>
    public bool isAlive = true;

    /// <summary>
    /// The <see cref="Enemy"/> containing all base data for this enemy.
    /// </summary>
    public Enemy _Data;

    /// <summary>
    /// Set to <c>False</c> if the enemy <see cref="Enemy"/> is setup in their respective <see cref="EnemySpawnManager"/> script.
    /// Otherwise, will attempt to use data from the corresponding enemy's <see cref="EnemyAlert"/> as the <see cref="Enemy"/>.
    /// </summary>
    public bool manualDataSet;

    /// <summary>
    /// Whether or not the enemy is burning
    /// </summary>
    public bool isBurning;

    /// <summary>
    /// When set, DoDamage still flashes and forwards the hit to a TargetDummyHit if one is
    /// attached, but returns before any health is lost, so this enemy can never reach Death through
    /// damage.
    /// </summary>
    public bool unlimitedHealth;

    /// <summary>
    /// Whether or not the enemy is slowed
    /// </summary>
    public bool isSlowed;

    /// <summary>
    /// Whether or not the enemy is stunned
    /// </summary>
    public bool isStunned;

    /// <summary>
    /// Whether or not the enemy is weakened
    /// </summary>
    public bool isWeak;

    /// <summary>
    /// Whether or not the enemy is exploding
    /// </summary>
    public bool isExploding;

    /// <summary>
    /// Whether or not the enemy is overcharged
    /// </summary>
    public bool Overcharged;

    /// <summary>
    /// Whether or not if the enemy is a splitter type
    /// </summary>
    [HideInInspector]
    public bool isSplitter;

    /// <summary>
    /// Whether or not the mini slime is in waiting
    /// </summary>
    [HideInInspector]
    public bool MiniSlimeWait;

    /// <summary>
    /// Whether or not the slime can reset its material mats
    /// </summary>
    [HideInInspector]
    public bool canResetSlimeMats;

    /// <summary>
    /// The shield gameobject that turns on when the enemy is invulnerable
    /// </summary>
    public GameObject _InvulnerableShield;

    /// <summary>
    /// Read only by DoDamage's half-health upgrade, to find a NewDieBossController or
    /// TheMachineBoss on another transform when that controller is not on this GameObject.
    /// </summary>
    public Transform BossControllerReference;



    /// <summary>
    /// Health of the enemy
    /// </summary>
    private float _Health;

    /// <summary>
    /// The maximum health the enemy can have, and typically its starting health settings.
    /// </summary>
    private float _HealthMax;

    /// <summary>
    /// Damage the enemy inflicts on the player (per attack instance)
    /// </summary>
    private int _Damage;

    /// <summary>
    /// Burn time
    /// </summary>
    public float burnTime = 0;

    /// <summary>
    /// Burn time elapsed
    /// </summary>
    public float timeBurned = 0;

    /// <summary>
    /// Weak time
    /// </summary>
    public float weakTime;

    /// <summary>
    /// Explosion flash time
    /// </summary>
    public float explodingTime = 0;

    /// <summary>
    /// Last burnt with damage
    /// </summary>
    public float lastBurnDamage = 0;

    /// <summary>
    /// Weakness IEnumerator handler
    /// </summary>
    private IEnumerator WeakTimer;

    /// <summary>
    /// Exploding IEnumerator handler
    /// </summary>
    private IEnumerator ExplodingTimer;

    /// <summary>
    /// Whether or not the enemy is blinking
    /// </summary>
    private bool isBlinking;

    /// <summary>
    /// how long the enemy has flashed
    /// </summary>
    private float flashTimeSoFar = 0;

    /// <summary>
    /// Original material
    /// </summary>
    private Material originalMat;

    /// <summary>
    /// The renderer for this enemy
    /// </summary>
    private Renderer rnd;

    /// <summary>
    /// This enemy's toggerable dummy settings
    /// </summary>
    private TargetDummyHit targetDummy;

    /// <summary>
    /// Only written by SetChildStats; that method does not touch _Health, _HealthMax or _Damage, so
    /// storing stats here does not change them.
    /// </summary>
    public BaseStats m_BaseStats;

    /// <summary>
    /// Health max
    /// </summary>
    public float DebugHealthMax;

    /// <summary>
    /// Health
    /// </summary>
    public float DebugHealth;

    /// <summary>
    /// Enemy's base damage
    /// </summary>
    public int DebugDamage;

    /// <summary>
    /// Whether or not the enemy is a boss of some type
    /// </summary>
    public bool isBoss;

    /// <summary>
    /// Whether or not the enemy is the Reaper, The Executioner, or Whatever He Deems Himself. :)
    /// </summary>
    public bool isReaper;

    /// <summary>
    /// This enemy's death animation
    /// </summary>
    public GameObject deathAnim;

    /// <summary>
    /// The chain of death particles for this enemy
    /// </summary>
    public GameObject bits;

    /// <summary>
    /// Added as a world-space offset to the enemy position when Death spawns deathAnim; the enemy's
    /// rotation does not turn it.
    /// </summary>
    public Vector3 deathAnimPosOffset;

    /// <summary>
    /// This enemy's damage mat
    /// </summary>
    public Material damageMat;

    /// <summary>
    /// The gameobject UI for on fire
    /// </summary>
    public GameObject onFireObj;

    /// <summary>
    /// The gameobject UI for shock afflicted
    /// </summary>
    public ParticleSystem shockObj;

    /// <summary>
    /// The gameobject UI for stunned
    /// </summary>
    public GameObject stunObj;

    /// <summary>
    /// The gameobject UI for slowed
    /// </summary>
    public GameObject slowObj;

    /// <summary>
    /// This enemy's UI
    /// </summary>
    public EnemyUIManager _UI;

    /// <summary>
    /// This enemy's animator
    /// </summary>
    private Animator animator;

    /// <summary>
    /// Recorded at the start of each DoDamage and passed to ExplosionTest.SetHitPos by both
    /// DoVisceral and Death, so debris reacts to the most recent hit; it stays at zero when a
    /// caller gives no hit point.
    /// </summary>
    private Vector3 lastHitPos;

    /// <summary>
    /// Renderers of materials
    /// </summary>
    [HideInInspector]
    public Renderer[] renderers;

    /// <summary>
    /// Original materials
    /// </summary>
    [HideInInspector]
    public Material[] originalMats;

    /// <summary>
    /// The crit material replacement
    /// </summary>
    private Material critMat;

    /// <summary>
    /// Whether or not the boss has already been upgraded
    /// </summary>
    private bool hasUpgradedBoss;
    #endregion

    /// <summary>
    /// How long the enemies flash for when they are damaged, their new material
    /// </summary>
    private float damageFlashTimer = 0.05f;

    #region accessors

    /// <summary>
    /// The own health of the enemy
    /// </summary>
    public float Health
    {
        // No clamping: health can go below zero, and the death checks test for Health <= 0 rather
        // than equality.
        get { return this._Health; }
        set { this._Health = value; }
    }

    /// <summary>
    /// When the enemy spawns, this is your new health for the entire battle
    /// </summary>
    public float HealthMax
    {
        // The setter is private, so HealthMax changes only through SetHealth and SetChildHealth,
        // and each of them also refills Health.
        get { return this._HealthMax; }
        private set { this._HealthMax = value; }
    }

    /// <summary>
    /// Enemy's damage
    /// </summary>
    public int Damage
    {
        // Set only through SetDamage, which InitialSetup calls with _Data.Damage.
        get { return this._Damage; }
        private set { this._Damage = value; }
    }

    #endregion accessors

    #region mono

    /// <summary>
    /// Initial setup on a new enemy instantiation
    /// </summary>
    void Awake()
    {
        // May be null; it is used only on the unlimitedHealth path of DoDamage.
        targetDummy = GetComponent<TargetDummyHit>();

        animator = GetComponentInChildren<Animator>();

        // Only the Boss modifier changes anything here. It writes the health straight into _Data
        // so that the SetData call below, or a later SetData or InitialSetup, loads the adjusted
        // value through SetHealth.
        switch (this._Data.Modifier)
        {
            case Enemy.EnemyModifier.Boss:
                {
                    // BossHealthMod picks a table. Mod 0 is the base, mod 1 reads one difficulty
                    // step lower (650, 650, 850, and so on) and mod 2 one step higher, up to 3200.
                    // For example, mod 2 at difficulty 3 gives 1900. A mod outside 0 to 2, or a
                    // difficulty outside 0 to 5, leaves _Data.Health as it was.
                    switch ((int)this._Data.BossHealthMod)
                    {
                        case 0:
                            {
                                // Base table: difficulties 0 to 5 map to 650, 850, 1100, 1450,
                                // 1900 and 2450.
                                switch ((int)PlayerDataManager._CurrentDifficulty)
                                {
                                    case 0:
                                        {
                                            this._Data.Health = 650;
                                            break;
                                        }
                                    case 1:
                                        {
                                            this._Data.Health = 850;
                                            break;
                                        }
                                    case 2:
                                        {
                                            this._Data.Health = 1100;
                                            break;
                                        }
                                    case 3:
                                        {
                                            this._Data.Health = 1450;
                                            break;
                                        }
                                    case 4:
                                        {
                                            this._Data.Health = 1900;
                                            break;
                                        }
                                    case 5:
                                        {
                                            this._Data.Health = 2450;
                                            break;
                                        }
                                }
                                break;
                            }
                        case 1:
                            {
                                switch ((int)PlayerDataManager._CurrentDifficulty)
                                {
                                    case 0:
                                        {
                                            this._Data.Health = 650;
                                            break;
                                        }
                                    case 1:
                                        {
                                            this._Data.Health = 650;
                                            break;
                                        }
                                    case 2:
                                        {
                                            this._Data.Health = 850;
                                            break;
                                        }
                                    case 3:
                                        {
                                            this._Data.Health = 1100;
                                            break;
                                        }
                                    case 4:
                                        {
                                            this._Data.Health = 1450;
                                            break;
                                        }
                                    case 5:
                                        {
                                            this._Data.Health = 1900;
                                            break;
                                        }
                                }
                                break;
                            }
                        case 2:
                            {
                                switch ((int)PlayerDataManager._CurrentDifficulty)
                                {
                                    case 0:
                                        {
                                            this._Data.Health = 850;
                                            break;
                                        }
                                    case 1:
                                        {
                                            this._Data.Health = 1100;
                                            break;
                                        }
                                    case 2:
                                        {
                                            this._Data.Health = 1450;
                                            break;
                                        }
                                    case 3:
                                        {
                                            this._Data.Health = 1900;
                                            break;
                                        }
                                    case 4:
                                        {
                                            this._Data.Health = 2450;
                                            break;
                                        }
                                    case 5:
                                        {
                                            this._Data.Health = 3200;
                                            break;
                                        }
                                }
                                break;
                            }
                    }

                    // These apply after the table. For example, mod 0 at difficulty 2 gives 1100,
                    // which is 550 for the Reaper and back to 1100 for the Reaper in coop mode.
                    if (isReaper)
                        this._Data.Health /= 2f;

                    if (PlayerDataManager.coopMode)
                        this._Data.Health *= 2;

                    break;
                }
        }

        // When this flag is set, health and damage are loaded now. Otherwise HealthMax, Health and
        // Damage stay at 0 until something calls SetData or InitialSetup.
        if (this.manualDataSet)
        {
            this.SetData(this._Data);
        }

        // originalMat is the root renderer's material, which DamageMat and Deactivate put back
        // after a flash; Start captures it again.
        rnd = GetComponent<Renderer>();
        if (rnd)
            originalMat = rnd.material;

        // Slimes flash with their own crit material; every other type shares one. Resources.Load
        // returns null if the named asset does not exist.
        switch (this._Data.Type)
        {
            case Enemy.EnemyType.Slime:
                {
                    critMat = Resources.Load<Material>("SlimeCrit");
                    break;
                }
            default:
                {
                    critMat = Resources.Load<Material>("Enemies Hit Crit");
                    break;
                }
        }
    }

    /// <summary>
    /// Start up
    /// </summary>
    void Start()
    {
        // The default case is written first, but that does not change which case matches. Child
        // renderers are collected, including inactive ones, and the material of each is cached at
        // the same index. Deactivate, DamageMat and ResetSplitSlimeMats all depend on renderers[i]
        // and originalMats[i] lining up.
        switch (this._Data.Type)
        {
            default:
                {
                    this.renderers = GetComponentsInChildren<Renderer>(true);
                    this.originalMats = new Material[this.renderers.Length];
                    for (int i = 0; i < this.renderers.Length; i++)
                    {
                        this.originalMats[i] = this.renderers[i].material;
                    }

                    break;
                }
            case Enemy.EnemyType.Slime:
                {
                    // A slime with canResetSlimeMats set does not re-collect its renderers. It
                    // restores from the renderers and originalMats already in these fields, so
                    // both arrays must be filled before this runs.
                    if (!this.canResetSlimeMats)
                    {
                        this.renderers = GetComponentsInChildren<Renderer>(true);
                        this.originalMats = new Material[this.renderers.Length];
                        for (int i = 0; i < this.renderers.Length; i++)
                        {
                            this.originalMats[i] = this.renderers[i].material;
                        }
                    }
                    else
                    {
                        this.ResetSplitSlimeMats();
                    }

                    break;
                }
        }

        // The root renderer and its material are captured again, after the slime branch may have
        // changed materials.
        rnd = GetComponent<Renderer>();
        if (rnd)
            originalMat = rnd.material;

        // Overcharged is only ever switched on here, from the passive; nothing in this class
        // clears it.
        if (this._Data.Passive == Enemy.EnemyPassive.Overcharge)
            Overcharged = true;
    }

    /// <summary>
    /// Reset this enemy
    /// </summary>
    public void Deactivate()
    {
        // StopAllCoroutines can cut off BurnLoop, WeaknessLoop, ExplodingLoop, DamageMat and
        // WaitShockIcon partway through, so the flags and objects they would have cleared at their
        // end are cleared by hand below. isBlinking is left for Initialize to clear.
        StopAllCoroutines();

        this.isSlowed = false;
        this.timeBurned = 0;
        this.isBurning = false;
        if (this.onFireObj)
        {
            this.onFireObj.SetActive(false);
        }
        this.isWeak = false;
        this.isExploding = false;
        if (this.shockObj)
        {
            // The shock icon is hidden here because a stopped WaitShockIcon never reaches its own
            // hide step.
            this.shockObj.transform.GetChild(0).gameObject.SetActive(false);
        }

        if (this.rnd && this.originalMat)
            this.rnd.material = this.originalMat;

        // This uses the same filter as DamageMat: it skips destroyed renderers, charged player
        // projectiles attached as children, and anything that is not a MeshRenderer or
        // SkinnedMeshRenderer.
        if (this.renderers != null)
        {
            for (int i = 0; i < this.renderers.Length; i++)
            {
                if (!this.renderers[i])
                    continue;

                if (renderers[i].gameObject.name.Contains("PlayerChargedProjectile"))
                    continue;

                if (this.renderers[i].GetType() != typeof(MeshRenderer) && this.renderers[i].GetType() != typeof(SkinnedMeshRenderer))
                    continue;

                if (this.renderers[i].GetType().ToString().Equals("UnityEngine.ParticleSystemRenderer"))
                    continue;

                this.renderers[i].material = this.originalMats[i];
                // DamageMat turns the second material slot white, and this puts it back to red.
                if (this.renderers[i].materials.Length > 1)
                    this.renderers[i].materials[1].color = Color.red;
            }
        }
    }
    #endregion mono

    /// <summary>
    /// Basic setup
    /// </summary>
    public void Initialize()
    {
        // isBlinking is cleared here because a DamageMat stopped by Deactivate leaves it true, and
        // a true flag would make every later hit only reset flashTimeSoFar instead of starting a
        // new flash.
        this.isAlive = true;
        this.isBlinking = false;
    }

    /// <summary>
    /// Debug to display health max, health and damage, as params.
    /// </summary>
    void Update()
    {
        // Copies the private values into public fields each frame so they show in the Inspector;
        // writing to these fields changes nothing in play.
        DebugHealthMax = this.HealthMax;
        DebugHealth = this.Health;
        DebugDamage = this.Damage;
    }

    /// <summary>
    /// Manual Game Setup on the enemy health and damage
    /// </summary>
    public void SetData(Enemy data)
    {
        // Replaces the data record and then reloads health, damage and the type-specific stats
        // from it.
        this._Data = data;
        this.InitialSetup();
    }

    /// <summary>
    /// Manual Game Setup on the enemy health and damage
    /// </summary>
    public void InitialSetup()
    {
        // Health is loaded before damage, and then the attack or behaviour component for each
        // listed type reloads its own stats. Each of those types needs that component on the same
        // GameObject, because GetComponent returns null otherwise and the SetStats call would
        // throw.
        SetHealth(this._Data.Health);
        SetDamage(this._Data.Damage);

        switch (this._Data.Type)
        {
            case Enemy.EnemyType.Charger:
                {
                    GetComponent<ChargeEnemyAttack>().SetStats();
                    break;
                }
            case Enemy.EnemyType.Slime:
                {
                    GetComponent<EnemySplitter>().SetStats();
                    break;
                }
            case Enemy.EnemyType.JellyFish:
                {
                    GetComponent<PulseEnemyAttack>().SetStats();
                    break;
                }
            case Enemy.EnemyType.Nugz:
                {
                    GetComponent<DiglettEnemyController>().SetStats();
                    break;
                }

            case Enemy.EnemyType.Swarm:
                {
                    GetComponent<SwarmAttack>().SetStats();
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Sets new health to enemy
    /// </summary>
    /// <param name="num">New health integer</param>
    public void SetHealth(float num)
    {
        // Refills health to the new maximum, so using this in the middle of a fight also heals.
        // Only bosses and mini-bosses update the health bar here; the Reaper's bar is updated only
        // by DoDamage.
        this.HealthMax = num;
        this.Health = HealthMax;

        if (this.isBoss || this._Data.Modifier == Enemy.EnemyModifier.MiniBoss)
            UI.UI_Manager.instance.ShowEnemyHealth(HealthMax, Health);
    }

    /// <summary>
    /// Sets new damage to enemy
    /// </summary>
    /// <param name="num">New damage integer</param>
    public void SetDamage(int num)
    {
        this.Damage = num;
    }

    /// <summary>
    /// Sets new health to child enemy
    /// </summary>
    /// <param name="h">New health</param>
    public void SetChildHealth(float h)
    {
        // Same result as SetHealth, with health and maximum both set to h; it is kept separate for
        // split-off children.
        this.Health = h;
        this.HealthMax = h;

        if (this.isBoss || this._Data.Modifier == Enemy.EnemyModifier.MiniBoss)
            UI.UI_Manager.instance.ShowEnemyHealth(HealthMax, Health);
    }

    /// <summary>
    /// Resets child enemy's base health and damage
    /// </summary>
    public void SetChildStats(BaseStats b)
    {
        // Only stores the stats and does not change current health or damage.
        m_BaseStats = b;
    }

    #region death and damage
    /// <summary>
    /// after spawning, waits for spawn completion until able to do damage.
    /// </summary>
    public IEnumerator MiniSlimeBirth()
    {
        // Must be started with StartCoroutine. MiniSlimeWait stays true for half a second of
        // scaled time after spawning.
        this.MiniSlimeWait = true;
        yield return new WaitForSeconds(0.5f);
        this.MiniSlimeWait = false;
    }

    /// <summary>
    /// Enemy takes damage from player, and displays pain effects
    /// </summary>
    /// <param name="hit">Player damage</param>
    /// <param name="playerNum">Player id number</param>
    /// <param name="damageType">How they player damaged them -- sword or projectile</param>
    /// <param name="hitPoint">Visceral etc</param>
    /// <param name="isCrit">Special effect effects (harder to tell when it does)</param>
    public void DoDamage(float hit, int playerNum, string damageType, Vector3 hitPoint = new Vector3(), bool isCrit = false)
    {
        // Any hit while the shield is active in the hierarchy is ignored completely: no flash, no
        // sound and no health loss.
        if (_InvulnerableShield != null && _InvulnerableShield.activeInHierarchy)
            return;

        this.lastHitPos = hitPoint;

        // b stays true unless EnemySplitter.Split returns false, and a false result skips all the
        // damage handling below. Split gets knockback from the hitting player's forward direction
        // and sword force with a fixed 0.3 stun, whatever the damage type.
        var b = true;
        var splitter = gameObject.GetComponent<EnemySplitter>();
        if (splitter)
            b = gameObject.GetComponent<EnemySplitter>().Split(hit, playerNum, originalMat, damageType, PlayersManagementSystem.instance.GetPlayerController(playerNum).gameObject.transform.forward, PlayersManagementSystem.instance.GetPlayerController(playerNum).swordHitDetector.knockbackForce, 0.3f, isCrit);

        //placed after slime split check, or it will flash karl's color when it doesn't die
        if (b && this.isAlive)
        {
            // Triggers the short hit pause for every hit that gets through, including hits on
            // unlimited-health dummies.
            HitFramesController.Get.PauseHit();
            // While a flash is already running, zeroing its timer makes it last longer. Starting a
            // second DamageMat instead would give two coroutines both swapping and restoring the
            // same materials.
            if (isBlinking)
            {
                flashTimeSoFar = 0;
            }
            else
            {
                StartCoroutine(DamageMat(isCrit, hit));
            }

            //dummy doesn't take damage for debug
            if (this.unlimitedHealth)
            {
                if (this.targetDummy)
                    this.targetDummy.Hit(PlayersManagementSystem.instance.GetPlayerController(playerNum).transform, hit);

                return;
            }

            // Debris spawns before weakness and the Swarm rule are applied, so it appears even for
            // hits that end up taking no health.
            DoVisceral(hitPoint);

            // Weakness is used up by a single hit. For example, a 15 damage hit becomes 30, and
            // ResetWeakness then clears isWeak so the next hit counts normally.
            if (this.isWeak)
            {
                hit *= 2f;
                ResetWeakness(playerNum);
            }

            // Swarm enemies lose no health to the "Sword" damage type; every other pairing
            // subtracts the hit.
            if (this._Data.Type != Enemy.EnemyType.Swarm || damageType != "Sword") //can only be damaged by projectiles
                Health -= hit;

            // Damage sounds play only for sword hits. Burn and Shock ticks call DoDamage with
            // other damage-type strings, so they stay silent here.
            if (damageType == "Sword" && AudioHQ.instance)
            {
                switch (_Data.Type)
                {
                    case Enemy.EnemyType.Charger:
                        {
                            AudioHQ.instance.Play_SX_Enemy_Damage_Taken("regular_charger", gameObject);
                            break;
                        }
                    case Enemy.EnemyType.Automaton:
                        {
                            AudioHQ.instance.Play_SX_Enemy_Damage_Taken("regular_charger", gameObject);
                            break;
                        }
                    case Enemy.EnemyType.JellyFish:
                        {
                            AudioHQ.instance.Play_SX_Enemy_Damage_Taken("regular_floater", gameObject);
                            break;
                        }
                    case Enemy.EnemyType.Nugz:
                        {
                            AudioHQ.instance.Play_SX_Enemy_Damage_Taken("regular_turret", gameObject);
                            break;
                        }
                    case Enemy.EnemyType.Slime:
                        {
                            AudioHQ.instance.Play_SX_Slime_Death(gameObject);
                            break;
                        }
                    case Enemy.EnemyType.MiniSlime:
                        {
                            AudioHQ.instance.Play_SX_Slime_Death(gameObject);
                            break;
                        }
                    case Enemy.EnemyType.Totem:
                        {
                            AudioHQ.instance.Play_SX_Enemy_Damage_Taken("regular_charger", gameObject);
                            break;
                        }
                    case Enemy.EnemyType.Skitterbot:
                        {
                            AudioHQ.instance.Play_SX_Enemy_Damage_Taken("regular_charger", gameObject);
                            break;
                        }
                    case Enemy.EnemyType.Bomber:
                        {
                            AudioHQ.instance.Play_SX_Enemy_Damage_Taken("regular_charger", gameObject);
                            break;
                        }
                    case Enemy.EnemyType.Stone:
                        {
                            AudioHQ.instance.Play_SX_Enemy_Damage_Taken("regular_charger", gameObject);
                            break;
                        }
                    case Enemy.EnemyType.Infected:
                        {
                            AudioHQ.instance.Play_SX_Enemy_Damage_Taken("regular_floater", gameObject);
                            AudioHQ.instance.Play_SX_Slime_Death(gameObject);
                            break;
                        }
                }

                // The CoastalWormBoss check stands apart from the else-if chain that follows, so
                // on an object that has it, one of the later boss sounds can also play for the
                // same hit.
                if (this.isBoss)
                {
                    if (GetComponent<CoastalWormBoss>())
                        AudioHQ.instance.Play_SX_Enemy_Damage_Taken("boss_snake", gameObject);
                    if (GetComponent<WormBoss>())
                        AudioHQ.instance.Play_SX_Enemy_Damage_Taken("boss_worm", gameObject);
                    else if (GetComponent<SpawnerBoss>())
                        AudioHQ.instance.Play_SX_Enemy_Damage_Taken("boss_spawner", gameObject);
                    else if (GetComponent<BuilderBossController>())
                        AudioHQ.instance.Play_SX_Enemy_Damage_Taken("boss_builder", gameObject);
                    else if (BossLair.instance && BossLair.instance.dieBoss.activeInHierarchy)
                        AudioHQ.instance.Play_SX_Enemy_Damage_Taken("boss_die", gameObject);
                    else if (GetComponent<TheMachineBossGun>())
                        AudioHQ.instance.Play_SX_Enemy_Damage_Taken("boss_machine", gameObject);
                    else if (GetComponent<FoundryGun>())
                        AudioHQ.instance.Play_SX_Enemy_Damage_Taken("boss_foundry", gameObject);
                    else if (GetComponent<GolemBoss>())
                        AudioHQ.instance.Play_SX_Enemy_Damage_Taken("boss_fractured_guardian", gameObject);
                    else if (GetComponent<TurtleBossController>())
                        AudioHQ.instance.Play_SX_Enemy_Damage_Taken("boss_turtle", gameObject);
                    else if (GetComponent<KrakenBoss>())
                        AudioHQ.instance.Play_SX_Enemy_Damage_Taken("boss_kraken", gameObject);
                    else if (FinalBossSceneManager.Instance)
                        AudioHQ.instance.Play_SX_Enemy_Damage_Taken("boss_turtle", gameObject);
                }
            }

            // Unlike SetHealth, this also refreshes the bar for the Reaper.
            if (this.isBoss || this._Data.Modifier == Enemy.EnemyModifier.MiniBoss || this.isReaper)
                UI.UI_Manager.instance.ShowEnemyHealth(HealthMax, Health);

            // Death runs once, because it clears isAlive first. Otherwise a boss crossing half
            // health gets its upgrade once. For example, a HealthMax of 1100 falling to 540 gives
            // a ratio of about 0.49, which triggers it. Only this overload checks for the upgrade.
            if (Health <= 0 && this.isAlive)
            {
                Death(isCrit, playerNum);
            }
            else if (this.isBoss && (this.Health / this.HealthMax) <= 0.5f && !this.hasUpgradedBoss)
            {
                // The enrage audio state is set and hasUpgradedBoss is latched even when no
                // controller matches; only the UI upgrade banner depends on play.
                var play = true;

                if (GetComponent<WormBoss>())
                    GetComponent<WormBoss>().UpgradeBoss();
                else if (GetComponent<CoastalWormBoss>())
                    GetComponent<CoastalWormBoss>().UpgradeBoss();
                else if (GetComponent<BuilderBossController>())	//Only Builder for Spawner Boss, Die Boss
                    GetComponent<BuilderBossController>().UpgradeBoss();
                else if (BossControllerReference && BossControllerReference.GetComponent<NewDieBossController>())
                    BossControllerReference.GetComponent<NewDieBossController>().UpgradeBoss();
                else if (BossControllerReference && BossControllerReference.GetComponent<TheMachineBoss>())
                    BossControllerReference.GetComponent<TheMachineBoss>().UpgradeBoss();
                else if (GetComponent<GolemBoss>())
                    GetComponent<GolemBoss>().upgradeBoss();
                else
                    play = false;

                AudioHQ.instance.SetState("state_boss", "enrage");
                if (play) UI.UI_Manager.instance.UpgradeBoss();	//Only Builder for Spawner Boss, Die Boss, Worm
                this.hasUpgradedBoss = true;
            }

            // Slime that will damage the karl that hit him if he gets too close
            if (b && this.isAlive && splitter)
                splitter.StartDontDamageTimer();
        }
    }

    /// <summary>
    /// Same as <see cref="DoDamage(float, int, string, Vector3, bool)"/> except for specific knockbacks (miniTomes and projectiles)
    /// </summary>
    /// <param name="hit">Player damage with some overrides</param>
    /// <param name="playerNum">Player id number</param>
    /// <param name="damageType">How they player damaged them -- sword or projectile</param>
    /// <param name="dirKnockBack">Player hit direction</param>
    /// <param name="knockBackForce">Just how hard the player hits them</param>
    /// <param name="stunTime">How long to stun the enemy for</param>
    /// <param name="hitPoint">Visceral etc</param>
    /// <param name="isCrit">Special effect effects (harder to tell when it does)</param>
    public void DoDamage(float hit, int playerNum, string damageType, Vector3 dirKnockBack, float knockBackForce, float stunTime, Vector3 hitPoint = new Vector3(), bool isCrit = false)
    {
        // This overload gives Split its own knockback values. It has no Swarm exemption, no hit
        // sounds and no half-health upgrade, and its gate does not check isAlive.
        if (this._InvulnerableShield != null && this._InvulnerableShield.activeInHierarchy)
            return;

        this.lastHitPos = hitPoint;

        var b = true;
        if (gameObject.GetComponent<EnemySplitter>())
            b = gameObject.GetComponent<EnemySplitter>().Split(hit, playerNum, originalMat, damageType, dirKnockBack, knockBackForce, stunTime, isCrit);

        //placed after slime split check, or it will flash karl's color when it doesn't die
        if (b)
        {
            HitFramesController.Get.PauseHit();
            if (isBlinking)
            {
                flashTimeSoFar = 0;
            }
            else
            {
                // StartCoroutine cannot start on an inactive GameObject, so the flash is skipped
                // when the enemy has already been disabled.
                if (gameObject.activeInHierarchy)
                StartCoroutine(DamageMat(isCrit, hit));
            }

            //dummy doesn't take damage for debug
            if (this.unlimitedHealth)
            {
                if (this.targetDummy)
                    this.targetDummy.Hit(PlayersManagementSystem.instance.GetPlayerController(playerNum).transform, hit);

                return;
            }

            DoVisceral(hitPoint);

            if (this.isWeak)
            {
                hit *= 2f;
                ResetWeakness(playerNum);
            }

            // All damage types, including Sword, reduce health here.
            Health -= hit;

            if (this.isBoss || this._Data.Modifier == Enemy.EnemyModifier.MiniBoss || this.isReaper)
                UI.UI_Manager.instance.ShowEnemyHealth(HealthMax, Health);

            if (Health <= 0 && this.isAlive)
            {
                Death(isCrit, playerNum);
            }
        }
    }

    /// <summary>
    /// Makes the player feel the crunch or hit
    /// </summary>
    /// <param name="pos">vector position to determine where the enemy got hit</param>
    void DoVisceral(Vector3 pos)
    {
        // A zero position is the default hit point, which means "no hit point", so no debris
        // spawns. A bits prefab without an ExplosionTest in its children would make SetHitPos
        // throw.
        if (pos == Vector3.zero)
            return;

        GameObject visc = null;
        if (this.bits != null)
            visc = ObjectPoolingManager.instance.Instantiate(this.bits, pos, Quaternion.identity);

        if (visc != null)
        {
            ShrapnelManager.Get.AddShrapnel(visc);
            visc.GetComponentInChildren<ExplosionTest>().SetHitPos(this.lastHitPos);
        }
    }

    /// <summary>
    /// Reports the boss kill to the first player's manager only.
    /// </summary>
    public void BossDeath()
    {
        PlayersManagementSystem.instance.GetPlayerManager(0).BossDead();
    }

    /// <summary>
    /// Enemy dies and plays their death effect
    /// </summary>
    /// <param name="isCrit">Plays additional effect</param>
    public void Death(bool isCrit, int playerNum, bool self = false)
    {
        // isAlive is cleared first so the Health <= 0 && isAlive checks in DoDamage cannot call
        // Death again for this enemy.
        this.isAlive = false;

        // The Reaper hands its death to its own component, records the encounter once, and returns
        // before the kill count, loot, death effect and pooling.
        if (this.isReaper)
        {
            GetComponent<Reaper>().Die();

            if (!PlayerDataManager.instance.Data.EnemiesEncountered.Contains("Reaper"))
                PlayerDataManager.instance.Data.EnemiesEncountered.Add("Reaper");

            return;
        }

        // The boss path flashes the screen, plays the killing blow, counts the boss and makes
        // every player invincible. Then the first boss controller that matches handles the death
        // and this method returns. Only when none matches does it spawn the trinket stand and
        // reach the shared tail below.
        if (isBoss)
        {
            UI.UI_Manager.instance._BossDeathFlashAnimation.Play("BossDeathFlash");
            HitFramesController.Get.KillingBlow();
            PlayerDataManager.instance.AddBoss();

            AudioHQ.instance.Play_SX_Milera_Boss_Final_Hit(PlayersManagementSystem.instance.GetPlayerController(0).gameObject);

            for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
            {
                PlayersManagementSystem.instance.GetPlayerManager(i).Invincible();
            }

            if (FinalBossSceneManager.Instance)
            {
                FinalBossSceneManager.Instance.KilledBoss();
            }
            else
            {
                if (GetComponent<BossBase>())
                {
                    GetComponent<BossBase>().Die();
                    return;
                }

                if (GetComponent<BuilderBossController>())
                {
                    GetComponent<BuilderBossController>().Die();
                    return;
                }

                if (GetComponent<WormBoss>())
                {
                    GetComponent<WormBoss>().Die();
                    return;
                }

                if (GetComponent<SpawnerBoss>())
                {
                    GetComponent<SpawnerBoss>().Die();
                    return;
                }

                // The die boss is found through the lair's active objects and a static instance
                // rather than a component on this object.
                if (BossLair.instance.dieBoss.activeInHierarchy || BossLair.instance.keepDiceBoss.activeInHierarchy)
                {
                    if (NewDieBossController.instance)
                    {
                        NewDieBossController.instance.Die();
                        return;
                    }
                }

                if (GetComponent<TheMachineBossGun>())
                {
                    GetComponent<TheMachineBossGun>().machineBoss.Die();
                    return;
                }

                if (GetComponent<FoundryGun>())
                {
                    GetComponent<FoundryGun>().machineBoss.Die();
                    return;
                }

                if (GetComponent<CoastalWormBoss>())
                {
                    GetComponent<CoastalWormBoss>().Die();
                    return;
                }

                LootManager.SpawnTrinketStand(this.transform.position);
                CameraController.Get.winShake = true;
                BossDeath();
            }
        }
        else if (!this.isSplitter)
        {
            // Ordinary enemies that are not splitters trigger their death passive, count toward
            // kills and may drop currency. Splitters skip all of this.
            switch (this._Data.Passive)
            {
                case Enemy.EnemyPassive.MiniSlime:
                    {
                        // The offset is transform.forward halved and then put through the enemy's
                        // own rotation and scale, and two mini slimes are spawned at that point.
                        EnemySpawnManager.instance.SpawnMini(transform.position + transform.localToWorldMatrix.MultiplyVector(transform.forward / 2), this._Data.Rarity, 2);
                        break;
                    }
                case Enemy.EnemyPassive.Explosive:
                    {
                        if (this._Data.Type != Enemy.EnemyType.Nugz)
                        {
                            EnemySpawnManager.instance.SpawnExplosive(transform.position);
                        }
                        else
                        {
                            // For Nugz, InverseTransformVector and
                            // localToWorldMatrix.MultiplyVector undo each other, so the spawn
                            // point lands one unit along the enemy's forward direction.
                            EnemySpawnManager.instance.SpawnExplosive(transform.position + transform.localToWorldMatrix.MultiplyVector(transform.InverseTransformVector(transform.forward)));
                        }
                        break;
                    }
                case Enemy.EnemyPassive.FireBomb:
                    {
                        if (this._Data.Type != Enemy.EnemyType.Nugz)
                        {
                            EnemySpawnManager.instance.SpawnFireBomb(transform.position);
                        }
                        else
                        {
                            EnemySpawnManager.instance.SpawnFireBomb(transform.position + transform.localToWorldMatrix.MultiplyVector(transform.InverseTransformVector(transform.forward)));
                        }
                        break;
                    }
            }

            PlayerDataManager.instance.AddEnemy(this._Data.Keycode);

            // There is no currency while a boss fight is active or when the enemy killed itself,
            // and elite Skitterbots never drop.
            if (!PlayerData.PlayerManager.BossActivated && !self)
            {
                if (!(this._Data.Type == Enemy.EnemyType.Skitterbot && this._Data.Rarity == Enemy.EnemyRarity.Elite))
                {
                    // Random.Range with ints excludes 20, so the roll is 0 to 19, and a drop needs
                    // a result of 8 or more. At difficulty 0 that is rolls 8 to 19, a 60% chance.
                    // At difficulty 5 it needs 13 or more, 35%, which rises to 45% when the
                    // Ramshackle effect adds 2.
                    var chance = Random.Range(0, 20) - (int)PlayerDataManager._CurrentDifficulty;
                    if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasRamshackleEffect)
                        chance += 2;

                    bool dropCurrency = chance >= 8;

                    if (dropCurrency)
                    {
                        // The drop always holds 1 unit and is placed at floor height (y = 0) under
                        // the enemy.
                        var make = ObjectPoolingManager.instance.Instantiate(Resources.Load("Items/Pickup_Currency") as GameObject, new Vector3(), new Quaternion()).GetComponent<CurrencyDrop>();
                        make.amount = 1;
                        make.transform.position = new Vector3(transform.position.x, 0, transform.position.z);
                    }
                }
            }
        }

        // An enemy that dies while its exploding status is active leaves an explosion, whichever
        // death path it took, as long as that path did not return early.
        if (this.isExploding)
        {
            EnemySpawnManager.instance.SpawnExplosion(transform.position);
        }

        // Bosses report to the spawn manager only while BossActivated is set; every other enemy
        // always reports its kill.
        if (!this.isBoss || PlayerData.PlayerManager.BossActivated)
        {
            EnemySpawnManager.instance.EnemyKilled(this.gameObject);
        }

        // Self-inflicted deaths skip the death sound and effect. Enemy types not listed here still
        // get the effect, just with no sound.
        if (this.deathAnim && !self)
        {
            switch (this._Data.Type)
            {
                case Enemy.EnemyType.Charger:
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Charger_Death(gameObject);
                }
                break;
                case Enemy.EnemyType.Automaton:
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Charger_Death(gameObject);
                }
                break;
                case Enemy.EnemyType.JellyFish:
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Floater_Death(gameObject);
                }
                break;
                case Enemy.EnemyType.Nugz:
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Turret_Death(gameObject);
                }
                break;
                case Enemy.EnemyType.Slime:
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Slime_Death(gameObject);
                }
                break;
                case Enemy.EnemyType.MiniSlime:
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Slime_Death(gameObject);
                }
                break;
                case Enemy.EnemyType.Totem:
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Floater_Death(gameObject);
                }
                break;
                case Enemy.EnemyType.Skitterbot:
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Floater_Death(gameObject);
                }
                break;
                case Enemy.EnemyType.Bomber:
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Charger_Death(gameObject);
                }
                break;
                case Enemy.EnemyType.Stone:
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Turret_Death(gameObject);
                }
                break;
                case Enemy.EnemyType.Swarm:
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Swarm_Death(gameObject);
                }
                break;
                case Enemy.EnemyType.Infected:
                if (AudioHQ.instance)
                {
                    AudioHQ.instance.Play_SX_Infected_Death(gameObject);
                }
                break;
            }


            // The effect comes from the pool. A crit swaps its material before Init, and debris
            // gets the last hit point.
            var vfx = ObjectPoolingManager.instance.Instantiate(this.deathAnim, transform.position + deathAnimPosOffset, transform.rotation);
            if (vfx.GetComponentInChildren<EnemyDeathCleanUp>())
            {
                if (isCrit)
                {
                    vfx.GetComponentInChildren<EnemyDeathCleanUp>().damageMat = this.critMat;
                }
                vfx.GetComponentInChildren<EnemyDeathCleanUp>().Init();
            }

            if (vfx.GetComponentInChildren<ExplosionTest>())
            {
                ShrapnelManager.Get.AddShrapnel(vfx);
                vfx.GetComponentInChildren<ExplosionTest>().SetHitPos(this.lastHitPos);
            }
        }

        // Bosses and splitters are destroyed outright. Pooled enemies first clear any player's
        // last-hit reference to them, because the same object will come back as a new enemy.
        if (this.isBoss || this.isSplitter)
        {
            Destroy(this.gameObject);
        }
        else
        {
            for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
                if (this.gameObject == PlayersManagementSystem.instance.GetPlayerController(i).GetLastHitEnemy())
                    PlayersManagementSystem.instance.GetPlayerController(i).SetLastHitEnemy(null);

            ObjectPoolingManager.instance.Destroy(this.gameObject);
        }
    }

    #endregion death and damage

    #region passives

    /// <summary>
    /// fire
    /// </summary>
    public void Burn(float dmg, float duration, int playerNum)
    {
        // Reapplying a burn while one is running updates burnTime and restarts the count, but the
        // running BurnLoop keeps the dmg it was started with; lastBurnDamage only records the
        // newest value.
        if (!gameObject.activeInHierarchy)
            return;

        this.lastBurnDamage = dmg;
        this.burnTime = duration;

        if (!this.isBurning)
        {
            StartCoroutine(BurnLoop(dmg, duration, playerNum));
        }
        else
        {
            this.timeBurned = 0;
        }
    }

    /// <summary>
    /// Burn For Time
    /// </summary>
    IEnumerator BurnLoop(float dmg, float duration, int playerNum)
    {
        this.isBurning = true;
        if (this.onFireObj)
        {
            this.onFireObj.SetActive(true);
        }

        // With the infect passive the burn lasts 1000 units of the loop's timer.
        if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasInfectPassive)
            this.burnTime = 1000f;

        // The first tick lands at once, and then one tick follows each second. For example, a
        // duration of 3 gives ticks at about 0, 1 and 2 seconds, and the loop exits once
        // timeBurned, about 3.05 after three waits, reaches 3. The hit point sits half a unit
        // below the centre so debris still spawns.
        this.timeBurned = 0f;
        while (this.timeBurned < this.burnTime)
        {
            DoDamage(dmg, playerNum, "Burn", transform.position - transform.up * 0.5f);
            yield return new WaitForSeconds(1);
            this.timeBurned += Time.deltaTime + 1;
        }
        this.timeBurned = 0;
        this.isBurning = false;
        if (this.onFireObj)
        {
            this.onFireObj.SetActive(false);
        }
    }

    /// <summary>
    /// Weakness
    /// </summary>
    public void Weakness(float duration, int playerNum)
    {
        if (!gameObject.activeInHierarchy)
            return;

        // Reapplying weakness stops the old timer and starts a fresh one, so the new duration
        // replaces the remaining time instead of adding to it.
        this.weakTime = duration;

        if (this.WeakTimer != null)
        {
            StopCoroutine(this.WeakTimer);
            this.WeakTimer = null;
        }

        this.WeakTimer = WeaknessLoop(duration, playerNum);
        StartCoroutine(this.WeakTimer);
    }

    /// <summary>
    /// Weak For Time
    /// </summary>
    IEnumerator WeaknessLoop(float duration, int playerNum)
    {
        this.isWeak = true;

        // With the infect passive, weakness lasts 1000 seconds unless a hit uses it up first.
        if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasInfectPassive)
            duration = 1000f;

        float time = 0;
        while (time < duration)
        {
            // Counts scaled time one frame at a time, so pausing through timeScale also pauses the
            // weakness.
            time += Time.deltaTime;
            yield return null;
        }

        this.isWeak = false;
    }

    /// <summary>
    /// Explosion
    /// </summary>
    public void Exploding(float duration, int playerNum)
    {
        if (!gameObject.activeInHierarchy)
            return;

        // Works like Weakness: the previous timer is stopped and replaced, so the newest duration
        // wins.
        this.explodingTime = duration;

        if (this.ExplodingTimer != null)
        {
            StopCoroutine(this.ExplodingTimer);
            this.ExplodingTimer = null;
        }

        this.ExplodingTimer = ExplodingLoop(duration, playerNum);
        StartCoroutine(this.ExplodingTimer);
    }

    /// <summary>
    /// Explosion for Time
    /// </summary>
    IEnumerator ExplodingLoop(float duration, int playerNum)
    {
        this.isExploding = true;

        float time = 0;
        while (time < duration)
        {
            time += Time.deltaTime;
            yield return null;
        }

        this.isExploding = false;
    }

    /// <summary>
    /// Resets Weakness Status
    /// </summary>
    public void ResetWeakness(int playerNum)
    {
        // Called from DoDamage when a weakened enemy is hit; it stops the timer that set isWeak.
        StopCoroutine(this.WeakTimer);
        this.WeakTimer = null;

        this.isWeak = false;
    }

    /// <summary>
    /// Resets Passive Status (burn, explode etc)
    /// </summary>
    public void ResetAllPassives(int playerNum)
    {
        // Players with the infect passive keep their statuses on the enemy. BurnLoop is not
        // stopped here: with burnTime at 0 it leaves its loop after its current one-second wait
        // and then hides the fire icon itself.
        if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasInfectPassive)
            return;

        if (this.WeakTimer != null)
        {
            StopCoroutine(this.WeakTimer);
            this.WeakTimer = null;
        }

        this.isWeak = false;

        if (this.ExplodingTimer != null)
        {
            StopCoroutine(this.ExplodingTimer);
            this.ExplodingTimer = null;
        }

        this.isExploding = false;

        if (this.isBurning)
            this.isBurning = false;

        this.timeBurned = 0;
        this.burnTime = 0;
        if (this.onFireObj)
        {
            this.onFireObj.SetActive(false);
        }
    }

    /// <summary>
    /// Shock
    /// </summary>
    public void Shock(float dmg, int chainNum, bool first, List<EnemyData> alreadyShocked, int playerNum)
    {
        // Bosses, the Reaper and inactive enemies neither take part in nor pass on a shock.
        if (this.isBoss || !gameObject.activeInHierarchy || this.isReaper)
            return;

        if (this.shockObj)
        {
            this.shockObj.Play();
            StartCoroutine(WaitShockIcon());
        }

        EnemyData[] enemies = GameObject.FindObjectsOfType<EnemyData>();

        // The first enemy in a chain takes no shock damage and keeps the full chainNum. Each later
        // link takes dmg and lowers the count by one. For example, chainNum 2 damages two further
        // enemies. With the infect passive the count becomes the number of EnemyData objects
        // found.
        if (!first)
        {
            DoDamage(dmg, playerNum, "Shock", transform.position - transform.up * 0.5f);
            chainNum--;
        }
        else if (PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasInfectPassive)
        {
            chainNum = enemies.Length;
        }

        if (chainNum <= 0)
        {
            return;
        }

        EnemyData nearest = null;
        float minSqrDistance = Mathf.Infinity;
        Vector3 pos = this.transform.position;
        // Picks the closest target by squared distance, skipping the Reaper, inactive objects,
        // this enemy and anything already in alreadyShocked. Squared distance keeps the same order
        // as real distance without a square root.
        foreach (var target in enemies)
        {
            if (target.isReaper || !target.gameObject.activeInHierarchy) continue;

            Vector3 distance = target.transform.position - pos;
            var sqrDistance = distance.sqrMagnitude;

            if (sqrDistance < minSqrDistance && target != GetComponent<EnemyData>() && !alreadyShocked.Contains(target))
            {
                nearest = target;
                minSqrDistance = sqrDistance;
            }
        }

        if (nearest)
        {
            // The target joins the shared list before it recurses, so later links in this chain
            // skip it.
            alreadyShocked.Add(nearest);

            // A new bolt object is instantiated for every link, and each end is attached only when
            // that enemy has a shock object.
            var lightning = (GameObject.Instantiate(Resources.Load("Effects/Lightning"))) as GameObject;
            LightningShock shock = lightning.GetComponent<LightningShock>();

            //lightning effects
            if (this.shockObj)
                shock.point1 = this.shockObj.gameObject.transform;
            if (nearest.shockObj)
                shock.point2 = nearest.shockObj.transform;

            // The chain recurses once per link, with each enemy calling Shock on the next one.
            nearest.Shock(dmg, chainNum, false, alreadyShocked, playerNum);
        }
    }

    /// <summary>
    /// Temporarily plays shock effect and icon
    /// </summary>
    IEnumerator WaitShockIcon()
    {
        // Child 0 of the shock object is the icon that Deactivate also hides; it stays visible for
        // 0.75 seconds.
        this.shockObj.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(0.75f);
        this.shockObj.transform.GetChild(0).gameObject.SetActive(false);
    }
    #endregion passives

    public void EndDamageFlash()
    {
        // Pushes the timer well past damageFlashTimer so a running DamageMat restores the
        // materials on its next frame.
        flashTimeSoFar = 100f;
    }


    /// <summary>
    /// Switch mat to damage mat, and resets the replacement after an (exact) time
    /// </summary>
    /// <param name="isCrit">crit effects</param>
    /// <param name="hit">damage</param>
    IEnumerator DamageMat(bool isCrit, float hit)
    {
        // For a boss, a hit that would bring health to zero or below swaps damageMat for the death
        // flash material. That swap stays in place after the flash, because this field is never
        // restored.
        this.isBlinking = true;

        if (this.isBoss && this.Health - hit <= 0)
        {
            this.damageMat = Resources.Load<Material>("Enemies Hit Death");
        }

        // A root renderer with more than one material also gets its second slot turned white, and
        // the restore at the end turns it back.
        if (rnd)
        {
            if (!isCrit)
            {
                rnd.material = damageMat;
            }
            else
            {
                rnd.material = critMat;
            }

            if (rnd.materials.Length > 1)
                rnd.materials[1].color = Color.white;
        }

        // This reads the renderers collected in Start, so a flash must not begin before Start has
        // run.
        for (int i = 0; i < this.renderers.Length; i++)
        {
            //need these because children renderes will not accept new mats (bullets)
            if (this.renderers[i].gameObject.name.Contains("PlayerChargedProjectile"))
                continue;

            if (this.renderers[i].GetType() != typeof(MeshRenderer) && this.renderers[i].GetType() != typeof(SkinnedMeshRenderer))
                continue;
            if (this.renderers[i].GetType().ToString().Equals("UnityEngine.ParticleSystemRenderer"))
                continue;

            if (!isCrit)
            {
                this.renderers[i].material = this.damageMat;
            }
            else
            {
                this.renderers[i].material = this.critMat;
            }

            if (this.renderers[i].materials.Length > 1)
                this.renderers[i].materials[1].color = Color.white;
        }

        // DoDamage zeroes this same timer during a flash to extend it. 0.05 seconds is about three
        // frames at 60 frames per second.
        flashTimeSoFar = 0f;
        while (flashTimeSoFar < this.damageFlashTimer)
        {
            yield return null;
            flashTimeSoFar += Time.deltaTime;
        }

        // Puts back the materials cached in Start, by index, using the same filter as the swap
        // above.
        for (int i = 0; i < this.renderers.Length; i++)
        {
            if (!this.renderers[i])
                continue;

            if (renderers[i].gameObject.name.Contains("PlayerChargedProjectile"))
                continue;

            if (this.renderers[i].GetType() != typeof(MeshRenderer) && this.renderers[i].GetType() != typeof(SkinnedMeshRenderer))
                continue;
            if (this.renderers[i].GetType().ToString().Equals("UnityEngine.ParticleSystemRenderer"))
                continue;

            this.renderers[i].material = this.originalMats[i];
            if (this.renderers[i].materials.Length > 1)
                this.renderers[i].materials[1].color = Color.red;
        }

        // originalMat is only ever captured from rnd, so when it is set, rnd is as well.
        if (this.originalMat)
            rnd.material = this.originalMat;

        this.isBlinking = false;

        yield return null;
    }

    /// <summary>
    /// Resets new generated slimes emissive/flashing materials
    /// </summary>
    public void ResetSplitSlimeMats()
    {
        // Restores the cached materials on a slime created by a split and clears both the blinking
        // flag and the reset request, so Start will not run this again.
        flashTimeSoFar = 0f;

        for (int i = 0; i < this.renderers.Length; i++)
        {
            if (!this.renderers[i])
                continue;

            if (renderers[i].gameObject.name.Contains("PlayerChargedProjectile"))
                continue;

            if (this.renderers[i].GetType() != typeof(MeshRenderer) && this.renderers[i].GetType() != typeof(SkinnedMeshRenderer))
                continue;
            if (this.renderers[i].GetType().ToString().Equals("UnityEngine.ParticleSystemRenderer"))
                continue;

            this.renderers[i].material = this.originalMats[i];
            if (this.renderers[i].materials.Length > 1)
                this.renderers[i].materials[1].color = Color.red;
        }

        this.isBlinking = false;
        this.canResetSlimeMats = false;
    }

    /// <summary>
    /// Enemy's base stat formula for projection.
    /// </summary>
    public struct BaseStats
    {
        /// <summary>
        /// Health
        /// </summary>
        public float health;

        /// <summary>
        /// Damage
        /// </summary>
        public int damage;
    }
}
