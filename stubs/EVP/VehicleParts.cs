// Stand-ins for EVP's VehicleDamage, VehicleAudio, VehicleTireEffects, Wheel, WheelData, TireMarksRenderer and
// TireParticleEmitter: plain holders; skidding is worked out from the body's motion, damage is not modelled.
// CarInput stands in for EVP's input component for a car without a player.
using UnityEngine;

namespace EVP
{
	public class VehicleDamage : MonoBehaviour
	{
		public void Repair()
		{
		}
	}

	public class VehicleAudio : MonoBehaviour
	{
		public AudioSource StingerSiren;
		public AudioSource WailSiren;
		public AudioSource YelpSiren;
	}

	public class VehicleTireEffects : MonoBehaviour
	{
		public float skidSideSpeed = 2f;	// m/s sideways
		public float skidBrakeSpeed = 8f;	// m/s forward while braking hard

		public bool IsTiresSkidding()
		{
			Vector3 v = GetComponent<Rigidbody>().velocity;
			float forward = Mathf.Abs(Vector3.Dot(v, transform.forward));
			return Mathf.Abs(Vector3.Dot(v, transform.right)) > skidSideSpeed
				|| (GetComponent<VehicleController>().brakeInput > 0.8f && forward > skidBrakeSpeed);
		}
	}

	[System.Serializable]
	public class Wheel
	{
		public WheelCollider wheelCollider;
		public Transform wheelTransform;
		public Transform caliperTransform;
	}

	public class WheelData
	{
		public Wheel wheel;
		public WheelCollider collider;
		public Transform transform;
		public bool isWheelChildOfCaliper;
	}

	public class TireMarksRenderer : MonoBehaviour
	{
	}

	public class TireParticleEmitter : MonoBehaviour
	{
	}

	// Sets the car's inputs each physics step, before scripts added after it (FollowHeading) add their steering.
	public class CarInput : MonoBehaviour
	{
		public float Throttle;

		private void FixedUpdate()
		{
			VehicleController Car = GetComponent<VehicleController>();
			Car.throttleInput = Throttle;
			Car.steerInput = 0f;
		}
	}
}
