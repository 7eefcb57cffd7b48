/*
 * Enemy subclass whose attack grows a sphere on itself and then lets it go. After 0.2 s the
 * sphere, parented to this enemy, scales from 0 toward FinalSphereSize over ChargeTime seconds;
 * halfway through it is half size. It is then unparented and its MoveForward enabled, and the
 * routine ends 3 s later.
 */
using UnityEngine;
using System.Collections;

public class ShockSphereNug : DiglettEnemyController
{
    public GameObject Sphere;
    public Transform SpawnLocation;
    public float FinalSphereSize;
    public float ChargeTime;
    protected override IEnumerator AttackRoutine()
    {
        yield return new WaitForSeconds(0.2f);

        GameObject obj = (GameObject)Instantiate(Sphere, SpawnLocation.position, transform.rotation);

        obj.transform.SetParent(transform);

        float timer = 0;

        while (timer < ChargeTime)
        {
            float size = timer * (FinalSphereSize / ChargeTime);
            obj.transform.localScale = new Vector3(size, size, size);
            timer += Time.deltaTime;
            yield return null;
        }

        obj.transform.SetParent(null);

        obj.GetComponent<MoveForward>().enabled = true;

        yield return new WaitForSeconds(3);
    }

    public override void Attack()
    {

    }
}
