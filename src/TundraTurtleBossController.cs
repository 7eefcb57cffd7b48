/*
 * Tundra version of the turtle boss, in which the ground slam scatters ice spikes around the arena
 * instead of raising fire fissures. All other slam effects match the base AOESlam, and SlamTimer
 * still restores movement afterwards.
 */
using DralaVia.Pooling;
using UnityEngine;

public class TundraTurtleBossController : TurtleBossController
{
    public GameObject iceSpikePrefab;
    public int spikeAmount = 2;
    public Transform mapMiddleReferencePoint;

    [SerializeField]
    private float iceSpikeSpawnRadius;

    protected override void Awake()
    {
        base.Awake();
        // Base Awake runs first, then an object pool for the ice spire projectile is registered.
        ObjectPoolingManager.instance.CreatePool(Resources.Load<GameObject>("Projectiles/IceSpireProjectile"), 8, 5, false);
    }

    public override void AOESlam()
    {
        if (isDead)
            return;

        for (int i = 0; i < spikeAmount; i++)
        {
            SpawnIceSpike();
        }

        aoeSlamHitDetector.canHurtPlayer = true;

        slamFireParent.position = new Vector3(transform.position.x, slamFireParent.position.y, transform.position.z);
        slamFireAnimator.SetBool("FlameOn", true);
        CameraController.Get.roomShake = true;
        slamFireParticle.emit = true;

        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Turtle_Fire_Pulse(gameObject);
        }

        if (AudioHQ.instance)
        {
            AudioHQ.instance.Play_SX_Boss_Turtle_Fire_Loop(gameObject);
        }

        if (PlayerData.PlayerDataManager._CurrentTrack == PlayerData.PlayerDataManager.TrackTypes.Mountain)
        {
            slamFireParent.GetChild(0).GetComponent<Animator>().SetTrigger("spikeAttack");
        }

        StartCoroutine(SlamTimer());
    }

    /// <summary>
    /// Rejection sampling: a random point in a sphere of iceSpikeSpawnRadius around the arena
    /// centre is drawn until it lies at least turtleRadius + 1 from the boss. For example,
    /// turtleRadius 1 means spikes land 2 or more units away.
    /// </summary>
    private void SpawnIceSpike()
    {
        Transform instance = Instantiate(iceSpikePrefab).transform;
        // Starting at the boss's own position gives distance 0, so at least one sample is always
        // drawn.
        Vector3 position = transform.position;

        while (Vector3.Distance(position, transform.position) < turtleRadius + 1f)
        {
            position = Random.insideUnitSphere * iceSpikeSpawnRadius + mapMiddleReferencePoint.position;
            // The prefab's spawn height is kept, so the distance test also counts any height gap
            // to the boss.
            position.y = instance.position.y;
        }

        instance.position = position;
    }
}
