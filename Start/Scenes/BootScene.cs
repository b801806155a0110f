// Builds the first scene: the boot screen that fades in, brings up the platform and loads the game.
using UnityEngine;
using UnityEngine.UI;

public static class BootScene
{
	public static void Build()
	{
		Canvas canvas = Make.Canvas("Boot");
		GameObject boot = canvas.gameObject;
		// Easy Build's manager keeps this object across the load of the main scene, so the boot
		// coroutine runs to its end.
		EasyBuildManager build = Make.Add<EasyBuildManager>(boot);
		Make.Set(build, "_buildata", ScriptableObject.CreateInstance<EasyBuildData>());
		SkipLogoAndLoadGame skip = Make.Add<SkipLogoAndLoadGame>(boot);
		skip.logoScene = Scenes.Logo;
		skip.mainGameplayScene = Scenes.MainGameplay;
		skip.fade = Make.Image(boot, "Fade");
		skip.fade.color = Color.black;
		skip.fadeAnimation = Make.Linear(1, 0);
		skip.progressBar = Make.UiChild(boot, "Progress").AddComponent<Slider>();
		skip.loadingObj = Make.UiChild(boot, "Loading");

		GameObject localization = Make.Root("Localization");
		Make.Add<Localization>(localization);
	}
}
