// Stand-in for the Unity engine (not rebuilt): Transform and RectTransform. Position, rotation and scale
// are kept local and composed through the parents (full TRS matrices).
using System.Collections.Generic;
using N = System.Numerics;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component
	{
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

		// Rotation within the parents is ignored, as the engine's own lossy scale may.
		public Vector3 lossyScale { get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

		public Vector3 right { get { return rotation * Vector3.right; } }

		N.Matrix4x4 LocalToWorld
		{
			get
			{
				Quaternion q = m_LocalRotation;
				N.Matrix4x4 m = N.Matrix4x4.CreateScale(m_LocalScale.x, m_LocalScale.y, m_LocalScale.z)
					* N.Matrix4x4.CreateFromQuaternion(new N.Quaternion(q.x, q.y, q.z, q.w))
					* N.Matrix4x4.CreateTranslation(m_LocalPosition.x, m_LocalPosition.y, m_LocalPosition.z);
				return (object)m_Parent == null ? m : m * m_Parent.LocalToWorld;
			}
		}

		static Vector3 Apply(N.Matrix4x4 m, Vector3 p)
		{
			N.Vector3 r = N.Vector3.Transform(new N.Vector3(p.x, p.y, p.z), m);
			return new Vector3(r.X, r.Y, r.Z);
		}

		public Vector3 TransformPoint(Vector3 p) { return Apply(LocalToWorld, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			N.Matrix4x4 inv;
			return N.Matrix4x4.Invert(LocalToWorld, out inv) ? Apply(inv, p) : Vector3.zero;
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p == m_Parent)
				return;
			if ((object)p != null && p.IsChildOf(this))
			{
				Debug.LogError("A transform can't be parented to its own child.");
				return;
			}
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if ((object)m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if ((object)p != null)
				p.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = (object)p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			Engine.RefreshActive(m_GameObject);
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform root { get { Transform t = this; while ((object)t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount { get { return m_Children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, not the
		/// UnityException that Unity raises.
		/// </summary>
		public Transform GetChild(int index) { return m_Children[index]; }

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; (object)t != null; t = t.m_Parent)
				if (t == p)
					return true;
			return false;
		}

		// A path of child names "A/B", inactive children included.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string n in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.m_Children)
					if (c.name == n)
					{
						next = c;
						break;
					}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.World ? translation : TransformDirection(translation); }

		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo) { Turn(Quaternion.Euler(eulers), relativeTo); }

		void Turn(Quaternion q, Space relativeTo)
		{
			if (relativeTo == Space.Self)
				m_LocalRotation = m_LocalRotation * q;
			else
				rotation = q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		// Replaces this transform by a RectTransform in place (AddComponent<RectTransform>, as the engine does).
		internal RectTransform ToRect()
		{
			RectTransform r = new RectTransform();
			r.m_GameObject = m_GameObject;
			r.m_LocalPosition = m_LocalPosition;
			r.m_LocalRotation = m_LocalRotation;
			r.m_LocalScale = m_LocalScale;
			r.m_Parent = m_Parent;
			r.m_Children = m_Children;
			foreach (Transform c in m_Children)
				c.m_Parent = r;
			if ((object)m_Parent != null)
				m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = r;
			m_GameObject.m_Components[0] = r;
			m_Destroyed = true;
			return r;
		}
	}

	// The rectangle is kept as size and pivot; anchoredPosition is the local position's x and y.
	// Stretched anchors take their share of the parent's rectangle.
	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }

		Vector2 m_SizeDelta = new Vector2(100f, 100f);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform() { }

		public Vector2 anchoredPosition
		{
			get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
			set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
		}

		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set
			{
				if (m_SizeDelta == value)
					return;
				m_SizeDelta = value;
				Engine.Send(m_GameObject, "OnRectTransformDimensionsChange", null);
			}
		}

		Vector2 ParentSize
		{
			get { RectTransform p = m_Parent as RectTransform; return p != null ? p.rect.size : new Vector2(Screen.width, Screen.height); }
		}

		public Rect rect
		{
			get
			{
				Vector2 size = m_SizeDelta + Vector2.Scale(ParentSize, anchorMax - anchorMin);
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Vector2 d = m_SizeDelta, share = Vector2.Scale(ParentSize, anchorMax - anchorMin);
			if (axis == Axis.Horizontal)
				d.x = size - share.x;
			else
				d.y = size - share.y;
			sizeDelta = d;
		}
	}
}
