using UnityEngine;

// The out-of-fuel screen's button: the tank is full again, play goes on
public class RefuelingButton : MonoBehaviour
{
	public static RefuelingButton Instance;

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	public void RefuelButtonClick()
	{
		ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Ingame);
		GameManager.Instance.SetPausedState(false);
		// DrainFuel stopped time before it paused, so the pause gave back 0
		Time.timeScale = 1.0f;
	}
}
