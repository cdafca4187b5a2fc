using UnityEngine;

public static class Gfx
{
	// spawns the effect there, removed after its particle duration
	public static void TriggerGfx (GameObject effect, Vector3 position, Quaternion rotation)
	{
		GameObject instance = Object.Instantiate (effect);
		instance.transform.position = position;
		instance.transform.rotation = rotation;
		Object.Destroy (instance, instance.GetComponent<ParticleSystem> ().duration);
	}
}
