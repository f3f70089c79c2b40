// Stand-in for the Unity engine's physics (plain): the physics step (free bodies move, joints hold their
// connected bodies, then box contacts send trigger / collision messages) and ray casts against boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		class Hitch
		{
			public Rigidbody body;
			public Vector3 pos;
			public Quaternion rot;
		}

		class Shape
		{
			public Collider c;
			public Rigidbody body;
			public Vector3 min, max, v, shift; // v: velocity as the contacts start; shift: back to the place before the step
		}

		const float Eps = 0.001f;
		static Dictionary<ConfigurableJoint, Hitch> hitches = new Dictionary<ConfigurableJoint, Hitch>();
		static HashSet<ConfigurableJoint> broken = new HashSet<ConfigurableJoint>();
		static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>(); // true: trigger pair

		internal static void ResetState()
		{
			hitches.Clear();
			broken.Clear();
			contacts.Clear();
		}

		internal static void Step(float dt)
		{
			// A joint's hitch is the connected body's pose relative to the joint's body when first seen.
			Dictionary<ConfigurableJoint, Hitch> held = new Dictionary<ConfigurableJoint, Hitch>();
			foreach (ConfigurableJoint j in EngineHost.Active<ConfigurableJoint>())
			{
				Rigidbody c = j.connectedBody;
				if (broken.Contains(j) || c == null || !c.gameObject.activeInHierarchy)
					continue;
				Hitch h;
				if (!hitches.TryGetValue(j, out h) || h.body != c)
				{
					Quaternion inv = Quaternion.Inverse(j.transform.rotation);
					h = new Hitch { body = c, pos = inv * (c.position - j.transform.position), rot = inv * c.transform.rotation };
				}
				held[j] = h;
			}
			hitches = held;
			broken.RemoveWhere(j => j == null);

			Dictionary<Rigidbody, (Vector3, Quaternion)> before = new Dictionary<Rigidbody, (Vector3, Quaternion)>();
			foreach (Rigidbody b in new List<Rigidbody>(EngineHost.Active<Rigidbody>()))
			{
				if (b.isKinematic)
					continue;
				Transform t = b.transform;
				before[b] = (t.position, t.rotation);
				// Nothing here applies gravity, unlike Unity, where a non-kinematic body with
				// useGravity, which is on by default, is pulled by Physics.gravity each step.
				b.velocity *= 1f / (1f + b.drag * dt);
				b.angularVelocity *= 1f / (1f + b.angularDrag * dt);
				t.position += b.velocity * dt;
				Vector3 w = b.angularVelocity;
				float rate = w.magnitude;
				if (rate > 0f)
				{
					float s = MathF.Sin(rate * dt * 0.5f) / rate;
					t.rotation = new Quaternion(w.x * s, w.y * s, w.z * s, MathF.Cos(rate * dt * 0.5f)) * t.rotation;
				}
			}

			HashSet<(Rigidbody, Rigidbody)> joined = new HashSet<(Rigidbody, Rigidbody)>();
			foreach (KeyValuePair<ConfigurableJoint, Hitch> e in hitches)
			{
				ConfigurableJoint j = e.Key;
				Rigidbody c = e.Value.body, own = j.GetComponent<Rigidbody>();
				if (own != null)
				{
					joined.Add((own, c));
					joined.Add((c, own));
				}
				if (c.isKinematic)
					continue;
				Transform t = j.transform;
				Vector3 pos = t.position + t.rotation * e.Value.pos;
				Vector3 v = Vector3.zero, w = Vector3.zero;
				if (own != null && !own.isKinematic)
				{
					w = own.angularVelocity;
					v = own.velocity + Vector3.Cross(w, pos - t.position);
				}
				float force = c.mass * (v - c.velocity).magnitude / Time.fixedDeltaTime;
				c.position = pos;
				c.transform.rotation = t.rotation * e.Value.rot;
				c.velocity = v;
				c.angularVelocity = w;
				if (force > j.breakForce)
				{
					broken.Add(j);
					EngineHost.Send(j.gameObject, "OnJointBreak", force);
					Object.Destroy(j);
				}
			}

			List<Shape> shapes = new List<Shape>();
			HashSet<Collider> live = new HashSet<Collider>();
			foreach (Collider c in EngineHost.Active<Collider>())
			{
				Vector3 min, max;
				if (c.GetBox(out min, out max))
				{
					Shape s = new Shape { c = c, body = c.attachedRigidbody, min = min, max = max };
					s.v = Velocity(Moving(s.body));
					(Vector3, Quaternion) pose;
					if (s.body != null && before.TryGetValue(s.body, out pose))
						s.shift = pose.Item1 - s.body.position;
					shapes.Add(s);
					live.Add(c);
				}
			}

			Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < shapes.Count; i++)
			{
				for (int k = i + 1; k < shapes.Count; k++)
				{
					Shape a = shapes[i], b = shapes[k];
					if (a.body == null && b.body == null || a.body == b.body || joined.Contains((a.body, b.body)))
						continue;
					bool trigger = a.c.isTrigger || b.c.isTrigger;
					Rigidbody ma = Moving(a.body), mb = Moving(b.body);
					// Solid contacts need a non-kinematic body on one side.
					if (!trigger && ma == null && mb == null || !Overlap(a, b, Eps, Vector3.zero))
						continue;
					(Collider, Collider) key = contacts.ContainsKey((b.c, a.c)) ? (b.c, a.c) : (a.c, b.c);
					bool was = contacts.ContainsKey(key);
					now[key] = trigger;
					if (trigger)
					{
						Tell(a.c, was ? "OnTriggerStay" : "OnTriggerEnter", b.c);
						Tell(b.c, was ? "OnTriggerStay" : "OnTriggerEnter", a.c);
						continue;
					}
					Vector3 va = a.v, vb = b.v;
					float mass = ma == null ? mb.mass : mb == null ? ma.mass : ma.mass * mb.mass / (ma.mass + mb.mass);
					// Overlapping bodies are put back to their pose before the step, rather than
					// pushed apart along the contact normal as Unity's contact solver does.
					if (Overlap(a, b, -Eps, Vector3.zero) && !Overlap(a, b, -Eps, b.shift - a.shift))
					{
						// A body that runs into something goes back to where it was before the step.
						if (ma != null && mb != null)
						{
							Vector3 n = ((b.min + b.max) - (a.min + a.max)).normalized;
							float approach = Vector3.Dot(ma.velocity - mb.velocity, n);
							if (approach > 0f)
							{
								ma.velocity -= n * (approach * mb.mass / (ma.mass + mb.mass));
								mb.velocity += n * (approach * ma.mass / (ma.mass + mb.mass));
							}
							Restore(ma, before, false);
							Restore(mb, before, false);
						}
						else
							Restore(ma ?? mb, before, true);
					}
					string m = was ? "OnCollisionStay" : "OnCollisionEnter";
					Tell(a.c, m, new Collision { collider = b.c, relativeVelocity = vb - va, impulse = (vb - va) * mass });
					Tell(b.c, m, new Collision { collider = a.c, relativeVelocity = va - vb, impulse = (va - vb) * mass });
				}
			}

			// Pairs that stopped touching exit; pairs with a deactivated or destroyed side are dropped silently.
			foreach (KeyValuePair<(Collider, Collider), bool> e in contacts)
			{
				Collider a = e.Key.Item1, b = e.Key.Item2;
				if (now.ContainsKey(e.Key) || !live.Contains(a) || !live.Contains(b))
					continue;
				if (e.Value)
				{
					Tell(a, "OnTriggerExit", b);
					Tell(b, "OnTriggerExit", a);
					continue;
				}
				Vector3 va = Velocity(Moving(a.attachedRigidbody)), vb = Velocity(Moving(b.attachedRigidbody));
				Tell(a, "OnCollisionExit", new Collision { collider = b, relativeVelocity = vb - va });
				Tell(b, "OnCollisionExit", new Collision { collider = a, relativeVelocity = va - vb });
			}
			contacts = now;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = ~4)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			bool found = false;
			foreach (Collider c in EngineHost.Active<Collider>())
			{
				Vector3 min, max;
				// Trigger colliders are always skipped, unlike Unity, where a raycast hits
				// triggers by default because Physics.queriesHitTriggers starts out true.
				if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.GetBox(out min, out max))
					continue;
				// Slab test; a ray that starts inside a box does not hit it.
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					float o = Axis(origin, i), d = Axis(dir, i), lo = Axis(min, i), hi = Axis(max, i);
					if (d == 0f)
					{
						if (o < lo || o > hi)
							far = float.NegativeInfinity;
						continue;
					}
					float t1 = Math.Min((lo - o) / d, (hi - o) / d), t2 = Math.Max((lo - o) / d, (hi - o) / d);
					near = Math.Max(near, t1);
					far = Math.Min(far, t2);
				}
				if (near < 0f || near > far || near > maxDistance)
					continue;
				maxDistance = near;
				found = true;
				hitInfo = new RaycastHit { point = origin + dir * near };
			}
			return found;
		}

		static float Axis(Vector3 v, int i)
		{
			return i == 0 ? v.x : i == 1 ? v.y : v.z;
		}

		static Rigidbody Moving(Rigidbody body)
		{
			return body != null && !body.isKinematic ? body : null;
		}

		static Vector3 Velocity(Rigidbody body)
		{
			return body != null ? body.velocity : Vector3.zero;
		}

		// Boxes overlap (e < 0) or touch (e > 0), with b moved by d.
		static bool Overlap(Shape a, Shape b, float e, Vector3 d)
		{
			return a.min.x <= b.max.x + d.x + e && b.min.x + d.x <= a.max.x + e && a.min.y <= b.max.y + d.y + e
				&& b.min.y + d.y <= a.max.y + e && a.min.z <= b.max.z + d.z + e && b.min.z + d.z <= a.max.z + e;
		}

		static void Restore(Rigidbody body, Dictionary<Rigidbody, (Vector3, Quaternion)> before, bool stop)
		{
			(Vector3, Quaternion) pose;
			if (before.TryGetValue(body, out pose))
			{
				body.transform.position = pose.Item1;
				body.transform.rotation = pose.Item2;
			}
			if (stop)
			{
				body.velocity = Vector3.zero;
				body.angularVelocity = Vector3.zero;
			}
		}

		// A message goes to the collider's object and to its body's object where that is another one.
		static void Tell(Collider c, string name, object arg)
		{
			EngineHost.Send(c.gameObject, name, arg);
			Rigidbody body = c.attachedRigidbody;
			if (body != null && body.gameObject != c.gameObject)
				EngineHost.Send(body.gameObject, name, arg);
		}
	}
}
