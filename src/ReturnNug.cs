/*
 * Enemy subclass that fires a returning projectile. AttackRoutine triggers the shoot animation,
 * spawns the projectile and drives it forward for ShotTime seconds. It then pulls it back for up
 * to ShotTime seconds and destroys it. Rotation is allowed after Initialize and NugDownFinished
 * and locked from the moment of firing. Deactivate also destroys the last spawned projectile if it
 * still exists.
 */
using UnityEngine;
using System.Collections;

public class ReturnNug : DiglettEnemyController
{
    public GameObject Projectile;
    public Transform SpawnLocation;
    public float ShotTime;
    public float UpWaitTime = 1;
    GameObject spawnedObj;
    public override void Initialize()
    {
        base.Initialize();
        canRotate = true;
    }

    public override void Deactivate()
    {
        base.Deactivate();

        if (spawnedObj != null)
        {
            Destroy(spawnedObj);
        }
    }


    protected override IEnumerator AttackRoutine()
    {
        animator.SetTrigger("Shoot");

        yield return new WaitForSeconds(0.2f + preShotAnimTime);
        canRotate = false;

        GameObject obj = (GameObject)Instantiate(Projectile, SpawnLocation.position, transform.rotation);
        spawnedObj = obj;

        float timer = 0;

        while (timer < ShotTime)
        {
            if (timer / ShotTime > .5f)
            {
                // In the second half of the outward phase the speed factor falls linearly from 59
                // to 0, so the projectile slows to a stop. At 0.75 of ShotTime it is 59 - 59 *
                // 0.25 * 2 = 29.5.
                obj.transform.position += speed * obj.transform.forward * (59 - 59 * (((timer / ShotTime) - .5f)*2))* Time.deltaTime;

            }
            else
            {
                obj.transform.position += speed * obj.transform.forward * (59) * Time.deltaTime;
            }
            timer += Time.deltaTime;
            yield return null;
        }

        timer = 0;

        while (timer < ShotTime)
        {
            if (timer / ShotTime < .5f)
            {
                // On the way back the factor rises from 0 at the start to 59 at the halfway point,
                // then holds at 59. At 0.25 of ShotTime it is 59 - 59 * (0.75 - 0.5) * 2 = 29.5.
                obj.transform.position += speed * obj.transform.forward * -1*(59 - 59 * (((ShotTime-timer) / ShotTime) - .5f)*2) * Time.deltaTime;

            }
            else
            {
                obj.transform.position += speed * obj.transform.forward * -1*(59) * Time.deltaTime;
            }
            timer += Time.deltaTime;
            // The return ends early once the projectile is within 0.05 units of the spawn point.
            if (Vector3.Distance(SpawnLocation.position, obj.transform.position) < .05f)
            {
                timer = ShotTime;
            }
            yield return null;
        }

        Destroy(obj);

        yield return new WaitForSeconds(UpWaitTime);
    }

    protected override void NugDownFinished()
    {
        canRotate = true;
    }

    public override void Attack()
    {
    }
}
