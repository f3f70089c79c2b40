// Stand-in for the cross-promotion (IAS) ads: no ads are fetched. Each tile (IAS_Handler beside a UITexture) has
// its slot, image and link; a refresh shows the tile's image, and selecting a tile opens its link.
using System.Collections.Generic;
using UnityEngine;

public static class IAS_Manager
{
	public static void RefreshBanners()
	{
		foreach (IAS_Handler tile in IAS_Handler.Active) tile.Refresh();
	}

	// Refreshes the active tiles in slots firstSlot..lastSlot; unless forced, only those still showing no image.
	public static void RefreshBanners(int firstSlot, int lastSlot, bool forced)
	{
		foreach (IAS_Handler tile in IAS_Handler.Active)
		{
			if (tile.Slot >= firstSlot && tile.Slot <= lastSlot && (forced || tile.GetComponent<UITexture>().mainTexture == null))
				tile.Refresh();
		}
	}
}

public class IAS_Handler : MonoBehaviour
{
	public static readonly List<IAS_Handler> Active = new List<IAS_Handler>();

	public int Slot;
	public Texture AdTexture;
	public string AdUrl;

	void OnEnable()
	{
		Active.Add(this);
	}

	void OnDisable()
	{
		Active.Remove(this);
	}

	public void Refresh()
	{
		GetComponent<UITexture>().mainTexture = AdTexture;
	}

	public void OnControllerSelect()
	{
		Application.OpenURL(AdUrl);
	}
}
