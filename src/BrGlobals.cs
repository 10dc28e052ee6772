/*
 * Shared static settings and state: server addresses built from one base, title, version, best
 * score, player name, the registered Menu and the storage path.
 */
using UnityEngine;

/// <summary>
/// Game-wide settings and shared state.
/// </summary>
public static class BrGlobals
{
	public static string AD_SERVER = "http://localhost:8000";
	/// <summary>
	/// The URLs are built once, during static initialisation. Changing AD_SERVER afterwards doesn't
	/// update them.
	/// </summary>
	public static string MORE_GAME_URL = AD_SERVER + "/moregame/games.json";
	public static string MORE_GAME_MD5_URL = AD_SERVER + "/moregame/games.md5";

	public static string GameTitle = "TunnelRush";
	public static string version = "1.0";

	public static int bestScore;
	public static string playerName = string.Empty;

	public static Menu menu;

	public static string GetFileStoragePath()
	{
		return Application.persistentDataPath;
	}
}
