/*
 * The two control schemes SetControlMethod switches between: on-screen joystick buttons or tilt.
 */
using UnityEngine;

public partial class GameManager : MonoBehaviour
{
	#region Set Control Method
	public enum ControlMethods
	{
		Joystick,
		Tilt
	}
	#endregion
}
