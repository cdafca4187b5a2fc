using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Battle messages: each is a Text named after what it says, gone after a moment.
/// </summary>
public static class BattleText
{
	public static void TriggerDamageText (string text, Vector3 position, bool critical)
	{
		Text damageText = ShowText (text, position);
		if (critical) {
			damageText.color = Color.red;
		}
	}

	public static void TriggerFloatText (string text, Vector3 position)
	{
		ShowText (text, position);
	}

	public static void TriggerNextWaveScreenText (string text)
	{
		Debug.Log (text);
		ShowText (text, Vector3.zero);
	}

	static Text ShowText (string text, Vector3 position)
	{
		GameObject textObject = new GameObject (text);
		textObject.transform.position = position;
		Text battleText = textObject.AddComponent<Text> ();
		battleText.text = text;
		Object.Destroy (textObject, 1.5f);
		return battleText;
	}
}
