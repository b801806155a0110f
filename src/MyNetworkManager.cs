/*
 * Extends UNet's NetworkManager to relay match flow from host to clients. Each public method, such
 * as StartGame or EndRound, broadcasts an empty message with its type code, but only on the host.
 * The handlers registered in OnStartClient turn each code back into the same step on
 * GameController or RoundEnder, and they skip the host, which also runs as a client. The host also
 * counts added players and sends each new one its seat number.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.NetworkSystem;

public class MyNetworkManager : NetworkManager
{
    /// <summary>
    /// Static handle set in Awake, so it is valid only once this component has awoken.
    /// </summary>
    public static MyNetworkManager instance;

    /// <summary>
    /// Host-side count of added players, used as the next seat number; it drops on client
    /// disconnect and resets to 0 when the server has no other connection.
    /// </summary>
    public int players;

    // Message types
    public const int START_GAME = 1000;
    /// <summary>
    /// Sent by the host to one connection only, carrying its zero-based seat number in an
    /// IntegerMessage.
    /// </summary>
    public const int PLAYER_NUMBER = 1002;

    public const int END_ROUND = 1010;
    public const int SKIP_ROUND = 1011;
    public const int QUIT_MATCH = 1012;
    public const int END_MATCH = 1013;

    public const int NEXT_ROUND = 1014;

    public const int PAUSE = 2000;

    /// <summary>
    /// Set only in OnStartHost; it gates every broadcast method and makes the client handlers skip
    /// this instance.
    /// </summary>
    public bool isHost;

    private void Awake()
    {
        instance = this;
    }

    public override void OnStartClient(NetworkClient client)
    {
        base.OnStartClient(client);
        Online.isOnline = true;

        // Each handler ignores its empty payload and acts only when this instance is not the host.
        client.RegisterHandler(START_GAME,
            msg =>
            {
                if (!isHost)
                    GameController.instance.StartGame();
            }
        );

        client.RegisterHandler(END_ROUND,
            msg =>
            {
                if (!isHost)
                {
                    RoundEnder.Instance.EndRound();
                }
            }
        );

        client.RegisterHandler(SKIP_ROUND,
            msg =>
            {
                if (!isHost)
                    GameController.instance.SkipRound();
            }
        );

        client.RegisterHandler(QUIT_MATCH,
            msg =>
            {
                if (!isHost)
                    GameController.instance.QuitMatch();
            }
        );

        client.RegisterHandler(END_MATCH,
            msg =>
            {
                if (!isHost)
                    GameController.instance.EndMatch();
            }
        );

        client.RegisterHandler(NEXT_ROUND,
            msg =>
            {
                // NextRound is a coroutine, so this manager runs it.
                if (!isHost)
                    StartCoroutine(GameController.instance.NextRound());
            }
        );

        client.RegisterHandler(PAUSE,
            msg =>
            {
                if (!isHost)
                    GameController.instance.Pause();
            }
        );
    }

    public override void OnStartHost()
    {
        base.OnStartHost();
        Online.isOnline = true;

        isHost = true;
        // Spawns the scene's networked objects on the server.
        NetworkServer.SpawnObjects();
    }

    public override void OnClientDisconnect(NetworkConnection conn)
    {
        base.OnClientDisconnect(conn);
        players--;
    }

    public override void OnServerDisconnect(NetworkConnection conn)
    {
        base.OnServerDisconnect(conn);
        // Looks for any non-null connection other than the one leaving; if none is found, the seat
        // count resets to 0.
        bool othersRemain = false;
        foreach (NetworkConnection other in NetworkServer.connections)
        {
            if (other != null && other != conn)
                othersRemain = true;
        }
        if (!othersRemain)
            players = 0;
    }

    public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
    {
        base.OnServerAddPlayer(conn, playerControllerId);

        if (isHost)
        {
            // Seats go out in join order: the first added player gets 0, the next 1, and so on.
            int playerNum = players;
            conn.Send(PLAYER_NUMBER, new IntegerMessage(playerNum));
            players++;
        }
    }

    public void StartGame()
    {
        if (isHost)
        {
            // Off the host this is a no-op, so clients can call it without effect.
            NetworkServer.SendToAll(START_GAME, new EmptyMessage());
        }
    }

    public void EndRound()
    {
        if (isHost)
        {
            NetworkServer.SendToAll(END_ROUND, new EmptyMessage());
        }
    }

    public void SkipRound()
    {
        if (isHost)
        {
            NetworkServer.SendToAll(SKIP_ROUND, new EmptyMessage());
        }
    }

    public void NextRound()
    {
        if (isHost)
        {
            NetworkServer.SendToAll(NEXT_ROUND, new EmptyMessage());
        }
    }

    public void QuitMatch()
    {
        if (isHost)
        {
            NetworkServer.SendToAll(QUIT_MATCH, new EmptyMessage());
        }
    }

    public void EndMatch()
    {
        if (isHost)
        {
            NetworkServer.SendToAll(END_MATCH, new EmptyMessage());
        }
    }

    public void Pause()
    {
        if (isHost)
        {
            NetworkServer.SendToAll(PAUSE, new EmptyMessage());
        }
    }
}
