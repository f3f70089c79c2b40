using UnityEngine;

/// <summary>
/// Slows the vehicle while it touches water and wrecks it after about half a second of in-game
/// contact.
/// </summary>
public class WaterCollisionHandler : MonoBehaviour {
	private Rigidbody SelfRigidbody;
	private float EngineHydroLockPercent = 0.0f;

	public bool IsTouchingWater { get; set; }
	public bool HasScriptTriggered { get; set; }
	private bool IsWaterIgnored { get; set; }

	private void Awake() {
		this.SelfRigidbody = base.GetComponent<Rigidbody>();
	}

	public void VehicleResetWaterState() {
		this.IsTouchingWater = false;
		this.HasScriptTriggered = false;
		this.EngineHydroLockPercent = 0.0f;

		this.SelfRigidbody.drag = 0.0f;
		this.SelfRigidbody.angularDrag = 0.0f;
	}

	/// <summary>
	/// While the body is inside a WaterExcept zone, Water triggers are ignored, and entering one
	/// counts as leaving the water. OnTriggerStay repeats the entry handling, so the speed cap holds
	/// for the whole contact.
	/// </summary>
	private void OnTriggerEnter(Collider HitCollider) {
		if (HitCollider.CompareTag("WaterExcept")) {
			this.IsWaterIgnored = true;
			this.OnWaterCollisionExit();
		}

		if (HitCollider.CompareTag("Water") && !this.IsWaterIgnored) this.OnWaterCollisionEnter(HitCollider.name);
	}

	private void OnTriggerStay(Collider HitCollider) {
		if (HitCollider.CompareTag("WaterExcept"))
			this.IsWaterIgnored = true;

		if (HitCollider.CompareTag("Water") && !this.IsWaterIgnored) this.OnWaterCollisionEnter(HitCollider.name);
	}

	private void OnTriggerExit(Collider HitCollider) {
		if (HitCollider.CompareTag("WaterExcept"))
			this.IsWaterIgnored = false;

		if (HitCollider.CompareTag("Water") && !this.IsWaterIgnored) this.OnWaterCollisionExit();
	}

	public void OnWaterCollisionEnter(string DebugObjName = "") {
		// The splash plays once a contact, not on every step of it.
		if (!this.IsTouchingWater) SoundManager.Instance.PlaySound(SoundManager.SoundList.WaterSplash);
		this.IsTouchingWater = true;

		// Caps the speed at 5 units per second and keeps the direction.
		this.SelfRigidbody.velocity = Vector3.ClampMagnitude(this.SelfRigidbody.velocity, 5.0f);
	}

	/// <summary>
	/// Leaving the water clears drag and the lock counter completely, so short dips do not add up.
	/// </summary>
	public void OnWaterCollisionExit() {
		this.VehicleResetWaterState();
	}

	public void OnDisable() {
		this.VehicleResetWaterState();
	}

	private void Update() {
		if (!ScreenManager.Instance.IsIngame() || this.HasScriptTriggered) return;

		if (this.IsTouchingWater) {
			this.SelfRigidbody.drag = 2.0f;
			this.SelfRigidbody.angularDrag = 1.5f;
			// The counter rises by 2 per second, so it reaches 1.0 after 0.5 s. HasScriptTriggered
			// then halts Update, so CarDestroyed fires once until the state is reset.
			this.EngineHydroLockPercent += Time.deltaTime * 2.0f;

			if (this.EngineHydroLockPercent >= 1.0f) {
				this.HasScriptTriggered = true;
				GameManager.Instance.CarDestroyed();
			}
		}
	}
}
