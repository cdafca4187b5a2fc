/*
 * Holds only references and one helper that recolours a button's normal state.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The touch controls; PlayerControls sets their icons and colours.
/// </summary>
public class UIPlayerControls : MonoBehaviour
{
	public Button buttonAttack, buttonBlast, buttonBlock, buttonEnergy;
	public Image iconAttack, iconBlast, iconEnergy;
	public Sprite comboAttackIcon, rushAttackIcon, smallBlastIcon, bigBlastIcon, powerUpIcon, powerDashIcon, lockedAbilityIcon;
	public Color defaultColor, alternateColor;

	public void UpdateButtonNormalColor (Button button, Color color)
	{
		// ColorBlock is a struct, so it is copied, changed and assigned back; changing
		// button.colors in place would not affect the button.
		ColorBlock colors = button.colors;
		colors.normalColor = color;
		button.colors = colors;
	}
}
