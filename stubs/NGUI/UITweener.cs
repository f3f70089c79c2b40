// Stand-in for NGUI's UITweener: playing enables it; nothing is animated or drawn.
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public void PlayForward()
	{
		enabled = true;
	}

	public void ResetToBeginning()
	{
	}
}
