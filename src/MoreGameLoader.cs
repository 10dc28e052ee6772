/*
 * Waits until MoreGameChecker reports games, then reads a local JSON file into a static list of
 * string dictionaries and activates the registered buttons. Update polls MoreGameChecker every
 * three seconds and starts the LoadGameList coroutine once games appear. Because the list is
 * static, a loader started after it was filled skips polling and shows its buttons at once.
 * Buttons are shown only while the list is non-empty and bSwitch is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class MoreGameLoader : MonoBehaviour {
    public delegate void OnMoreGameLoad(List<Dictionary<string, string>> list);

    [NonSerialized]
    public static bool bSwitch = true;

    public OnMoreGameLoad onMoreGameLoad;

    private readonly List<GameObject> objects = new List<GameObject>();

    private float time;

    private bool update;

    public static List<Dictionary<string, string>> GameList;

    public static MoreGameLoader Instance;

    public void ShowRegisteredButtons() {
        if (GameList != null && GameList.Count > 0 && bSwitch) {
            foreach (GameObject go in objects)
                go.SetActive(true);
        }
    }

    private void Awake(){
	    Instance = this;
    }

    private void Start() {
        // Back-dated three seconds so the first Update passes the interval check without waiting.
        time = Time.realtimeSinceStartup - 3;
        update = true;

        // Assigned here, so any handler set on the public field before Start is replaced.
        onMoreGameLoad = list => {
                             if (list != null && list.Count > 0 && bSwitch) {
                                 foreach (GameObject go in objects)
                                     go.SetActive(true);
                             }
                         };

        if (GameList != null) {
            update = false;
            if (onMoreGameLoad != null)
                onMoreGameLoad(GameList);
        }
    }

    private void Update() {
        if (update && Time.realtimeSinceStartup > time + 3) {
            time = Time.realtimeSinceStartup;
            if (MoreGameChecker.HasGames) {
                update = false;
                StartCoroutine(LoadGameList());
            }
        }
    }

    private IEnumerator LoadGameList() {
        string filePath = MoreGameChecker.GetAppleLocalPath();

        var www = new WWW("file:///" + filePath);
        yield return www;

        if (String.IsNullOrEmpty(www.error)) {
            string json = www.text;
            var jsonObject = JsonMapper.ToObject<List<Dictionary<string, string>>>(json);
            GameList = jsonObject;
            if (jsonObject != null && jsonObject.Count > 0)
                Debug.Log("Load MoreGame Done!");

            if (onMoreGameLoad != null)
                onMoreGameLoad(GameList);
        } else {
            Debug.Log(www.error);
        }
        www.Dispose();
    }

    public void RegisterButton(GameObject go) {
        // Duplicates are ignored; a button registered after the list has loaded is activated
        // immediately.
        if (!objects.Contains(go)) {
            objects.Add(go);
            if (GameList != null && GameList.Count > 0 && bSwitch) {
                go.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Removing a button only stops later activation; its current active state is left as it is.
    /// </summary>
    public void UnregisterButton(GameObject go) {
        if (objects.Contains(go)) {
            objects.Remove(go);
        }
    }
}
