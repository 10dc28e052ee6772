using UnityEngine;
/**
 * After adding new game buttons, it should be added and destroyed in this script
 */
public class MoreGameObserver : MonoBehaviour {
    public GameObject[] moreButtons;

    /// <summary>
    /// Registering in Start relies on the loader's Awake having already set Instance.
    /// </summary>
    private void Start() {
        if (MoreGameLoader.Instance != null) {
            foreach (GameObject moreButton in moreButtons) {
                MoreGameLoader.Instance.RegisterButton(moreButton);
            }
        }
    }

    /// <summary>
    /// Unregistering keeps the loader from activating destroyed buttons.
    /// </summary>
    private void OnDestroy() {
        if (MoreGameLoader.Instance != null) {
            foreach (GameObject moreButton in moreButtons) {
                MoreGameLoader.Instance.UnregisterButton(moreButton);
            }
        }
    }
}
