/*
 * Creates the result drops and opens them one by one, waiting openInterval before each one and
 * once more before calling onEnd.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ResultItemList : DropItemList
{
    public float openInterval;

    public NormallCallback onEnd;

    protected override void OnDestroy()
    {
        base.OnDestroy();
        onEnd = null;
    }

    public void Show(List<TempDropItem> drops)
    {
		CreateItems(drops);
		gameObject.SetActive(true);
        StartCoroutine(OpenGift());
    }

    IEnumerator OpenGift()
    {
        foreach (ResultDropBase d in dropsList)
        {
            yield return new WaitForSeconds(openInterval);
            d.OpenGift();
        }
        yield return new WaitForSeconds(openInterval);
        onEnd();
    }

    public void ForceEnd()
    {
        // Each wait reads openInterval when it is created, so the shorter gap applies from the
        // next gift on.
        openInterval = 0.05f;
    }
}
