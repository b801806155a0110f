// Stand-in for Unity's UNet HLAPI (UnityEngine.Networking) played offline: no network session, so nothing is server, client or local player; sends go nowhere.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
	[AttributeUsage(AttributeTargets.Field)] public class SyncVarAttribute : Attribute { public string hook; }
	[AttributeUsage(AttributeTargets.Method)] public class CommandAttribute : Attribute { public int channel; }
	[AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute { public int channel; }
	[AttributeUsage(AttributeTargets.Method)] public class TargetRpcAttribute : Attribute { public int channel; }
	[AttributeUsage(AttributeTargets.Class)] public class NetworkSettingsAttribute : Attribute { public int channel; public float sendInterval = 0.1f; }

	public class NetworkConnection
	{
		readonly Dictionary<short, NetworkMessageDelegate> m_Handlers = new Dictionary<short, NetworkMessageDelegate>();
		public int connectionId = -1;
		public int hostId = -1;
		public string address = "localhost";
		public bool isReady;
		public bool isConnected { get { return false; } }
		public void RegisterHandler(short msgType, NetworkMessageDelegate handler) { m_Handlers[msgType] = handler; }
		public void UnregisterHandler(short msgType) { m_Handlers.Remove(msgType); }
		public bool CheckHandler(short msgType) { return m_Handlers.ContainsKey(msgType); }
		// Offline: there is no peer to send to.
		public virtual bool Send(short msgType, MessageBase msg) { return false; }
		public virtual void Disconnect() { }
	}

	public class NetworkClient
	{
		readonly NetworkConnection m_Connection = new NetworkConnection();
		public static bool active { get { return false; } }
		public NetworkConnection connection { get { return m_Connection; } }
		public bool isConnected { get { return false; } }
		public void RegisterHandler(short msgType, NetworkMessageDelegate handler) { m_Connection.RegisterHandler(msgType, handler); }
		public void UnregisterHandler(short msgType) { m_Connection.UnregisterHandler(msgType); }
		public bool Send(short msgType, MessageBase msg) { return false; }
		public void Connect(string serverIp, int serverPort) { }
		public void Disconnect() { }
		public void Shutdown() { }
	}

	public sealed class NetworkServer
	{
		static readonly List<NetworkConnection> s_Connections = new List<NetworkConnection>();
		public static bool active { get { return false; } }
		public static bool localClientActive { get { return false; } }
		public static ReadOnlyCollection<NetworkConnection> connections { get { return s_Connections.AsReadOnly(); } }
		public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) { }
		public static bool SendToAll(short msgType, MessageBase msg) { return false; }
		public static void Spawn(GameObject obj) { }
		public static bool SpawnWithClientAuthority(GameObject obj, NetworkConnection conn) { return false; }
		public static bool SpawnObjects() { return false; }
		public static void UnSpawn(GameObject obj) { }
		// Destroy on every peer; here, just the local copy.
		public static void Destroy(GameObject obj) { if (obj != null) Object.Destroy(obj); }
		public static bool Listen(int serverPort) { return false; }
		public static void Shutdown() { }
	}

	public class NetworkCRC
	{
		static readonly Dictionary<string, int> s_Scripts = new Dictionary<string, int>();
		public static bool scriptCRCCheck { get; set; } = true;
		public static void RegisterBehaviour(string name, int channel) { s_Scripts[name] = channel; }
		public Dictionary<string, int> scripts { get { return s_Scripts; } }
	}

	public sealed class NetworkIdentity : MonoBehaviour
	{
		static uint s_NextId;
		[NonSerialized] NetworkInstanceId m_NetId;
		public NetworkInstanceId netId { get { if (m_NetId.IsEmpty()) m_NetId = new NetworkInstanceId(++s_NextId); return m_NetId; } }
		public NetworkHash128 assetId { get; set; }
		public bool serverOnly { get; set; }
		public bool localPlayerAuthority { get; set; }
		public bool isServer { get { return false; } }
		public bool isClient { get { return false; } }
		public bool isLocalPlayer { get { return false; } }
		public bool hasAuthority { get { return false; } }
		public short playerControllerId { get { return -1; } }
		public NetworkConnection connectionToServer { get { return null; } }
		public NetworkConnection connectionToClient { get { return null; } }
	}

	public class NetworkBehaviour : MonoBehaviour
	{
		public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

		static readonly Dictionary<int, KeyValuePair<Type, CmdDelegate>> s_Rpcs = new Dictionary<int, KeyValuePair<Type, CmdDelegate>>();
		static readonly Dictionary<int, KeyValuePair<Type, CmdDelegate>> s_Commands = new Dictionary<int, KeyValuePair<Type, CmdDelegate>>();
		[NonSerialized] uint m_SyncVarDirtyBits;

		public bool localPlayerAuthority { get { return netIdentity != null && netIdentity.localPlayerAuthority; } }
		public bool isServer { get { return netIdentity != null && netIdentity.isServer; } }
		public bool isClient { get { return netIdentity != null && netIdentity.isClient; } }
		public bool isLocalPlayer { get { return netIdentity != null && netIdentity.isLocalPlayer; } }
		public bool hasAuthority { get { return netIdentity != null && netIdentity.hasAuthority; } }
		public NetworkInstanceId netId { get { return netIdentity != null ? netIdentity.netId : NetworkInstanceId.Zero; } }
		public NetworkConnection connectionToServer { get { return null; } }
		public NetworkConnection connectionToClient { get { return null; } }
		public short playerControllerId { get { return -1; } }
		public NetworkIdentity netIdentity { get { return GetComponent<NetworkIdentity>(); } }
		protected uint syncVarDirtyBits { get { return m_SyncVarDirtyBits; } }

		public void SetDirtyBit(uint dirtyBit) { m_SyncVarDirtyBits |= dirtyBit; }
		public void ClearAllDirtyBits() { m_SyncVarDirtyBits = 0; }

		protected static void RegisterRpcDelegate(Type invokeClass, int cmdHash, CmdDelegate func) { s_Rpcs[cmdHash] = new KeyValuePair<Type, CmdDelegate>(invokeClass, func); }
		protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func) { s_Commands[cmdHash] = new KeyValuePair<Type, CmdDelegate>(invokeClass, func); }
		// No session: an RPC or command has nowhere to go.
		protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName) { }
		protected void SendTargetRPCInternal(NetworkConnection conn, NetworkWriter writer, int channelId, string rpcName) { }
		protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName) { }

		public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }
		public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
		public virtual void OnNetworkDestroy() { }
		public virtual void OnStartServer() { }
		public virtual void OnStartClient() { }
		public virtual void OnStartLocalPlayer() { }
		public virtual void OnStartAuthority() { }
		public virtual void OnStopAuthority() { }
	}

	public class NetworkManager : MonoBehaviour
	{
		static NetworkManager s_Singleton;
		public static NetworkManager singleton
		{
			get { if (s_Singleton == null) s_Singleton = FindObjectOfType<NetworkManager>(); return s_Singleton; }
			private set { s_Singleton = value; }
		}

		public string networkAddress = "localhost";
		public int networkPort = 7777;
		public bool dontDestroyOnLoad = true;
		public bool autoCreatePlayer = true;
		public GameObject playerPrefab;
		public List<GameObject> spawnPrefabs = new List<GameObject>();
		public string onlineScene = "";
		public string offlineScene = "";
		public int maxConnections = 4;
		public NetworkClient client;
		public bool isNetworkActive;
		public int numPlayers { get { return 0; } }

		void Awake() { if (s_Singleton == null) s_Singleton = this; }

		// Offline: no host, server or client is started, so none of the On* callbacks run.
		public NetworkClient StartHost() { return null; }
		public bool StartServer() { return false; }
		public NetworkClient StartClient() { return null; }
		public void StopHost() { isNetworkActive = false; }
		public void StopServer() { isNetworkActive = false; }
		public void StopClient() { isNetworkActive = false; }
		public virtual void ServerChangeScene(string newSceneName) { }

		public virtual void OnServerConnect(NetworkConnection conn) { }
		public virtual void OnServerDisconnect(NetworkConnection conn) { }
		public virtual void OnServerReady(NetworkConnection conn) { }
		public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId) { }
		public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId, NetworkReader extraMessageReader) { OnServerAddPlayer(conn, playerControllerId); }
		public virtual void OnServerRemovePlayer(NetworkConnection conn, PlayerController player) { }
		public virtual void OnServerError(NetworkConnection conn, int errorCode) { }
		public virtual void OnServerSceneChanged(string sceneName) { }
		public virtual void OnClientConnect(NetworkConnection conn) { }
		public virtual void OnClientDisconnect(NetworkConnection conn) { }
		public virtual void OnClientError(NetworkConnection conn, int errorCode) { }
		public virtual void OnClientNotReady(NetworkConnection conn) { }
		public virtual void OnClientSceneChanged(NetworkConnection conn) { }
		public virtual void OnStartHost() { }
		public virtual void OnStartServer() { }
		public virtual void OnStartClient(NetworkClient client) { }
		public virtual void OnStopServer() { }
		public virtual void OnStopClient() { }
		public virtual void OnStopHost() { }
	}

	public class PlayerController
	{
		public short playerControllerId = -1;
		public NetworkIdentity unetView;
		public GameObject gameObject;
		public bool IsValid { get { return playerControllerId != -1; } }
	}
}
