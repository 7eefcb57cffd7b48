using System.Collections.Generic;
using UnityEngine;
using PlayerData;
using UI;

//Owns the players of the scene (one, or two in coop): spawns them and answers "which player" questions for everyone else.
public class PlayersManagementSystem : MonoBehaviour
{
    public const int MAXPLAYERCOUNT = 2;

    public static PlayersManagementSystem instance { get; private set; }

    [Tooltip("Player prefab holding PlayerController and PlayerManager")]
    public GameObject playerPrefab;
    [Tooltip("Where each player appears; the system's own position when missing")]
    public Transform[] spawnPoints;

    public int playerCount { get; private set; }

    private PlayerManager[] playerManagers = new PlayerManager[MAXPLAYERCOUNT];
    private PlayerController[] playerControllers = new PlayerController[MAXPLAYERCOUNT];
    private int nextPlayerNumber;
    private int layerMask = (1 << 9);    //walls block the sight of players

    void Awake()
    {
        instance = this;
    }

    #region Spawning
    //Spawns in one player, or two in coop, & gets all player references
    public void SpawnPlayers()
    {
        nextPlayerNumber = 0;
        playerCount = 0;
        // The players are numbered in spawn order, since each one takes nextPlayerNumber as it
        // wakes.
        int count = PlayerDataManager.coopMode ? MAXPLAYERCOUNT : 1;
        for (int i = 0; i < count; i++)
        {
            SpawnPlayer(i);
        }
    }

    void SpawnPlayer(int num)
    {
        Vector3 pos = transform.position;
        Quaternion rot = transform.rotation;
        if (spawnPoints != null && num < spawnPoints.Length && spawnPoints[num])
        {
            pos = spawnPoints[num].position;
            rot = spawnPoints[num].rotation;
        }
        GameObject player = Instantiate(playerPrefab, pos, rot);
        player.name = "Player" + (num + 1);
        // SetPlayerManager raises this too. Taking the maximum makes the order of the two calls
        // irrelevant.
        playerCount = Mathf.Max(playerCount, num + 1);
    }

    //Called by each PlayerManager when it wakes up
    public int ReceivePlayerNumber()
    {
        return nextPlayerNumber++;
    }

    public void SetPlayerManager(PlayerManager manager, int playerNum)
    {
        playerManagers[playerNum] = manager;
        playerControllers[playerNum] = manager.GetComponent<PlayerController>();
        playerCount = Mathf.Max(playerCount, playerNum + 1);
    }

    public void StartCoop()
    {
        // This does nothing when coop is already on, including after SpawnPlayers has spawned two
        // players.
        if (PlayerDataManager.coopMode)
            return;

        PlayerDataManager.coopMode = true;
        if (playerControllers[1])
        {
            //back from an earlier EndCoop
            playerControllers[1].gameObject.SetActive(true);
            playerControllers[1].isAlive = true;
            playerCount = MAXPLAYERCOUNT;
        }
        else
        {
            // The new player takes number 1, and the spawn registers it in playerManagers[1]
            // before it is used below.
            nextPlayerNumber = 1;
            SpawnPlayer(1);
            //the set-up player 1 had at spawn: base stats, then its weapon, armour and trinket
            playerManagers[1].BaseStatSetup();
            PlayerItems.PlayerItemManager.instance.HubSetup(1);
        }
        // transform.right has length 1, so player 2 appears one unit to player 1's right.
        playerControllers[1].transform.position = playerControllers[0].transform.position + playerControllers[0].transform.right;
        if (UI_Manager.instance)
        {
            UI_Manager.instance.CoopEnabled();
        }
        if (CameraController.Get)
        {
            CameraController.Get.EnableCoop();
        }
    }

    //Player 2 leaves: its object is put away (the coop camera then follows the remaining player, as when a player dies)
    public void EndCoop()
    {
        if (!PlayerDataManager.coopMode)
            return;

        PlayerDataManager.coopMode = false;
        // Marked dead so every AlivePlayers query skips it. The object is kept so that StartCoop
        // can bring it back with its set-up.
        playerControllers[1].isAlive = false;
        playerControllers[1].gameObject.SetActive(false);
        // The loops over playerCount now leave player 2 out.
        playerCount = 1;
        if (UI_Manager.instance)
        {
            UI_Manager.instance.PlayerUI[1]._Canvas.alpha = 0;
        }
    }
    #endregion

    #region Getters
    public PlayerManager GetPlayerManager(int playerNum)
    {
        return playerManagers[playerNum];
    }

    public PlayerController GetPlayerController(int playerNum)
    {
        return playerControllers[playerNum];
    }

    public GameObject[] GetPlayerObjects()
    {
        // Dead players are included.
        GameObject[] objs = new GameObject[playerCount];
        for (int i = 0; i < playerCount; i++)
        {
            objs[i] = playerControllers[i].gameObject;
        }
        return objs;
    }

    List<int> AlivePlayers()
    {
        List<int> alive = new List<int>();
        for (int i = 0; i < playerCount; i++)
        {
            if (playerControllers[i] && playerControllers[i].isAlive)
                alive.Add(i);
        }
        return alive;
    }

    //Closest living player (player 0 when nobody is alive)
    public PlayerController GetClosestPlayer(Vector3 pos)
    {
        PlayerController closest = playerControllers[0];
        float best = Mathf.Infinity;
        foreach (int i in AlivePlayers())
        {
            float dist = Vector3.Distance(pos, playerControllers[i].transform.position);
            if (dist < best)
            {
                best = dist;
                closest = playerControllers[i];
            }
        }
        return closest;
    }

    public int GetRandomPlayerNum()
    {
        List<int> alive = AlivePlayers();
        // Returns 0 when nobody is alive.
        if (alive.Count == 0)
            return 0;
        return alive[Random.Range(0, alive.Count)];
    }

    public PlayerController GetRandomPlayerController()
    {
        return playerControllers[GetRandomPlayerNum()];
    }

    //The given player if nothing blocks the line from pos to it, else another living player that can be seen, else the given player
    public PlayerController CanSeeAnyPlayer(int playerNum, Vector3 pos)
    {
        if (CanSee(playerNum, pos))
            return playerControllers[playerNum];

        foreach (int i in AlivePlayers())
        {
            if (i != playerNum && CanSee(i, pos))
                return playerControllers[i];
        }
        // Returned even when this player is dead or no other player can be seen.
        return playerControllers[playerNum];
    }

    bool CanSee(int playerNum, Vector3 pos)
    {
        PlayerController p = playerControllers[playerNum];
        if (!p || !p.isAlive)
            return false;

        Vector3 toPlayer = p.transform.position - pos;
        // The ray stops at the player, so only something on that layer lying between the point and
        // the player blocks sight.
        return !Physics.Raycast(pos, toPlayer, toPlayer.magnitude, layerMask);
    }

    public bool IsAnyPlayerWithinDistance(Vector3 pos, float distance)
    {
        foreach (int i in AlivePlayers())
        {
            if (Vector3.Distance(pos, playerControllers[i].transform.position) <= distance)
                return true;
        }
        return false;
    }

    //True when a living player lies within 'angle' degrees of 'direction' seen from 'origin' (on the ground plane)
    public bool IsAnyPlayerInDirection(Vector3 direction, float angle, Vector3 origin)
    {
        // Heights are flattened out. The angle is the half-width of the cone, so 45 covers a
        // 90-degree cone.
        direction.y = 0;
        foreach (int i in AlivePlayers())
        {
            Vector3 toPlayer = playerControllers[i].transform.position - origin;
            toPlayer.y = 0;
            if (Vector3.Angle(direction, toPlayer) <= angle)
                return true;
        }
        return false;
    }
    #endregion

    #region All Players
    public void EnableAllPlayersMovement()
    {
        for (int i = 0; i < playerCount; i++)
        {
            playerControllers[i].EnableMovement(true);
        }
    }

    public void DisableAllPlayersMovement()
    {
        for (int i = 0; i < playerCount; i++)
        {
            playerControllers[i].EnableMovement(false);
        }
    }

    public void SaveStats()
    {
        for (int i = 0; i < playerCount; i++)
        {
            playerManagers[i].SaveStats();
        }
    }

    public void ResetCooldowns()
    {
        for (int i = 0; i < playerCount; i++)
        {
            playerManagers[i].ResetCooldowns();
            playerControllers[i].ResetDashCooldown();
        }
    }

    public void TurnOffXray(bool b)
    {
        for (int i = 0; i < playerCount; i++)
        {
            playerManagers[i].TurnOffXray(b);
        }
    }
    #endregion

    #region End Of Run
    //A player died: the run ends once no player is left alive (a coop partner can still respawn the other)
    public void Death()
    {
        if (AlivePlayers().Count > 0)
            return;

        PlayerManager.GameOver = true;
        PlayerDataManager.instance.Analytics.Death();
        DisableAllPlayersMovement();
        if (UI_Manager.instance)
        {
            UI_Manager.instance.EndGame(false);
        }
    }

    public void EndGameVictory()
    {
        DisableAllPlayersMovement();
        // Unlike Death, a victory saves the players' stats.
        SaveStats();
        if (UI_Manager.instance)
        {
            UI_Manager.instance.EndGame(true);
        }
    }
    #endregion
}
