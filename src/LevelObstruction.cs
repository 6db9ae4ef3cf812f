/*
 * Colours a level's obstruction sprite from the palette of the current level when it wakes, and
 * can mirror the obstruction across the vertical axis at world x = 0.
 */
using UnityEngine;
 
public class LevelObstruction : Core.Utils.BaseBehaviour {


	[SerializeField]
	private SpriteRenderer m_spriteRenderer;


	protected override void Awake ()
	{
		base.Awake ();
		TwoBallsServerObject.Palette palette = TwoBallsPaletteManager.Instance.GetPalette (LevelManager.Instance.GetCurrentLevelIndex());
		ConfigureForPalette (palette);
	}

	public void Flip()
	{
		Quaternion rot = transform.rotation;
		// For a rotation about z alone, negating the quaternion's z component reverses the angle,
		// e.g. 30° becomes -30°.
		rot.z *= -1;
		transform.rotation = rot;
		Vector3 pos = transform.position;
		pos.x *= -1;
		transform.position = pos;
		Vector3 scal = transform.localScale;
		// Negating the x scale mirrors the sprite itself, so the obstruction is reflected rather
		// than only moved to the other side.
		scal.x *= -1;
		transform.localScale = scal;
	}

	public void ConfigureForPalette(TwoBallsServerObject.Palette palette)
	{
		if(palette != null)
		{
			Color newColor = TwoBallsPaletteManager.Instance.GetColorFromHex (palette.block, false);
			// Alpha is forced to 1 so the block stays fully opaque whatever alpha the palette
			// colour carries.
			newColor.a = 1f;
			m_spriteRenderer.color = newColor;
		}
	}
}
