// Stand-in for the Unity engine's physics (plain): bodies, colliders, contact data, layers.
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float drag;
		public float angularDrag = 0.05f;
		public float mass = 1f;
		public bool isKinematic;
		public Vector3 centerOfMass;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;

		// The body this collider moves with: its own or the nearest parent's.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
						return body;
				}
				return null;
			}
		}

		// World axis-aligned box; false for colliders without one.
		internal virtual bool GetBox(out Vector3 min, out Vector3 max)
		{
			min = max = Vector3.zero;
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// Scale along the parent chain applies; rotation is ignored.
		internal override bool GetBox(out Vector3 min, out Vector3 max)
		{
			Vector3 s = Vector3.one;
			for (Transform t = transform; t != null; t = t.parent)
			{
				Vector3 l = t.localScale;
				s = new Vector3(s.x * l.x, s.y * l.y, s.z * l.z);
			}
			Vector3 c = transform.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
			Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
			min = c - half;
			max = c + half;
			return true;
		}
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public Vector3 impulse;

		public GameObject gameObject
		{
			get { return collider.gameObject; }
		}
	}

	public struct RaycastHit
	{
		/// <summary>
		/// Only the hit point is kept, unlike Unity's RaycastHit, which also gives the collider,
		/// normal and distance.
		/// </summary>
		public Vector3 point;
	}

	public struct LayerMask
	{
		/// <summary>
		/// The layer names are a fixed table here, where Unity reads them from the project's tag
		/// and layer settings.
		/// </summary>
		static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Bike", "AIVehicles", "Buildings", "Trees" };

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < Names.Length; i++)
				if (Names[i] != "" && Names[i] == layerName)
					return i;
			return -1;
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < Names.Length ? Names[layer] : "";
		}
	}
}
