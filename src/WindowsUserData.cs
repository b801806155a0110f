/*
 * Plain data holder that pairs a Steam account ID with a save-file string and an editor flag.
 */
using InControl;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

using Type = PlatformType;
using Steamworks;
using UnityEngine.UI;
using Newtonsoft.Json;

public class WindowsUserData
{
	public CSteamID steamID;
	public string saveFile;
	public bool isEditor;
}
