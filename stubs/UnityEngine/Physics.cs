// Stand-in for the Unity engine (UnityEngine): cameras, box colliders, sphere casts and layers. Not the real engine.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>The first enabled Camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Host.objects)
				{
					if (!g.IsDestroyed && g.tag == "MainCamera" && g.activeInHierarchy)
					{
						foreach (Component c in g.components)
						{
							if (c is Camera camera && camera.enabled)
							{
								return camera;
							}
						}
					}
				}
				return null;
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		/// <summary>The world-space box around the collider.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
					b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size, corner)));
				}
				return b;
			}
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		/// <summary>
		/// Sweeps a sphere against the world boxes of active, enabled BoxColliders (each box grown by the radius);
		/// the nearest hit wins. A sphere that starts inside a box hits it at distance 0.
		/// </summary>
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo,
			float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			Vector3 dir = direction.normalized;
			bool found = false;
			foreach (GameObject g in Host.objects)
			{
				if (g.IsDestroyed || (layerMask & (1 << g.layer)) == 0 || !g.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in g.components)
				{
					if (!(c is BoxCollider box) || !box.enabled)
					{
						continue;
					}
					Bounds b = box.bounds;
					Bounds grown = b;
					grown.Expand(2f * radius);
					float t;
					if (Enter(origin, dir, grown, out t) && t <= maxDistance && (!found || t < hitInfo.distance))
					{
						hitInfo = new RaycastHit { collider = box, distance = t };
						found = true;
					}
				}
			}
			return found;
		}

		/// <summary>Where a ray from o along d first meets box b (slab test), 0 when it starts inside.</summary>
		static bool Enter(Vector3 o, Vector3 d, Bounds b, out float t)
		{
			float near = 0f, far = float.PositiveInfinity;
			Vector3 min = b.min, max = b.max;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < min[i] || o[i] > max[i])
					{
						t = 0f;
						return false;
					}
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			t = near;
			return near <= far;
		}
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Interactable" };

		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
		}
	}
}
