/*
 * Unlocks premium by disabling ads, refreshing premium-hidden objects and redrawing bike select
 * only when it is active.
 */
using UnityEngine;

public partial class GameManager : MonoBehaviour
{
	public void UnlockPremFeatures()
	{
		DisableAds();
		HideIfPremium.Instance.RefreshAll();
		
		if(BikeSelectUpdater.Instance != null && BikeSelectUpdater.Instance.isActiveAndEnabled)
		{
			BikeSelectUpdater.Instance.UpdateScreen();
		}
	}
}
