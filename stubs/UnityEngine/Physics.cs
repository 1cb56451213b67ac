// A plain stand-in for the Unity engine's physics, with no solver. Boxes are axis-aligned around their
// objects. A body moves by its velocity; its wheels push, brake and steer it as plain kinematics, and
// its sideways speed fades while they stand on ground. Boxes that begin to overlap send
// OnCollisionEnter or OnTriggerEnter. Nothing falls, bounces or spins.
using System;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() is Rigidbody body) return body;
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = new Vector3(1, 1, 1);
		internal Vector3 min => transform.position + center - size / 2;
		internal Vector3 max => transform.position + center + size / 2;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, centerOfMass;
		public float mass = 1;
	}

	public struct WheelFrictionCurve { public float stiffness; }
	public struct WheelHit { public Collider collider; public float sidewaysSlip, forwardSlip; }

	public class WheelCollider : Collider
	{
		public float radius = 0.5f, motorTorque, brakeTorque, steerAngle, rpm;
		public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { stiffness = 1 }, sidewaysFriction = new WheelFrictionCurve { stiffness = 1 };

		public bool GetGroundHit(out WheelHit hit)
		{
			var p = transform.position;
			// forwardSlip is left at 0 in this stub, unlike Unity, which reports slip along the
			// wheel's rolling direction.
			hit = new WheelHit { collider = Physics.Hit(p, p - Vector3.up * (radius + 0.1f), this) };
			var body = attachedRigidbody;
			if (hit.collider != null && body != null)
			{
				var t = body.transform;
				hit.sidewaysSlip = Vector3.Dot(body.velocity, t.rotation * Vector3.right) / (1 + Math.Abs(Vector3.Dot(body.velocity, t.forward)));
			}
			return hit.collider != null;
		}

		public void GetWorldPose(out Vector3 position, out Quaternion rotation)
		{
			position = transform.position;
			rotation = transform.rotation * Quaternion.Euler(0, steerAngle, 0);
		}
	}

	public struct ContactPoint { public Vector3 point; }

	public class Collision
	{
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
		public Collider collider;
	}

	public static class Physics
	{
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
		static BoxCollider[] Boxes() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider>()).ToArray();

		/// <summary>
		/// Only BoxColliders can be met, here and by wheel ground hits, unlike Unity, which tests
		/// colliders of every shape.
		/// </summary>
		public static bool Linecast(Vector3 start, Vector3 end) => Hit(start, end) != null;

		// The first box that the segment meets; a wheel meets neither triggers nor its own body.
		internal static Collider Hit(Vector3 start, Vector3 end, WheelCollider wheel = null)
		{
			float[] a = { start.x, start.y, start.z }, d = { end.x - start.x, end.y - start.y, end.z - start.z };
			var own = wheel?.attachedRigidbody;
			foreach (var box in Boxes().Where(b => wheel == null || !b.isTrigger && b.attachedRigidbody != own))
			{
				Vector3 min = box.min, max = box.max;
				float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
				float t0 = 0, t1 = 1;
				for (int i = 0; i < 3 && t0 <= t1; i++)
				{
					if (Math.Abs(d[i]) < 1e-9f) { if (a[i] < lo[i] || a[i] > hi[i]) t0 = 2; continue; }
					float u = (lo[i] - a[i]) / d[i], v = (hi[i] - a[i]) / d[i];
					t0 = Math.Max(t0, Math.Min(u, v));
					t1 = Math.Min(t1, Math.Max(u, v));
				}
				if (t0 <= t1) return box;
			}
			return null;
		}

		internal static void Step()
		{
			float dt = Application.step;
			foreach (var body in GameObject.all.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody>()).Where(b => b != null).ToArray())
			{
				var t = body.transform;
				var wheels = t.Tree().Where(c => c.gameObject.activeInHierarchy).Select(c => c.GetComponent<WheelCollider>()).Where(w => w != null).ToArray();
				Vector3 f = t.forward, r = t.rotation * Vector3.right, v = body.velocity;
				float along = Vector3.Dot(v, f), side = Vector3.Dot(v, r), push = 0, brake = 0, grip = 0, steer = 0, near = 0, far = 0;
				var rest = v - f * along - r * side;
				foreach (var w in wheels)
				{
					float z = Vector3.Dot(w.transform.position - t.position, f);
					(near, far) = (Math.Min(near, z), Math.Max(far, z));
					steer = Math.Abs(w.steerAngle) > Math.Abs(steer) ? w.steerAngle : steer;
					if (!w.GetGroundHit(out _)) continue;
					push += w.motorTorque / w.radius;
					brake += w.brakeTorque / w.radius;
					grip += w.sidewaysFriction.stiffness / wheels.Length;
				}
				along += push / body.mass * dt;
				float slow = brake / body.mass * dt;
				along = along > 0 ? Math.Max(0, along - slow) : Math.Min(0, along + slow);
				side *= Math.Max(0, 1 - grip * dt);
				if (steer != 0 && along != 0 && far > near)
					t.rotation = Quaternion.Euler(0, along * MathF.Tan(steer * MathF.PI / 180) / (far - near) * dt * 180 / MathF.PI, 0) * t.rotation;
				body.velocity = t.forward * along + t.rotation * Vector3.right * side + rest;
				if (body.velocity.magnitude > 0) t.position = t.position + body.velocity * dt;
				// rpm follows the body's forward speed even for wheels off the ground, unlike
				// Unity, which spins each wheel by its own torque and contact. At 10 units a
				// second and radius 0.5, it is about 191.
				foreach (var w in wheels) w.rpm = along / (2 * MathF.PI * w.radius) * 60;
			}

			var boxes = Boxes();
			var bodies = boxes.Select(b => b.attachedRigidbody).ToArray();
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < boxes.Length; i++)
				for (int j = i + 1; j < boxes.Length; j++)
				{
					BoxCollider a = boxes[i], b = boxes[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					var lo = N.Vector3.Max(a.min.V, b.min.V);
					var hi = N.Vector3.Min(a.max.V, b.max.V);
					if (ra == rb || lo.X >= hi.X || lo.Y >= hi.Y || lo.Z >= hi.Z || !now.Add((a, b)) || touching.Contains((a, b))) continue;
					var point = new Vector3((lo + hi) / 2);
					Enter(a, b, Velocity(ra) - Velocity(rb), point);
					Enter(b, a, Velocity(rb) - Velocity(ra), point);
				}
			touching = now;
		}

		static Vector3 Velocity(Rigidbody body) => body == null ? Vector3.zero : body.velocity;

		static void Enter(Collider self, Collider other, Vector3 relative, Vector3 point)
		{
			if (self.isTrigger || other.isTrigger) self.gameObject.Message("OnTriggerEnter", other);
			else self.gameObject.Message("OnCollisionEnter", new Collision { relativeVelocity = relative, contacts = new[] { new ContactPoint { point = point } }, collider = other });
		}
	}
}
