/*
 * Keeps one UILabel per LabelType and sets its text through the shared Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class IngameLabelManager : MonoBehaviour
{
	public enum LabelType
	{
		Siren
	}

	public static IngameLabelManager Instance;
	public List<UILabel> Labels = new List<UILabel>(); // One per LabelType, in its order

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	public void UpdateLabel(LabelType Type, string Text)
	{
		// The enum value indexes Labels directly.
		Labels[(int)Type].text = Text;
	}
}
