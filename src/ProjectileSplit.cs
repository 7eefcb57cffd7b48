/*
 * A projectile that waits SplitDelay seconds after Awake, fires four shots through the inherited
 * Shoot_Directional at 45 and 135 degrees either side of its current yaw, and then destroys
 * itself.
 */
using UnityEngine;
using System.Collections;

public class ProjectileSplit : SpawnProjectile
{
    public float SplitDelay = 1.5f;

    private void Awake()
    {
        StartCoroutine(WaitSplit());
    }

    private IEnumerator WaitSplit()
    {
        float t = 0f;
        while (t < SplitDelay) {
            yield return null;
            t += Time.deltaTime;
        }

        // For a yaw of 0 the shots head at 45, -45, 135 and -135 degrees, forming an X pattern.
        Shoot_Directional(0, 0, Quaternion.Euler(new Vector3(0, transform.eulerAngles.y + 45, 0)), false, false);
        Shoot_Directional(0, 0, Quaternion.Euler(new Vector3(0, transform.eulerAngles.y - 45, 0)), false, false);
        Shoot_Directional(0, 0, Quaternion.Euler(new Vector3(0, transform.eulerAngles.y + 135, 0)), false, false);
        Shoot_Directional(0, 0, Quaternion.Euler(new Vector3(0, transform.eulerAngles.y - 135, 0)), false, false);

        Destroy(this.gameObject);
    }
}
