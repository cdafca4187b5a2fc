// Stand-in of the Unity engine (Unity does not run here): objects, components, prefabs and the
// frame loop, written from the project's calls; only what the project and its host use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// Like the engine, a destroyed object compares equal to null.
		public static bool operator == (Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object other) { return ReferenceEquals (this, other); }
		public override int GetHashCode () { return base.GetHashCode (); }
		public override string ToString () { return name + " (" + GetType ().Name + ")"; }

		public static T Instantiate<T> (T original) where T : Object { return (T)Instantiate ((Object)original); }

		// Copies the object with its children and components; references inside the copied
		// hierarchy point at the copies. The copy is active and joins the next frame.
		public static Object Instantiate (Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object> ();
			GameObject copy = Clone (source, map);
			// Unity gives the copy the original's active state, but here an inactive prefab always
			// comes out active.
			copy.activeSelf = true;
			copy.transform.localPosition = source.transform.position;
			copy.transform.localRotation = source.transform.rotation;
			// Only public fields declared between the component's type and Component are copied,
			// so private serialized fields keep their defaults, unlike Unity; arrays are passed on
			// as the same instance rather than copied.
			foreach (var pair in map.ToList ())
				if (pair.Key is Component && !(pair.Key is Transform))
					for (Type type = pair.Key.GetType (); type != typeof(Component); type = type.BaseType)
						foreach (FieldInfo field in type.GetFields (BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
							field.SetValue (pair.Value, Remap (field.GetValue (pair.Key), map));
			return map [original];
		}

		static GameObject Clone (GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject (source.name) { tag = source.tag, activeSelf = source.activeSelf };
			map [source] = copy;
			map [source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component component in source.components.Skip (1))
				map [component] = copy.Add (component.GetType ());
			foreach (Transform child in source.transform)
				Clone (child.gameObject, map).transform.SetParent (copy.transform);
			return copy;
		}

		static object Remap (object value, Dictionary<Object, Object> map)
		{
			if (value is Object obj)
				return map.TryGetValue (obj, out Object copy) ? copy : obj;
			if (value is IList list && value.GetType ().IsGenericType) {
				var copyList = (IList)Activator.CreateInstance (value.GetType ());
				foreach (object item in list)
					copyList.Add (Remap (item, map));
				return copyList;
			}
			return value;
		}

		public static void Destroy (Object obj) { Destroy (obj, 0f); }

		public static void Destroy (Object obj, float t)
		{
			if (!(obj is null))
				Engine.pending.Add ((obj, Time.time + t));
		}

		/// <summary>
		/// No OnDisable or OnDestroy runs here, while Unity calls both when it destroys a
		/// behaviour.
		/// </summary>
		public static void DestroyImmediate (Object obj)
		{
			if (obj is GameObject go) {
				foreach (Transform child in go.transform)
					DestroyImmediate (child.gameObject);
				foreach (Component component in go.components)
					component.destroyed = true;
				go.transform.SetParent (null);
				Engine.objects.Remove (go);
			} else if (obj is Component component) {
				component.gameObject.components.Remove (component);
			}
			if (!(obj is null))
				obj.destroyed = true;
		}

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.kept = true;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public bool activeSelf = true;
		internal bool kept;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name)
		{
			this.name = name;
			Add (typeof(Transform));
			Engine.objects.Add (this);
		}

		public Transform transform { get { return (Transform)components [0]; } }

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
		}

		// Turning an object on runs its components' OnEnable at once (Awake first if it never ran).
		public void SetActive (bool value)
		{
			// Deactivating runs no OnDisable here, unlike Unity.
			bool wasActive = activeInHierarchy;
			activeSelf = value;
			if (!wasActive && activeInHierarchy)
				foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour> ())
					if (behaviour.gameObject.activeInHierarchy)
						Engine.Enable (behaviour);
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof(T)); }

		public Component AddComponent (Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent> ())
				if (GetComponent (require.type) == null)
					AddComponent (require.type);
			// Unity runs Awake and OnEnable inside AddComponent on an active object, but here the
			// new component waits for the next Frame.
			return Add (type);
		}

		internal Component Add (Type type)
		{
			var component = (Component)Activator.CreateInstance (type, true);
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }
		public Component GetComponent (Type type) { return components.FirstOrDefault (type.IsInstanceOfType); }

		/// <summary>
		/// Inactive children are included here, while Unity leaves them out unless asked to include
		/// them.
		/// </summary>
		public T[] GetComponentsInChildren<T> ()
		{
			var found = new List<T> (components.OfType<T> ());
			foreach (Transform child in transform)
				found.AddRange (child.gameObject.GetComponentsInChildren<T> ());
			return found.ToArray ();
		}

		// Calls the named method, private ones too, on every component that has it.
		public void SendMessage (string methodName, object value = null)
		{
			foreach (Component component in components.ToList ())
				Engine.Call (component, methodName, value);
		}

		public static GameObject Find (string name) { return Engine.objects.FirstOrDefault (go => go.activeInHierarchy && go.name == name); }
		/// <summary>
		/// Here a tag that no object carries gives null, while Unity throws for a tag that is not
		/// defined in the project.
		/// </summary>
		public static GameObject FindWithTag (string tag) { return FindGameObjectsWithTag (tag).FirstOrDefault (); }
		public static GameObject[] FindGameObjectsWithTag (string tag) { return Engine.objects.Where (go => go.activeInHierarchy && go.tag == tag).ToArray (); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
		public T[] GetComponentsInChildren<T> () { return gameObject.GetComponentsInChildren<T> (); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: setting it runs no OnEnable or OnDisable, unlike Unity's property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent (Type type) { this.type = type; }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	/// <summary>
	/// The host's side of the engine: one Frame call a frame, and Clear between runs.
	/// </summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<(Object obj, float at)> pending = new List<(Object, float)> ();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();
		// the host's scene builders by scene name, run by SceneManager.LoadScene
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action> ();

		public static void Frame (float delta)
		{
			Time.deltaTime = delta * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			List<MonoBehaviour> behaviours = objects.Where (go => go.activeInHierarchy).SelectMany (go => go.components.OfType<MonoBehaviour> ()).ToList ();
			foreach (MonoBehaviour behaviour in behaviours)
				if (!behaviour.awoken && Live (behaviour))
					Enable (behaviour);
			foreach (MonoBehaviour behaviour in behaviours)
				if (behaviour.awoken && !behaviour.started && Live (behaviour) && behaviour.enabled) {
					behaviour.started = true;
					Call (behaviour, "Start");
				}
			foreach (string phase in new[] { "Update", "LateUpdate" })
				foreach (MonoBehaviour behaviour in behaviours)
					if (behaviour.started && Live (behaviour) && behaviour.enabled)
						Call (behaviour, phase);
			foreach (var due in pending.Where (p => p.at <= Time.time).ToList ()) {
				pending.Remove (due);
				Object.DestroyImmediate (due.obj);
			}
		}

		// Loads another scene: every object goes but prefabs (inactive roots) and those kept by
		// DontDestroyOnLoad.
		internal static void Unload ()
		{
			foreach (GameObject go in objects.Where (go => go.transform.parent is null && go.activeSelf && !go.kept).ToList ())
				Object.DestroyImmediate (go);
		}

		public static void Clear ()
		{
			foreach (GameObject go in objects.ToList ())
				Object.DestroyImmediate (go);
			pending.Clear ();
			scenes.Clear ();
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			Resources.assets.Clear ();
			PlayerPrefs.DeleteAll ();
			Physics.ignored.Clear ();
			UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.Reset ();
		}

		static bool Live (MonoBehaviour behaviour) { return !behaviour.destroyed && behaviour.gameObject.activeInHierarchy; }

		internal static void Enable (MonoBehaviour behaviour)
		{
			if (!behaviour.awoken) {
				behaviour.awoken = true;
				Call (behaviour, "Awake");
			}
			if (behaviour.enabled && !behaviour.destroyed)
				Call (behaviour, "OnEnable");
		}

		internal static void Call (object target, string name, object value = null)
		{
			var key = (target.GetType (), name);
			if (!methods.TryGetValue (key, out MethodInfo method))
				methods [key] = method = key.Item1.GetMethods (BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).FirstOrDefault (m => m.Name == name);
			if (method == null)
				return;
			try {
				method.Invoke (target, method.GetParameters ().Length == 0 ? null : new[] { value });
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
			}
		}
	}
}
