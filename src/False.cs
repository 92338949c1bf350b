/*
 * Handles renderer visibility callbacks with empty bodies, adding no behaviour.
 */
using UnityEngine;

public class False : MonoBehaviour {

	void OnBecameVisible()
	{
	}
	void OnBecameInvisible() {
	}
}
