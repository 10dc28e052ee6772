/*
 * Fills one list entry from a game's data dictionary, choosing Chinese or English text by the
 * current language. It loads the icon through a file cache in the more-games directory, and View
 * opens the store page built from apple_id.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;

public class GameInfoItemScript : MonoBehaviour
{

		public Text m_Title;
		public Text m_Desc;
		public RawImage m_RawImage;

		[System.NonSerialized]
		public string m_AppleIdUrl;

		public void Populate (Dictionary<string, string> item)
		{
				bool isZh = GTXTStorageLoc.GetLanguage () == GTXTStorageLoc.ELanguage.zh;

				// Each key read here must exist in item, or the dictionary indexer throws
				// KeyNotFoundException.
				this.m_Title.text = isZh ? item ["title_zh"] : item ["title_en"];
				this.m_Desc.text = isZh ? item ["desc_zh"] : item ["desc_en"];
				this.m_AppleIdUrl = (isZh ? "https://itunes.apple.com/cn/app/id" : "https://itunes.apple.com/us/app/id") + item ["apple_id"];

				string url = item ["icon"];
				StartCoroutine (LoadImg (url));
		}

		private IEnumerator LoadImg (string url)
		{
				// The cache file is named after the last path segment of the icon URL, so two
				// icons with the same file name share one entry.
				string filePath = Path.Combine (MoreGameChecker.GetCacheDir (), Path.GetFileName (url));
				if (File.Exists (filePath)) {
						WWW w = new WWW ("file:///" + filePath);
						yield return w;
						if (string.IsNullOrEmpty (w.error)) {
								m_RawImage.texture = w.texture;
						}
						w.Dispose ();
				} else {
						WWW w = new WWW (url);
						yield return w;
						if (string.IsNullOrEmpty (w.error)) {
								// Only a download without error is cached and shown; a failed one
								// leaves the texture as it was.
								File.WriteAllBytes (filePath, w.bytes);
								m_RawImage.texture = w.texture;
						}
						w.Dispose ();
				}
		}

		public void View ()
		{
				Application.OpenURL (m_AppleIdUrl);
		}
}
