// Stand-in for UnityEngine's 2D physics and camera: circle triggers, a raycast under a screen point,
// and an orthographic camera of one world unit a pixel, centred on its position.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour { }
	public class PolygonCollider2D : Collider2D { }

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float worldRadius { get { return radius * Mathf.Abs(transform.localScale.x); } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public static class Physics2D
	{
		static List<CircleCollider2D> Circles()
		{
			List<CircleCollider2D> circles = new List<CircleCollider2D>();
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is CircleCollider2D && ((CircleCollider2D)c).enabled) circles.Add((CircleCollider2D)c);
			return circles;
		}

		static bool Overlap(CircleCollider2D c, Vector3 p, float r)
		{
			Vector2 d = (Vector2)(c.transform.position - p);
			return d.magnitude <= c.worldRadius + r;
		}

		// The circle under origin's x,y nearest the camera (smallest z).
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			RaycastHit2D hit = new RaycastHit2D();
			foreach (CircleCollider2D c in Circles())
				if (Overlap(c, origin, 0) && (hit.collider == null || c.transform.position.z < hit.collider.transform.position.z))
					hit.collider = c;
			return hit;
		}

		// Every overlapping pair of enabled circles on active objects gets OnTriggerStay2D, both ways.
		internal static void Contacts()
		{
			List<CircleCollider2D> circles = Circles();
			for (int i = 0; i < circles.Count; i++)
				for (int j = i + 1; j < circles.Count; j++)
				{
					CircleCollider2D a = circles[i], b = circles[j];
					if (a.gameObject == b.gameObject || !Overlap(a, b.transform.position, b.worldRadius)) continue;
					if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) a.gameObject.SendMessage("OnTriggerStay2D", b);
					if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) b.gameObject.SendMessage("OnTriggerStay2D", a);
				}
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main { get { return (Camera)FindObjectOfType(typeof(Camera)); } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Ray(new Vector3(p.x + position.x - Screen.width / 2, p.y + position.y - Screen.height / 2, p.z), Vector3.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3(position.x - p.x + Screen.width / 2, position.y - p.y + Screen.height / 2, position.z - p.z);
		}
	}
}
