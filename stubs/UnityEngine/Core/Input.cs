// Stand-in for Unity's UnityEngine.Input: key and mouse state that the host sets through EngineHost, advanced once a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Next = new HashSet<KeyCode>(), s_OneFrame = new HashSet<KeyCode>(), s_PrevOneFrame = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
		internal static Vector3 s_MousePosition;

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(ToKey(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(ToKey(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(ToKey(name)); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static bool anyKey { get { return s_Held.Count > 0; } }
		public static bool anyKeyDown { get { return s_Down.Count > 0; } }

		static KeyCode ToKey(string name)
		{
			string n = name.Trim().ToLowerInvariant();
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
			if (n.Length == 3 && n[0] == '[' && n[2] == ']' && char.IsDigit(n[1])) return KeyCode.Keypad0 + (n[1] - '0');
			switch (n)
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "enter": return KeyCode.KeypadEnter;
				case "left ctrl": return KeyCode.LeftControl;
				case "right ctrl": return KeyCode.RightControl;
			}
			if (n.StartsWith("mouse ")) return KeyCode.Mouse0 + int.Parse(n.Substring(6));
			// Symbol names such as "[+]" or "." are not known here and throw, while Unity maps
			// them to keys.
			if (Enum.TryParse(n.Replace(" ", ""), true, out KeyCode k)) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		internal static void Set(KeyCode key, bool held, bool oneFrame)
		{
			if (held) s_Next.Add(key); else s_Next.Remove(key);
			if (oneFrame) s_OneFrame.Add(key); else s_OneFrame.Remove(key);
		}

		// Start of a frame: what the host set becomes this frame's state; one-frame presses let go for the next.
		internal static void Advance()
		{
			HashSet<KeyCode> held = new HashSet<KeyCode>(s_Next);
			s_Down = new HashSet<KeyCode>(held); s_Down.ExceptWith(s_Held);
			foreach (KeyCode k in s_OneFrame) if (s_PrevOneFrame.Contains(k)) s_Down.Add(k);
			s_Up = new HashSet<KeyCode>(s_Held); s_Up.ExceptWith(held);
			s_Held = held;
			foreach (KeyCode k in s_OneFrame) s_Next.Remove(k);
			s_PrevOneFrame.Clear(); s_PrevOneFrame.UnionWith(s_OneFrame);
			s_OneFrame.Clear();
		}

		internal static void Reset()
		{
			s_Next.Clear(); s_OneFrame.Clear(); s_PrevOneFrame.Clear(); s_Held.Clear(); s_Down.Clear(); s_Up.Clear();
			s_MousePosition = default(Vector3);
		}
	}
}
