// Builds the logo scene that SkipLogoAndLoadGame.Init would add; it holds nothing.
public static class LogoScene
{
	public static void Build()
	{
	}
}
