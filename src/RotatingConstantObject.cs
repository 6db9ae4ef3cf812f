/*
 * Spins an object at a constant rate that changes through a cycle of settings, once the player
 * nears the parent level. Each m_settings entry is a rate in degrees per second and a duration in
 * seconds; NextSetting loads the entry at m_index and advances it, wrapping, so m_index is always
 * one past the active entry. Update turns the object every frame and moves to the next setting
 * when the duration is used up, carrying over the extra time. GameOver saves timer and index,
 * Revive rewinds them, and CameraRestarted returns to the first rotation and setting.
 */
using UnityEngine;
using Core.Utils;

public class RotatingConstantObject : BaseBehaviour 
{
	/// <summary>
	/// x is the rate in degrees per second, where a positive value turns clockwise because Update
	/// rotates by its negative; y is how long that rate lasts in seconds.
	/// </summary>
	[SerializeField] Vector2[] m_settings;

	private bool m_started = false;
	private int m_index = 0;
	private float m_timer = 0f;
	private float m_time;
	private float m_deathTime;
	private int m_deathIndex;

	private float m_rotateAmmount;
	
	private bool m_triggered;
	
	private Level m_parentLevel;
	
	private Quaternion m_initialRotation;
	
    protected override void Awake()
    {
        base.Awake();
        
		GameEvents.LevelStarted += LevelStarted;
        GameEvents.RestartLevel += RestartLevel;
        GameEvents.GameOver += GameOver;
		GameEvents.Revive += Revive;
        GameEvents.CameraRestarted += HandleCameraRestarted;
        
        m_initialRotation = transform.rotation;

        // The first setting is read here in Awake, so m_rotateAmmount holds it before any Flip.
        NextSetting();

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
		
		// The rewind is in seconds. Example: reviveDistance 3 and modifier 1.5 give 2 seconds.
		float revive = Mathf.Abs(settings.gameOverSettings.reviveDistance) / settings.gameplaySettings.gameSpeedModifier;
		
		m_timer = m_deathTime - revive;
		
		m_index = m_deathIndex;
		
		// Steps back through earlier settings, wrapping round the cycle, when the rewind exceeds
		// the current step. m_index is one past the step in progress.
		while(m_timer < 0f)
		{
			// Example: with three settings, m_index 1 wraps to 3, the last entry. Only timer and
			// setting are rewound; the rotation stays as it was at game over.
			m_index = m_index > 1 ? m_index - 1 : m_settings.Length;
			m_rotateAmmount = m_settings[m_index - 1].x;
			m_time = m_settings[m_index - 1].y;
			m_timer += m_time;
		}
		
		m_started = true;
	}

    public void Flip()
    {
        if (m_settings != null)
        {
            for (int i = 0; i < m_settings.Length; ++i)
            {
                m_settings[i].x *= -1f;
            }
        }

        // The current setting was read in Awake, before any flip.
        m_rotateAmmount *= -1f;
    }

	private void GameOver()
	{
		m_deathTime = m_timer;
		m_deathIndex = m_index;
		m_started = false;
	}
	
	private void RestartLevel()
	{
		// Only the timer is cleared; the index and rotation stay.
		m_timer = 0f;
	}
	
	private void LevelStarted()
    {
        m_started = true;
    }
	
	private void HandleCameraRestarted()
	{
		transform.rotation = m_initialRotation;
		
		m_triggered = false;
		
		m_started = false;
		
		m_timer = 0f;
		m_deathTime = 0f;
		
		// Set to 0 so that NextSetting loads the first entry and leaves m_index at 1.
		m_index = 0;
		NextSetting();
	}
	
	private void NextSetting()
	{
		// Wraps the cycle back to the first entry.
		if(m_index >= m_settings.Length)
		{
			m_index = 0;
		}
		
		m_rotateAmmount = m_settings[m_index].x;
		
		m_time = m_settings[m_index].y;
		
		m_index++;
	}

    private void CheckForTrigger()
	{
		if(!m_triggered)
		{
			if(m_parentLevel != null)
			{
				PlayerRotator player = LevelManager.Instance.GetPlayer();
				
				if(player != null)
				{
					if(player.GetRotatorPosition().y >= m_parentLevel.transform.position.y - MoveableObject.PLAYER_DISTANCE_AWAY_TRIGGER)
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

        m_timer += Time.deltaTime;

        // The turn uses the frame time directly, so one setting turns about rate times duration
        // degrees.
        float rotation = m_rotateAmmount * Time.deltaTime;

        transform.Rotate(new Vector3(0,0,-rotation));

        float t = m_timer / m_time;

        if(m_timer >= m_time)
        {
            // Subtracting instead of zeroing keeps the extra time. Example: m_time 2 and m_timer
            // 2.03 start the next setting 0.03 seconds in.
            m_timer -= m_time;
            
            t-=1f;

            NextSetting();
        }
    }
}
