/*
 * Runs a player's active ranged ability. Setup stores the player number used to look up that
 * player's manager for beam charge. FireAbility hides the aim sight, spends charge for every type
 * except Continous, and calls the matching shoot method. Each shoot method drives the
 * PlayerController p's animator, attack and cooldown coroutines and knockback, and passes the
 * matching DamageRatios entry to the effect it spawns or fires. EndFireAbility acts only for the
 * continuous beam.
 */
using UnityEngine;

public class PlayerAbilityManager : MonoBehaviour
{
    public PlayerController p;
    public GameObject LaserSight;
    public BeamShot BeamShot;
    public ContinuousBeamShot ContinuousShot;
    public GameObject LaserSphere;
    public GameObject ShotgunBlast;

    /// <summary>
    /// Stays 0 until Setup is called, so Setup must run before any fire call looks up a player
    /// manager.
    /// </summary>
    int playerNum;
    public AbilityType activeAbility;

    /// <summary>
    /// One multiplier per ability, passed as damageRatio to each effect's Setup; ShotgunBlast, for
    /// example, multiplies the player's ChargeDamage by it.
    /// </summary>
    public AbilityDamageRatios DamageRatios;

    [System.Serializable]
    public struct AbilityDamageRatios
    {
        public float Laser;
        public float LaserSphere;
        public float Shotgun;
        public float Continous;
        public float SphereBurst;
    }


    public enum AbilityType
    {
        Laser,
        LaserSphere,
        Shotgun,
        Continous,
        SphereBurst
    }

    public void Setup(int num)
    {
        playerNum = num;
    }

	/// <summary>
	/// Only toggles the sight; FireAbility always switches it off again before shooting.
	/// </summary>
	public void AimAbility(bool on)
	{
		LaserSight.SetActive(on);
	}

    public void FireAbility()
    {
        LaserSight.SetActive(false);

        //Ability Effect
        switch (activeAbility)
        {
            case AbilityType.Laser:
                PlayersManagementSystem.instance.GetPlayerManager(playerNum).LoseBeamCharge();
                LaserShoot();
                break;
            case AbilityType.LaserSphere:
                PlayersManagementSystem.instance.GetPlayerManager(playerNum).LoseBeamCharge();
                LaserSphereShoot();
                break;
            case AbilityType.Shotgun:
                PlayersManagementSystem.instance.GetPlayerManager(playerNum).LoseBeamCharge();
                ShotgunShoot();
                break;
            // No charge is spent up front here; EndContinuousShoot calls EndLosePartialBeamCharge
            // when the beam stops.
            case AbilityType.Continous:
                ContinuousShoot();
                break;
            case AbilityType.SphereBurst:
                PlayersManagementSystem.instance.GetPlayerManager(playerNum).LoseBeamCharge();
                SphereBurstShoot();
                break;
        }
    }

    public void EndFireAbility()
    {
        // Only the continuous beam lasts past the fire call, so it is the only type with an end
        // action. The switch reads the current activeAbility, not the one that was fired.
        switch (activeAbility)
        {
            case AbilityType.Laser:
                break;
            case AbilityType.LaserSphere:
                break;
            case AbilityType.Shotgun:
                break;
            case AbilityType.Continous:
                EndContinuousShoot();
                break;
            case AbilityType.SphereBurst:
                break;
        }
    }

    public void ChangeAbility(AbilityType type)
    {
        // Takes effect at once for the next FireAbility, LaserVisual or EndFireAbility call.
        activeAbility = type;
    }

    #region Ability Functions
    public void LaserShoot()
    {
        p.PlayerAnimator.SetBool("isRunning", false);
        AudioHQ.instance.Play_SX_Player_Soulshot();
        p.PlayerAnimator.SetTrigger("Shoot");
        // The attack timer runs for the push-back time with no callback. The gun cooldown below
        // covers push-back plus cooldown, so with gunCoolDown 0.5 and gunPushBackDuration 0.2 the
        // gun is blocked for 0.7 seconds.
        p.StartCoroutine(p.AttackTimer(p.gunPushBackDuration, null));
        p.Shoot(DamageRatios.Laser);
        p.StartCoroutine(p.GunCooldownTimer(p.gunCoolDown + p.gunPushBackDuration));

        if (TutorialManager.Get)
        {
            TutorialManager.Get.UsedLazer();
        }
        p.StartCoroutine(p.LazerKnockBack());
    }

    /// <summary>
    /// Draws the beam only while the plain Laser is active, extending it 0.5 units past the given
    /// distance.
    /// </summary>
    public void LaserVisual(float distance)
    {
        switch (activeAbility)
        {
            case AbilityType.Laser:

                BeamShot.Fire(distance + 0.5f);
                break;
        }
    }

    public void LaserSphereShoot()
    {
        p.PlayerAnimator.SetBool("isRunning", false);
        AudioHQ.instance.Play_SX_Player_Soulshot();
        p.PlayerAnimator.SetTrigger("Shoot");
        p.StartCoroutine(p.AttackTimer(p.gunPushBackDuration, null));
        // Spawned 0.6 units above this transform with its rotation, using plain Instantiate rather
        // than the pool. The damage receiver is found on a child.
        GameObject blast = Instantiate(LaserSphere, base.transform.position + (base.transform.up * 0.6f), base.transform.rotation);
        blast.GetComponentInChildren<LaserSphereCollision>().Setup(playerNum, DamageRatios.LaserSphere);
        // Rumble is skipped while time is stopped, for example when timeScale is 0 during a pause.
        if (Time.timeScale != 0)
        {
            ControllerRumble.Get.AddRumble(0.1f, new Vector2(0.5f, 0.5f), 0, 0);
        }

        p.StartCoroutine(p.GunCooldownTimer(p.gunCoolDown + p.gunPushBackDuration));
        p.StartCoroutine(p.LazerKnockBack());
    }

    public void ShotgunShoot()
    {
        p.PlayerAnimator.SetBool("isRunning", false);
        AudioHQ.instance.Play_SX_Player_Soulshot();
        p.PlayerAnimator.SetTrigger("Shoot");
        p.StartCoroutine(p.AttackTimer(p.gunPushBackDuration, null));
        // The prefab is loaded from Resources on every shot and spawned through the pooling
        // manager, then set up with this player's number and the Shotgun ratio.
        GameObject blast = DralaVia.Pooling.ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("ActiveAbilities/ShotgunBlast"), base.transform.position + (base.transform.up * 0.6f), base.transform.rotation);
        blast.GetComponent<ShotgunBlast>().Setup(playerNum, DamageRatios.Shotgun);
        if (Time.timeScale != 0)
        {
            ControllerRumble.Get.AddRumble(0.1f, new Vector2(0.5f, 0.5f), 0, 0);
        }

        p.StartCoroutine(p.GunCooldownTimer(p.gunCoolDown + p.gunPushBackDuration));
        p.StartCoroutine(p.LazerKnockBack());
    }

    public void ContinuousShoot()
    {
        AudioHQ.instance.Play_SX_Player_Soulshot();
        ContinuousShot.Setup(p.playerNum, DamageRatios.Continous);
        // The timer is kept in p.attackTimer so ForceEndContinuousShoot can stop it. If nothing
        // ends the beam first, its callback ends it after gunPushBackDuration + 3 seconds.
        p.attackTimer = p.AttackTimer(p.gunPushBackDuration + 3f, () =>
        {
            EndContinuousShoot();
        });
        p.StartCoroutine(p.attackTimer);
        p.isUsingContinuousLaser = true;
        p.PlayerAnimator.SetBool("isRunning", false);
        p.PlayerAnimator.SetTrigger("Aim");
        p.PlayerAnimator.SetBool("isAiming", true);
        ContinuousShot.Fire();
    }

    public void EndContinuousShoot()
    {
        PlayersManagementSystem.instance.GetPlayerManager(playerNum).EndLosePartialBeamCharge();
        ContinuousShot.Stop();
        p.isUsingContinuousLaser = false;
        p.PlayerAnimator.SetBool("isAiming", false);
        p.PlayerAnimator.SetBool("isRunning", true);

        // Unlike the single-shot abilities, this cooldown leaves out the push-back time.
        p.StartCoroutine(p.GunCooldownTimer(p.gunCoolDown));
    }

    public void ForceEndContinuousShoot()
    {
        // Stops the pending attack timer, then ends the beam right away instead of waiting for the
        // timer's callback.
        p.ForceEndAttackTimer();
        EndContinuousShoot();
    }

    public void SphereBurstShoot()
    {
        p.PlayerAnimator.SetBool("isRunning", false);
        AudioHQ.instance.Play_SX_Player_Soulshot();
        p.PlayerAnimator.SetTrigger("Shoot");
        p.StartCoroutine(p.AttackTimer(p.gunPushBackDuration, null));
        // Placed at the player's x and z but at height 0, so the burst sits on the floor plane.
        GameObject blast = DralaVia.Pooling.ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("ActiveAbilities/SphereBurst"), new Vector3(base.transform.position.x, 0, base.transform.position.z), base.transform.rotation);
        blast.GetComponent<SphereBurstAbility>().Setup(playerNum, DamageRatios.SphereBurst);

        p.StartCoroutine(p.GunCooldownTimer(p.gunCoolDown + p.gunPushBackDuration));

        // The tutorial is told only for the Laser and SphereBurst shots.
        if (TutorialManager.Get)
        {
            TutorialManager.Get.UsedLazer();
        }
        p.StartCoroutine(p.LazerKnockBack());
    }
    #endregion
}
