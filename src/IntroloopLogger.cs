/// <summary>
/// Both methods read the logInformation flag on IntroloopPlayer.Instance, so that instance and its
/// settings must exist before either is called.
/// </summary>
public static class IntroloopLogger
{
	public static void Log(string logMessage)
	{
		if (IntroloopPlayer.Instance.introloopSettings.logInformation)
		{
		}
	}

	public static void LogError(string logMessage)
	{
		if (IntroloopPlayer.Instance.introloopSettings.logInformation)
		{
		}
	}
}
