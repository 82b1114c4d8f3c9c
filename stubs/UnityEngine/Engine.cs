// Stand-in for the Unity engine: the host API (frame loop, scenes, message dispatch, coroutines, Instantiate). Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		public static float frameStep = 1 / 30f;
		public static TextWriter log = TextWriter.Null;
		public static string dataPath = "";
		public static DeviceOrientation deviceOrientation = DeviceOrientation.Unknown;
		// Exceptions thrown by game code inside messages, coroutines and Invoke (Unity logs them and goes on).
		public static readonly List<Exception> exceptions = new List<Exception>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static readonly List<Component> pendingAwake = new List<Component>();
		static bool building;
		internal static int pendingLoad = -1;

		internal static double time, realtime;
		internal static float deltaTime, unscaledDeltaTime, timeScale = 1, fixedDeltaTime = 0.02f;
		internal static int frameCount;
		internal static int loadedLevel = -1;
		internal static string loadedLevelName = "";

		internal class Invocation { public MonoBehaviour owner; public string name; public double at; }


		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingAwake.Clear();
			scenes.Clear();
			exceptions.Clear();
			building = false;
			pendingLoad = -1;
			time = realtime = 0;
			deltaTime = unscaledDeltaTime = 0;
			timeScale = 1;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
			loadedLevel = -1;
			loadedLevelName = "";
			Input.Clear();
			Physics.Clear();
			Social.Clear();
			ClearStaticEvents();
		}

		// Game static events (e.g. RFR_Messager's) start empty again.
		static void ClearStaticEvents()
		{
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (asm != typeof(Engine).Assembly && !asm.GetReferencedAssemblies().Any(n => n.Name == "UnityEngine"))
					continue;
				Type[] types;
				try { types = asm.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (Type t in types)
				{
					if (t.ContainsGenericParameters)
						continue;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly && typeof(Delegate).IsAssignableFrom(f.FieldType))
							f.SetValue(null, null);
				}
			}
		}

		public static void RegisterScene(int index, string name, Action build) { scenes[index] = new KeyValuePair<string, Action>(name, build); }

		internal static string SceneName(int index) { return scenes.ContainsKey(index) ? scenes[index].Key : null; }

		internal static int SceneIndex(string name)
		{
			foreach (var s in scenes)
				if (s.Value.Key == name)
					return s.Key;
			return -1;
		}

		public static void LoadScene(int index)
		{
			pendingLoad = -1;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parentField == null && !go.keep)
					DestroyNow(go, true);
			List<MonoBehaviour> survivors = Scene<MonoBehaviour>(false);
			loadedLevel = index;
			loadedLevelName = scenes[index].Key;
			building = true;
			try { scenes[index].Value(); }
			finally { building = false; }
			Component[] awake = pendingAwake.ToArray();
			pendingAwake.Clear();
			foreach (Component c in awake)
				Awaken(c);
			foreach (MonoBehaviour mb in survivors)
				if (!mb.destroyed && mb.awoken)
					Call(mb, "OnLevelWasLoaded", index);
		}

		public static GameObject CreateTemplate(string name) { return new GameObject(name) { template = true }; }

		public static void SetPointer(bool down, float x, float y) { Input.SetPointer(down, x, y); }
		public static void SetScreen(int width, int height) { Screen.widthField = width; Screen.heightField = height; }
		public static void SetLayer(int layer, string name) { LayerMask.names[layer] = name; }

		public static void SendApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in Scene<MonoBehaviour>(true))
				if (mb.awoken && !mb.destroyed)
					Call(mb, "OnApplicationPause", paused);
		}

		public static void Run(float seconds)
		{
			double end = realtime + seconds - 1e-5;
			while (realtime < end)
				Step();
		}

		/// <summary>
		/// No FixedUpdate or OnGUI message is ever sent by this stub's frame, unlike Unity, which
		/// calls FixedUpdate at the fixed time step and OnGUI during each frame; scripts that rely
		/// on either never run them here.
		/// </summary>
		public static void Step()
		{
			unscaledDeltaTime = frameStep;
			deltaTime = frameStep * timeScale;
			time += deltaTime;
			realtime += frameStep;
			frameCount++;
			Input.NextFrame();

			// Start, also for behaviours made by another Start.
			for (bool again = true; again; )
			{
				again = false;
				foreach (MonoBehaviour mb in Scene<MonoBehaviour>(true))
					if (!mb.started && mb.awoken && mb.enabledField && Live(mb))
					{
						mb.started = true;
						again = true;
						Call(mb, "Start", null);
					}
			}
			SendToStarted("Update");
			RunCoroutines();
			foreach (Invocation inv in invokes.ToArray())
				if (inv.at <= time + 1e-5)
				{
					invokes.Remove(inv);
					if (!inv.owner.destroyed)
						Call(inv.owner, inv.name, null);
				}
			SendToStarted("LateUpdate");

			foreach (Component c in Scene<Component>(true))
			{
				if (c.destroyed)
					continue;
				if (c is Animation a && a.enabled)
					a.Advance(deltaTime);
				else if (c is AudioSource s)
					s.Advance(unscaledDeltaTime);
				else if (c is Rigidbody r)
					r.Advance(deltaTime);
			}
			Physics.CollisionStay();
			Renderer.UpdateVisibility();

			foreach (var d in destroyQueue.ToArray())
				if (d.Value <= time + 1e-5)
				{
					destroyQueue.Remove(d);
					DestroyNow(d.Key, true);
				}
			if (pendingLoad >= 0)
				LoadScene(pendingLoad);
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.go.activeInHierarchy; }

		static void SendToStarted(string message)
		{
			foreach (MonoBehaviour mb in Scene<MonoBehaviour>(true))
				if (mb.started && mb.enabledField && Live(mb))
					Call(mb, message, null);
		}

		// Components of live scene objects (not templates), in creation order.
		internal static List<T> Scene<T>(bool activeOnly)
		{
			var list = new List<T>();
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || go.IsTemplate || (activeOnly && !go.activeInHierarchy))
					continue;
				foreach (Component c in go.components)
					if (c is T t)
						list.Add(t);
			}
			return list;
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo m;
			if (methods.TryGetValue((type, name), out m))
				return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && !x.IsGenericMethod && x.GetParameters().Length <= 1);
			methods[(type, name)] = m;
			return m;
		}

		// Calls the named method if the behaviour has one; an IEnumerator result runs as a coroutine.
		internal static bool Call(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null)
				return false;
			try
			{
				if (m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }) is IEnumerator e)
					StartCoroutine(mb, e, null);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
			return true;
		}

		internal static void Report(Exception e)
		{
			exceptions.Add(e);
			log.WriteLine("Exception: " + e.ToString().Replace(Environment.NewLine, " | "));
		}

		internal static void Awaken(Component c)
		{
			if (c.awoken || c.destroyed || c.go.IsTemplate || !c.go.activeInHierarchy)
				return;
			if (building)
			{
				if (!pendingAwake.Contains(c))
					pendingAwake.Add(c);
				return;
			}
			c.awoken = true;
			if (c is MonoBehaviour mb)
			{
				Call(mb, "Awake", null);
				if (mb.enabledField && !mb.destroyed)
					Call(mb, "OnEnable", null);
			}
			else
				c.OnAwake();
		}

		internal static void AwakenTree(GameObject go)
		{
			foreach (Component c in go.GetComponentsInChildren<Component>())
				Awaken(c);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var c = new Coroutine { owner = owner, routine = routine, methodName = name };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			c.lastFrame = frameCount;
			object y;
			try
			{
				if (!c.routine.MoveNext())
				{
					c.done = true;
					return;
				}
				y = c.routine.Current;
			}
			catch (Exception e)
			{
				Report(e);
				c.done = true;
				return;
			}
			// Besides WaitForSeconds and a nested IEnumerator or Coroutine, any yielded value
			// resumes on the next frame, which matches Unity for null but not for yield
			// instructions Unity waits on in other ways.
			if (y is WaitForSeconds w)
				c.resumeAt = time + w.seconds;
			else if (y is IEnumerator inner)
				y = StartCoroutine(c.owner, inner, null);
			c.wait = y;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.owner.destroyed)
				{
					c.done = true;
					continue;
				}
				bool ready;
				if (c.lastFrame == frameCount)
					ready = false;
				else if (c.wait is WaitForSeconds)
					ready = time >= c.resumeAt - 1e-5;
				else if (c.wait is Coroutine inner)
					ready = inner.done;
				else
					ready = true;
				if (ready)
					Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- destroy ----
		internal static void DestroyNow(Object o, bool messages)
		{
			if (o == null)
				return;
			if (o is GameObject g)
			{
				Component[] tree = g.GetComponentsInChildren<Component>(true);
				if (messages)
					foreach (Component c in tree)
						if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
							Call(mb, "OnDestroy", null);
				foreach (Component c in tree)
				{
					Kill(c);
					c.go.destroyed = true;
				}
				if (g.transform.parentField != null)
					g.transform.parentField.children.Remove(g.transform);
				objects.RemoveAll(x => x.destroyed);
			}
			else if (o is Component c)
			{
				if (c is Transform)
					return;
				if (messages && c is MonoBehaviour mb && mb.awoken)
					Call(mb, "OnDestroy", null);
				Kill(c);
				c.go.components.Remove(c);
			}
			else
				o.destroyed = true;
		}

		static void Kill(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				mb.CancelInvoke();
			}
		}

		// ---- Instantiate: deep copy of the hierarchy; references inside the copy point at the copy ----
		internal static Object Copy(Object original, Vector3? position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object o = original.CloneShallow();
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(source, null, map);
			root.name = source.name + "(Clone)";
			root.transform.position = position ?? source.transform.position;
			root.transform.rotation = position.HasValue ? rotation : source.transform.rotation;
			foreach (var pair in map.ToArray())
				if (pair.Key is MonoBehaviour && pair.Key.GetType().Assembly != typeof(Object).Assembly)
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
			AwakenTree(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(g.name) { layer = g.layer, tag = g.tag, activeField = g.activeField };
			map[g] = copy;
			map[g.transform] = copy.transform;
			copy.transform.localPosition = g.transform.localPosition;
			copy.transform.localRotation = g.transform.localRotation;
			copy.transform.localScale = g.transform.localScale;
			if (parent != null)
			{
				copy.transform.parentField = parent;
				parent.children.Add(copy.transform);
			}
			foreach (Component c in g.components)
			{
				if (c is Transform)
					continue;
				Component k;
				if (c.GetType().Assembly == typeof(Object).Assembly)
				{
					k = (Component)c.CloneShallow();
					k.Cloned();
				}
				else
				{
					k = (Component)Activator.CreateInstance(c.GetType(), true);
					if (k is Behaviour b)
						b.enabledField = ((Behaviour)c).enabledField;
				}
				k.go = copy;
				k.awoken = false;
				copy.components.Add(k);
				map[c] = k;
			}
			foreach (Transform child in g.transform.children)
				CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		// Copies the fields Unity would serialize: public ones and [SerializeField] ones.
		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						continue;
					object v;
					if (TryCopy(f.GetValue(src), map, depth, out v))
						f.SetValue(dst, v);
				}
		}

		static bool TryCopy(object v, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = v;
			if (v == null)
				return true;
			if (v is Object o)
			{
				Object m;
				if (map.TryGetValue(o, out m))
					result = m;
				return true;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.Assembly == typeof(Object).Assembly)
				return true;
			if (depth > 7)
				return false;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					if (TryCopy(a.GetValue(i), map, depth + 1, out e))
						n.SetValue(e, i);
				}
				result = n;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v)
				{
					object e;
					TryCopy(x, map, depth + 1, out e);
					n.Add(e);
				}
				result = n;
				return true;
			}
			if ((t.Namespace ?? "").StartsWith("System") || typeof(Delegate).IsAssignableFrom(t))
				return false;
			if (t.IsValueType)
			{
				// v is already a fresh box: fix its Object references in place.
				CopyFields(v, v, t, map, depth + 1);
				return true;
			}
			if (!t.IsDefined(typeof(SerializableAttribute), false))
				return false;
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, copy, t, map, depth + 1);
			result = copy;
			return true;
		}
	}
}
