// The start: does Unity's part for the game. Registers the scene builders, loads the first scene and
// runs the frame loop, driven by commands read one a line from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>Frames run at most while the boot makes its way to the main menu.</summary>
	const int BOOT_FRAME_LIMIT = 3000;

	public static int Main(string[] args)
	{
		string dataDir = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data" && i + 1 < args.Length)
			{
				dataDir = args[++i];
			}
			else
			{
				Console.Error.WriteLine("usage: Start [--data DIR]");
				return 2;
			}
		}
		Run(Console.In, Console.Out, dataDir);
		return 0;
	}

	/// <summary>
	/// Boots the game to the main menu, then runs each command of the input: a KeyCode name presses
	/// that key for one frame (and runs that frame), "hold KEY" and "release KEY" keep a key down or
	/// let it go, a number runs that many frames, "show" prints the text of every visible UI Text,
	/// "attach" plugs in a new pad, "detach N" unplugs pad N, "pad N CONTROL" presses a control of
	/// pad N for one frame (and runs that frame), "quit" ends. Nothing runs between commands. The
	/// run also ends at the end of the input or when the game quits, and ends as the game's quit
	/// does (the scene's objects are destroyed). One start per process: the game's statics live as
	/// long as the process.
	/// </summary>
	public static void Run(TextReader input, TextWriter output, string dataDir)
	{
		if (string.IsNullOrEmpty(dataDir))
		{
			dataDir = Path.Combine(AppContext.BaseDirectory, "data");
		}
		Directory.CreateDirectory(dataDir);

		EngineHost.Reset();
		EngineHost.DataPath = Path.GetFullPath(dataDir);
		EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		Scenes.Register();
		SceneManager.LoadScene(0);

		Boot();

		string line;
		while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0)
			{
				continue;
			}
			if (!Execute(line, output))
			{
				break;
			}
		}
		EngineHost.Quit();
		output.Flush();
	}

	/// <summary>Runs frames until the boot has finished and the main menu has built its items.</summary>
	static void Boot()
	{
		for (int i = 0; i < BOOT_FRAME_LIMIT && !EngineHost.QuitRequested; i++)
		{
			EngineHost.RunFrame();
			if (UnityEngine.Object.FindObjectOfType<SkipLogoAndLoadGame>() == null && MainMenuCanvas.instance != null && MainMenuCanvas.instance.items != null)
			{
				return;
			}
		}
	}

	/// <summary>Returns false when the run should end.</summary>
	static bool Execute(string line, TextWriter output)
	{
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string command = words[0];
		KeyCode key;
		int frames;
		InputDevice pad;
		InputControlType control;
		if (command == "quit")
		{
			return false;
		}
		if (command == "show")
		{
			Show(output);
		}
		else if ((command == "hold" || command == "release") && words.Length == 2 && TryKey(words[1], out key))
		{
			EngineHost.SetKey(key, command == "hold");
		}
		else if (words.Length == 1 && int.TryParse(command, out frames) && frames >= 0)
		{
			EngineHost.RunFrames(frames);
		}
		else if (words.Length == 1 && TryKey(command, out key))
		{
			EngineHost.PressKey(key);
			EngineHost.RunFrame();
		}
		else if (command == "attach" && words.Length == 1)
		{
			pads.Add(new InputDevice("Pad " + (pads.Count + 1), InputDeviceStyle.XboxOne));
			InputManager.AttachDevice(pads[pads.Count - 1]);
		}
		else if (command == "detach" && words.Length == 2 && TryPad(words[1], out pad))
		{
			InputManager.DetachDevice(pad);
		}
		else if (command == "pad" && words.Length == 3 && TryPad(words[1], out pad) && Enum.TryParse(words[2], true, out control) && !char.IsDigit(words[2][0]))
		{
			pad.SetControl(control, 1f);
			EngineHost.RunFrame();
			pad.SetControl(control, 0f);
		}
		else
		{
			output.WriteLine("unknown command: " + line);
		}
		output.Flush();
		return !EngineHost.QuitRequested;
	}

	/// <summary>The pads attached by "attach", numbered from 1 in that order.</summary>
	static readonly List<InputDevice> pads = new List<InputDevice>();

	static bool TryPad(string number, out InputDevice pad)
	{
		int n;
		pad = int.TryParse(number, out n) && n >= 1 && n <= pads.Count ? pads[n - 1] : null;
		return pad != null;
	}

	static bool TryKey(string name, out KeyCode key)
	{
		return Enum.TryParse(name, true, out key) && Enum.IsDefined(typeof(KeyCode), key) && !char.IsDigit(name[0]);
	}

	/// <summary>
	/// The stand-in's screen: prints the text of every visible UI Text (active, enabled, not fully
	/// transparent, inside enabled canvases), one a line, in hierarchy order (scenes in load order,
	/// then the objects kept across loads), and a closing "--".
	/// </summary>
	public static void Show(TextWriter output)
	{
		HashSet<Text> visible = new HashSet<Text>();
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			if (t.enabled && t.color.a > 0 && !string.IsNullOrEmpty(t.text) && CanvasesEnabled(t.transform))
			{
				visible.Add(t);
			}
		}
		List<GameObject> roots = new List<GameObject>();
		for (int i = 0; i < SceneManager.sceneCount; i++)
		{
			roots.AddRange(SceneManager.GetSceneAt(i).GetRootGameObjects());
		}
		foreach (Text t in visible)
		{
			GameObject root = t.transform.root.gameObject;
			if (!roots.Contains(root))
			{
				roots.Add(root);
			}
		}
		foreach (GameObject root in roots)
		{
			Write(root.transform, visible, output);
		}
		output.WriteLine("--");
	}

	static void Write(Transform t, HashSet<Text> visible, TextWriter output)
	{
		foreach (Text text in t.GetComponents<Text>())
		{
			if (visible.Contains(text))
			{
				output.WriteLine(text.text.Replace("\r", "").Replace("\n", " "));
			}
		}
		for (int i = 0; i < t.childCount; i++)
		{
			Write(t.GetChild(i), visible, output);
		}
	}

	/// <summary>
	/// A Text draws only inside a canvas, and only while every canvas above it is on and no canvas
	/// group above it is fully transparent.
	/// </summary>
	static bool CanvasesEnabled(Transform t)
	{
		foreach (CanvasGroup g in t.GetComponentsInParent<CanvasGroup>(true))
		{
			if (g.alpha <= 0)
			{
				return false;
			}
		}
		Canvas[] canvases = t.GetComponentsInParent<Canvas>(true);
		foreach (Canvas c in canvases)
		{
			if (!c.enabled)
			{
				return false;
			}
		}
		return canvases.Length > 0;
	}
}
