/*
 * Runs a weapon-specific ultimate as a coroutine. The scythe version takes every EnemyData present
 * when it starts, slows time and swaps the player object for a slash object. It then sweeps the
 * slash through each enemy in turn and deals infinite damage, and afterwards restores time and the
 * player. PlayerController.UltimateOver is called when the coroutine ends, even if no enemies
 * existed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class PlayerUltimate : MonoBehaviour
{
    [SerializeField]
    GameObject playerObj;
    [SerializeField]
    GameObject sytheUltimateObj;

    /// <summary>
    /// Fetched lazily from player slot 0 on the first Ultimate call.
    /// </summary>
    PlayerController playerController;
    [SerializeField]
    float sytheUltimateBetweenDelay = 1.0f;
    [SerializeField]
    float sytheUltimateSlashDistance = 2.0f;
    [SerializeField]
    float sytheUltimateSlashDuration = 0.02f;

    public void Ultimate(PlayerController.WeaponType weaponType)
    {
        if(!playerController)
        {
            playerController = PlayersManagementSystem.instance.GetPlayerController(0);
        }
        // Only the scythe case starts anything; other weapon types return without reaching
        // UltimateOver.
        switch(weaponType)
        {
            case PlayerController.WeaponType.Sythe:
                StartCoroutine(SytheUltimate());
                break;
        }
    }

    IEnumerator SytheUltimate()
    {
        // The array is a snapshot, so enemies destroyed during the sequence leave null entries,
        // which the loop checks before and after each slash.
        EnemyData[] enemyDatas = FindObjectsOfType<EnemyData>();
        if(enemyDatas.Length > 0)
        {
            // Scaled time also stretches the waits below: at timeScale 0.05, a 1.0 second
            // WaitForSeconds lasts about 20 real seconds.
            Time.timeScale = 0.05f;
            playerObj.SetActive(false);
            sytheUltimateObj.SetActive(true);
            for(int i = 0; i < enemyDatas.Length; i++)
            {
                if(enemyDatas[i] && !enemyDatas[i].gameObject.GetComponent<TargetDummyHit>())
                {
                    float randAngle = Random.Range(0f, 360f);
                    sytheUltimateObj.transform.eulerAngles = new Vector3(sytheUltimateObj.transform.eulerAngles.x,
                                                                         randAngle,
                                                                         sytheUltimateObj.transform.eulerAngles.z);
                    // The slash line is centred on the enemy along the random heading; with
                    // distance 2 it runs 1 unit to either side.
                    Vector3 fromPos = enemyDatas[i].transform.position - (sytheUltimateSlashDistance / 2) * sytheUltimateObj.transform.forward;
                    Vector3 toPos = enemyDatas[i].transform.position + (sytheUltimateSlashDistance / 2) * sytheUltimateObj.transform.forward;

                    float timeSoFar = 0;
                    while (timeSoFar < sytheUltimateSlashDuration)
                    {
                        timeSoFar += Time.deltaTime;
                        // Moves from toPos back to fromPos; the ratio can pass 1 on the last
                        // frame, which Slerp clamps.
                        sytheUltimateObj.transform.position = Vector3.Slerp(toPos, fromPos, timeSoFar / sytheUltimateSlashDuration);
                        yield return null;
                    }

                    if(enemyDatas[i])
                        enemyDatas[i].DoDamage(Mathf.Infinity, 0, "SytheUlt");

                    yield return new WaitForSeconds(sytheUltimateBetweenDelay);
                }
            }
            sytheUltimateObj.SetActive(false);
            playerObj.SetActive(true);
            Time.timeScale = 1.0f;
        }

        playerController.UltimateOver();
    }
}
