/*
 * Drives one coloured player ball: it reacts to the static GameEvents, takes palette colours, and
 * decides what each trigger contact means. Awake sets the collider radius from game settings,
 * fixes trail sorting and keeps the rigidbody kinematic, so the ball only moves with its parent
 * until it dies. OnTriggerEnter2D sorts contacts by tag. A "Winner" contact completes the level, a
 * gate of the ball's own colour opens, and a gate of another colour or any other object goes
 * through BallCollided. BallCollided drops the ball and sends GameOver. Revive resets the ball and
 * starts a flashing invulnerable window that blocks BallCollided.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Core.Audio;
using Core.Utils;
using Quests;

public class Ball : BaseBehaviour {

	/// <summary>
	/// Ball colour; each value matches a collider tag of the same name in OnTriggerEnter2D, while
	/// ConfigureForPalette gives RED its own palette colour and every other value the blue one.
	/// </summary>
	public enum Type
	{
		RED = 0,
		BLUE,
		YELLOW,
		PINK
	}

    /// <summary>
    /// Seconds after Revive during which BallCollided has no effect.
    /// </summary>
    const float INVULNERABILITY_PERIOD = 2.0f;
    const float COLLISION_PARTICLE_LIFETIME = 2.0f;
    /// <summary>
    /// The random value between these bounds is passed to AddForce as the y component when the ball
    /// dies.
    /// </summary>
    const float COLLISION_PARTICLE_Y_VEL_MIN = 150.0f;
    const float COLLISION_PARTICLE_Y_VEL_MAX = 200.0f;
    /// <summary>
    /// Duration in seconds of one Flash coroutine.
    /// </summary>
    const float FLASH_TIME = 2.0f;

    [SerializeField]
    private Ball.Type m_type;
	[SerializeField]
	private string m_sortingLayerNameForTrailRenderers;
	[SerializeField]
	private int m_trailRenderOrder;
	[SerializeField]
	private SpriteRenderer[] m_flashables;
	[SerializeField]
	private SpriteRenderer m_renderer;
	/// <summary>
	/// Set only by the Invulnerable coroutine; checked before any death handling.
	/// </summary>
	private bool m_invulnerable;
	public TrailRenderer[] m_trails;
	private Rigidbody2D m_rb;
	/// <summary>
	/// Set on death and cleared by Revive, so a second contact before revival cannot send GameOver
	/// again.
	/// </summary>
	private bool m_dead;
	private Color m_color;
    /// <summary>
    /// Palette block colour, used to tint the collision particles spawned on a bad hit.
    /// </summary>
    private Color m_blockColour;

	protected override void Awake()
    {
        base.Awake();
        
        if (m_renderer == null)
        {
            m_renderer = GetComponent<SpriteRenderer>();
        }

        // Static events keep references to this instance, so OnDestroy removes the same three
        // handlers.
        GameEvents.LevelStarted += HandleLevelStarted;
        GameEvents.GameOver += HandleGameOver;
		GameEvents.Revive += Revive;

        CircleCollider2D circleCollider = GetComponent<CircleCollider2D>();
        if (circleCollider != null)
        {
            // The collider radius comes from server game settings and overrides the prefab value.
            TwoBallsServerObject.TwoBallsGameSettings gameSettings = TwoBallsGameSettingsManager.Instance.GetGameSettings();
            circleCollider.radius = gameSettings.playerSettings.colliderRadius;
        }

		TrailRenderer[] trailArray = GetComponentsInChildren<TrailRenderer>();

		foreach (TrailRenderer trail in trailArray) {
			// Every trail gets the serialized sorting layer and order so trails draw consistently,
			// whatever the child prefabs set.
			trail.sortingLayerID = SortingLayer.NameToID(m_sortingLayerNameForTrailRenderers);
			trail.sortingOrder = m_trailRenderOrder;
		}

		m_rb = gameObject.GetComponent<Rigidbody2D> ();

		if (m_rb) {
			// Kinematic until BallCollided makes it dynamic, so gravity and the death force never
			// act while the ball is alive.
			m_rb.isKinematic = true;
		}
	}

	protected override void OnDestroy()
    {
        base.OnDestroy();
        
		GameEvents.LevelStarted -= HandleLevelStarted;
		GameEvents.GameOver -= HandleGameOver;
		GameEvents.Revive -= Revive;
	}

	public void ConfigureForPalette(TwoBallsServerObject.Palette palette)
    {
        if (m_type == Ball.Type.RED)
        {
            m_color = TwoBallsPaletteManager.Instance.GetColorFromHex(palette.playerRed, false);
        }
        else
        {
            m_color = TwoBallsPaletteManager.Instance.GetColorFromHex(palette.playerBlue, false);
        }
        m_blockColour = TwoBallsPaletteManager.Instance.GetColorFromHex(palette.block, false);

        // Alpha is set to 1 for the main sprite, then 0.5 for the trail colour, then back to 1 for
        // child sprites and particles.
        m_color.a = 1.0f;
        m_renderer.color = m_color;

        m_color.a = 0.5f;
        Gradient gradient = new Gradient();
        // Both ends of the gradient use the same colour at alpha 0.5, so each trail is a uniform
        // half-transparent colour along its length.
        gradient.SetKeys(
            new GradientColorKey[] { new GradientColorKey(m_color, 0.0f), new GradientColorKey(m_color, 1.0f) },
            new GradientAlphaKey[] { new GradientAlphaKey(0.5f, 0.0f), new GradientAlphaKey(0.5f, 1.0f) }
        );

        // m_trails is refilled here, and HandleLevelStarted, HandleGameOver and Revive later
        // toggle the trails through this array.
        m_trails = GetComponentsInChildren<TrailRenderer>();
        foreach (TrailRenderer trail in m_trails)
        {
            trail.colorGradient = gradient;
        }

        m_color.a = 1.0f;
        SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        if (spriteRenderers.Length > 0)
        {
            foreach (SpriteRenderer renderer in spriteRenderers)
            {
                // Children that carry an IgnoreColoring component keep their own colour.
                if (renderer.GetComponent<IgnoreColoring>() == false)
                {
                    renderer.color = m_color;
                }
            }
        }

        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            particle.startColor = m_color;
        }
    }

	private void Revive()
    {
        if (m_rb != null)
        {
			// Going back to kinematic with zero velocity stops the fall that BallCollided started,
			// before the position is reset.
			m_rb.isKinematic = true;
			m_rb.velocity = Vector2.zero;
		}

		transform.localPosition = Vector3.zero;
		m_dead = false;
        StartCoroutine(Invulnerable());

        foreach (TrailRenderer trail in m_trails)
        {
            if (trail != null)
            {
                trail.enabled = true;
            }
        }

        // Passing true includes inactive objects, which is needed because HandleGameOver
        // deactivated these particle objects.
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem particle in particles)
        {
            particle.gameObject.SetActive(true);
        }
    }

	private IEnumerator Invulnerable()
    {
		m_invulnerable = true;
		// The main sprite flashes from alpha 0.5, like every flashable, and BallCollided is
		// blocked until the wait below ends.
		StartCoroutine (Flash (m_renderer, 0.5f));

        if (m_flashables != null)
        {
			foreach (SpriteRenderer renderer in m_flashables) {
				StartCoroutine (Flash (renderer, 0.5f));
			}
		}

		yield return new WaitForSeconds(INVULNERABILITY_PERIOD);
		m_invulnerable = false;
	}

	private void HandleLevelStarted()
    {
        foreach (TrailRenderer trail in m_trails)
        {
            if (trail != null)
            {
                trail.enabled = true;
            }
        }
    }

    private void HandleGameOver()
    {
        foreach (TrailRenderer trail in m_trails)
        {
            if (trail != null)
            {
                trail.enabled = false;
            }
        }

        // This call finds only active objects, and Revive later reactivates them.
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            particle.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// The main renderer flashes only when the argument is this ball, but the flashables flash on
	/// every call.
	/// </summary>
	void Collision(Ball ball){
		if (ball == this) {
			StartCoroutine (Flash (m_renderer, 1.0f));
		}

        if (m_flashables != null)
        {
            foreach (SpriteRenderer renderer in m_flashables)
            {
                StartCoroutine(Flash(renderer, 0.5f));
            }
        }
    }

	void BallCollided(){
        // Death needs all three conditions: outside the revive window, not already dead, and the
        // debug invincibility toggle off.
        if (!m_invulnerable && !m_dead && !TwoBallsDebugPage.PlayerInvincible)
		{ 
			if (m_rb) {
				m_rb.isKinematic = false;
				// With ForceMode2D.Force as the default, the y value between 150 and 200 acts as a
				// one-frame push upward before gravity takes over.
				m_rb.AddForce (new Vector2 (0.0f, Random.Range (COLLISION_PARTICLE_Y_VEL_MIN, COLLISION_PARTICLE_Y_VEL_MAX)));
			}
            AudioManager.Instance.PlayOneShot(AudioClips.BALL_COLLIDED);
            // m_dead is set before GameOver goes out, so handlers and any contacts in the same
            // frame already see the ball as dead.
            m_dead = true;
            GameEvents.SendGameOverEvent();
            HapticFeedbackManager.MEDIUM_IMPACT_HAPTIC.Trigger();
		}
	}

	void TryOpenBlock(GameObject col)
	{
		// The quest objective counts the gate even when the collider has no Block component.
		QuestSystem.Instance.SendQuestObjectiveEvent (ObjectiveEvents.SUCCESSFULLY_GO_THROUGH_X_COLORED_GATES, new TargetValueMetadata (1));

		Block blockCol = col.GetComponent<Block>();
		if (blockCol)
		{
			// The gate disables its own collider, so this ball can pass through without further
			// contact.
			blockCol.TryTrigger(m_type);
		}

	}

	void OnTriggerEnter2D (Collider2D col){

		// The finish trigger completes the level without checking the invulnerable or dead flags.
		if (col.gameObject.CompareTag("Winner")) {
			Debug.Log ("good Collision detected");
            HapticFeedbackManager.NOTIFICATION_HAPTIC.Trigger(HapticFeedbackManager.HapticNotifier.Type.SUCCESS);
            GameEvents.SendLevelCompleteEvent();
		} else if (col.gameObject.CompareTag ("Red")) {
			// A gate of another colour is a fatal contact, subject to the same guards as any hit
			// in BallCollided.
			if (m_type != Ball.Type.RED) {
				BallCollided();
			} else {
				// this is a good collide and should make the coloured door disappear
				TryOpenBlock(col.gameObject);
			} 
		} else if (col.gameObject.CompareTag ("Blue")) {
			if (m_type != Ball.Type.BLUE) {
				BallCollided();
			} else {
				// this is a good collide and should make the coloured door disappear
				TryOpenBlock(col.gameObject);
			} 
		} else if (col.gameObject.CompareTag ("Yellow")) {
			if (m_type != Ball.Type.YELLOW) {
				BallCollided();
			} else {
				// this is a good collide and should make the coloured door disappear
				TryOpenBlock(col.gameObject);
			} 
		} else if (col.gameObject.CompareTag ("Pink")) {
			if (m_type != Ball.Type.PINK) {
				BallCollided();
			} else {
				// this is a good collide and should make the coloured door disappear
				TryOpenBlock(col.gameObject);
			} 
		} else if (!m_invulnerable && !m_dead)
		{
            // Only contacts without a colour or Winner tag reach here. The debug invincibility
            // flag is not checked until BallCollided, so the crack and particles still appear when
            // that flag is on.
            GameObject crack = Instantiate(LevelManager.Instance.GetPrefabCrack());
            // worldPositionStays is false, so the crack's local transform values become relative
            // to the hit object.
            crack.transform.SetParent(col.gameObject.transform, false);

			Vector3 objScale = col.gameObject.transform.localScale;
			// The crack's scale is divided by the parent's x and y scale so its world size stays
			// the same. For example, a parent scale of (2, 4) and a crack scale of (1, 1, 1) give
			// a local scale of (0.5, 0.25, 1).
			Vector3 invObj = new Vector3( 1.0f / objScale.x, 1.0f / objScale.y, 1.0f);

			invObj.x *= crack.transform.localScale.x;
			invObj.y *= crack.transform.localScale.y;
			invObj.z *= crack.transform.localScale.z;


            crack.transform.localScale = invObj;
            // Setting the world position after parenting places the crack exactly at the ball's
            // point of impact.
            crack.transform.position = transform.position;

            CollisionParticles particles = Instantiate(LevelManager.Instance.GetCollisionParticles());
            particles.transform.position = transform.position;
            particles.Config(m_blockColour);

			// The particles are not parented and are removed 2 seconds later whatever happens to
			// the level.
			Destroy(particles.gameObject, COLLISION_PARTICLE_LIFETIME);

			if(col.gameObject.GetComponent<MoveableObject>() != null){
				QuestSystem.Instance.SendQuestObjectiveEvent (ObjectiveEvents.HIT_X_MOVING_OBJECTS, new TargetValueMetadata (1));
			}
			// A hit object can count towards both the moving and the rotating objective.
			if(col.gameObject.GetComponent<RotatingConstantObject>() != null || col.gameObject.GetComponent<RotatingObject>() != null){
				QuestSystem.Instance.SendQuestObjectiveEvent (ObjectiveEvents.HIT_X_ROTATING_OBJECTS, new TargetValueMetadata (1));
			}

            Debug.Log("bad Collision detected");
			BallCollided();
		}
	}

	void OnTriggerExit2D (Collider2D collision)
	{
		if(collision.gameObject.tag == "Red") {
		} else if (collision.gameObject.tag == "Blue") {
		}
	}

	/// <summary>
	/// alhpa sets the starting alpha. The sprite then pulses between that colour and fully clear,
	/// and at the end it is left opaque with its starting RGB.
	/// </summary>
	IEnumerator Flash(SpriteRenderer render, float alhpa = 1.0f )
    {
		float timer = 0.0f;

		Color startColor = render.color;
		startColor.a = alhpa;
		render.color = startColor;

        while (timer < FLASH_TIME)
        {
			timer += Time.deltaTime;

			float delta = timer / FLASH_TIME;
			// Over FLASH_TIME the sine argument runs from 0 to 4π, so |sin| gives four pulses. At
			// timer 0.25, delta = |sin(0.125·4π)| = 1, which is fully clear. At timer 0.5, delta =
			// |sin(π)| = 0, which is the start colour.
			delta = Mathf.Abs(Mathf.Sin(delta * Mathf.PI * 4.0f));
			render.color = Color.Lerp(startColor, Color.clear, delta);

            yield return null;
        }

		// Alpha is reset to 1 and not to the value before the flash.
		startColor.a = 1.0f;
		render.color = startColor;
    }
}
