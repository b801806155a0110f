using UnityEngine;
using UnityEngine.Networking;

// Spawns the player balls for a local or online game
public class PlayerPrefabSpawner : NetworkBehaviour
{
    public GameObject ballPrefab;
    public GameObject trailerPrefab;

    public static PlayerPrefabSpawner instance;
    GameObject[] spawnedBalls;
    int multiplayerNumber;

    // Use this for initialization
    void Start()
    {
        // Fresh four-seat array before Spawn fills it; Spawn itself does not reset it.
        GameController.instance.playerObjs = new PlayerObj[4];

        Spawn();
    }

    public void Spawn()
    {
        Debug.Log("SPAWNING");

        // Get reference to instance
        instance = this;

        // Initialize
        if (spawnedBalls == null)
        {
            // Four seats, matching the four-player maximum.
            spawnedBalls = new GameObject[4];
        }

        // Free previous memory
        for (int i = 0; i < spawnedBalls.Length; i++)
        {
            if (spawnedBalls[i] != null)
            {
                // Clears balls left from an earlier call so repeated spawns do not stack up.
                Destroy(spawnedBalls[i]);
            }
        }

        if (!Online.isOnline)
        {
            SpawnLocalGame();
        }
        else
        {
            SpawnMultiplayer();
        }

        // Initialize game manually
        FindObjectOfType<GameController>().Init();
    }

    void SpawnLocalGame()
    {
        for (int i = 0; i < spawnedBalls.Length; i++)
        {
            SpawnBall(i);
        }
    }

    void SpawnMultiplayer()
    {
        // Only spawn multiplayer stuff on the server.
        // The client will set their own ball's playerNumber and playerIsAI.
        if (isServer)
        {
            NetworkManager man = NetworkManager.singleton;
            // Seats not taken by connected players get an AI ball
            for (int i = 0; i < spawnedBalls.Length; i++)
            {
                // Seats below the connected player count are left for SpawnNetworkBall to fill.
                if (i < man.numPlayers)
                    continue;

                SpawnAIBall(i);
            }
        }
    }

    GameObject SpawnBall(int playerNumber, string name = "")
    {
        GameObject ball = Instantiate(ballPrefab);

        // offscreen
        ball.transform.position = new Vector3(1000 + playerNumber + 100, 0, 0);

        PlayerObj obj = ball.GetComponent<PlayerObj>();
        obj.playerNumber = playerNumber;
        // Defaults AI from the prefab's flag; the AI and network paths overwrite it afterwards.
        obj.playerIsAI = !obj.playerIsHuman;

        // set name tag of object:
        ball.name = "Player " + (playerNumber + 1);
        if (!string.IsNullOrEmpty(name))
        {
            ball.name = ball.name + " (" + name + ")";
        }

        // Overwrites the seat entry; any previous object there must already be destroyed by the
        // caller.
        GameController.instance.playerObjs[playerNumber] = obj;
        GameController.instance.playerMenuControl.UpdateDisplay();

        spawnedBalls[playerNumber] = ball;
        return ball;
    }

    void SpawnAIBall(int playerNumber)
    {
        GameObject ball = SpawnBall(playerNumber);

        PlayerObj obj = ball.GetComponent<PlayerObj>();
        obj.playerIsAI = true;

        NetworkServer.Spawn(ball);
    }

    // Only called by server
    // Assigns the ball with client authority and set playerIsAi = false
    public void SpawnNetworkBall(int playerNumber)
    {
        if (GameController.instance.playerObjs[playerNumber] != null)
        {
            // Removes the AI ball holding this seat on all clients before the human's ball
            // replaces it.
            NetworkServer.Destroy(GameController.instance.playerObjs[playerNumber].gameObject);
        }

        GameObject ball = SpawnBall(playerNumber);

        PlayerObj obj = ball.GetComponent<PlayerObj>();
        obj.playerIsAI = false;

        // Assumes connection index equals player number; a gap from a disconnect would give the
        // ball to the wrong client or go out of range.
        NetworkServer.SpawnWithClientAuthority(ball, NetworkServer.connections[playerNumber]);
    }
}
