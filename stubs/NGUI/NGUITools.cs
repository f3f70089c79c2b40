// Stand-in for NGUI's NGUITools.AddChild and NGUIMath.CalculateAbsoluteWidgetBounds.
using UnityEngine;

public static class NGUITools
{
	// A copy of the prefab under the parent, at its origin with unit scale; the prefab's layer is kept.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab, parent.transform);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}
}

public static class NGUIMath
{
	// World-space bounds of the widgets on t and under it: each its width x height times its scale along the
	// parent chain, centred on its position (rotation ignored).
	public static Bounds CalculateAbsoluteWidgetBounds(Transform t)
	{
		Vector3 min = Vector3.zero, max = Vector3.zero;
		bool any = false;
		Collect(t, ref min, ref max, ref any);
		if (!any) return new Bounds(t.position, Vector3.zero);
		return new Bounds((min + max) * 0.5f, max - min);
	}

	static void Collect(Transform t, ref Vector3 min, ref Vector3 max, ref bool any)
	{
		UIWidget w = t.GetComponent<UIWidget>();
		if (w != null && w.isActiveAndEnabled)
		{
			Vector3 s = Vector3.one;
			for (Transform p = t; p != null; p = p.parent) s = Vector3.Scale(s, p.localScale);
			Vector3 half = new Vector3(w.width * s.x, w.height * s.y, 0f) * 0.5f;
			Vector3 lo = t.position - half, hi = t.position + half;
			min = any ? Vector3.Min(min, lo) : lo;
			max = any ? Vector3.Max(max, hi) : hi;
			any = true;
		}
		foreach (Transform c in t) Collect(c, ref min, ref max, ref any);
	}
}
