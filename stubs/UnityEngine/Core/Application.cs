// Stand-in for Unity's UnityEngine.Application: paths under the host's data folder; Quit asks the loop to stop.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string dataPath { get { return Folder("Data"); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Always English here, whereas Unity reports the operating system's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		public static void Quit() { EngineHost.QuitRequested = true; }
		/// <summary>
		/// Only logs the address, whereas Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		static string Folder(string name)
		{
			string p = Path.Combine(EngineHost.DataPath, name);
			Directory.CreateDirectory(p);
			return p;
		}
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek,
		Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
	}
}
