using UnityEngine;
using System.Collections.Generic;

public class ScreenManager : MonoBehaviour
{
	public enum ScreenType
	{
		Menu,
		LevelSelect,
		Loading,
		Ingame,
		Pause,
		ControlSelect,
		ControlSelectAdvanced,
		BikeSelect,
		OutOfFuel,
		Backscreen
	}

	public static ScreenManager Instance;
	public List<GameObject> Screens = new List<GameObject>(); // One per ScreenType, in its order

	// Shown screens, the topmost last
	private List<ScreenType> ShownScreens = new List<ScreenType>();

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	// HideOthers lets the screen replace all others, otherwise it is laid over them
	public void SetScreen(ScreenType Type, bool HideOthers = true)
	{
		if (HideOthers)
		{
			for (int i = 0; i < Screens.Count; i++)
			{
				Screens[i].SetActive(i == (int)Type);
			}

			ShownScreens.Clear();
		}
		else
		{
			ShownScreens.Remove(Type);
			Screens[(int)Type].SetActive(true);
		}

		ShownScreens.Add(Type);
	}

	public void HideScreen(ScreenType Type)
	{
		Screens[(int)Type].SetActive(false);
		ShownScreens.Remove(Type);
	}

	// In game while the Ingame screen shows, also under an overlay (the truck screen, the backscreen)
	public bool IsIngame()
	{
		return ShownScreens.Contains(ScreenType.Ingame);
	}

	public bool IsScreenTopmost(ScreenType Type)
	{
		return ShownScreens.Count > 0 && GetTopmostScreen() == Type;
	}

	public ScreenType GetTopmostScreen()
	{
		return (ShownScreens.Count > 0) ? ShownScreens[ShownScreens.Count - 1] : ScreenType.Menu;
	}
}
