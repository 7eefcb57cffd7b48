/*
 * Keeps this object on targetToFollow's position every frame. Shoot spawns projectilePrefab
 * heightOffset above it and passes on speed and damage.
 */
using UnityEngine;

public class DieBossAttacks : MonoBehaviour {

    public GameObject targetToFollow;

    [SerializeField]
    private GameObject projectilePrefab;

    [SerializeField]
    private float heightOffset;

    [SerializeField]
    private float speed = 0.1f;

    [HideInInspector]
    public int damage = 1;

    void Update () {
        if (targetToFollow)
            gameObject.transform.position = targetToFollow.transform.position;
    }

    public void Shoot(Vector3 dir)
    {
        // dir is read as Euler angles in degrees, not as a direction vector.
        GameObject proj = (GameObject)Instantiate(projectilePrefab, transform.position + new Vector3(0, heightOffset, 0), Quaternion.Euler(dir));
        proj.GetComponent<Projectile>().speed = speed;
        proj.GetComponent<Projectile>().damage = damage;
    }

}
