/*
 * Repeats a laser attack while bossData reports the boss alive. timeRoll hides the laser, returns
 * its endpoint to the start, and waits a random time between timerStart and timerEnd. After that
 * wait it starts fireLaser only if the boss is still alive. fireLaser tracks one random player for
 * laserAttackDuration and then starts timeRoll again, so the two coroutines alternate until that
 * check fails.
 */
using UnityEngine;
using System.Collections;

public class hangingLazer : MonoBehaviour {

    public Transform laserEndPoint;

    public float laserFollowSpeed;

    public float laserAttackDuration;

    public LineRenderer fullLaser;

    public GameObject damageZone;

    public float timerStart = 5;

    public float timerEnd = 10;


    public EnemyData bossData;



    Vector3 startPos;


    void Start()
    {
        startPos = laserEndPoint.transform.position;
        
        StartCoroutine(timeRoll());
    }

    IEnumerator timeRoll()
    {
        AudioHQ.instance.Stop_SX_Boss_Die_Hanginglaser(damageZone);

        laserEndPoint.position = startPos;

        fullLaser.enabled = false;

        damageZone.gameObject.SetActive(false);

        // Float Random.Range includes both ends, so the default gap is 5 to 10 seconds.
        yield return new WaitForSeconds(Random.Range(timerStart, timerEnd));

        if (bossData.isAlive)
        {
            StartCoroutine(fireLaser());
        }
    }


    IEnumerator fireLaser()
    {
        AudioHQ.instance.Play_SX_Boss_Die_Hanginglaser(damageZone);

        // The integer range excludes playerCount, so this gives an index from 0 to playerCount-1.
        // The target is fixed for the whole attack.
        int playerNum = Random.Range(0, PlayersManagementSystem.instance.playerCount);

        fullLaser.gameObject.SetActive(true);

        damageZone.gameObject.SetActive(true);

        float timeSoFar = 0;

        while (timeSoFar < laserAttackDuration)
        {
            fullLaser.enabled = true;

            Vector3 laserEndPointPos = Vector3.MoveTowards(laserEndPoint.transform.position, PlayersManagementSystem.instance.GetPlayerController(playerNum).transform.position, laserFollowSpeed * Time.deltaTime);
            // Flattening y keeps the endpoint on the ground plane instead of rising to the
            // player's height.
            laserEndPointPos.y = 0;
            laserEndPoint.transform.position = laserEndPointPos;

            // The endpoint is converted into the laser object's local space before it is set as
            // line point 1.
            fullLaser.SetPosition(1, fullLaser.transform.InverseTransformPoint(laserEndPoint.transform.position));

            timeSoFar += Time.deltaTime;

            yield return null;
        }

        StartCoroutine(timeRoll());
    }

}
