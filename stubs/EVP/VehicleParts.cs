// Stand-ins for EVP's VehicleDamage, VehicleAudio, VehicleTireEffects, Wheel, WheelData, TireMarksRenderer and
// TireParticleEmitter: plain holders; damage and skidding are worked out from the body's collisions and motion.
using UnityEngine;

namespace EVP
{
	public class VehicleDamage : MonoBehaviour
	{
		public float damage;	// sum of the impulses taken since the last repair

		void OnCollisionEnter(Collision collision)
		{
			damage += collision.impulse.magnitude;
		}

		public void Repair()
		{
			damage = 0f;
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
}
