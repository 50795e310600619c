// Stands in for the Unity engine, which these machines lack: a plain 2D physics with bodies,
// springs and overlap messages, but no collision response; only the members that src/ and the
// example call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics2D
	{
		public static Vector2 gravity { get; set; }
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		/// <summary>
		/// The scripts cast only with a zero direction: the collider whose bounds hold the point,
		/// the one nearest the camera first; with none, a hit whose collider is null.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D
		{
			collider = Colliders().Where(c => c.bounds.Contains(origin)).OrderBy(c => c.transform.position.z).FirstOrDefault(),
			point = origin
		};

		static IEnumerable<Collider2D> Colliders() => Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled);

		static bool Moving(Rigidbody2D body) => body && !body.isKinematic;

		static Vector2 Velocity(Collider2D collider) => collider.attachedRigidbody?.velocity ?? Vector2.zero;

		internal static void Reset()
		{
			gravity = new Vector2(0, -9.81f);
			contacts.Clear();
		}

		/// <summary>
		/// Bodies only move and report overlaps here; unlike Unity, colliders never push each other
		/// apart or stop each other, so bodies pass through one another and through static
		/// colliders.
		/// </summary>
		internal static void Step(float dt)
		{
			foreach (SpringJoint2D joint in Object.FindObjectsOfType<SpringJoint2D>())
			{
				Rigidbody2D body = joint.connectedBody;
				if (!body)
					continue;
				Vector2 offset = (Vector2) joint.transform.position + joint.anchor - (Vector2) body.transform.position;
				Vector2 direction = offset.normalized;
				float omega = 2 * (float) System.Math.PI * joint.frequency;
				float closing = body.velocity.x * direction.x + body.velocity.y * direction.y;
				body.AddForce(direction * (body.mass * omega * (omega * (offset.magnitude - joint.distance) - 2 * joint.dampingRatio * closing)));
			}
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>().Where(Moving))
			{
				body.velocity = (body.velocity + (gravity + body.force / body.mass) * dt) / (1 + body.drag * dt);
				body.transform.position += (Vector3) (body.velocity * dt);
				body.force = Vector2.zero;
			}

			var colliders = Colliders().Select(c => (collider: c, bounds: c.bounds, moving: Moving(c.attachedRigidbody))).ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if (colliders[i].collider.gameObject != colliders[j].collider.gameObject && (colliders[i].moving || colliders[j].moving)
						&& colliders[i].bounds.Intersects(colliders[j].bounds))
						now.Add((colliders[i].collider, colliders[j].collider));
			foreach ((Collider2D a, Collider2D b) in now.Except(contacts).ToList())
				Touch(a, b, "OnCollisionEnter2D");
			foreach ((Collider2D a, Collider2D b) in contacts.Except(now).ToList())
				Touch(a, b, "OnCollisionExit2D");
			contacts = now;
		}

		static void Touch(Collider2D a, Collider2D b, string message)
		{
			foreach ((Collider2D self, Collider2D other) in new[] { (a, b), (b, a) })
				if (self.gameObject.activeInHierarchy)
					self.gameObject.SendMessage(message, new Collision2D { gameObject = other.gameObject, relativeVelocity = Velocity(self) - Velocity(other) });
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;

		public Rigidbody2D rigidbody => collider?.attachedRigidbody;
	}

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float drag, angularDrag;
		public bool isKinematic;
		public float mass = 1;
		internal Vector2 force;

		public void AddForce(Vector2 force) => this.force += force;
	}

	public class Collider2D : Behaviour
	{
		public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();

		/// <summary>The sprite on its own object.</summary>
		public virtual Bounds bounds => GetComponent<SpriteRenderer>()?.bounds ?? new Bounds(transform.position, Vector3.zero);
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size;

		public override Bounds bounds => new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
	}

	public sealed class CircleCollider2D : Collider2D
	{
		/// <summary>
		/// The radius is ignored here and the bounds come from the object's sprite, unlike Unity,
		/// where the radius sets the circle's shape.
		/// </summary>
		public float radius;
	}

	public sealed class PolygonCollider2D : Collider2D
	{
	}

	/// <summary>Pulls its connected body toward the joint's position.</summary>
	public sealed class SpringJoint2D : Behaviour
	{
		public Vector2 anchor;
		/// <summary>
		/// autoConfigureDistance and breakForce have no effect in this stub, unlike Unity, which
		/// sets the distance itself when the first is true and breaks the joint when the force goes
		/// beyond the second.
		/// </summary>
		public bool autoConfigureDistance;
		public float dampingRatio, distance, frequency, breakForce;
		public Rigidbody2D connectedBody;
	}

	public sealed class Collision2D
	{
		/// <summary>The other object.</summary>
		public GameObject gameObject;
		public Vector2 relativeVelocity;
	}
}
