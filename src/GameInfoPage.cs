/*
 * Each time the page is enabled, fills the fixed slots in m_Items in order with games from
 * MoreGameLoader.GameList, skipping this game's own id and entries whose status is "0", and hides
 * the slots left over. On disable it frees the icon textures those slots loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameInfoPage : MonoBehaviour
{

		public GameObject m_Item;
		public Transform m_Parent;
		public GameInfoItemScript[] m_Items;

		private List<GameObject> m_AllItems = new List<GameObject> ();

		void OnEnable ()
		{
				var allGames = MoreGameLoader.GameList;
				int index = 0;
				int totalHeight = 0;
				foreach (var dict in allGames) {
						if (dict ["id"] == BrGlobals.GameTitle) {
								continue;
						}
						
						if (dict ["status"] == "0") {
								continue;
						}
						
						if (index < m_Items.Length) {
								var gameItem = m_Items [index++];
								var item = gameItem.gameObject;
								item.SetActive (true);
								item.GetComponent<GameInfoItemScript> ().Populate (dict);
								m_AllItems.Add (item);
						} else {
								break;
						}
			
						totalHeight += (150 + 8);
				}

				for (int i = index; i < m_Items.Length; i++) {
						m_Items [i].gameObject.SetActive (false);
				}
		}

		void OnDisable ()
		{
				foreach (var item in m_AllItems) {
						var gameInfo = item.GetComponent<GameInfoItemScript> ();
						// A texture named null_game is left in place; any other is detached and
						// destroyed, since the next enable loads the icons again.
						if (null != gameInfo.m_RawImage.texture && !gameInfo.m_RawImage.texture.name.Equals ("null_game")) {
								var tex = gameInfo.m_RawImage.texture;
								gameInfo.m_RawImage.texture = null;
				
								Destroy (tex);
						}
				}
				// Clearing keeps the list to the items filled by the current enable, so repeated
				// enables do not add duplicates.
				m_AllItems.Clear ();
		}


}
