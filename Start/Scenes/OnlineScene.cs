// Builds the scene holding Online, which (set to start locally) loads the scene after it in build order.
using UnityEngine;

public static class OnlineScene
{
	public static void Build()
	{
		GameObject online = Make.Root("Online");
		Make.Add<Online>(online).startOnline = false;
	}
}
