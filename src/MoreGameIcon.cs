/*
 * Deactivates its object when the PlayerPrefs key more_game_icon is 1, checking at Start and
 * whenever another script sets shouldUpdate.
 */
using UnityEngine;

public class MoreGameIcon : MonoBehaviour
{
	public static bool shouldUpdate = false;
	
	void Start ()
	{
		ToCheckMoreGames ();
	}
	
	void Update ()
	{
		if (shouldUpdate) {
			shouldUpdate = false;
			ToCheckMoreGames ();
		}
	}

	void ToCheckMoreGames ()
	{
		int enabled = PlayerPrefs.GetInt ("more_game_icon", 0);
		if (enabled == 1) {
			gameObject.SetActive (false);
		}
	}
}
