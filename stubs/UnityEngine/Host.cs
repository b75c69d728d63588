// Stand-in for the Unity engine's player loop (not the real engine): the host side that builds
// levels, runs frames, copies objects and sends the scripts their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	public static class Host {
		/// <summary>
		/// Seconds of game time in each frame.
		/// </summary>
		public const float frameTime = 1f / 60f;

		/// <summary>
		/// Input for the next frame: keys down are held for it alone; a touch that began or moved is then
		/// held still, and one that ended is lifted.
		/// </summary>
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static readonly List<Touch> touches = new List<Touch>();

		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<Component> _components = new List<Component>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<Object> _toDestroy = new List<Object>();
		static readonly Dictionary<int, Action> _levels = new Dictionary<int, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly List<Action> _answers = new List<Action>();
		static int _pendingLevel = -1;
		static int _hold;
		static int _frame;
		static float _time;

		public static void RegisterLevel(int index, Action builder) {
			_levels[index] = builder;
		}

		/// <summary>
		/// Destroys the scene but what DontDestroyOnLoad keeps, builds the level, then wakes it.
		/// </summary>
		public static void LoadLevel(int index) {
			foreach (GameObject g in _objects.ToArray()) {
				Transform root = g.transform;
				while (root._parent != null) {
					root = root._parent;
				}
				if (!root.gameObject._keep) DestroyNow(g);
			}
			Sweep();
			Application.loadedLevel = index;
			Time.timeSinceLevelLoad = 0;
			int from = _components.Count;
			_hold++;
			_levels[index]();
			_hold--;
			Wake(_components.GetRange(from, _components.Count - from));
		}

		/// <summary>
		/// Takes an object the builder made out of the scene, so it serves only to be copied.
		/// </summary>
		public static GameObject Prefab(GameObject go) {
			go._inScene = false;
			_objects.Remove(go);
			foreach (Component c in go._components) {
				_components.Remove(c);
			}
			foreach (Transform child in go.transform._children) {
				Prefab(child.gameObject);
			}
			return go;
		}

		/// <summary>
		/// One frame: answers of services, Start where due, Update, coroutines, then pending Destroy
		/// and LoadLevel.
		/// </summary>
		public static void Step() {
			_frame++;
			Time.deltaTime = frameTime;
			_time += frameTime;
			Time.timeSinceLevelLoad += frameTime;

			foreach (Action answer in _answers.ToArray()) {
				answer();
			}
			_answers.Clear();

			bool started = true;
			while (started) {
				started = false;
				foreach (Component c in _components.ToArray()) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && !b._started && b.enabled && Live(b)) {
						b._started = true;
						Send(b, "Start");
						started = true;
					}
				}
			}

			foreach (Component c in _components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b._started && b.enabled && Live(b)) Send(b, "Update");
			}

			foreach (Coroutine co in _coroutines.ToArray()) {
				if (_coroutines.Contains(co) && co._frame < _frame && _time + 1e-4f >= co._resumeAt) Resume(co);
			}

			foreach (Object o in _toDestroy.ToArray()) {
				DestroyNow(o);
			}
			_toDestroy.Clear();
			Sweep();
			if (_pendingLevel >= 0) {
				int level = _pendingLevel;
				_pendingLevel = -1;
				LoadLevel(level);
			}

			keysDown.Clear();
			for (int i = touches.Count - 1; i >= 0; i--) {
				Touch t = touches[i];
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
					touches.RemoveAt(i);
				}
				else {
					t.phase = TouchPhase.Stationary;
					touches[i] = t;
				}
			}
		}

		/// <summary>
		/// A tap on the object: OnMouseDown on each of its components that has it.
		/// </summary>
		public static void Tap(GameObject go) {
			foreach (Component c in go._components.ToArray()) {
				if (c is MonoBehaviour) Send((MonoBehaviour)c, "OnMouseDown");
			}
		}

		/// <summary>
		/// Destroys everything and resets time, input, PlayerPrefs, Social and the device settings.
		/// </summary>
		public static void Clear() {
			foreach (GameObject g in _objects.ToArray()) {
				DestroyNow(g);
			}
			_objects.Clear();
			_components.Clear();
			_coroutines.Clear();
			_toDestroy.Clear();
			_answers.Clear();
			_levels.Clear();
			_pendingLevel = -1;
			_hold = 0;
			_frame = 0;
			_time = 0;
			Time.deltaTime = 0;
			Time.timeSinceLevelLoad = 0;
			keysDown.Clear();
			touches.Clear();
			PlayerPrefs._values.Clear();
			Social.Reset();
			Application.loadedLevel = 0;
			iPhone.generation = iPhoneGeneration.Unknown;
			QualitySettings.shadowDistance = 150;
		}

		/// <summary>
		/// A service answers at the start of the next frame, not within the call that asked.
		/// </summary>
		internal static void AnswerLater(Action answer) {
			_answers.Add(answer);
		}

		internal static void RequestLevel(int index) {
			_pendingLevel = index;
		}

		internal static IEnumerable<GameObject> Objects() {
			foreach (GameObject go in _objects) {
				if (!go._destroyed) yield return go;
			}
		}

		internal static IEnumerable<Component> Components() {
			foreach (Component c in _components) {
				if (!c._destroyed) yield return c;
			}
		}

		internal static void Register(GameObject go) {
			_objects.Add(go);
		}

		internal static void Register(Component c) {
			_components.Add(c);
			if (_hold == 0) Wake(new List<Component> { c });
		}

		static bool Live(MonoBehaviour b) {
			return !b._destroyed && b.gameObject._inScene && b.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// Awake, then OnEnable when enabled, for each component of an active object in the scene.
		/// </summary>
		static void Wake(List<Component> components) {
			foreach (Component c in components) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || !Live(b)) continue;
				if (!b._awoken) {
					b._awoken = true;
					Send(b, "Awake");
				}
				if (b.enabled) Send(b, "OnEnable");
			}
		}

		internal static void ActiveChanged(GameObject go, bool active) {
			if (_hold > 0) return;
			List<Component> affected = new List<Component>(go.GetComponentsInChildren<Component>());
			if (active) {
				Wake(affected);
				return;
			}
			foreach (Component c in affected) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b._destroyed) continue;
				if (b.enabled && b._awoken) Send(b, "OnDisable");
				StopCoroutines(b);
			}
		}

		internal static void EnabledChanged(MonoBehaviour b) {
			if (_hold > 0 || !Live(b)) return;
			if (b.enabled) {
				Wake(new List<Component> { b });
			}
			else if (b._awoken) {
				Send(b, "OnDisable");
			}
		}

		/// <summary>
		/// Calls the named method without arguments, public or private, if the component has it.
		/// </summary>
		internal static void Send(MonoBehaviour b, string message) {
			Type type = b.GetType();
			(Type, string) key = (type, message);
			MethodInfo method;
			if (!_methods.TryGetValue(key, out method)) {
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				_methods[key] = method;
			}
			if (method == null) return;
			try {
				method.Invoke(b, null);
			}
			catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static void Resume(Coroutine co) {
			_coroutines.Remove(co);
			if (!co._routine.MoveNext()) return;
			WaitForSeconds wait = co._routine.Current as WaitForSeconds;
			co._frame = _frame;
			co._resumeAt = wait != null ? _time + wait._seconds : 0;
			_coroutines.Add(co);
		}

		internal static void StopCoroutines(MonoBehaviour b) {
			_coroutines.RemoveAll(co => co._owner == (object)b);
		}

		internal static void DestroyLater(Object obj) {
			_toDestroy.Add(obj);
		}

		static void DestroyNow(Object obj) {
			if (obj._destroyed) return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null) {
				if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
				MarkDestroyed(go);
			}
			else if (c != null) {
				c._destroyed = true;
				c.gameObject._components.Remove(c);
			}
			else {
				obj._destroyed = true;
			}
		}

		static void MarkDestroyed(GameObject go) {
			go._destroyed = true;
			foreach (Component c in go._components) {
				c._destroyed = true;
			}
			foreach (Transform child in go.transform._children) {
				MarkDestroyed(child.gameObject);
			}
		}

		static void Sweep() {
			_objects.RemoveAll(g => g._destroyed);
			_components.RemoveAll(c => c._destroyed);
			_coroutines.RemoveAll(co => co._owner._destroyed);
		}

		/// <summary>
		/// Copies the original's game object with its children into the scene, as Instantiate does.
		/// </summary>
		internal static Object Clone(Object original) {
			GameObject source = Object.GameObjectOf(original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			_hold++;
			GameObject copy = CloneTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			}
			copy.transform.localPosition = source.transform.position;
			copy.transform.localRotation = source.transform.rotation;
			_hold--;
			if (_hold == 0) Wake(new List<Component>(copy.GetComponentsInChildren<Component>()));
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(source.name, source.transform.GetType());
			go._activeSelf = source._activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source._components) {
				if (c != source.transform && !c._destroyed) map[c] = go.AddComponent(c.GetType());
			}
			foreach (Transform child in source.transform._children) {
				Transform t = CloneTree(child.gameObject, map).transform;
				t._parent = go.transform;
				go.transform._children.Add(t);
			}
			return go;
		}

		/// <summary>
		/// What the engine serializes: every field of its own types, and the public or
		/// [SerializeField] fields of the scripts and their [Serializable] classes.
		/// </summary>
		static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType) {
				bool engine = t.Assembly == typeof(Host).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || f.IsInitOnly || !Serializable(f.FieldType)) continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		/// <summary>
		/// A new component's serialized arrays and lists start empty, as the editor leaves them.
		/// </summary>
		internal static void EmptyCollections(Component c) {
			for (Type t = c.GetType(); t.Assembly != typeof(Host).Assembly; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
					if (f.GetValue(c) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))) {
						f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
					}
				}
			}
		}

		static bool Serializable(Type t) {
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsSerializable && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}

		/// <summary>
		/// References into the copied hierarchy point at the copies; collections and
		/// [Serializable] objects are copied deeply.
		/// </summary>
		static object CopyValue(object value, Dictionary<Object, Object> map) {
			if (value == null) return null;
			Type t = value.GetType();
			if (value is Object) {
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			if (t.IsValueType || t == typeof(string)) return value;
			if (t.IsArray) {
				Array source = (Array)value;
				Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) {
					copy.SetValue(CopyValue(source.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList) {
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) {
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			object instance = RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(value, instance, map);
			return instance;
		}
	}
}
