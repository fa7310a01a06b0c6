// Stand-in for the Unity engine: Transform (hierarchy and position/rotation/scale composed through it) and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 lp;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;
		Transform parentRaw;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value.Normalized(); } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentRaw == null ? lp : parentRaw.TransformPoint(lp); }
			set { lp = parentRaw == null ? value : parentRaw.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentRaw == null ? lr : (parentRaw.rotation * lr).Normalized(); }
			set { localRotation = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value.Normalized(); }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Multiplies the scales axis by axis and ignores rotations up the chain, while Unity
		/// derives lossyScale from the world matrix, so the two differ under a rotated parent with
		/// uneven scale.
		/// </summary>
		public Vector3 lossyScale { get { return parentRaw == null ? ls : Vector3.Scale(parentRaw.lossyScale, ls); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = lp + lr * Vector3.Scale(ls, p);
			return parentRaw == null ? v : parentRaw.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentRaw != null) p = parentRaw.InverseTransformPoint(p);
			return Divide(Quaternion.Inverse(lr) * (p - lp), ls);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		public Transform parent { get { return parentRaw; } set { SetParent(value, true); } }

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentRaw != null) t = t.parentRaw;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		/// <summary>Finds a descendant by a path of child names separated by '/'.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		/// <summary>Moves under the new parent (null: to the root), keeping the world placement if asked.</summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == null) newParent = null;
			if (newParent == parentRaw) return;
			for (Transform t = newParent; t != null; t = t.parentRaw)
				if (t == this) { Debug.LogError("SetParent: " + name + " can't become a child of its own descendant"); return; }
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if (parentRaw != null) parentRaw.children.Remove(this);
			parentRaw = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				ls = newParent == null ? ws : Divide(ws, newParent.lossyScale);
			}
			EngineHost.Reparented(gameObject, wasActive);
		}

		public void LookAt(Transform target)
		{
			Vector3 dir = target.position - position;
			if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, Vector3.up);
		}

		public void Rotate(Vector3 eulers) { localRotation = lr * Quaternion.Euler(eulers); }

		/// <summary>Puts a RectTransform in this transform's place (AddComponent&lt;RectTransform&gt;).</summary>
		internal void ReplaceWith(Transform t)
		{
			t.go = go;
			t.lp = lp;
			t.lr = lr;
			t.ls = ls;
			t.parentRaw = parentRaw;
			if (parentRaw != null) parentRaw.children[parentRaw.children.IndexOf(this)] = t;
			foreach (Transform c in children)
			{
				c.parentRaw = t;
				t.children.Add(c);
			}
			children.Clear();
			go.components[0] = t;
			destroyed = true;
		}
	}

	public sealed class RectTransform : Transform
	{
		internal RectTransform() { }

		/// <summary>Held as the local position's x and y.</summary>
		public Vector2 anchoredPosition
		{
			// Anchors and pivot take no part in this stub, while Unity measures anchoredPosition
			// from the anchor reference point, so Unity matches local x and y only when that point
			// is at the parent's origin.
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
