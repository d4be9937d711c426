// Stand-in for the widget kit's NGUITools helpers.
using UnityEngine;

public static class NGUITools
{
    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        T c = go.GetComponent<T>();
        return c != null ? c : go.AddComponent<T>();
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    public static void SetActiveChildren(GameObject go, bool state)
    {
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++) t.GetChild(i).gameObject.SetActive(state);
    }

    public static Camera FindCameraForLayer(int layer)
    {
        // The stub only scans all cameras, while NGUI tries its UI cameras and then Camera.main
        // before any other.
        foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
            if (c.enabled && (c.cullingMask & (1 << layer)) != 0) return c;
        return null;
    }
}
