// Stand-in for Unity's UnityEngine.SceneManagement: scenes are built by builders the host registers, loaded at the next frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Scenes are builder callbacks that the host registers in s_Builders. Load and unload requests
	/// wait in s_Queue until the frame loop calls ProcessQueue. While a builder runs, new roots
	/// join that scene and activation is deferred through Lifecycle.s_Defer.
	/// </summary>
	public enum LoadSceneMode { Single, Additive }

	internal sealed class SceneData
	{
		static int s_NextHandle;
		internal readonly int handle = ++s_NextHandle;
		internal string name, path;
		internal int buildIndex = -1;
		internal bool isLoaded;
		internal readonly List<GameObject> roots = new List<GameObject>();
	}

	public struct Scene
	{
		internal readonly SceneData m_Data;
		internal Scene(SceneData data) { m_Data = data; }

		public int handle { get { return m_Data != null ? m_Data.handle : 0; } }
		public string name { get { return m_Data?.name; } }
		public string path { get { return m_Data?.path; } }
		public int buildIndex { get { return m_Data != null ? m_Data.buildIndex : -1; } }
		public bool isLoaded { get { return m_Data != null && m_Data.isLoaded; } }
		public bool IsValid() { return m_Data != null; }
		public GameObject[] GetRootGameObjects() { return m_Data != null ? m_Data.roots.ToArray() : new GameObject[0]; }
		public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); if (m_Data != null) rootGameObjects.AddRange(m_Data.roots); }

		public static bool operator ==(Scene a, Scene b) { return a.m_Data == b.m_Data; }
		public static bool operator !=(Scene a, Scene b) { return a.m_Data != b.m_Data; }
		public override bool Equals(object other) { return other is Scene s && s.m_Data == m_Data; }
		public override int GetHashCode() { return handle; }
	}

	public static class SceneManager
	{
		sealed class Pending { public int index; public LoadSceneMode mode; public AsyncOperation op; public SceneData unload; }

		internal static readonly List<(string name, Action build)> s_Builders = new List<(string, Action)>();
		static readonly List<SceneData> s_Loaded = new List<SceneData>();
		static readonly List<Pending> s_Queue = new List<Pending>();
		static SceneData s_Active, s_DontDestroy, s_Building;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		public static int sceneCount { get { return s_Loaded.Count; } }
		public static int sceneCountInBuildSettings { get { return s_Builders.Count; } }

		public static Scene GetActiveScene() { return new Scene(Active); }
		public static bool SetActiveScene(Scene scene)
		{
			if (scene.m_Data == null || !scene.m_Data.isLoaded) return false;
			if (scene.m_Data != s_Active)
			{
				Scene old = new Scene(s_Active);
				s_Active = scene.m_Data;
				Fire(() => activeSceneChanged?.Invoke(old, scene));
			}
			return true;
		}
		public static Scene GetSceneAt(int index) { return new Scene(s_Loaded[index]); }
		public static Scene GetSceneByName(string name)
		{
			foreach (SceneData s in s_Loaded) if (s.name == name || s.path == name) return new Scene(s);
			return default(Scene);
		}
		public static Scene GetSceneByBuildIndex(int buildIndex)
		{
			foreach (SceneData s in s_Loaded) if (s.buildIndex == buildIndex) return new Scene(s);
			return default(Scene);
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(IndexOf(sceneName), mode, sceneName); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Queue(sceneBuildIndex, mode, "#" + sceneBuildIndex); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(IndexOf(sceneName), mode, sceneName); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Queue(sceneBuildIndex, mode, "#" + sceneBuildIndex); }

		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			// Unloading the only loaded scene is accepted here, whereas Unity refuses to unload
			// the last loaded scene.
			if (scene.m_Data == null || !s_Loaded.Contains(scene.m_Data)) { Debug.LogError("Scene to unload is invalid"); return null; }
			Pending p = new Pending { unload = scene.m_Data, op = new AsyncOperation() };
			s_Queue.Add(p);
			return p.op;
		}
		public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex)); }

		public static void MoveGameObjectToScene(GameObject go, Scene scene)
		{
			if (go == null || scene.m_Data == null || go.m_Transform.m_Parent != null) { Debug.LogError("MoveGameObjectToScene needs a root GameObject and a valid scene"); return; }
			RemoveRoot(go);
			AddRoot(go, scene.m_Data);
		}

		static int IndexOf(string name)
		{
			for (int i = 0; i < s_Builders.Count; i++)
			{
				string n = s_Builders[i].name;
				if (n == name || name.EndsWith("/" + n) || name.EndsWith("/" + n + ".unity")) return i;
			}
			return -1;
		}

		static AsyncOperation Queue(int index, LoadSceneMode mode, string label)
		{
			if (index < 0 || index >= s_Builders.Count)
			{
				Debug.LogError("Scene '" + label + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			Pending p = new Pending { index = index, mode = mode, op = new AsyncOperation() };
			s_Queue.Add(p);
			return p.op;
		}

		// Called by the frame loop at the start of a frame: loads and unloads in the order asked.
		internal static void ProcessQueue()
		{
			while (s_Queue.Count > 0)
			{
				Pending p = s_Queue[0];
				if (p.unload == null && !p.op.allowSceneActivation) { p.op.progress = 0.9f; return; }
				s_Queue.RemoveAt(0);
				if (p.unload != null) { Unload(p.unload); p.op.Complete(); continue; }
				Load(p);
			}
		}

		static void Load(Pending p)
		{
			(string name, Action build) b = s_Builders[p.index];
			if (p.mode == LoadSceneMode.Single)
				foreach (SceneData s in s_Loaded.ToArray()) Unload(s);
			// The path is always built from the builder name under Assets/Scenes, not read from a
			// scene file.
			SceneData scene = new SceneData { name = b.name, path = "Assets/Scenes/" + b.name + ".unity", buildIndex = p.index };
			s_Loaded.Add(scene);
			Scene old = new Scene(s_Active);
			if (p.mode == LoadSceneMode.Single || s_Active == null) s_Active = scene;
			s_Building = scene;
			Lifecycle.s_Defer++;
			try { b.build?.Invoke(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { Lifecycle.s_Defer--; s_Building = null; }
			scene.isLoaded = true;
			if (p.mode == LoadSceneMode.Single) Time.s_LevelLoadTime = Time.s_Time;
			Lifecycle.ActivatePending();
			p.op.Complete();
			if (old.m_Data != s_Active) Fire(() => activeSceneChanged?.Invoke(old, new Scene(s_Active)));
			Fire(() => sceneLoaded?.Invoke(new Scene(scene), p.mode));
		}

		static void Unload(SceneData s)
		{
			foreach (GameObject go in s.roots.ToArray()) Lifecycle.DestroyNow(go);
			s.isLoaded = false;
			s_Loaded.Remove(s);
			if (s_Active == s) s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
			Fire(() => sceneUnloaded?.Invoke(new Scene(s)));
		}

		static void Fire(Action a)
		{
			try { a(); } catch (Exception e) { Debug.LogException(e); }
		}

		static SceneData Active
		{
			get
			{
				if (s_Active == null)
				{
					// With nothing loaded, the first query creates a loaded "Untitled" scene with
					// build index -1 and makes it active.
					s_Active = new SceneData { name = "Untitled", path = "", isLoaded = true };
					s_Loaded.Add(s_Active);
				}
				return s_Active;
			}
		}

		internal static void AddRoot(GameObject go, SceneData scene)
		{
			go.m_Scene = scene ?? s_Building ?? Active;
			go.m_Scene.roots.Add(go);
		}
		internal static void RemoveRoot(GameObject go)
		{
			go.m_Scene?.roots.Remove(go);
		}
		internal static int RootIndex(GameObject go) { return go.m_Scene != null ? go.m_Scene.roots.IndexOf(go) : 0; }
		internal static void SetRootIndex(GameObject go, int index)
		{
			List<GameObject> r = go.m_Scene?.roots;
			if (r == null) return;
			r.Remove(go);
			r.Insert(index < 0 ? 0 : index > r.Count ? r.Count : index, go);
		}
		internal static List<GameObject> AllRoots()
		{
			List<GameObject> all = new List<GameObject>();
			foreach (SceneData s in s_Loaded) all.AddRange(s.roots);
			if (s_DontDestroy != null) all.AddRange(s_DontDestroy.roots);
			return all;
		}

		internal static void MarkDontDestroy(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
			if (go == null) return;
			if (go.m_Transform.m_Parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
			if (s_DontDestroy == null) s_DontDestroy = new SceneData { name = "DontDestroyOnLoad", path = "", isLoaded = true };
			RemoveRoot(go);
			AddRoot(go, s_DontDestroy);
		}

		internal static void Reset()
		{
			foreach (GameObject go in AllRoots()) Lifecycle.DestroyNow(go);
			s_Loaded.Clear(); s_Queue.Clear(); s_Builders.Clear();
			s_Active = s_DontDestroy = s_Building = null;
			sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
		}
	}
}
