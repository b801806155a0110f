// Stand-in for Steamworks.NET: one local user signed in from settings (STEAMWORKS_USER_ID, STEAMWORKS_USER_NAME), achievements kept in a file in the data folder, no avatars.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Steamworks
{
	public struct CSteamID
	{
		public ulong m_SteamID;
	}

	/// <summary>The signed-in local user: id 1 and name "Player" unless the environment says otherwise.</summary>
	static class LocalUser
	{
		internal static ulong Id
		{
			get
			{
				ulong id;
				return ulong.TryParse(Environment.GetEnvironmentVariable("STEAMWORKS_USER_ID"), out id) ? id : 1UL;
			}
		}

		internal static string Name
		{
			get
			{
				var name = Environment.GetEnvironmentVariable("STEAMWORKS_USER_NAME");
				return string.IsNullOrEmpty(name) ? "Player" : name;
			}
		}
	}

	public static class SteamUser
	{
		public static CSteamID GetSteamID()
		{
			return new CSteamID { m_SteamID = LocalUser.Id };
		}
	}

	public static class SteamFriends
	{
		public static string GetPersonaName()
		{
			return LocalUser.Name;
		}

		/// <summary>0: the user has no avatar.</summary>
		public static int GetLargeFriendAvatar(CSteamID steamIDFriend)
		{
			return 0;
		}
	}

	public static class SteamUtils
	{
		public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
		{
			pnWidth = 0;
			pnHeight = 0;
			return false;
		}

		public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize)
		{
			return false;
		}
	}

	/// <summary>Achievements of the local user, one name a line in achievements-ID.txt under Application.persistentDataPath.</summary>
	public static class SteamUserStats
	{
		static HashSet<string> achieved;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "achievements-" + LocalUser.Id + ".txt"); }
		}

		static HashSet<string> Achieved
		{
			get
			{
				if (achieved == null)
				{
					achieved = new HashSet<string>();
					if (File.Exists(FilePath))
					{
						achieved.UnionWith(File.ReadAllLines(FilePath));
					}
				}
				return achieved;
			}
		}

		public static bool SetAchievement(string pchName)
		{
			Achieved.Add(pchName);
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = Achieved.Contains(pchName);
			return true;
		}

		public static bool StoreStats()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, Achieved);
			return true;
		}
	}
}
