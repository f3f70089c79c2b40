using UnityEngine;

/// <summary>
/// Has no behaviour; its Unity messages are empty.
/// </summary>
public class MissionSelectScreen : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
