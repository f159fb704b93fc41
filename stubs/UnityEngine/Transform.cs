// Stand-in for Unity's engine: Transform (hierarchy, local/world position, rotation and scale).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get => parentT; set => SetParent(value, true); }
		public Transform root => parentT is null ? this : parentT.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentT)) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = p is null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
			}
			Engine.SyncTree(gameObject);
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				var m = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return parentT is null ? m : parentT.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				var m = Matrix4x4.InverseTRS(localPosition, localRotation, localScale);
				return parentT is null ? m : m * parentT.worldToLocalMatrix;
			}
		}
		public Vector3 position
		{
			get => parentT is null ? localPosition : parentT.localToWorldMatrix.MultiplyPoint3x4(localPosition);
			set => localPosition = parentT is null ? value : parentT.worldToLocalMatrix.MultiplyPoint3x4(value);
		}
		public Quaternion rotation
		{
			get => parentT is null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 lossyScale => parentT is null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

		public void DetachChildren() { foreach (var c in children.ToArray()) c.parent = null; }
		public Transform FindChild(string name) => Find(name);
		public Transform Find(string name)
		{
			var t = this;
			foreach (var part in name.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t is null) return null;
			}
			return t;
		}
		/// <summary>
		/// Walks a copy of the child list, so children reparented inside a foreach are all still
		/// visited; Unity's enumerator reads children by index and can skip some.
		/// </summary>
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
		public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
		public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
	}
}
