using UnityEngine;

/// <summary>
/// Lays the active children out in rows of `columns` cells, left to right and top to bottom.
/// </summary>
public class CardAlign : MonoBehaviour
{
    public int columns = 5;
    public Vector2 cellSize = new Vector2(100f, 100f);

    public void Reposition()
    {
        int idx = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            child.localPosition = new Vector3(idx % columns * cellSize.x, -(idx / columns) * cellSize.y, 0f);
            idx++;
        }
    }
}
