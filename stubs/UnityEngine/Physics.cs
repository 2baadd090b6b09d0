// Stand-in for Unity's 2D physics (Rigidbody2D, Collider2D and its kinds, Physics2D): gravity and
// velocity, landing from above on solid boxes, trigger contacts and OverlapCircle. Boxes are centred
// on their transform; circle and edge colliders only carry isTrigger.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1;
		public float gravityScale = 1;

		public void AddForce(Vector2 force)
		{
			velocity += force * Time.fixedDeltaTime / mass;
		}
	}

	public class Collider2D : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		internal float Top { get { return transform.position.y + size.y / 2; } }

		internal bool Overlaps(BoxCollider2D other)
		{
			Vector3 a = transform.position, b = other.transform.position;
			return Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2 && Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2;
		}
	}

	public class CircleCollider2D : Collider2D
	{
	}

	public class EdgeCollider2D : Collider2D
	{
	}

	public static class Physics2D
	{
		const float gravity = -9.81f;
		static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

		/// <summary>The first active box on a layer of the mask within radius of point.</summary>
		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			// Only box colliders are tested here. Unity's OverlapCircle also finds circle, edge
			// and other collider kinds on the masked layers.
			foreach(BoxCollider2D box in Boxes())
			{
				if(((1 << box.gameObject.layer) & layerMask) == 0) continue;
				Vector3 c = box.transform.position;
				float dx = Math.Max(Math.Abs(point.x - c.x) - box.size.x / 2, 0);
				float dy = Math.Max(Math.Abs(point.y - c.y) - box.size.y / 2, 0);
				if(dx * dx + dy * dy <= radius * radius) return box;
			}
			return null;
		}

		static List<BoxCollider2D> Boxes()
		{
			List<BoxCollider2D> boxes = new List<BoxCollider2D>();
			foreach(GameObject go in Engine.objects) if(go.activeInHierarchy) boxes.AddRange(go.GetComponents<BoxCollider2D>());
			return boxes;
		}

		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			List<BoxCollider2D> boxes = Boxes();
			HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			foreach(GameObject go in Engine.objects.ToArray())
			{
				Rigidbody2D body = go.GetComponent<Rigidbody2D>();
				if(body == null || !go.activeInHierarchy) continue;
				body.velocity.y += gravity * body.gravityScale * dt;
				Vector3 before = go.transform.position;
				go.transform.position = before + (Vector3)(body.velocity * dt);
				BoxCollider2D own = go.GetComponent<BoxCollider2D>();
				if(own == null) continue;
				foreach(BoxCollider2D other in boxes)
				{
					// Solid boxes only stop a body that lands on top while falling. Unity's solver
					// also pushes colliders apart sideways and from below.
					if(other == own || own.isTrigger || other.isTrigger || body.velocity.y > 0 || !own.Overlaps(other)) continue;
					if(before.y - own.size.y / 2 >= other.Top - 0.05f)
					{
						go.transform.position = new Vector3(go.transform.position.x, other.Top + own.size.y / 2, before.z);
						body.velocity.y = 0;
					}
				}
				// Only OnTriggerEnter2D is sent. Unity also sends OnTriggerStay2D and
				// OnTriggerExit2D.
				foreach(BoxCollider2D other in boxes)
				{
					if(other == own || !(own.isTrigger || other.isTrigger) || !own.Overlaps(other)) continue;
					now.Add((own, other));
					if(touching.Contains((own, other))) continue;
					foreach(MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Engine.Send(mb, "OnTriggerEnter2D", other);
					foreach(MonoBehaviour mb in other.gameObject.GetComponents<MonoBehaviour>()) Engine.Send(mb, "OnTriggerEnter2D", own);
				}
			}
			touching = now;
		}
	}
}
