// Stand-in for the Unity engine (UnityEngine): the transform hierarchy and RectTransform. Not the real engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	/// <summary>Position, rotation and scale relative to the parent; reparenting updates activeInHierarchy.</summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value, true); }
		}

		public Vector3 position
		{
			get { return parentT is null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT is null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT is null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return parentT is null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
		}

		public Vector3 up { get { return rotation * Vector3.up; } }
		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		/// <summary>Finds a child by name, or a descendant by a path such as "Panel/Distance"; inactive ones too.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t is null)
				{
					return null;
				}
			}
			return t;
		}

		/// <summary>Moves this transform under p (last among its children), keeping the world pose if worldPositionStays.</summary>
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (ReferenceEquals(p, parentT))
			{
				return;
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				localScale = p is null ? scale : Divide(scale, p.lossyScale);
			}
			gameObject.RefreshActive();
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			p = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentT is null ? p : parentT.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentT is object)
			{
				p = parentT.InverseTransformPoint(p);
			}
			return Divide(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		/// <summary>Moves along this transform's rotated axes.</summary>
		public void Translate(Vector3 translation)
		{
			position += TransformDirection(translation);
		}

		/// <summary>Turns about the axis in this transform's own space.</summary>
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			localRotation = (localRotation * Quaternion.AngleAxis(angle, axis)).normalized;
		}

		internal override void ResetClone()
		{
			parentT = null;
			children = new List<Transform>();
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}
	}

	/// <summary>A UI transform; anchors sit at the parent's centre, so anchoredPosition is localPosition's x and y.</summary>
	public class RectTransform : Transform
	{
		internal RectTransform() { }

		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		public Rect rect
		{
			get { return new Rect(-Vector2.Scale(pivot, sizeDelta), sizeDelta); }
		}
	}
}
