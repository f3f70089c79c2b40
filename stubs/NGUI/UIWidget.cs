// Stand-in for NGUI's UIRect / UIWidget: a widget holds its colour, size, depth and anchors; nothing is drawn.
// The pivot is the centre; localPosition is the widget's centre in its parent's space.
// Anchors are applied each frame; an anchor with a target measures from the target's rect (its UIWidget, else the screen), taken to be the parent.
using UnityEngine;

public class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.RoundToInt(absolute);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public void UpdateAnchors()
	{
		Vector3 pos = transform.localPosition;
		float x0 = pos.x - width * 0.5f, x1 = pos.x + width * 0.5f;
		float y0 = pos.y - height * 0.5f, y1 = pos.y + height * 0.5f;
		bool l = Edge(leftAnchor, true, ref x0), r = Edge(rightAnchor, true, ref x1);
		bool b = Edge(bottomAnchor, false, ref y0), t = Edge(topAnchor, false, ref y1);
		if (l && r) width = Mathf.RoundToInt(x1 - x0);
		if (b && t) height = Mathf.RoundToInt(y1 - y0);
		pos.x = l ? x0 + width * 0.5f : r ? x1 - width * 0.5f : pos.x;
		pos.y = b ? y0 + height * 0.5f : t ? y1 - height * 0.5f : pos.y;
		transform.localPosition = pos;
	}

	public void ResetAndUpdateAnchors()
	{
		UpdateAnchors();
	}

	// Anchors follow every frame, as NGUI's default.
	protected void Update()
	{
		UpdateAnchors();
	}

	static bool Edge(AnchorPoint a, bool horizontal, ref float edge)
	{
		if (a.target == null) return false;
		UIWidget w = a.target.GetComponent<UIWidget>();
		float size = horizontal ? (w != null ? w.width : Screen.width) : (w != null ? w.height : Screen.height);
		edge = size * (a.relative - 0.5f) + a.absolute;
		return true;
	}
}
