/*
 * Row button: it hides itself when clicked and passes its row index to onTap.
 */
using UnityEngine;

public class MatchItem : MonoBehaviour {
    public delegate void TapCallback(int a_index);
    public TapCallback onTap;
    public int index;
    private void OnClick() {
        gameObject.SetActive(false);
        onTap(index);
    }
}
