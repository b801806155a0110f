// Stand-in for the Unity player loop: the host (start program, tests) registers scenes, sets input and runs frames.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>
		/// Each frame advances time by exactly this step, unlike Unity, where deltaTime follows the
		/// real time that passed.
		/// </summary>
		const float FrameTime = 1f / 60f;
		static bool s_QuitSent;

		public static string DataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "data");
		public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static bool QuitRequested { get; set; }

		// Build index = registration order.
		public static void RegisterScene(string name, Action build) { SceneManager.s_Builders.Add((name, build)); }
		public static void PressKey(KeyCode key) { Input.Set(key, true, true); }
		public static void SetKey(KeyCode key, bool held) { Input.Set(key, held, false); }
		public static Vector3 MousePosition { get { return Input.s_MousePosition; } set { Input.s_MousePosition = value; } }
		public static void SetLayerName(int layer, string name) { LayerMask.s_Names[layer] = name ?? ""; }

		public static void RunFrames(int n) { for (int i = 0; i < n && !QuitRequested; i++) RunFrame(); }

		public static void RunFrame()
		{
			Input.Advance();
			SceneManager.ProcessQueue();
			Time.s_FrameCount++;
			Time.s_UnscaledDelta = FrameTime;
			Time.s_UnscaledTime += FrameTime;
			Time.s_DeltaTime = FrameTime * Time.s_TimeScale;
			Time.s_Time += Time.s_DeltaTime;

			RunStarts();
			while (Time.s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time + 1e-5f)
			{
				Time.s_FixedTime += Time.s_FixedDeltaTime;
				Time.s_InFixed = true;
				try
				{
					Message("FixedUpdate");
					Physics.Step(Time.s_FixedDeltaTime);
					Coroutines.RunFixedPhase();
				}
				finally { Time.s_InFixed = false; }
			}
			RunStarts();
			Message("Update");
			Coroutines.RunUpdatePhase();
			Invokes.Run();
			Message("LateUpdate");
			Lifecycle.RunPendingDestroys();
			Coroutines.RunEndOfFramePhase();
			if (QuitRequested) Quit();
		}

		// As Unity on quit: OnApplicationQuit to every behaviour, then every object of the loaded scenes is destroyed (OnDisable, OnDestroy).
		public static void Quit()
		{
			QuitRequested = true;
			if (s_QuitSent) return;
			s_QuitSent = true;
			foreach (MonoBehaviour b in Lifecycle.s_Behaviours.ToArray()) if (!b.m_Destroyed) Lifecycle.Call(b, "OnApplicationQuit");
			foreach (GameObject go in SceneManager.AllRoots()) Lifecycle.DestroyNow(go);
		}

		static void RunStarts()
		{
			for (int i = 0; i < Lifecycle.s_Behaviours.Count; i++)
			{
				MonoBehaviour b = Lifecycle.s_Behaviours[i];
				if (b.m_Started || !b.m_Notified || b.m_Destroyed) continue;
				b.m_Started = true;
				Lifecycle.Call(b, "Start");
			}
		}

		static void Message(string name)
		{
			int count = Lifecycle.s_Behaviours.Count;
			for (int i = 0; i < count && i < Lifecycle.s_Behaviours.Count; i++)
			{
				MonoBehaviour b = Lifecycle.s_Behaviours[i];
				if (b.m_Started && b.m_Notified && !b.m_Destroyed) Lifecycle.Call(b, name);
			}
		}

		// Destroys every object and clears scenes, time and input (for tests).
		public static void Reset()
		{
			SceneManager.Reset();
			ScriptableObject.ResetAll();
			Lifecycle.Reset();
			Coroutines.Reset();
			Invokes.Reset();
			Resources.Reset();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			LayerMask.ResetNames();
			Physics.ResetState();
			QuitRequested = false;
			s_QuitSent = false;
		}
	}
}
