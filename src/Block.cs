/*
 * Drives a coloured gate that a ball of the matching colour passes through. It colours itself from
 * the current level's palette, opens when Ball calls TryTrigger, and closes again when the camera
 * finishes restarting. Flip mirrors the gate across x = 0.
 */
using UnityEngine;
using Core.Utils;

public class Block : BaseBehaviour {

	const string ANIM_GATEOPEN = "GateOpen";
	const string ANIM_DEFAULT = "Default";

	[SerializeField]
	private UI.UIAnimator m_anim;
	[SerializeField]
	private SpriteRenderer m_spriteRenderer;
	private BoxCollider2D m_collider;
	protected override void Awake()
    {
        base.Awake();
        
		m_collider = GetComponent<BoxCollider2D>();

		GameEvents.CameraRestarted += HandleCameraRestarted;

        // The palette is looked up by the current level index, so LevelManager must already know
        // the level when this gate wakes.
        TwoBallsServerObject.Palette palette = TwoBallsPaletteManager.Instance.GetPalette(LevelManager.Instance.GetCurrentLevelIndex());
        ConfigureForPalette(palette);
	}

	public void Flip()
    {
		Quaternion q = this.transform.rotation;
		// For a rotation only about z, negating the quaternion's z turns angle θ into −θ, which
		// mirrors the gate together with the x position and scale below.
		q.z *= -1.0f;
		transform.rotation = q;

		// flip the x position of the block
		Vector3 pos = transform.position;
		pos.x *= -1.0f;
		transform.position = pos;

		Vector3 currScale = transform.localScale;
		currScale.x *= -1.0f;
		transform.localScale = currScale;
	}

	public void ConfigureForPalette(TwoBallsServerObject.Palette palette)
    {
        if (palette != null)
        {
            // Only a "Red" tag selects the red colour, and a gate with any other tag takes the
            // blue colour.
            if (gameObject.CompareTag("Red"))
            {
                Color color = TwoBallsPaletteManager.Instance.GetColorFromHex(palette.playerRed, false);
                color.a = 1.0f;
                m_spriteRenderer.color = color;
            }
            else
            {
                Color color = TwoBallsPaletteManager.Instance.GetColorFromHex(palette.playerBlue, false);
                color.a = 1.0f;
                m_spriteRenderer.color = color;
            }
        }
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();

		GameEvents.CameraRestarted -= HandleCameraRestarted;
    }

	public void TryTrigger(Ball.Type type ){

		// Without a collider neither opening nor the animation happens. Disabling the collider is
		// what lets the ball pass.
		if (m_collider) {
			m_collider.enabled = false;
			m_anim.PlayAnimation (ANIM_GATEOPEN);
		}
	}

	void HandleCameraRestarted(){
		// Reactivating and re-enabling puts every opened gate back to closed after a restart.
		gameObject.SetActive (true);
		if (m_collider) {
			m_collider.enabled = true;
			m_anim.PlayAnimation (ANIM_DEFAULT);
		}
	}

}
