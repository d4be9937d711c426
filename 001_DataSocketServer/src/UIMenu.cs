using UnityEngine;

/// <summary>
/// A list of choices; picking one calls onSelected with the item's index.
/// </summary>
public class UIMenu : MonoBehaviour
{
    public UIMenuItem[] items;
    public IntCallback onSelected;

    void Awake()
    {
        foreach (UIMenuItem item in items)
            item.onClick = OnItemClick;
    }

    void OnDestroy()
    {
        items = null;
        onSelected = null;
    }

    void OnItemClick(UIMenuItem a_item)
    {
        if (onSelected != null)
            onSelected(a_item.index);
    }
}
