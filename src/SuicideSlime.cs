/*
 * Slime that picks a random player at Start and, once within 2 units of it, halves its EnemyMover
 * speeds and starts an explosion countdown. Over Timer seconds the red channel of both material
 * colours rises from 0 toward 1, keeping _Color1's other channels. Then a small explosion loaded
 * from Resources is spawned at height 1, and the slime is destroyed.
 */
using UnityEngine;
using System.Collections;

public class SuicideSlime : MonoBehaviour
{
    public float Timer = 1;

    GameObject _Player;
    bool canExplode = true;

    void Start()
    {
        _Player = PlayersManagementSystem.instance.GetRandomPlayerController().gameObject;
    }

    void Update()
    {
        // canExplode makes this happen once, so the speeds are halved a single time.
        if (canExplode && Vector3.Distance(transform.position, _Player.transform.position) < 2)
        {
            GetComponent<EnemyMover>().oldSpeed /= 2;
            GetComponent<EnemyMover>().originalSpeed /= 2;
            GetComponent<EnemyMover>().Speed /= 2;
            canExplode = false;
            StartCoroutine(Explode());
        }

    }

    IEnumerator Explode()
    {
        float time = 0;

        Color c = GetComponent<MeshRenderer>().material.GetColor("_Color1");

        while (time < Timer)
        {
            // Red is time / Timer. With Timer 1, a time of 0.5 gives red 0.5.
            c.r = (1 / Timer) * time;
            GetComponent<MeshRenderer>().material.SetColor("_Color1", c);
            GetComponent<MeshRenderer>().material.SetColor("_Color2", c);
            time += Time.deltaTime;
            yield return null;
        }

        Instantiate(Resources.Load("Projectiles/Explosion_Small"), new Vector3(transform.position.x, 1, transform.position.z), Quaternion.identity);
        Destroy(gameObject);
    }
}
