/*
 * On start, loads the localization storage and shows the string for locID in textMesh.
 */
using Shared.utils;

using UnityEngine;

public class LangTextMesh : MonoBehaviour
{
    public string locID;

    public TextMesh textMesh;

    void Start()
    {
        LocalizationManager.GetInstance().LoadStorage();
        this.textMesh.text = GTXTStorageLoc.Instance.Get(locID);
    }
}
