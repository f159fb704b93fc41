// Stand-in for Unity's engine: the player loop, object lifetime, messages, Instantiate and scene loading.
// Engine is the host API (not part of Unity): the host builds scenes in code and calls Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FrameStep = 1f / 30f;
		public static Action<string> SceneLoader;
		public static string BaseUrl;   // where a relative WWW url points (the host's server: the config's CDN is "cdn/")

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<(string name, bool additive, AsyncOperation op)> loads = new List<(string, bool, AsyncOperation)>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static readonly List<string> pressed = new List<string>();
		static readonly Dictionary<string, string> typed = new Dictionary<string, string>();
		static readonly Dictionary<GameObject, string> drawn = new Dictionary<GameObject, string>();
		static GameObject drawing;	// the object whose OnGUI runs
		internal static string label;	// the last label it drew
		internal static GameObject adding;
		internal static bool inFrame;
		internal static int frameCount;

		public static GameObject[] RootObjects => objects.Where(g => g.transform.parent is null && !g.prefab).ToArray();
		public static void RegisterResource(string path, Object asset) => resources[path] = asset;
		public static void PressButton(string text) => pressed.Add(text);
		public static void TypeInField(string label, string text) => typed[label] = text;
		public static string Drawn(GameObject go) => drawn.TryGetValue(go, out var s) ? s : "";

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void Frame()
		{
			WWW.AwaitPending();
			frameCount++;
			// Each frame advances game time by exactly FrameStep (1/30 s by default), whatever
			// real time passed, unlike Unity, where deltaTime follows the measured frame.
			Time.deltaTime = FrameStep;
			Time.time += FrameStep;
			inFrame = true;
			try
			{
				foreach (var m in behaviours.ToArray())
					if (m.on && !m.started && m) { m.started = true; Call(m, "Start"); }
				// FixedUpdate runs exactly once per frame, before Update, while Unity runs it zero
				// or more times per frame on its own fixed timestep.
				Each("FixedUpdate");
				Each("Update");
				foreach (var c in coroutines.ToArray())
					if (!c.done && c.stepped != frameCount && Ready(c)) Step(c);
				coroutines.RemoveAll(c => c.done);
				Each("LateUpdate");
				drawn.Clear();
				// OnGUI is called once per frame, while Unity calls it several times per frame,
				// once per GUI event.
				foreach (var m in behaviours.ToArray())
					if (m.on && m.started && m) { drawing = m.go; label = null; Call(m, "OnGUI"); }
				drawing = null;
				while (toDestroy.Count > 0)
				{
					var list = toDestroy.ToArray();
					toDestroy.Clear();
					foreach (var o in list) DestroyNow(o);
				}
			}
			finally { inFrame = false; }
			while (loads.Count > 0)
			{
				var l = loads[0];
				loads.RemoveAt(0);
				Load(l.name, l.additive);
				l.op.isDone = true;
			}
			Input.KeysDown.Clear();
		}

		internal static void Draw(string control) { if (drawing) drawn[drawing] = Drawn(drawing) + control; }
		internal static string Field(string text)
		{
			if (label != null && typed.Remove(label, out var t)) text = t;
			label = null;
			Draw(" [" + text + "]");
			return text;
		}

		static void Each(string method)
		{
			foreach (var m in behaviours.ToArray())
				if (m.on && m.started && m) Call(m, method);
		}

		public static void Reset()
		{
			foreach (var g in objects.ToArray()) if (g.transform.parent is null) DestroyNow(g);
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); toDestroy.Clear(); loads.Clear();
			resources.Clear(); pressed.Clear(); typed.Clear(); drawn.Clear();
			SceneLoader = null;
			Application.logCallback = null;
			Time.time = 0; Time.deltaTime = 0; frameCount = 0;
			PlayerPrefs.data = new Dictionary<string, string>();
			Input.KeysDown.Clear(); Input.TouchList.Clear();
			Application.isLoadingLevel = false;
			Application.loadedLevelName = "";
		}

		// ---- components and lifecycle

		internal static Component Create(GameObject go, Type type)
		{
			var prev = adding;
			adding = go;
			try
			{
				var c = (Component)Activator.CreateInstance(type, true);
				c.go = go;
				go.components.Add(c);
				if (c is MonoBehaviour m) behaviours.Add(m);
				return c;
			}
			finally { adding = prev; }
		}

		// brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity and `enabled`
		internal static void Sync(MonoBehaviour m)
		{
			if (!m) return;
			if (m.go.Live && !m.awoken) { m.awoken = true; Call(m, "Awake"); }
			if (!m) return;
			bool on = m.go.Live && m.isEnabled;
			if (on && !m.on) { m.on = true; Call(m, "OnEnable"); }
			else if (!on && m.on) { m.on = false; Call(m, "OnDisable"); }
			if (!m.go.Live) StopCoroutines(m, null);
		}

		internal static void SyncTree(GameObject go)
		{
			foreach (var g in go.Tree().ToArray())
				foreach (var m in g.components.OfType<MonoBehaviour>().ToArray()) Sync(m);
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		internal static MethodInfo[] Methods(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out var found)) return found;
			var list = new List<MethodInfo>();
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition));
			return methodCache[(type, name)] = list.ToArray();
		}

		static void Call(MonoBehaviour m, string method)
		{
			var mi = Methods(m.GetType(), method).FirstOrDefault(x => x.GetParameters().Length == 0);
			if (mi != null) Invoke(m, mi, null);
		}

		static void Invoke(MonoBehaviour m, MethodInfo mi, object[] args)
		{
			try
			{
				// Any message whose method returns an IEnumerator is run as a coroutine, Awake and
				// Update included; Unity does this only for some messages, such as Start.
				if (mi.Invoke(m, args) is IEnumerator routine) m.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogError(e); }
		}

		// SendMessage: every behaviour of `go` with a method `name` taking no argument or one the value fits
		internal static bool Send(GameObject go, string name, object value)
		{
			bool any = false;
			foreach (var m in go.components.OfType<MonoBehaviour>().ToArray())
			{
				var ms = Methods(m.GetType(), name);
				var one = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && Fits(x.GetParameters()[0].ParameterType, value));
				var none = ms.FirstOrDefault(x => x.GetParameters().Length == 0);
				if (value != null && one != null) Invoke(m, one, new[] { value });
				else if (none != null) Invoke(m, none, null);
				else if (one != null) Invoke(m, one, new[] { value });
				else continue;
				any = true;
			}
			return any;
		}
		static bool Fits(Type t, object v) => v == null ? !t.IsValueType : t.IsInstanceOfType(v);

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour m, IEnumerator routine, string name)
		{
			if (!m.go.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + m.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = m, routine = routine, name = name };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour m, string name)
		{
			foreach (var c in coroutines) if (ReferenceEquals(c.owner, m) && (name == null || c.name == name)) c.done = true;
		}

		/// <summary>
		/// Null and any other yielded value resume on the next frame's coroutine pass, so an
		/// end-of-frame wait does not resume within the same frame as it does in Unity.
		/// </summary>
		static bool Ready(Coroutine c) => c.wait switch
		{
			WaitForSeconds _ => Time.time >= c.until,
			WWW w => w.isDone,
			AsyncOperation a => a.isDone,
			Coroutine n => n.done,
			_ => true,
		};

		static void Step(Coroutine c)
		{
			c.stepped = frameCount;
			bool more = false;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); }
			if (!more)
			{
				c.done = true;
				// a coroutine waiting on this one goes on at once, as in Unity
				foreach (var p in coroutines.ToArray()) if (!p.done && p.wait == c) Step(p);
				return;
			}
			c.wait = c.routine.Current is IEnumerator nested ? StartCoroutine(c.owner, nested, null) : c.routine.Current;
			if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
		}

		// ---- destruction

		internal static void Destroy(Object o, bool now)
		{
			if (!o) return;
			if (inFrame && !now) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }
			else DestroyNow(o);
		}

		static void DestroyNow(Object o)
		{
			if (!o) return;
			switch (o)
			{
				case GameObject g:
					foreach (var m in g.components.OfType<MonoBehaviour>().ToArray()) End(m);
					foreach (var t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
					foreach (var c in g.components) c.destroyed = true;
					g.destroyed = true;
					g.transform.parentT?.children.Remove(g.transform);
					objects.Remove(g);
					break;
				case Transform _:
					Debug.LogError("Destroying the transform component is not allowed.");
					break;
				case Component c:
					if (c is MonoBehaviour mb) End(mb);
					c.destroyed = true;
					c.go.components.Remove(c);
					break;
				default:
					o.destroyed = true;
					break;
			}
		}

		static void End(MonoBehaviour m)
		{
			if (m.on) { m.on = false; Call(m, "OnDisable"); }
			if (m.awoken) Call(m, "OnDestroy");
			StopCoroutines(m, null);
			behaviours.Remove(m);
		}

		// ---- scenes

		internal static void LoadLevel(string name, bool additive, AsyncOperation op)
		{
			if (inFrame) loads.Add((name, additive, op));
			else { Load(name, additive); op.isDone = true; }
		}

		static void Load(string name, bool additive)
		{
			Application.isLoadingLevel = true;
			try
			{
				if (!additive)
					foreach (var g in RootObjects) if (!g.keepOnLoad) DestroyNow(g);
				Application.loadedLevelName = name;
				SceneLoader?.Invoke(name);
			}
			finally { Application.isLoadingLevel = false; }
		}

		public static void MakePrefab(GameObject go)
		{
			go.transform.parentT?.children.Remove(go.transform);
			go.transform.parentT = null;
			go.prefab = true;
			SyncTree(go);
		}

		// ---- Instantiate: a deep copy of the tree; references into the tree point at the copies

		internal static Object Instantiate(Object original)
		{
			if (!original) throw new ArgumentException("The thing you want to instantiate is null.");
			if (!(original is GameObject) && !(original is Component))
			{
				// A shallow copy: arrays and objects held by the original's fields stay shared
				// with the copy, whereas Unity's Instantiate copies an asset's serialized data.
				var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var root = CopyTree(src, null, map);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = src.transform.position;
			root.transform.localRotation = src.transform.rotation;
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			root.active = src.active;
			SyncTree(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(s.name) { tag = s.tag, layer = s.layer };
			g.active = parent is null ? false : s.active;
			map[s] = g;
			map[s.transform] = g.transform;
			if (parent) { g.transform.parentT = parent; parent.children.Add(g.transform); }
			g.transform.localPosition = s.transform.localPosition;
			g.transform.localRotation = s.transform.localRotation;
			g.transform.localScale = s.transform.localScale;
			foreach (var c in s.components.Skip(1)) map[c] = Create(g, c.GetType());
			foreach (var t in s.transform.children) CopyTree(t.gameObject, g.transform, map);
			return g;
		}

		static readonly string[] standIns = { "UnityEngine", "NGUI", "Plugins" };
		static bool StandIn(Type t) => standIns.Contains(t.Assembly.GetName().Name);

		// the fields Unity serializes: public or [SerializeField]; the stand-ins' auto-properties too
		static IEnumerable<FieldInfo> SerializedFields(Type type, Type stop)
		{
			for (var t = type; t != null && t != stop; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.Name.StartsWith("<") && StandIn(t)))
						yield return f;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			foreach (var f in SerializedFields(from.GetType(), typeof(Component)))
				if (!typeof(Delegate).IsAssignableFrom(f.FieldType) && !typeof(IDictionary).IsAssignableFrom(f.FieldType))
					f.SetValue(to, Map(f.GetValue(from), map));
		}

		static object Map(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case Object o: return map.TryGetValue(o, out var n) ? n : o;
				case Array a when a.Rank == 1:
					var b = (Array)a.Clone();
					for (int i = 0; i < a.Length; i++) b.SetValue(Map(a.GetValue(i), map), i);
					return b;
				case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (var x in l) nl.Add(Map(x, map));
					return nl;
				// a [Serializable] plain class is serialized by value: each copy gets its own, pointing into the copy
				case object p when !(p is string) && p.GetType().IsClass && p.GetType().IsDefined(typeof(SerializableAttribute), false) && !StandIn(p.GetType()):
					var q = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(p, null);
					foreach (var f in SerializedFields(p.GetType(), typeof(object))) f.SetValue(q, Map(f.GetValue(p), map));
					return q;
				// A plain class object whose type lacks [Serializable] also lands here and is
				// handed over as the same reference, so the clone shares it with the original;
				// Unity does not serialize such a field and leaves the clone its own initial
				// value.
				default: return v;
			}
		}

		// ---- scene data: fill the null serialized fields the game's components declare (not the stand-ins' own)

		// unassigned: fields the host's table left null on purpose (an unassigned field in a Unity scene)
		public static void FillSceneFields(GameObject root, ICollection<(object, FieldInfo)> unassigned = null)
		{
			leaveNull = unassigned;
			scene = RootObjects.Append(root).Distinct().SelectMany(r => r.GetComponentsInChildren<Component>(true)).Where(c => !StandIn(c.GetType())).ToList();
			foreach (var c in root.GetComponentsInChildren<Component>(true))
				Fill(c, c.transform, 0, new List<Type> { c.GetType() });
		}

		static Transform Descendant(Transform t, string name)
		{
			foreach (Transform child in t)
				if (child.name == name) return child;
			foreach (Transform child in t)
				if (Descendant(child, name) is Transform found) return found;
			return null;
		}

		// the game's own components that the host put into the scene: a field of such a type points at the one there is
		static List<Component> scene;
		static ICollection<(object, FieldInfo)> leaveNull;

		static void Fill(object c, Transform where, int depth, List<Type> path)
		{
			foreach (var f in SerializedFields(c.GetType(), c is Component ? typeof(Component) : typeof(object)))
			{
				var ft = f.FieldType;
				if (StandIn(f.DeclaringType) || !(f.GetValue(c) is null) || leaveNull != null && leaveNull.Contains((c, f))) continue;
				if (ft == typeof(string)) f.SetValue(c, "");
				else if (depth < 4 && ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null && !path.Contains(ft))
				{
					// a [Serializable] plain class is never null in a loaded scene; its objects hang from a child named after the field
					var plain = Activator.CreateInstance(ft);
					f.SetValue(c, plain);
					var holder = Descendant(where, f.Name)?.gameObject;
					if (holder == null) { holder = new GameObject(f.Name); holder.transform.SetParent(where, false); }
					Fill(plain, holder.transform, depth + 1, path.Append(ft).ToList());
				}
				else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
				else if (typeof(Component).IsAssignableFrom(ft) && !StandIn(ft) && scene.Count(ft.IsInstanceOfType) == 1)
					f.SetValue(c, scene.First(ft.IsInstanceOfType));
				else if (depth < 4 && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && (!ft.IsAbstract || Descendant(where, f.Name)?.GetComponent(ft) != null) && ft != typeof(MonoBehaviour) && ft != typeof(Behaviour) && !path.Contains(ft)))
				{
					// a child of that name that the host's table already made is the one the field points at
					var found = Descendant(where, f.Name);
					var child = found != null ? found.gameObject : new GameObject(f.Name);
					if (found == null) child.transform.SetParent(where, false);
					if (ft == typeof(GameObject)) { f.SetValue(c, child); continue; }
					var made = ft == typeof(Transform) ? child.transform : child.GetComponent(ft) ?? child.AddComponent(ft);
					f.SetValue(c, made);
					if (!(made is Transform)) Fill(made, made.transform, depth + 1, path.Append(ft).ToList());
				}
			}
		}
	}
}
