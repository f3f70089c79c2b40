/*
 * On destruction, destroys every listed plank object and then drops the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class GibPhysicsHandler : MonoBehaviour {

	public List<GameObject> Planks = new List<GameObject>();

	void OnDestroy () {
		foreach(GameObject plank in Planks) {
			Destroy(plank);
		}
		Planks.Clear();
		Planks = null;
	}
}
