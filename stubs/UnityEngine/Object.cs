// Stand-in for the Unity engine's objects (not the real engine): game objects, components,
// behaviours with their messages and coroutines, and transforms. Host.cs runs them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		[NonSerialized] string _name;
		[NonSerialized] internal bool _destroyed;

		public virtual string name {
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Copies the object's whole game object; position and rotation stay the original's.
		/// </summary>
		public static Object Instantiate(Object original) {
			return Host.Clone(original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Object copy = Host.Clone(original);
			Transform t = GameObjectOf(copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) {
			Host.DestroyLater(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObjectOf(target)._keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object {
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// Only components are searched, so asking for GameObject finds nothing, unlike Unity,
		/// which returns the active game objects.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> found = new List<T>();
			foreach (Component c in Host.Components()) {
				if (c is T && c.gameObject.activeInHierarchy) found.Add((T)(Object)c);
			}
			return found.ToArray();
		}

		/// <summary>
		/// The object itself, or the one a component is on.
		/// </summary>
		internal static GameObject GameObjectOf(Object obj) {
			return obj is GameObject ? (GameObject)obj : ((Component)obj).gameObject;
		}

		// A destroyed object equals null, as in the engine.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a._destroyed;
			bool bNull = (object)b == null || b._destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>
		/// A destroyed object does not equal null through Equals here, unlike Unity, whose Equals
		/// treats it as null like ==.
		/// </summary>
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _inScene = true;
		internal bool _keep;

		public GameObject(string name) : this(name, typeof(Transform)) {
		}

		/// <summary>
		/// A UI object is made with typeof(RectTransform) as its transform.
		/// </summary>
		public GameObject(string name, Type transformType) {
			this.name = name;
			Host.Register(this);
			AddComponent(transformType);
		}

		/// <summary>
		/// The first active object in the scene with that name, or null.
		/// </summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in Host.Objects()) {
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		public Transform transform { get { return (Transform)_components[0]; } }
		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy {
			get { return _activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			if (was != activeInHierarchy) Host.ActiveChanged(this, value);
		}

		public T GetComponent<T>() {
			foreach (Component c in _components) {
				if (c is T && !c._destroyed) return (T)(object)c;
			}
			return default(T);
		}

		/// <summary>
		/// This object and its active children, depth first.
		/// </summary>
		public T[] GetComponentsInChildren<T>() {
			List<T> found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() {
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		static void Collect<T>(GameObject go, List<T> found) {
			foreach (Component c in go._components) {
				if (c is T && !c._destroyed) found.Add((T)(object)c);
			}
			foreach (Transform child in go.transform._children) {
				if (child.gameObject.activeSelf) Collect(child.gameObject, found);
			}
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c._gameObject = this;
			Host.EmptyCollections(c);
			_components.Add(c);
			Host.Register(c);
			return c;
		}
	}

	public class Component : Object {
		[NonSerialized] internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }

		/// <summary>
		/// Setting name on a component stores it on the component and leaves the game object's name
		/// unchanged, unlike Unity, which renames the game object.
		/// </summary>
		public override string name {
			get { return _gameObject.name; }
		}

		public T GetComponent<T>() {
			return _gameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return _gameObject.GetComponentsInChildren<T>();
		}

		public T GetComponentInChildren<T>() {
			return _gameObject.GetComponentInChildren<T>();
		}

		/// <summary>
		/// Calls the method on every component of this object and its children that has it.
		/// </summary>
		public void BroadcastMessage(string methodName) {
			foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>()) {
				Host.Send(b, methodName);
			}
		}
	}

	public class Behaviour : Component {
		bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour) Host.EnabledChanged((MonoBehaviour)this);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool _awoken, _started;

		/// <summary>
		/// Runs the routine to its first yield at once; the host resumes it each frame after Update.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine(this, routine);
			Host.Resume(c);
			return c;
		}

		public void StopAllCoroutines() {
			Host.StopCoroutines(this);
		}
	}

	public class Transform : Component {
		[NonSerialized] internal Transform _parent;
		[NonSerialized] internal List<Transform> _children = new List<Transform>();
		Vector3 _localPosition;
		Quaternion _localRotation = Quaternion.identity;

		public Vector3 localPosition {
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation {
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Vector3 position {
			get { return _parent == null ? _localPosition : _parent.position + _parent.rotation * _localPosition; }
			set { _localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
		}

		public Quaternion rotation {
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		/// <summary>
		/// There is no setter here, unlike Unity, where setting eulerAngles sets the world
		/// rotation.
		/// </summary>
		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
		}

		public Vector3 localEulerAngles {
			get { return _localRotation.eulerAngles; }
			set { _localRotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// Setting it keeps the world position and rotation.
		/// </summary>
		public Transform parent {
			get { return _parent; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				if (_parent != null) _parent._children.Remove(this);
				_parent = value;
				if (value != null) value._children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public int childCount { get { return _children.Count; } }

		public Transform GetChild(int index) {
			// An index out of range throws the list's ArgumentOutOfRangeException here, not the
			// UnityException that Unity throws.
			return _children[index];
		}

		/// <summary>
		/// Moves along the object's own axes.
		/// </summary>
		public void Translate(Vector3 translation) {
			position += rotation * translation;
		}

		/// <summary>
		/// Turns about an axis of the object's own.
		/// </summary>
		public void Rotate(Vector3 axis, float angle) {
			_localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
		}
	}

	public class RectTransform : Transform {
		/// <summary>
		/// A plain field here that moves nothing, unlike Unity, where setting it moves the rect.
		/// </summary>
		public Vector2 anchoredPosition;
	}

	public class YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {
		internal readonly MonoBehaviour _owner;
		internal readonly IEnumerator _routine;
		internal int _frame;
		internal float _resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			_owner = owner;
			_routine = routine;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float _seconds;

		public WaitForSeconds(float seconds) {
			_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		/// <summary>
		/// The type is dropped, so AddComponent adds no required components, unlike Unity, which
		/// adds them.
		/// </summary>
		public RequireComponent(Type requiredComponent) {
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {
	}
}
