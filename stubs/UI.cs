// Stand-in of the Unity engine's UI, scene, touch-input and ad parts (Unity does not run here),
// with only what the project and its host call.
using UnityEngine;

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
		public Color color;
	}

	public class Image : MonoBehaviour
	{
		public float fillAmount = 1;
		public Sprite sprite;
	}

	public struct ColorBlock
	{
		public Color normalColor;
	}

	public class Button : MonoBehaviour
	{
		public ColorBlock colors;
	}

	public class Outline : MonoBehaviour
	{
		public Color effectColor;
	}

	public class ScrollRect : MonoBehaviour
	{
		public float horizontalNormalizedPosition, verticalNormalizedPosition;

		public Vector2 normalizedPosition {
			get { return new Vector2 (horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// Every object goes but prefabs and those kept by DontDestroyOnLoad; then the builder the
		// host registered under the scene's name builds it.
		public static void LoadScene (string sceneName)
		{
			Engine.Unload ();
			if (Engine.scenes.TryGetValue (sceneName, out System.Action build))
				build ();
		}
	}
}

namespace UnityStandardAssets.CrossPlatformInput
{
	using System.Collections.Generic;

	// The touch buttons' part: the host presses and releases them; a press or release shows in
	// the one frame after it.
	public static class CrossPlatformInputManager
	{
		static Dictionary<string, float> axes = new Dictionary<string, float> ();
		static Dictionary<string, int> downFrames = new Dictionary<string, int> (), upFrames = new Dictionary<string, int> ();

		public static void SetButtonDown (string name) { downFrames [name] = Time.frameCount + 1; }
		public static void SetButtonUp (string name) { upFrames [name] = Time.frameCount + 1; }
		public static void SetAxis (string name, float value) { axes [name] = value; }
		public static bool GetButtonDown (string name) { return downFrames.TryGetValue (name, out int frame) && frame == Time.frameCount; }
		public static bool GetButtonUp (string name) { return upFrames.TryGetValue (name, out int frame) && frame == Time.frameCount; }
		public static float GetAxis (string name) { return axes.TryGetValue (name, out float value) ? value : 0; }

		internal static void Reset ()
		{
			axes.Clear ();
			downFrames.Clear ();
			upFrames.Clear ();
		}
	}
}

/// <summary>
/// Stand-in of the ad service: GetAds loads an interstitial, ShowInterstitial shows (logs) it.
/// </summary>
public class AdsController : MonoBehaviour
{
	public bool loaded;
	public int shown;

	public void GetAds ()
	{
		loaded = true;
	}

	public void ShowInterstitial ()
	{
		if (loaded) {
			Debug.Log ("Interstitial ad shown");
			shown++;
			loaded = false;
		}
	}
}
