// Stand-in for Unity's UnityEngine.Video (VideoPlayer, VideoClip): keeps what is set and the play state; shows nothing.
namespace UnityEngine.Video
{
	public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }
	public enum VideoSource { VideoClip, Url }

	public sealed class VideoClip : Object
	{
		public double length { get; set; }
		public ulong frameCount { get; set; }
		public double frameRate { get; set; } = 30;
	}

	public sealed class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);

		public event EventHandler prepareCompleted;
		public event EventHandler loopPointReached;
		public VideoClip clip { get; set; }
		public string url { get; set; }
		public VideoSource source { get; set; }
		public VideoRenderMode renderMode { get; set; }
		public RenderTexture targetTexture { get; set; }
		public bool isLooping { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get; private set; }
		public bool isPrepared { get; private set; }
		public double time { get; set; }
		public long frame { get; set; }

		/// <summary>
		/// Prepare completes at once and raises prepareCompleted inside the call, where Unity
		/// prepares asynchronously. time never advances and loopPointReached is never raised.
		/// </summary>
		public void Prepare() { isPrepared = true; if (prepareCompleted != null) prepareCompleted(this); }
		public void Play() { if (!isPrepared) Prepare(); isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; isPrepared = false; time = 0; frame = 0; }
	}
}
