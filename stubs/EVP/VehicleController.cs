// Stand-in for EVP's VehicleController: a plain car model. Each physics step its inputs become the Rigidbody's
// forward speed (drive and brake forces over the body's mass, capped by the top speeds), its heading
// (yaw rate = speed * tan(steer angle) / wheelbase, as far as the tires' grip allows) and a sideways slip that the
// tires take away at that grip.
using UnityEngine;

namespace EVP
{
	public class VehicleController : MonoBehaviour
	{
		public float throttleInput;	// -1..1, below 0 drives backwards
		public float brakeInput;	// 0..1
		public float steerInput;	// -1..1
		public float maxSteerAngle = 35f;
		public float maxSpeedForward = 27f;
		public float maxSpeedReverse = 8f;
		public float maxDriveForce = 4000f;
		public float maxBrakeForce = 8000f;
		public float wheelbase = 4f;
		public float grip = 8f;	// m/s²: the most sideways acceleration the tires give

		Rigidbody body;

		Rigidbody Body
		{
			get { if (body == null) body = GetComponent<Rigidbody>(); return body; }
		}

		// Signed forward speed in m/s.
		public float speed
		{
			get { return Vector3.Dot(Body.velocity, transform.forward); }
		}

		void FixedUpdate()
		{
			Rigidbody rb = Body;
			float dt = Time.fixedDeltaTime;
			float throttle = Mathf.Clamp(throttleInput, -1f, 1f);
			float brake = Mathf.Clamp01(brakeInput);
			float steer = Mathf.Clamp(steerInput, -1f, 1f);

			Vector3 forward = transform.forward;
			Vector3 right = transform.right;
			float v = Vector3.Dot(rb.velocity, forward);
			float side = Vector3.Dot(rb.velocity, right);

			v = Mathf.Clamp(v + throttle * maxDriveForce / rb.mass * dt, -maxSpeedReverse, maxSpeedForward);
			v = Mathf.MoveTowards(v, 0f, brake * maxBrakeForce / rb.mass * dt);
			side = Mathf.MoveTowards(side, 0f, grip * dt);

			float yawRate = v * Mathf.Tan(steer * maxSteerAngle * Mathf.Deg2Rad) / wheelbase;
			float maxYaw = grip / Mathf.Max(Mathf.Abs(v), 0.1f);
			yawRate = Mathf.Clamp(yawRate, -maxYaw, maxYaw);
			Quaternion turn = Quaternion.Euler(0f, yawRate * Mathf.Rad2Deg * dt, 0f);
			Vector3 velocity = turn * (forward * v + right * side);
			rb.velocity = new Vector3(velocity.x, rb.velocity.y, velocity.z);
			Vector3 spin = rb.angularVelocity;
			rb.angularVelocity = new Vector3(spin.x, yawRate, spin.z);
		}
	}
}
