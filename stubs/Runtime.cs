// Stand-in of the Unity engine's services (Unity does not run here): time, random numbers, the
// log, saved preferences, resources, input, a ground-plane physics, a simple animator and the
// particle, renderer and audio components, with only what the project calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1;
	}

	public static class Random
	{
		static System.Random generator = new System.Random ();
		public static int Range (int min, int max) { return generator.Next (min, max); }
		/// <summary>
		/// Here the maximum is never returned, while Unity's float Range includes both ends.
		/// </summary>
		public static float Range (float min, float max) { return min + (float)generator.NextDouble () * (max - min); }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }
		public static void LogError (object message) { Console.Error.WriteLine (message); }
		/// <summary>
		/// Draws nothing, while in Unity the ray shows in the scene view.
		/// </summary>
		public static void DrawRay (Vector3 start, Vector3 direction, Color color) { }
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object> ();
		static T Get<T> (string key, T defaultValue) { return values.TryGetValue (key, out object value) && value is T t ? t : defaultValue; }
		public static float GetFloat (string key, float defaultValue = 0) { return Get (key, defaultValue); }
		public static int GetInt (string key, int defaultValue = 0) { return Get (key, defaultValue); }
		public static string GetString (string key, string defaultValue = "") { return Get (key, defaultValue); }
		public static void SetFloat (string key, float value) { values [key] = value; }
		public static void SetInt (string key, int value) { values [key] = value; }
		public static void SetString (string key, string value) { values [key] = value; }
		public static bool HasKey (string key) { return values.ContainsKey (key); }
		public static void DeleteAll () { values.Clear (); }
	}

	// Holds what the host registers under each path.
	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object> ();
		public static void Register (string path, Object asset) { assets [path] = asset; }
		public static Object Load (string path) { return assets.TryGetValue (path, out Object asset) ? asset : null; }
	}

	// There is no keyboard here: axes are 0 and buttons never go down or up.
	public static class Input
	{
		public static float GetAxisRaw (string axisName) { return 0; }
		public static bool GetButtonDown (string buttonName) { return false; }
		public static bool GetButtonUp (string buttonName) { return false; }
	}

	public class Collider : Component
	{
		public float radius = 0.5f;
	}

	public class ControllerColliderHit
	{
		public Collider collider;
	}

	// The ground is the plane y = 0.
	public class CharacterController : Collider
	{
		public bool isGrounded;

		/// <summary>
		/// Unity's Move stops at colliders and returns collision flags, but here the motion is
		/// always applied in full. Each collider that overlaps afterwards is only reported, and
		/// again on every Move while the overlap lasts.
		/// </summary>
		public void Move (Vector3 motion)
		{
			Vector3 position = transform.position + motion;
			isGrounded = position.y <= 0;
			if (isGrounded)
				position.y = 0;
			transform.position = position;
			foreach (Collider other in Physics.OverlapSphere (position, radius))
				if (other != this && !Physics.ignored.Contains ((this, other)) && !Physics.ignored.Contains ((other, this)))
					gameObject.SendMessage ("OnControllerColliderHit", new ControllerColliderHit { collider = other });
		}
	}

	public static class Physics
	{
		internal static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)> ();

		public static void IgnoreCollision (Collider collider1, Collider collider2, bool ignore)
		{
			if (ignore)
				ignored.Add ((collider1, collider2));
			else
				ignored.Remove ((collider1, collider2));
		}

		public static Collider[] OverlapSphere (Vector3 position, float radius)
		{
			return Engine.objects.Where (go => go.activeInHierarchy).SelectMany (go => go.components.OfType<Collider> ())
				.Where (c => Vector3.Distance (c.transform.position, position) <= radius + c.radius).ToArray ();
		}
	}

	// Stores its parameters for the host to read; the host sets the current state with Play.
	public class Animator : Behaviour
	{
		Dictionary<string, float> parameters = new Dictionary<string, float> ();
		string state = "Idle";
		public void SetBool (string name, bool value) { parameters [name] = value ? 1 : 0; }
		public void SetFloat (string name, float value) { parameters [name] = value; }
		public void SetTrigger (string name) { parameters [name] = 1; }
		public bool GetBool (string name) { return GetFloat (name) != 0; }
		public float GetFloat (string name) { return parameters.TryGetValue (name, out float value) ? value : 0; }
		public void Play (string stateName) { state = stateName; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex) { return new AnimatorStateInfo (state); }
	}

	public struct AnimatorStateInfo
	{
		string state;
		public AnimatorStateInfo (string state) { this.state = state; }
		public bool IsName (string name) { return state == name; }
	}

	public class ParticleSystem : Component
	{
		public Color startColor = new Color (1, 1, 1);
		public float duration = 1;
		public bool emissionEnabled = true;
		public EmissionModule emission { get { return new EmissionModule (this); } }

		public struct EmissionModule
		{
			ParticleSystem system;
			public EmissionModule (ParticleSystem system) { this.system = system; }
			public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
		}
	}

	public class Material
	{
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2> ();
		public void SetTextureOffset (string name, Vector2 offset) { offsets [name] = offset; }
		public Vector2 GetTextureOffset (string name) { return offsets.TryGetValue (name, out Vector2 offset) ? offset : Vector2.zero; }
	}

	public class Renderer : Component
	{
		public Material material = new Material ();
	}

	public class AudioSource : Behaviour
	{
	}

	public class Sprite : Object
	{
	}
}
