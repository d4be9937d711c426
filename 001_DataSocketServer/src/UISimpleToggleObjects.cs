using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A click shows the listed objects that were hidden and hides the shown ones.
/// </summary>
public class UISimpleToggleObjects : MonoBehaviour
{
    public List<GameObject> objs = new List<GameObject>();

    public void OnClick()
    {
        foreach (GameObject obj in objs)
            obj.SetActive(!obj.activeSelf);
    }
}
