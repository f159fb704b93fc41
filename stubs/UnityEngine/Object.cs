// Stand-in for Unity's engine: UnityEngine.Object, with Unity's "destroyed equals null" semantics.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objName;
		internal bool destroyed;
		public virtual string name { get => objName; set => objName = value; }
		internal virtual bool Alive => !destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || !a.Alive, bn = b is null || !b.Alive;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object ob ? this == ob : o is null && !Alive;
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public static implicit operator bool(Object o) => !(o is null) && o.Alive;
		public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) => Engine.Destroy(obj, false);
		public static void DestroyImmediate(Object obj) => Engine.Destroy(obj, true);
		public static void DestroyObject(Object obj) => Engine.Destroy(obj, false);
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target is Component c ? c.gameObject : target as GameObject;
			if (go) go.keepOnLoad = true;
		}
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type)
		{
			var live = Engine.objects.Where(g => g.Live);
			if (type.IsAssignableFrom(typeof(GameObject))) return live.ToArray<Object>();
			return live.SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray<Object>();
		}
		public static Object Instantiate(Object original) => Engine.Instantiate(original);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var copy = Engine.Instantiate(original);
			var t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
			if (t) { t.position = position; t.rotation = rotation; }
			return copy;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	/// <summary>
	/// The menu name is dropped, whereas Unity keeps it as the attribute's componentMenu.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	/// <summary>
	/// Only the one-type form exists here; Unity also takes two or three types, held in m_Type1 and
	/// m_Type2.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
