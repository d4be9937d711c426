/*
 * Holds a public UIRoot transform reference; Start and Update are empty.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {
	public Transform UIRoot;

	void Start() {

	}

	void Update() {

	}
}
