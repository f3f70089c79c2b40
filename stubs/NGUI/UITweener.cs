// Stand-in for NGUI's UITweener: while enabled its tweenFactor runs 0..1 over duration (unscaled time) and loops; nothing is drawn.
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float tweenFactor;

	public void PlayForward()
	{
		enabled = true;
	}

	public void ResetToBeginning()
	{
		tweenFactor = 0f;
	}

	protected void Update()
	{
		tweenFactor = Mathf.Repeat(tweenFactor + Time.unscaledDeltaTime / duration, 1f);
	}
}
