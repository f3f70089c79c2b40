// Stand-in for NGUI's UILabel, UISprite, UITexture, UIRoot and UIScrollBar: they hold their values; nothing is drawn.
// BoundButton stands in for a UIButton whose onClick is bound to a method: a touch calls it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIRoot : MonoBehaviour
{
	// UI units per screen pixel.
	public float pixelSizeAdjustment = 1f;
}

public class UIScrollBar : MonoBehaviour
{
	public List<Action> onChange = new List<Action>();
	float mValue;

	// Clamped to 0..1; a change calls every onChange callback.
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			foreach (Action a in onChange) a();
		}
	}
}

public class BoundButton : MonoBehaviour
{
	public Action Click;

	private void OnClick()
	{
		Click();
	}
}
