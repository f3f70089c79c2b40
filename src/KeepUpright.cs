/*
 * Holds the object at a fixed world rotation, built once in Awake from KeepRot and reapplied in
 * every LateUpdate, so later KeepRot changes have no effect.
 */
using UnityEngine;

public class KeepUpright:MonoBehaviour
{
	private Quaternion WantedRot;
	public Vector3 KeepRot = new Vector3(0f,180f,90f);
	
	void Awake()
	{
		WantedRot = Quaternion.Euler(KeepRot);
	}
	
	void LateUpdate()
	{
		transform.rotation = WantedRot;
	}
}
