// Stand-in for Unity's UnityEngine.ScreenCapture: writes a blank PNG of the screen size (times superSize); the stand-in has no picture.
using System.IO;

namespace UnityEngine
{
	public static class ScreenCapture
	{
		public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
		public static void CaptureScreenshot(string filename, int superSize)
		{
			int k = Mathf.Max(1, superSize);
			Texture2D t = CaptureScreenshotAsTexture(k);
			string dir = Path.GetDirectoryName(Path.GetFullPath(filename));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllBytes(filename, t.EncodeToPNG());
		}
		public static Texture2D CaptureScreenshotAsTexture() { return CaptureScreenshotAsTexture(1); }
		public static Texture2D CaptureScreenshotAsTexture(int superSize)
		{
			int k = Mathf.Max(1, superSize);
			Texture2D t = new Texture2D(Mathf.Max(1, Screen.width * k), Mathf.Max(1, Screen.height * k), TextureFormat.RGBA32, false);
			t.SetPixels32(new Color32[t.width * t.height]);
			return t;
		}
	}
}
