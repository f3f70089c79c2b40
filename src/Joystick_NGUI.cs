/*
 * Drag deltas accumulate into a raw position, and SetPosition limits it to a circle of radius
 * MoveDistance. It moves the knob sprite there and writes the position as a -1 to 1 fraction to
 * the Horizontal and Vertical axes; ending a drag recenters the knob. The first instance is kept
 * in Instance, and later copies destroy their object.
 */
using UnityEngine;

public class Joystick_NGUI : MonoBehaviour {
	public static Joystick_NGUI Instance;

	public GameObject JoystickObject;
	public float LerpSpeed = 10.0f;
	public float MoveDistance = 50.0f;
	private bool _isStalled = false;

	private Vector2 CurPos = Vector2.zero;
	private Vector2 _PercentMovement = Vector2.zero;
	private bool isEnabled = true;

	private UISprite JoystickSprite;

	public Vector3 PercentMovement {
		get { return this._PercentMovement; }
		private set { this._PercentMovement = value; }
	}

	public bool isStalled {
		get { return this._isStalled; }
		set { this._isStalled = value; }
	}

	private void Awake() {
		if (!Joystick_NGUI.Instance) {
			Joystick_NGUI.Instance = this;
		}
		else {
			Debug.LogWarning("Joystick_NGUI has been used multiple times!");
			Destroy(base.gameObject);
		}

		this.JoystickSprite = this.JoystickObject.GetComponent<UISprite>();

		if (!this.JoystickSprite) Debug.LogWarning("Failed to find the Joystick UISprite!", base.gameObject);
	}

	private void ToggleJoystickControl(bool active) {
		this.isEnabled = active;
		this.JoystickSprite.enabled = active;
	}

	private void OnDrag(Vector2 Movement) {
		if (!this.isEnabled) return;

		// CurPos keeps the unclamped sum, so after overshooting the rim the knob stays there until
		// the drag comes back past it.
		this.CurPos += Movement;
		this.SetPosition(this.CurPos);
	}

	private void OnDragEnd() {
		if (!this.isEnabled) return;

		this.ResetPosition();
	}

	public void ResetPosition() {
		this.SetPosition(Vector2.zero);
		this.CurPos = Vector2.zero;
	}

	public void SetPosition(Vector2 Position, bool isPercentage = false) {
		if (isPercentage) Position = new Vector2(Position.x * this.MoveDistance, Position.y * this.MoveDistance);

		// When stalled, a zero or downward y becomes 0, keeping only upward travel.
		if (this.isStalled)
			Position = new Vector2(Position.x,
				Position.y / this.MoveDistance <= 0.0f ? 0.0f : Position.y);

		// Each axis is clamped to its share of the rim along the same direction. With MoveDistance
		// 50, (60, 80) gives (30, 40) and percent (0.6, 0.8); a zero input stays zero.
		Vector3 Dir = (Vector2.zero - Position).normalized;
		Vector2 EndPos = new Vector2((Dir * this.MoveDistance).x, (Dir * this.MoveDistance).y);

		Position = new Vector2(
			Mathf.Clamp(Position.x, -Mathf.Abs(EndPos.x), Mathf.Abs(EndPos.x)),
			Mathf.Clamp(Position.y, -Mathf.Abs(EndPos.y), Mathf.Abs(EndPos.y)));

		this.PercentMovement = new Vector2(Position.x / this.MoveDistance, Position.y / this.MoveDistance);

		this.JoystickSprite.transform.localPosition = Position;

		InputManager.Instance.SetAxis("Horizontal", this.PercentMovement.x);
		InputManager.Instance.SetAxis("Vertical", this.PercentMovement.y);
	}
}
