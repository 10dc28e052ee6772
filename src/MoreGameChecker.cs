/*
 * Keeps a local copy of the more-games list current by comparing a stored checksum file with the
 * remote one, and sets HasGames once a list is available. The first Awake in the process creates
 * the cache directory, starts ToCheckMoreGame and keeps its object across scenes; later instances
 * do nothing. GetCacheDir logs an error and returns null until that first Awake has run.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class MoreGameChecker : MonoBehaviour
{

		private static bool sInited = false;
		private static string m_MoreGamePath;
		private static string appleUrl = BrGlobals.MORE_GAME_URL;
		private static string md5Url = BrGlobals.MORE_GAME_MD5_URL;

		public static bool HasGames = false;

		void Awake ()
		{
				if (!sInited) {
						sInited = true;
						HasGames = false;

						string baseDir = BrGlobals.GetFileStoragePath ();
						string moreGamePath = Path.Combine (baseDir, "moregame");
						if (!Directory.Exists (moreGamePath)) {
								Directory.CreateDirectory (moreGamePath);
						}
						m_MoreGamePath = moreGamePath;
						StartCoroutine (ToCheckMoreGame ());
						DontDestroyOnLoad (gameObject);
				}
		}
	
		public static string GetCacheDir ()
		{
				if (m_MoreGamePath == null) {
						Debug.LogError ("You need use 'MoreGameChecker' to check first!");
				}

				return m_MoreGamePath;
		}

		public static string GetAppleLocalPath ()
		{
				return Path.Combine (GetCacheDir (), Path.GetFileName (appleUrl));
		}

		private IEnumerator ToCheckMoreGame ()
		{
				string localmd5 = string.Empty;
				string localApplePath = Path.Combine (GetCacheDir (), Path.GetFileName (appleUrl));
				bool localAppleExist = false;
				// The local checksum is read only when the list file is present, so a leftover
				// checksum file cannot mark a missing list as current.
				if (!File.Exists (localApplePath)) {
						localmd5 = string.Empty;
				} else {
						localAppleExist = true;
						string localMd5Path = Path.Combine (GetCacheDir (), Path.GetFileName (md5Url));
						if (File.Exists (localMd5Path)) {
								localmd5 = File.ReadAllText (localMd5Path);
						}
				}

				WWW wwwMD5 = new WWW (md5Url);
				yield return wwwMD5;
				var remoteMd5Bytes = default(byte[]);
				if (string.IsNullOrEmpty (wwwMD5.error)) {
						string remotemd5 = wwwMD5.text;
						if (localmd5.Equals (remotemd5)) {
								HasGames = true;
								Debug.Log ("allreay the latest! No need to update!");
								wwwMD5.Dispose ();
								yield break;
						}
						remoteMd5Bytes = wwwMD5.bytes;
				} else {
						// If the checksum cannot be fetched, an older cached list still counts as
						// available.
						if (localAppleExist) {
								HasGames = true;
						}
						Debug.Log ("check md5 failed: " + wwwMD5.error);
						wwwMD5.Dispose ();
						yield break;
				}
				
				wwwMD5.Dispose ();

				WWW wwwApple = new WWW (appleUrl);
				yield return wwwApple;
				if (string.IsNullOrEmpty (wwwApple.error)) {
						// The list is written before its checksum, so if writing the list throws,
						// the old checksum stays and the next check downloads again.
						File.WriteAllBytes (localApplePath, wwwApple.bytes);

						string localMd5Path = Path.Combine (GetCacheDir (), Path.GetFileName (md5Url));
						File.WriteAllBytes (localMd5Path, remoteMd5Bytes);

						HasGames = true;
						Debug.Log ("MoreGame check done!");
				}

				wwwApple.Dispose ();

				// A failed list download still leaves HasGames true when an older list was cached.
				if (localAppleExist) {
						HasGames = true;
				}
		}
}
