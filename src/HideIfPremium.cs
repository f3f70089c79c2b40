using UnityEngine;
using System.Collections.Generic;

// Hides its GameObject once the player has bought premium (or in the premium build)
public class HideIfPremium : MonoBehaviour
{
	public static HideIfPremium Instance;
	private static List<HideIfPremium> All = new List<HideIfPremium>();

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
		All.Add(this);
	}

	void Start()
	{
		Refresh();
	}

	public void RefreshAll()
	{
		All.RemoveAll(Item => Item == null);

		foreach (HideIfPremium Item in All)
		{
			Item.Refresh();
		}
	}

	private void Refresh()
	{
		if (SaveDataManager.Instance.PlayerAnalytics.HasPurchasedAnything || GameManager.Instance.IsPremiumBuild)
		{
			gameObject.SetActive(false);
		}
	}
}
