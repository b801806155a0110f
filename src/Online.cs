/*
 * Keeps a single Online object alive across scene loads and, when startOnline is off, moves
 * straight on to the next scene in build order.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class Online : MonoBehaviour
{
    public static Online instance;
    public static bool isOnline;
    public static bool RPC
    {
        get
        {
            return isOnline && MyNetworkManager.instance.isHost;
        }
    }

    public bool startOnline = true;

    public int multiplayerNumber = -1;

    void Start()
    {
        if (instance != null)
        {
            // A later copy removes itself, so instance keeps pointing at the first one.
            DestroyImmediate(gameObject);
            return;
        }

        instance = this;

        DontDestroyOnLoad(this);

        if (!startOnline)
        {
            StartLocal();
        }
    }
    
    private void StartOnline()
    {
        isOnline = true;
        NetworkManager.singleton.StartHost();
    }

    private void StartLocal()
    {
        // From build index 0 this loads scene 1.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
