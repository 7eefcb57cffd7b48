/*
 * A trigger-based portal. Entering with a collider tagged "Player" shows that player's button
 * prompt and registers this teleporter on its PlayerController, and leaving clears the touching
 * flag and hides the prompt. Teleport has two paths. At the end of a level it stops audio, shows
 * loading, freezes players, raises difficulty, saves stats, clears pooled prefabs and reloads the
 * active scene. Otherwise it moves every player to the boss lair teleport and spawns the boss.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using PlayerData;

public class DungeonTeleporter : MonoBehaviour
{
    public GameObject destination;
    public AnimationCurve camCurveY;
    public bool endOfLevel;
    public float camTransitionTime = 1f;

    public void Teleport()
    {
        if (endOfLevel)
        {
            if (AudioHQ.instance)
            {
                AudioHQ.instance.Stop_MX();
                AudioHQ.instance.Play_SX_Portal_Activate(gameObject);
                AudioHQ.instance.UnloadSoundbanks();
            }
            UI.UI_Manager.instance.EnableLoading(true, 0);
            PlayersManagementSystem.instance.DisableAllPlayersMovement();
            // Raised before SaveStats and the reload, so the new difficulty is already set when
            // both run.
            PlayerDataManager._CurrentDifficulty++;
            PlayersManagementSystem.instance.SaveStats();
            DralaVia.Pooling.ObjectPoolingManager.instance.CleanupPrefabs();
            // Reloads the current scene by its own name instead of loading a different one.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
        else
        {
            if (AudioHQ.instance)
                AudioHQ.instance.Play_SX_Portal_Activate(gameObject);

            // Overwrites the destination field on every call, so any value assigned in the
            // inspector is unused on this path.
            destination = BossSpawnManager.instance.GetDebugBossLairTeleport().gameObject;

            foreach (PlayerController player in FindObjectsOfType<PlayerController>())
            {
                // Only x and z come from the destination, and each player keeps its own height.
                player.transform.position = new Vector3(destination.transform.position.x, player.transform.position.y, destination.transform.position.z);
                player.transform.forward = destination.transform.forward;
            }

            UI.UI_Manager.instance.ShowPlayerButton(false, 0);
            // Only player 0's flag is cleared here, while other players' flags are cleared in
            // OnTriggerExit.
            PlayersManagementSystem.instance.GetPlayerController(0).isTouchingDungeonTeleporter = false;
            BossSpawnManager.instance.SpawnBoss();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            UI.UI_Manager.instance.ShowPlayerButton(true, other.GetComponent<PlayerController>().playerNum);
            other.GetComponent<PlayerController>().TouchedTeleporter(this);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            other.GetComponent<PlayerController>().isTouchingDungeonTeleporter = false;
            UI.UI_Manager.instance.ShowPlayerButton(false, other.GetComponent<PlayerController>().playerNum);
        }
    }
}
