// Stand-in for Unity's UnityEngine.Screen and Resolution: a 1920x1080 screen that keeps what is set.
namespace UnityEngine
{
	/// <summary>
	/// Screen size starts at 1920x1080 and changes only through SetResolution; refresh rate and dpi
	/// are fixed values.
	/// </summary>
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		static int s_Width = 1920, s_Height = 1080;
		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static bool fullScreen { get; set; } = true;
		public static float dpi { get { return 96f; } }
		public static Resolution currentResolution { get { return new Resolution { width = s_Width, height = s_Height, refreshRate = 60 }; } }
		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
		public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { s_Width = width; s_Height = height; fullScreen = fullscreen; }
		internal static void Reset() { s_Width = 1920; s_Height = 1080; fullScreen = true; }
	}
}
