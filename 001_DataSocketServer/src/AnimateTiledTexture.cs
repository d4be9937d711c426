/*
 * Plays a grid sprite sheet by scaling the shared material's main texture down to one cell, then a
 * coroutine steps the offset through the cells, wrapping after rows times columns frames.
 */
using UnityEngine;
using System.Collections;

class AnimateTiledTexture : MonoBehaviour
{
	private int index;
	public int columns = 2;
	public int rows = 2;
	public float framesPerSecond = 10f;

	void Start()
	{
		StartCoroutine(updateTiling());

		Vector2 size = new Vector2(1f / columns, 1f / rows);
		renderer.sharedMaterial.SetTextureScale("_MainTex", size);
	}

	private IEnumerator updateTiling()
	{
		while (true)
		{
			index++;

			if (index >= rows * columns)
			{
				index = 0;
			}

			// The x term is the fractional part of index / columns, which is the cell's column;
			// for 2 columns and 2 rows, index 3 gives x = 1.5 - 1 = 0.5 and y = 1 / 2 = 0.5.
			Vector2 offset = new Vector2((float)index / columns - (index / columns), (index / columns) / (float)rows);
			renderer.sharedMaterial.SetTextureOffset("_MainTex", offset);

			yield return new WaitForSeconds(1f / framesPerSecond);
		}
	}
}
