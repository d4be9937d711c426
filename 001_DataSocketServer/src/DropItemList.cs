/*
 * Base for result views that spawn one itemPrefab copy per drop under this object, on a grid.
 * Subclasses call CreateItems and keep the items in dropsList.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out one ResultDropBase per drop, perLine to a row, cellSize apart, starting at this object.
/// </summary>
public class DropItemList : MonoBehaviour
{
    public ResultDropBase itemPrefab;
    public int perLine = 5;
    public Vector2 cellSize = new Vector2(120f, 120f);

    protected List<ResultDropBase> dropsList = new List<ResultDropBase>();

    protected virtual void OnDestroy()
    {
        itemPrefab = null;
        dropsList.Clear();
    }

    protected void CreateItems(List<TempDropItem> drops)
    {
        foreach (TempDropItem drop in drops)
        {
            // The index comes from the list size, so a later call continues the grid. With perLine
            // 5, i = 6 sits at (120, -120).
            int i = dropsList.Count;
            ResultDropBase item = Instantiate(itemPrefab) as ResultDropBase;
            item.transform.parent = transform;
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = new Vector3(cellSize.x * (i % perLine), -cellSize.y * (i / perLine), 0f);
            item.gameObject.SetActive(true);
            item.Apply(drop);
            dropsList.Add(item);
        }
    }
}
