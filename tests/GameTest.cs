using UnityEngine;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts from an empty engine with the game's prefabs registered.
public abstract class GameTest
{
	protected GameTest ()
	{
		Engine.Clear ();
		Scenes.Prefabs ();
	}

	protected static void Frames (int count, float delta = 0.02f)
	{
		for (int i = 0; i < count; i++)
			Engine.Frame (delta);
	}

	protected static T Find<T> (string name)
	{
		return GameObject.Find (name).GetComponent<T> ();
	}

	// The stage of the selected challenge, run until its first wave is in play.
	protected static StageController Stage (int challengeIndex = 1)
	{
		DataManager.SetCharacter ("Blaze");
		DataManager.SetChallengeIndex (challengeIndex);
		Scenes.BuildStage ();
		for (int i = 0; i < 200 && GameObject.FindWithTag ("Enemy") == null; i++)
			Frames (1);
		Frames (1);
		return Find<StageController> ("StageController");
	}

	protected static CharacterActions Fighter (string tag)
	{
		return GameObject.FindWithTag (tag).GetComponent<CharacterActions> ();
	}
}
