// Stand-in for Unity's scene objects (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): a small scene of named GameObjects with components and child
// transforms. Only the members that the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		/// <summary> A destroyed object compares equal to null, as in Unity. </summary>
		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return other is Object o ? this == o : other is null && destroyed;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		/// <summary>
		/// Destruction happens at once here and calls no OnDestroy; Unity defers it to the end of
		/// the frame and calls OnDestroy on the object's behaviours.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj is null || obj.destroyed) return;
			obj.destroyed = true;
			if (obj is GameObject go) {
				GameObject.live.Remove(go);
				foreach (Component c in go.components.ToArray()) Destroy(c);
				foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			} else if (obj is Component c) {
				c.gameObject.components.Remove(c);
			}
		}
	}

	public sealed class GameObject : Object {
		internal static readonly List<GameObject> live = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;

		public GameObject(string name, params Type[] components) {
			this.name = name;
			live.Add(this);
			transform = (Transform)AddComponent(typeof(Transform));
			foreach (Type type in components) AddComponent(type);
		}

		public GameObject() : this("New Game Object") { }

		public static GameObject Find(string name) {
			return live.FirstOrDefault(go => go.name == name);
		}

		/// <summary> Adds a component and calls its Awake, public or not, as Unity does. </summary>
		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			// Only Awake is called here; Unity also calls OnEnable at once and Start before the
			// component's first Update.
			MonoBehaviour.Call(c, "Awake");
			return c;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>() where T : Component {
			return components.OfType<T>().ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class Coroutine { }

	public class MonoBehaviour : Behaviour {
		internal readonly List<IEnumerator> coroutines = new List<IEnumerator>();

		/// <summary> Runs the routine up to its first yield now; the host's frames step the rest. </summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (routine.MoveNext()) coroutines.Add(routine);
			return new Coroutine();
		}

		internal static void Call(object target, string method) {
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) {
					m.Invoke(target, null);
					return;
				}
			}
		}
	}

	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> children = new List<Transform>();
		private Transform _parent;
		/// <summary>
		/// A plain field that setting parent leaves alone; in Unity position is the world position,
		/// worked out through the parent chain.
		/// </summary>
		public Vector3 position;
		public Vector3 localEulerAngles;

		public Transform parent {
			get { return _parent; }
			set {
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
			}
		}

		public IEnumerator GetEnumerator() {
			return children.ToList().GetEnumerator();
		}
	}
}
