// The stand-in engine's own part (not a Unity API): the object registry, the life cycle
// (Awake, OnEnable, Start, FixedUpdate, physics, Update, coroutines, LateUpdate, destroys),
// Instantiate's serialized copy, scene registration and loading, and the 2D trigger step.
// A start program registers scenes, loads the first one and calls Step once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
		static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<long, KeyValuePair<Collider2D, Collider2D>> s_contacts = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
		static List<Behaviour> s_pendingWake;
		static AsyncOperation s_load;

		/// <summary>Runs at the end of every frame (for the plugin stand-ins' delayed events).</summary>
		public static event Action FrameEnd;
		/// <summary>Runs on Reset, so that the plugin stand-ins start anew too.</summary>
		public static event Action Resetting;
		public static bool QuitRequested { get; internal set; }

		/// <summary>Destroys everything and clears the engine's state, as a new process would have it.</summary>
		public static void Reset()
		{
			foreach (GameObject g in s_objects.ToArray()) g.m_destroyed = true;
			s_objects.Clear(); s_behaviours.Clear(); s_destroys.Clear(); s_coroutines.Clear();
			s_contacts.Clear(); s_scenes.Clear();
			s_pendingWake = null; s_load = null; QuitRequested = false;
			Time.Reset(); Input.Release(); PlayerPrefs.Unload();
			Resetting?.Invoke();
		}

		public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

		/// <summary>Builds a registered scene: objects not kept by DontDestroyOnLoad go, then the
		/// new objects wake once all of them and their fields are in place.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject g in s_objects.ToArray())
				if (g.transform.parent == null && !g.m_keep && !g.m_asset) DestroyNow(g);
			s_pendingWake = new List<Behaviour>();
			try { s_scenes[name](); }
			finally
			{
				List<Behaviour> wake = s_pendingWake;
				s_pendingWake = null;
				foreach (Behaviour b in wake) Wake(b);
			}
		}

		/// <summary>A prefab: an asset that never wakes or updates and that no Find sees.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject g = new GameObject(name);
			g.m_asset = true;
			return g;
		}

		internal static void Register(GameObject g) { s_objects.Add(g); }

		internal static IEnumerable<GameObject> LiveObjects()
		{
			return s_objects.Where(g => !g.m_destroyed && !g.IsAsset && g.activeInHierarchy);
		}

		internal static void ComponentAdded(Component c)
		{
			Behaviour b = c as Behaviour;
			if (c is MonoBehaviour) SetDefaults(c, 0);
			if (b == null) return;
			s_behaviours.Add(b);
			if (s_pendingWake != null) s_pendingWake.Add(b);
			else Wake(b);
		}

		static void Wake(Behaviour b)
		{
			if (!b.IsAlive || b.m_awoken || b.gameObject.IsAsset || !b.gameObject.activeInHierarchy) return;
			b.m_awoken = true;
			Call(b, "Awake");
			if (b.enabled && b.IsAlive && b.gameObject.activeInHierarchy) Notify(b, true);
		}

		/// <summary>Sends OnEnable or OnDisable when the component's running state changes.</summary>
		internal static void Notify(Behaviour b, bool enabled)
		{
			if (b.m_enableCalled == enabled) return;
			b.m_enableCalled = enabled;
			Call(b, enabled ? "OnEnable" : "OnDisable");
		}

		static IEnumerable<GameObject> Tree(GameObject g)
		{
			yield return g;
			foreach (Transform c in g.transform.m_children.ToArray())
				foreach (GameObject d in Tree(c.gameObject)) yield return d;
		}

		internal static void HierarchyActiveChanged(GameObject g, bool active)
		{
			if (s_pendingWake != null || g.IsAsset) return;
			foreach (GameObject d in Tree(g).ToArray())
			{
				if (active && !d.activeInHierarchy) continue;
				foreach (Behaviour b in d.m_components.OfType<Behaviour>().ToArray())
				{
					if (active)
					{
						if (!b.m_awoken) Wake(b);
						else if (b.enabled && b.IsAlive) Notify(b, true);
					}
					else Notify(b, false);
				}
			}
		}

		static MethodInfo Find(Type t, string method, int args)
		{
			string key = t.FullName + ":" + method + ":" + args;
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m)) return m;
			for (Type c = t; c != null && c != typeof(MonoBehaviour) && m == null; c = c.BaseType)
				m = c.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args);
			s_methods[key] = m;
			return m;
		}

		/// <summary>Sends a message to one component, private methods too; an exception is logged
		/// and the frame goes on, as in Unity.</summary>
		internal static bool Call(Behaviour b, string method, object arg = null)
		{
			MethodInfo m = arg == null ? null : Find(b.GetType(), method, 1);
			object[] args = new[] { arg };
			if (m == null || !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
			{
				m = Find(b.GetType(), method, 0);
				args = null;
			}
			if (m == null) return false;
			object result = null;
			try { result = m.Invoke(b, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			IEnumerator routine = result as IEnumerator;
			if (routine != null && b is MonoBehaviour) StartCoroutine((MonoBehaviour)b, routine);
			return true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { m_owner = owner, m_routine = routine };
			Resume(c);
			if (!c.m_done) s_coroutines.Add(c);
			return c;
		}

		static void Resume(Coroutine c)
		{
			AsyncOperation wait = c.m_routine.Current as AsyncOperation;
			if (wait != null && !wait.isDone) return;
			try { c.m_done = !c.m_routine.MoveNext(); }
			catch (Exception e) { c.m_done = true; Debug.LogException(e); }
		}

		/// <summary>One frame: pending Starts, FixedUpdate and the physics step (none while the
		/// time scale is 0), Update, coroutines, LateUpdate, then the frame's destroys and a scene
		/// load whose activation is allowed.</summary>
		public static void Step()
		{
			if (Time.timeScale > 0f)
			{
				// FixedUpdate and the physics step run exactly once per frame here, over
				// fixedDeltaTime scaled by timeScale, unlike Unity, which runs them zero or more
				// times a frame to keep pace with elapsed time.
				Phase("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime * Time.timeScale);
				Triggers();
			}
			Phase("Update");
			// Every live coroutine moves on one step per frame here, and only a yielded
			// AsyncOperation makes it wait, unlike Unity, where WaitForSeconds, a yielded
			// Coroutine and other yield instructions also hold it back.
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (!c.m_owner.IsAlive) c.m_done = true;
				else if (c.m_owner.gameObject.activeInHierarchy) Resume(c);
			}
			s_coroutines.RemoveAll(c => c.m_done);
			Phase("LateUpdate");

			for (int i = 0; i < s_destroys.Count; i++)
				s_destroys[i] = new KeyValuePair<Object, float>(s_destroys[i].Key, s_destroys[i].Value - Time.deltaTime);
			foreach (var d in s_destroys.Where(d => d.Value <= 0f).ToArray())
			{
				s_destroys.Remove(d);
				DestroyNow(d.Key);
			}
			if (s_load != null && s_load.allowSceneActivation)
			{
				AsyncOperation op = s_load;
				s_load = null;
				LoadScene(op.m_scene);
				op.isDone = true;
				op.progress = 1f;
			}
			FrameEnd?.Invoke();
			Input.EndFrame();
		}

		static void Phase(string method)
		{
			Behaviour[] all = s_behaviours.ToArray();
			foreach (Behaviour b in all)
				if (b.Running && !b.m_started) { b.m_started = true; Call(b, "Start"); }
			foreach (Behaviour b in all)
				if (b.Running && b.m_started && b is MonoBehaviour) Call(b, method);
			s_behaviours.RemoveAll(b => !b.IsAlive);
		}

		internal static AsyncOperation LoadAsync(string scene)
		{
			// The load reports 0.9 at once and is built whole at the end of the first frame whose
			// allowSceneActivation is true, unlike Unity, which loads the scene in the background
			// over several frames.
			s_load = new AsyncOperation { m_scene = scene, progress = 0.9f };
			return s_load;
		}

		/// <summary>Ends the program as Unity does on quit: OnApplicationQuit, then prefs saved.</summary>
		public static void Quit()
		{
			foreach (Behaviour b in s_behaviours.ToArray())
				if (b.m_awoken && b.IsAlive) Call(b, "OnApplicationQuit");
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		internal static void Destroy(Object o, float t)
		{
			if ((object)o != null && !s_destroys.Any(d => ReferenceEquals(d.Key, o)))
				s_destroys.Add(new KeyValuePair<Object, float>(o, t));
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.m_destroyed) return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (g != null)
			{
				foreach (Transform child in g.transform.m_children.ToArray()) DestroyNow(child.gameObject);
				foreach (Behaviour b in g.m_components.OfType<Behaviour>()) Notify(b, false);
				foreach (Behaviour b in g.m_components.OfType<Behaviour>())
					if (b.m_awoken) Call(b, "OnDestroy");
				if (g.transform.m_parent != null) g.transform.m_parent.m_children.Remove(g.transform);
				g.m_destroyed = true;
				foreach (Component x in g.m_components) x.m_destroyed = true;
				s_objects.Remove(g);
			}
			else if (c != null && !(c is Transform))
			{
				if (c is Behaviour) Notify((Behaviour)c, false);
				c.m_destroyed = true;
				c.gameObject.m_components.Remove(c);
			}
			else o.m_destroyed = true;
		}

		// ---- Instantiate: a copy of what Unity serializes -------------------------------------

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) throw new ArgumentException("Instantiate needs a GameObject or Component");
			var map = new Dictionary<Object, Object>();
			var pending = s_pendingWake;
			s_pendingWake = new List<Behaviour>();
			GameObject copy = CloneTree(src, null, map);
			copy.name = src.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, typeof(Component));
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			List<Behaviour> wake = s_pendingWake;
			s_pendingWake = pending;
			foreach (Behaviour b in wake)
			{
				if (pending != null) pending.Add(b);
				else Wake(b);
			}
			return original is Component ? map[original] : copy;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			g.m_active = src.m_active;
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.m_parent = parent;
			if (parent != null) parent.m_children.Add(g.transform);
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (Component c in src.m_components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.m_children) CloneTree(child.gameObject, g.transform, map);
			foreach (Component n in g.m_components)
			{
				if (n is Behaviour) { s_behaviours.Add((Behaviour)n); s_pendingWake.Add((Behaviour)n); }
			}
			return g;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type t, Type stop)
		{
			for (; t != null && t != stop && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
						yield return f;
		}

		static bool Serializable(Type t)
		{
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer) return false;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			// Here any struct counts as serialized, unlike Unity, which copies only its built-in
			// value types and structs marked Serializable.
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
				|| t == typeof(AnimationCurve) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, Type stop)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType(), stop))
				f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			Type t = v.GetType();
			Object uo = v as Object;
			if (uo != null) { Object m; return map.TryGetValue(uo, out m) ? m : uo; }
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (v is AnimationCurve) return new AnimationCurve((Keyframe[])((AnimationCurve)v).keys.Clone());
			if (t.IsArray)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList)
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(CopyValue(e, map));
				return n;
			}
			object copy = Activator.CreateInstance(t, true);
			CopyFields(v, copy, map, typeof(object));
			return copy;
		}

		/// <summary>Unity's deserialization defaults: no serialized string, array, list or
		/// serializable class is left null.</summary>
		static void SetDefaults(object o, int depth)
		{
			// Nested classes past the fourth level are left unfilled here, while Unity's
			// serializer goes ten levels deep.
			if (depth > 4) return;
			foreach (FieldInfo f in SerializedFields(o.GetType(), o is Component ? typeof(Component) : typeof(object)))
			{
				Type t = f.FieldType;
				object v = f.GetValue(o);
				if (v == null && !t.IsValueType && !typeof(Object).IsAssignableFrom(t))
				{
					if (t == typeof(string)) v = "";
					else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
					else if (t.IsAbstract) continue;
					else v = Activator.CreateInstance(t, true);
					f.SetValue(o, v);
				}
				if (v != null && !t.IsValueType && !(v is string || v is Object || v is IEnumerable || v is AnimationCurve))
					SetDefaults(v, depth + 1);
			}
		}

		// ---- 2D triggers ---------------------------------------------------------------------

		static void Triggers()
		{
			var cols = new List<Collider2D>();
			foreach (Behaviour b in s_behaviours)
			{
				Collider2D c = b as Collider2D;
				if (c != null && c.IsAlive && c.enabled && c.gameObject.activeInHierarchy && !c.gameObject.IsAsset) cols.Add(c);
			}
			var now = new HashSet<long>();
			var enters = new List<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider2D a = cols[i], b = cols[j];
					// Here any two overlapping colliders outside one hierarchy make a trigger
					// pair, with no trigger flag or Rigidbody2D needed, unlike Unity, which needs
					// a body and reports contacts between non-trigger colliders as collisions.
					if (Related(a.transform, b.transform) || !Overlap(a, b)) continue;
					long key = Key(a, b);
					now.Add(key);
					if (!s_contacts.ContainsKey(key)) enters.Add(s_contacts[key] = new KeyValuePair<Collider2D, Collider2D>(a, b));
				}
			foreach (long k in s_contacts.Keys.Where(k => !now.Contains(k)).ToList())
			{
				var p = s_contacts[k];
				s_contacts.Remove(k);
				if (p.Key.IsAlive && p.Value.IsAlive) Send(p, "OnTriggerExit2D");
			}
			foreach (var p in enters) Send(p, "OnTriggerEnter2D");
		}

		static long Key(Object a, Object b)
		{
			long x = a.m_id, y = b.m_id;
			return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
		}

		static bool Related(Transform a, Transform b)
		{
			for (Transform t = a; t != null; t = t.parent) if (t == b) return true;
			for (Transform t = b; t != null; t = t.parent) if (t == a) return true;
			return false;
		}

		static void Send(KeyValuePair<Collider2D, Collider2D> p, string method)
		{
			foreach (MonoBehaviour m in p.Key.gameObject.m_components.OfType<MonoBehaviour>().ToArray())
				if (m.IsAlive && p.Value.IsAlive) Call(m, method, p.Value);
			foreach (MonoBehaviour m in p.Value.gameObject.m_components.OfType<MonoBehaviour>().ToArray())
				if (m.IsAlive && p.Key.IsAlive) Call(m, method, p.Key);
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			CircleCollider2D ca = a as CircleCollider2D, cb = b as CircleCollider2D;
			if (ca != null && cb != null)
				return (ca.WorldCenter - cb.WorldCenter).magnitude <= ca.WorldRadius + cb.WorldRadius;
			if (ca != null || cb != null)
			{
				CircleCollider2D c = ca ?? cb;
				Collider2D box = ca != null ? b : a;
				Bounds r = box.WorldBox;
				Vector2 p = c.WorldCenter;
				float dx = Mathf.Max(Mathf.Abs(p.x - r.center.x) - r.extents.x, 0), dy = Mathf.Max(Mathf.Abs(p.y - r.center.y) - r.extents.y, 0);
				return dx * dx + dy * dy <= c.WorldRadius * c.WorldRadius;
			}
			// A PolygonCollider2D has no shape here and is tested as a single point at its center,
			// unlike Unity, which tests its polygon.
			Bounds x = a.WorldBox, y = b.WorldBox;
			return Mathf.Abs(x.center.x - y.center.x) <= x.extents.x + y.extents.x
				&& Mathf.Abs(x.center.y - y.center.y) <= x.extents.y + y.extents.y;
		}

		internal static IEnumerable<T> All<T>() where T : Component
		{
			return s_objects.Where(g => !g.m_destroyed && !g.IsAsset).SelectMany(g => g.m_components).OfType<T>();
		}
	}
}
