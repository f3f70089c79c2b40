/*
 * Holds vehicle view settings: a look-at transform, a driver view transform, and distance, height
 * and damping values.
 */
using UnityEngine;

namespace EVP {

	public class VehicleViewConfig : MonoBehaviour {

		public Transform lookAtPoint;
		public Transform driverView;
		public float viewMinHeight;
		public float viewDistance = 10.0f;
		public float viewHeight = 3.5f;
		public float viewDamping = 3.0f;
		public float viewMinDistance = 3.8f;

	}

}
