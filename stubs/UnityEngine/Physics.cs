// Stand-in for the engine's physics queries: UnityEngine.Physics, RaycastHit, Collider, BoxCollider, SphereCollider,
// CapsuleCollider (ray tests against the shapes in world space; no simulation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		Collider m_Collider;
		float m_Distance;
		Vector3 m_Point;

		internal RaycastHit(Collider collider, float distance, Vector3 point)
		{
			m_Collider = collider;
			m_Distance = distance;
			m_Point = point;
		}

		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public float distance { get { return m_Distance; } }
		public Vector3 point { get { return m_Point; } }
	}

	public static class Physics
	{
		/// <summary>The live components of type T on the scene's objects, in hierarchy order (cameras and colliders are found so).</summary>
		internal static IEnumerable<T> SceneComponents<T>() where T : Component
		{
			foreach (GameObject go in EngineHost.HierarchyOrder())
			{
				foreach (Component c in go.m_Components)
				{
					if (c is T && c != null)
					{
						yield return (T)c;
					}
				}
			}
		}

		/// <summary>All hits along the ray up to maxDistance, on enabled colliders of active objects, in no set order.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider collider in SceneComponents<Collider>())
			{
				RaycastHit hit;
				if (collider.Raycast(ray, out hit, maxDistance))
				{
					hits.Add(hit);
				}
			}
			return hits.ToArray();
		}
	}

	public class Collider : Component
	{
		bool m_Enabled = true;

		/// <summary>A disabled collider is hit by no ray.</summary>
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get; set; }

		/// <summary>The ray's hit on this collider alone, within maxDistance; a ray starting inside hits nothing.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float distance;
			if (!m_Enabled || !gameObject.activeInHierarchy || !HitShape(ray, out distance) || distance > maxDistance)
			{
				return false;
			}
			hitInfo = new RaycastHit(this, distance, ray.GetPoint(distance));
			return true;
		}

		/// <summary>Where the (normalized) ray enters the shape in world space.</summary>
		internal virtual bool HitShape(Ray ray, out float distance)
		{
			distance = 0f;
			return false;
		}

		/// <summary>Nearest entry of the ray into a sphere; false when the ray starts inside or misses.</summary>
		internal static bool RaySphere(Vector3 origin, Vector3 direction, Vector3 center, float radius, out float distance)
		{
			distance = 0f;
			Vector3 oc = origin - center;
			float b = Vector3.Dot(oc, direction);
			float c = oc.sqrMagnitude - radius * radius;
			float disc = b * b - c;
			if (c <= 0f || disc < 0f)
			{
				return false;
			}
			distance = -b - (float)Math.Sqrt(disc);
			return distance >= 0f;
		}
	}

	public class BoxCollider : Collider
	{
		Vector3 m_Size = Vector3.one;

		public Vector3 center { get; set; }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		/// <summary>Slab test in the transform's local space, so rotation and scale apply to the box.</summary>
		internal override bool HitShape(Ray ray, out float distance)
		{
			distance = 0f;
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin);
			Vector3 d = toLocal.MultiplyVector(ray.direction);
			Vector3 lo = center - m_Size * 0.5f;
			Vector3 hi = center + m_Size * 0.5f;
			float tNear = float.NegativeInfinity;
			float tFar = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
					{
						return false;
					}
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i];
				float t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2)
				{
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				if (t1 > tNear)
				{
					tNear = t1;
					axis = i;
				}
				tFar = Math.Min(tFar, t2);
				if (tNear > tFar)
				{
					return false;
				}
			}
			if (axis < 0 || tNear < 0f)
			{
				return false;
			}
			// The world direction is unit length, so the local ray's parameter is the world distance.
			distance = tNear;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		float m_Radius = 0.5f;

		public Vector3 center { get; set; }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		/// <summary>The radius scales with the largest axis of the transform's scale.</summary>
		internal override bool HitShape(Ray ray, out float distance)
		{
			Vector3 scale = transform.lossyScale;
			float r = m_Radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
			Vector3 c = transform.TransformPoint(center);
			return RaySphere(ray.origin, ray.direction, c, r, out distance);
		}
	}

	public class CapsuleCollider : Collider
	{
		float m_Radius = 0.5f;
		float m_Height = 2f;
		int m_Direction = 1;

		public Vector3 center { get; set; }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		/// <summary>Total length along the axis, the end caps included.</summary>
		public float height { get { return m_Height; } set { m_Height = value; } }

		/// <summary>The local axis: 0 = x, 1 = y, 2 = z.</summary>
		public int direction { get { return m_Direction; } set { m_Direction = value; } }

		/// <summary>The height scales with the axis' scale, the radius with the larger of the other two.</summary>
		internal override bool HitShape(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 scale = transform.lossyScale;
			float r = m_Radius * Math.Max(Math.Abs(scale[(m_Direction + 1) % 3]), Math.Abs(scale[(m_Direction + 2) % 3]));
			Vector3 localAxis = Vector3.zero;
			localAxis[m_Direction] = 1f;
			Vector3 axis = transform.TransformDirection(localAxis);
			float halfSegment = Math.Max(m_Height * Math.Abs(scale[m_Direction]) * 0.5f - r, 0f);
			Vector3 c = transform.TransformPoint(center);
			Vector3 a = c - axis * halfSegment;
			Vector3 b = c + axis * halfSegment;
			Vector3 o = ray.origin;
			Vector3 d = ray.direction;
			if ((o - ClosestOnSegment(o, a, b)).sqrMagnitude <= r * r)
			{
				return false;
			}
			float best = float.PositiveInfinity;
			float t;
			if (halfSegment > 0f)
			{
				// The side: the ray against the infinite cylinder, kept where it lies between the caps.
				Vector3 ao = o - a;
				Vector3 dPerp = d - axis * Vector3.Dot(d, axis);
				Vector3 oPerp = ao - axis * Vector3.Dot(ao, axis);
				float qa = dPerp.sqrMagnitude;
				float qb = 2f * Vector3.Dot(oPerp, dPerp);
				float qc = oPerp.sqrMagnitude - r * r;
				float disc = qb * qb - 4f * qa * qc;
				if (qa > 1e-12f && disc >= 0f)
				{
					t = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
					float along = Vector3.Dot(ao + d * t, axis);
					if (t >= 0f && along >= 0f && along <= 2f * halfSegment)
					{
						best = t;
					}
				}
			}
			if (RaySphere(o, d, a, r, out t) && t < best)
			{
				best = t;
			}
			if (RaySphere(o, d, b, r, out t) && t < best)
			{
				best = t;
			}
			if (float.IsPositiveInfinity(best))
			{
				return false;
			}
			distance = best;
			return true;
		}

		static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			float len2 = ab.sqrMagnitude;
			if (len2 < 1e-12f)
			{
				return a;
			}
			return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
		}
	}
}
