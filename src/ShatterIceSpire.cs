/*
 * On Awake, spawns four pooled ice spire shards at this object's position, turned 90 degrees apart
 * in yaw from a random whole start angle of 0 to 89, for example 30, 120, 210 and 300.
 */
using UnityEngine;

public class ShatterIceSpire : SpawnProjectile {

    private Vector3 eTemp;

    private void Awake()
    {
        ShatterSpire();   
    }

    private void ShatterSpire()
    {
        int numberToShatter = 4;

        eTemp.y = Random.Range(0, 90);
        for (int i = 0; i < numberToShatter; i++)
        {
            GameObject IceShard = Resources.Load("Projectiles/IceSpireProjectile") as GameObject;
            GameObject shardShatter = DralaVia.Pooling.ObjectPoolingManager.instance.Instantiate(IceShard, transform.position, transform.rotation);
            shardShatter.transform.rotation = Quaternion.Euler(eTemp);
            eTemp.y += 90;
        }
    }


}
