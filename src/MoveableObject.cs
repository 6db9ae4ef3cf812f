/*
 * Moves an object back and forth along m_vector from its start position, pausing at each end, once
 * the player has come within PLAYER_DISTANCE_AWAY_TRIGGER below its parent level. Game events
 * drive it: LevelStarted starts motion, GameOver freezes it and keeps the timer, Revive rewinds
 * that timer by the revive distance, and CameraRestarted puts everything back at the start. While
 * moving, m_timer holds the distance covered on the current leg; while paused it holds seconds,
 * and Update switches its meaning as a pause begins and ends.
 */
using UnityEngine;
using Core.Utils;

public class MoveableObject : BaseBehaviour {
	
	/// <summary>
	/// Offset of the far end from the start position; its magnitude is the length of one leg in
	/// world units.
	/// </summary>
	[SerializeField] private Vector3 m_vector;
	
	[SerializeField] private float m_speed;
	[SerializeField] private float m_pauseTime;
	
	
	private Vector3 m_startPos;
	private Vector3 m_pos;
	private float m_timer = 0f;
	/// <summary>
	/// Value of m_timer at game over, the point Revive rewinds from.
	/// </summary>
	private float m_deathTime;
	
	private bool m_paused = false;
	
	private bool m_started = false;
	private bool m_triggered = false;
	
	/// <summary>
	/// +1 on the leg from m_startPos towards the far end, -1 on the leg back from m_startPos +
	/// m_vector.
	/// </summary>
	private int m_dir = 1;
	
	private Level m_parentLevel;

	/// <summary>
	/// Also used by the rotating objects: they trigger once the player's y reaches this many units
	/// below the parent level's y.
	/// </summary>
	public const float PLAYER_DISTANCE_AWAY_TRIGGER = 10f;
	
    protected override void Awake()
    {
        base.Awake();
		
		GameEvents.LevelStarted += LevelStarted;
        GameEvents.RestartLevel += RestartLevel;
        GameEvents.GameOver += GameOver;
		GameEvents.Revive += Revive;
        GameEvents.CameraRestarted += HandleCameraRestarted;
    }
	
    protected override void Start()
    {
        base.Start();
		
        m_pos = m_startPos = transform.position;

        // The Level is looked up on the grandparent; if it has none, m_parentLevel stays null,
        // CheckForTrigger never latches and the object never moves.
        m_parentLevel = transform.parent.parent.gameObject.GetComponent<Level>();
    }
	
	protected override void OnDestroy()
    {
        base.OnDestroy();

        GameEvents.LevelStarted -= LevelStarted;
        GameEvents.RestartLevel -= RestartLevel;
        GameEvents.GameOver -= GameOver;
		GameEvents.Revive -= Revive;
        GameEvents.CameraRestarted -= HandleCameraRestarted;
    }
	
	private void Revive()
	{
		TwoBallsServerObject.TwoBallsGameSettings settings = TwoBallsGameSettingsManager.Instance.GetGameSettings();
		
		// Converts the revive distance into time, then into this object's travel. Example:
		// reviveDistance 3, gameSpeedModifier 1.5 and m_speed 2 rewind the timer by 4.
		float revive = Mathf.Abs(settings.gameOverSettings.reviveDistance) / settings.gameplaySettings.gameSpeedModifier * m_speed;
		
		// This goes negative when the rewind is longer than the progress into the current leg, and
		// the loop below then walks back over earlier legs.
		m_timer = m_deathTime - revive;
		
		// Each step back undoes one leg: it flips direction, swaps the leg origin and adds one
		// leg's travel plus the pause, as distance.
		while(m_timer < 0f)
		{
			m_dir *= -1;
			m_pos = m_dir == -1 ? m_startPos + m_vector : m_startPos;
			m_timer += m_vector.magnitude + m_pauseTime * m_speed;
		}
		
		// Clamped to the leg length because the rewind can land inside a pause, where m_timer is
		// past the magnitude. Example: magnitude 5, pause 1, speed 2 and m_timer 6 place the
		// object at the leg's end.
		transform.position = m_pos + m_vector.normalized * Mathf.Min(m_timer, m_vector.magnitude) * m_dir;
		
		m_started = true;
	}
	
	/// <summary>
	/// Mirrors only the x part of the path; m_startPos and the current leg origin stay where they
	/// are.
	/// </summary>
	public void Flip()
	{
		m_vector.x *= -1f;
	}
	
	/// <summary>
	/// Full reset, including the trigger latch, so the object waits for the player again.
	/// </summary>
	private void HandleCameraRestarted()
	{
		transform.position = m_startPos;
		m_pos = m_startPos;
		m_timer = 0f;
		m_deathTime = 0f;
		m_dir = 1;
		m_paused = false;
		m_started = false;
		
		m_triggered = false;
	}
	
	private void GameOver()
	{
		// Only the progress is kept; the object stays where it stopped.
		m_deathTime = m_timer;
		m_started = false;
	}
	
	private void RestartLevel()
	{
		// Only the timer is cleared; position, direction and pause state stay until
		// CameraRestarted.
		m_timer = 0f;
	}
	
	private void LevelStarted()
    {
        m_started = true;
    }
	
	/// <summary>
	/// One-way latch: once set, it stays set until HandleCameraRestarted clears it.
	/// </summary>
	private void CheckForTrigger()
	{
		if(!m_triggered)
		{
			if(m_parentLevel != null)
			{
				PlayerRotator player = LevelManager.Instance.GetPlayer();
				
				if(player != null)
				{
					if(player.GetRotatorPosition().y >= m_parentLevel.transform.position.y - PLAYER_DISTANCE_AWAY_TRIGGER)
					{
						m_triggered = true;
					}
				}
			}
		}
	}
	
    protected override void Update()
    {
        base.Update();

        if(!m_started)
        {
            return;
        }

        CheckForTrigger();

        if(!m_triggered)
        {
            return;
        }
		
		if(m_paused)
		{
			// During a pause the timer counts seconds; once it passes m_pauseTime it is reset and
			// motion resumes in this same frame.
			m_timer += Time.deltaTime;
			
			if(m_timer > m_pauseTime)
			{
				m_timer = 0f;
				m_paused = false;
			}
			else
			{
				return;
			}
		}
		
		// adjust this based on speed
		
		m_timer += Time.deltaTime * m_speed;
		
		// End of a leg: reverse, reset the distance, take the end just reached as the new origin
		// and start the pause. Example: m_vector (4,0,0) after the outward leg gives m_dir -1 and
		// m_pos = start + (4,0,0), heading back.
		if(m_timer > m_vector.magnitude)
		{
			m_dir *= -1;
			m_timer = 0f;
			
			m_pos = m_dir == -1 ? m_startPos + m_vector : m_startPos;
			
			m_paused = true;
		}
		
		if(!m_paused)
		{
			// Position is the leg origin plus the unit direction times the distance covered,
			// signed by m_dir.
			transform.position = m_pos + m_vector.normalized * m_timer * m_dir;
		}
   }
}
