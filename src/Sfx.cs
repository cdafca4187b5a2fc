using UnityEngine;

public static class Sfx
{
	// plays the sound prefab: an instance that removes itself once played
	public static void PlaySoundEffect (GameObject sound)
	{
		Object.Destroy (Object.Instantiate (sound), 2f);
	}
}
