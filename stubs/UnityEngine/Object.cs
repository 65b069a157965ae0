// Stand-in for Unity 4's UnityEngine object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): only what the scripts in src/ and the example call. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null and is false as a bool, as in Unity.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		// As in Unity, the object goes at the end of the current step of the frame.
		public static void Destroy(Object obj) {
			if (obj != null) {
				Engine.doomed.Add(obj);
			}
		}

		internal static void DestroyNow(Object obj) {
			if (obj == null) {
				return;
			}
			if (obj is GameObject go) {
				foreach (Transform child in go.transform.children.ToList()) {
					DestroyNow(child.gameObject);
				}
				foreach (Component c in go.components.ToList()) {
					c.destroyed = true;
				}
				go.transform.parent = null;
				Engine.objects.Remove(go);
			}
			obj.destroyed = true;
			if (obj is Component comp) {
				comp.gameObject.components.Remove(comp);
			}
		}

		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj is Component c ? c.gameObject : obj as GameObject;
			if (go != null) {
				go.transform.root.gameObject.kept = true;
			}
		}

		// Only prefabs from Resources.Load are instantiated: each call builds a fresh copy.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject prefab = original as GameObject;
			if (prefab == null || prefab.builder == null) {
				throw new ArgumentException("The Object you want to instantiate is null or not a prefab.");
			}
			GameObject copy = Engine.Build(() => {
				GameObject go = new GameObject(prefab.name + "(Clone)");
				prefab.builder(go);
				go.transform.position = position;
				go.transform.rotation = rotation;
				return go;
			});
			return copy;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		internal Action<GameObject> builder;
		readonly Transform ownTransform;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, true) {}

		internal GameObject(string name, bool live) {
			this.name = name;
			ownTransform = AddComponent<Transform>();
			if (live) {
				Engine.objects.Add(this);
			}
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return ownTransform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() where T : class {
			if (destroyed) {
				throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
			}
			return components.OfType<T>().FirstOrDefault();
		}

		public static GameObject Find(string name) {
			return Engine.objects.FirstOrDefault(o => o.name == name);
		}

		public static GameObject FindWithTag(string tag) {
			return Engine.objects.FirstOrDefault(o => o.tag == tag);
		}

		// Calls the method of that name on each component that has one.
		public void SendMessage(string methodName, object value = null) {
			foreach (Component c in components.ToList()) {
				if (c is MonoBehaviour mb && !c.destroyed) {
					Engine.Invoke(mb, methodName, value == null ? new object[0] : new[] { value });
				}
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public GUITexture guiTexture { get { return gameObject.guiTexture; } }
		public GUIText guiText { get { return gameObject.guiText; } }
		public Animation animation { get { return gameObject.animation; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public ParticleEmitter particleEmitter { get { return gameObject.particleEmitter; } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) {
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName) {
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value) {
			object result = Engine.Invoke(this, methodName, value == null ? new object[0] : new[] { value });
			return result is IEnumerator e ? StartCoroutine(e) : null;
		}
	}

	public sealed class Transform : Component, IEnumerable {
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				}
			}
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		// Turns the object by the Euler angles given, in degrees, about its own axes.
		public void Rotate(Vector3 eulerAngles) {
			rotation = rotation * Quaternion.Euler(eulerAngles);
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public sealed class Coroutine {
		internal Coroutine() {}
	}

	public class MissingReferenceException : Exception {
		public MissingReferenceException(string message) : base(message) {}
	}
}
