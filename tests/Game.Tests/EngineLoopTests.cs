using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The frame loop runs a game class: Awake, Start, Update, a coroutine and a scene load.</summary>
	public class EngineLoopTests
	{
		[Fact]
		public void BootFadesAndItsCoroutineLoadsTheGameplayScene()
		{
			EngineHost.Reset();
			EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Path.GetRandomFileName());
			SkipLogoAndLoadGame boot = null;
			bool mainBuilt = false;
			EngineHost.RegisterScene("Boot", () =>
			{
				GameObject go = new GameObject("Boot");
				boot = go.AddComponent<SkipLogoAndLoadGame>();
				boot.mainGameplayScene = "Main";
				boot.fade = new GameObject("Fade").AddComponent<Image>();
				boot.fadeAnimation = AnimationCurve.Linear(0, 1, 1, 0);
			});
			EngineHost.RegisterScene("Main", () => mainBuilt = true);
			UnityEngine.SceneManagement.SceneManager.LoadScene("Boot");

			EngineHost.RunFrames(46);
			Assert.InRange(boot.fade.color.a, 0.45f, 0.55f);
			EngineHost.RunFrames(60);
			Assert.Equal(0f, boot.fade.color.a);
			Assert.False(mainBuilt);

			EngineHost.RunFrames(300);
			Assert.True(Platform.exists);
			Assert.True(mainBuilt);
			Assert.True(boot == null);
		}
	}
}
