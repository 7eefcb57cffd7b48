/*
 * On its first collision, spawns a normal-rarity mini enemy at its position and destroys itself.
 */
using UnityEngine;

public class SlimeBall : MonoBehaviour
{
    private void OnCollisionEnter(Collision c)
    {
		EnemySpawnManager.instance.SpawnMini(transform.position, Enemies.Enemy.EnemyRarity.Normal, 1);
        Destroy(this.gameObject);
    }
}
