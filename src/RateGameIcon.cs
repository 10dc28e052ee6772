/*
 * Hides its object once the PlayerPrefs key rate_game_icon is 1; setting shouldUpdate asks for a
 * recheck.
 */
using UnityEngine;

public class RateGameIcon : MonoBehaviour {
    public static bool shouldUpdate = false;

    private void Start() {
        Init();
    }

    private void Update() {
        if (shouldUpdate) {
            shouldUpdate = false;
            Init();
        }
    }

    private void Init() {
        int rated = PlayerPrefs.GetInt("rate_game_icon", 0);
        if (rated == 1) {
            gameObject.SetActive(false);
        }
    }
}
