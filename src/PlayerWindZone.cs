/*
 * Runs a repeating wind cycle. Start picks a random heading and starts WindOn, which waits 5
 * seconds the first time and then starts the particles. After 3 more seconds it sets speed to
 * zoneSpeed for windBlowTime, then zeroes it for cooldownTime, re-rolls heading and timings, and
 * restarts only while the boss is alive. OnTriggerStay pushes tagged players along the heading at
 * that speed.
 */
using UnityEngine;
using System.Collections;

public class PlayerWindZone : MonoBehaviour
{
    public float zoneSpeed;
    float speed;
    Vector3 Direction;
    float windBlowTime = 9f;
    float cooldownTime = 5f;
    bool firstTime = true;
    public ParticlePlayground.PlaygroundParticlesC windParticle;
    public EnemyData bossData;

	void Start ()
    {
        ChangeDirection();

        StartCoroutine(WindOn());
    }

    IEnumerator WindOn()
    {
        if(firstTime)
        {
            yield return new WaitForSeconds(5f);

            firstTime = false;
        }

        windParticle.emit = true;

        yield return new WaitForSeconds(3f);

        speed = zoneSpeed;

        yield return new WaitForSeconds(windBlowTime);

        windParticle.emit = false;

        speed = 0;

        yield return new WaitForSeconds(cooldownTime);

        ChangeDirection();

        if(bossData.isAlive)
        {
            StartCoroutine(WindOn());
        }
    }
    
    public void ChangeDirection()
    {
             
            transform.eulerAngles = new Vector3(0, Random.Range(0, 360), 0);

            Direction = transform.TransformDirection(Vector3.forward);

        // Integer Random.Range excludes its max, so the blow lasts 6 to 11 seconds and the
        // cooldown 3 to 6.
        windBlowTime = Random.Range(6, 12);
        cooldownTime = Random.Range(3, 7);
    }

    void OnTriggerStay(Collider other)
    {
        if (bossData.isAlive)
        {
            if (other.tag == "Player")
            {
                other.gameObject.transform.Translate(Direction * Time.deltaTime * speed, Space.World);
            }
        }
    }
}
