using System.Collections;
using UnityEngine;

/// <summary>
/// Opens content that AssetBundleDownloadManager saved under Application.persistentDataPath as an
/// AssetBundle and hands it to the callback on the next frame.
/// </summary>
public class AssetBundleLoadingManager : MonoBehaviour
{
    public delegate void LoadCallback(AssetBundle a_bundle, string a_resName);

    public static AssetBundleLoadingManager instance = null;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void LoadAsset(string a_resPath, LoadCallback a_callback)
    {
        StartCoroutine(Load(a_resPath, a_callback));
    }

    IEnumerator Load(string a_resPath, LoadCallback a_callback)
    {
        yield return null;
        // Settings/ShopTemplate is saved as Settings/ShopTemplate.json; the bundle is named after it.
        string path = Application.persistentDataPath + "/" + a_resPath + ".json";
        AssetBundle bundle = AssetBundle.LoadFromFile(path);
        a_callback(bundle, a_resPath);
        bundle.Unload(false);
    }
}
