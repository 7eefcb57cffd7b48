/*
 * Every 3 seconds, starting after 1 second, launches a _Projectile from 0.5 above the spawner. The
 * impulse always has a y of 10, and its x and z fall between -2.5 and 2.5.
 */
using UnityEngine;

public class SlimeSpawnerController : MonoBehaviour 
{
    public GameObject _Projectile;

	private void Awake () 
    {
        InvokeRepeating("Spawn",1.0f,3.0f);
	}

    public void Spawn()
    {
        GameObject g = Instantiate(_Projectile, new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), Quaternion.identity) as GameObject;
        g.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(2.0f, 2.0f), Random.Range(-0.5f, 0.5f)) * 5.0f, ForceMode.Impulse);
    }
}
