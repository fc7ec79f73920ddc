using UnityEngine;

/// <summary>
/// Tints the hero's extra effect sprites to the light of the world it is in, as the hero itself
/// is tinted.
/// </summary>
public class EffectController : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer[] _renderers;

	public void AdjustColor(string worldName)
	{
		var color = new Color();
		if (worldName == "volcano")
		{
			color = GameController.VolcanoColorStatic;
		}
		else if (worldName == "summerland")
		{
			color = GameController.DefaultColorStatic;
		}

		foreach (var spriteRenderer in _renderers)
		{
			spriteRenderer.color = color;
		}
	}
}
