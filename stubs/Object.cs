// Stand-in for the engine's object model (UnityEngine): objects, the running scene's bookkeeping,
// components and behaviours with their message calls, Transform, Instantiate and Destroy.
// Own code, written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	// The running scene: objects made here register, Destroy removes them. Prefabs are objects
	// the host takes out of it, so they get no calls.
	public static class Scene {
		public static List<GameObject> objects = new List<GameObject>();

		public static void Add (GameObject go) {
			if (!objects.Contains(go)) objects.Add(go);
		}

		public static void Remove (GameObject go) {
			objects.Remove(go);
		}

		public static bool Contains (GameObject go) {
			return objects.Contains(go);
		}
	}

	public class Object {
		public string name;

		// Clones the original's whole object, field by field; references to the original's object or
		// components point at the clone's counterparts. The clone joins the scene and is awoken at once.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var clone = new GameObject();
			clone.name = source.name + "(Clone)";
			map[source] = clone;
			foreach (Component c in source.components) {
				var copy = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
				copy.gameObject = clone;
				map[c] = copy;
				clone.components.Add(copy);
			}
			foreach (Component c in source.components)
				CopyFields(c, map[c], map);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			Scene.Add(clone);
			foreach (Component c in clone.components.ToArray())
				if (c is MonoBehaviour) ((MonoBehaviour)c).Send("Awake");
			return (Object)map[original];
		}

		static void CopyFields (object from, object to, Dictionary<object, object> map) {
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.Name != "gameObject" || t != typeof(Component))
						f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		// Arrays and [Serializable] classes are copied deeply, as the engine serialises them;
		// other objects (art, other scene objects) are shared.
		static object CopyValue (object value, Dictionary<object, object> map) {
			if (value == null) return null;
			if (map.TryGetValue(value, out object mapped)) return mapped;
			Type t = value.GetType();
			if (value is Array) {
				var source = (Array)value;
				var array = Array.CreateInstance(t.GetElementType(), source.Length);
				map[value] = array;
				for (int i = 0; i < source.Length; i++)
					array.SetValue(CopyValue(source.GetValue(i), map), i);
				return array;
			}
			if (t.IsClass && t != typeof(string) && !(value is Object) && t.IsDefined(typeof(SerializableAttribute), false)) {
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				map[value] = copy;
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}

		public static void Destroy (Object obj) {
			if (obj is GameObject) Scene.Remove((GameObject)obj);
			else if (obj is Component) ((Component)obj).gameObject.components.Remove((Component)obj);
		}
	}

	public class GameObject : Object {
		public List<Component> components = new List<Component>();

		public GameObject () {
		}

		// A new object joins the running scene with its Transform.
		public GameObject (string name) {
			this.name = name;
			AddComponent(typeof(Transform));
			Scene.Add(this);
		}

		public Transform transform {
			get { return (Transform)GetComponent(typeof(Transform)); }
		}

		public Component AddComponent (Type type) {
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public Component GetComponent (Type type) {
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return GetComponent(typeof(Renderer)) as Renderer; } }
		public Rigidbody rigidbody { get { return GetComponent(typeof(Rigidbody)) as Rigidbody; } }
		public GUITexture guiTexture { get { return GetComponent(typeof(GUITexture)) as GUITexture; } }
		public Camera camera { get { return GetComponent(typeof(Camera)) as Camera; } }

		public Component GetComponent (Type type) {
			return gameObject.GetComponent(type);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		// Set by the host once Start has run.
		public bool started;

		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		// Calls the engine message of that name (Awake, Start, Update, ...) if the script has one;
		// says whether it had.
		public bool Send (string message, params object[] args) {
			MethodInfo method;
			if (!messages.TryGetValue((GetType(), message), out method)) {
				for (Type t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == message && m.GetParameters().Length == args.Length) method = m;
				messages[(GetType(), message)] = method;
			}
			if (method == null) return false;
			try {
				method.Invoke(this, args);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}
	}

	// No parenting here: local values are the world values.
	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 localPosition { get { return position; } set { position = value; } }
		public Vector3 localEulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		// Kept of unit length, so that turning many times does not scale the axes.
		public void Rotate (Vector3 eulers) {
			rotation = Quaternion.Normalized(rotation * Quaternion.Euler(eulers));
		}

		public void Rotate (float x, float y, float z) {
			Rotate(new Vector3(x, y, z));
		}

		public void LookAt (Transform target) {
			rotation = Quaternion.LookRotation(target.position - position, Vector3.up);
		}
	}
}
