/*
 * Swings an object from its present rotation to a target z angle and back, once per setting, after
 * the player nears the parent level. Each m_settings entry is a target z angle in degrees and a
 * duration in seconds; NextSetting takes the current rotation as m_start and the target as m_end.
 * Update eases with sin(t·π), reaching m_end halfway through the duration and returning to m_start
 * at its end. Events are handled as in RotatingConstantObject, but the first setting and parent
 * level are read in Start.
 */
using UnityEngine;
using Core.Utils;

public class RotatingObject : BaseBehaviour 
{
	[SerializeField] Vector2[] m_settings;

	private bool m_started = false;
	private int m_index = 0;
	private float m_timer = 0f;
	private float m_time;
	private float m_deathTime;
	private int m_deathIndex;

	/// <summary>
	/// Rotation at the start of the current swing; each swing returns here.
	/// </summary>
	private Quaternion m_start;
	/// <summary>
	/// Absolute target rotation about z, built from the setting's x.
	/// </summary>
	private Quaternion m_end;
	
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
    }
    
    protected override void Start()
    {
        base.Start();
        
		m_initialRotation = transform.rotation;
		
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
		
		// The rewind is in seconds, not scaled by any speed. Example: reviveDistance 3 and
		// modifier 1.5 give 2 seconds.
		float revive = Mathf.Abs(settings.gameOverSettings.reviveDistance) / settings.gameplaySettings.gameSpeedModifier;
		
		m_timer = m_deathTime - revive;
		
		m_index = m_deathIndex;
		
		// Steps back through earlier settings, wrapping round the cycle, when the rewind exceeds
		// the current step. m_index is one past the step in progress.
		while(m_timer < 0f)
		{
			m_index = m_index > 1 ? m_index - 1 : m_settings.Length;
			// Only the target and duration change while rewinding; m_start keeps the rotation it
			// had before.
			m_end = Quaternion.Euler(0f, 0f, m_settings[m_index - 1].x);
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
    }
	
	private void GameOver()
	{
		m_deathTime = m_timer;
		m_deathIndex = m_index;
		m_started = false;
	}
	
	private void RestartLevel()
	{
		m_timer = 0f;
	}
	
	private void LevelStarted()
    {
        m_started = true;
    }
	
	private void HandleCameraRestarted()
	{
		transform.rotation = m_initialRotation;
		
		// No setting is loaded here; with m_time at 0, the first triggered Update finds t of at
		// least 1 and loads the first entry through NextSetting.
		m_start = m_initialRotation;
		
		m_started = false;
		
		m_index = 0;
		m_timer = 0f;
		m_time = 0f;
		m_deathTime = 0f;
		
		m_deathIndex = 0;
		
		m_triggered = false;
	}
	
	private void NextSetting()
	{
		if(m_index >= m_settings.Length)
		{
			m_index = 0;
		}

		// The swing starts from the current rotation, so a new setting carries on from wherever
		// the object is.
		m_start = transform.rotation;
		m_end = Quaternion.Euler(0f, 0f, m_settings[m_index].x);
		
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

        float t = m_timer / m_time;

        if(t >= 1f)
        {
            // The timer is zeroed, so any extra time from this frame is dropped.
            m_timer = 0f;

            t-=1f;

            NextSetting();
        }

        // Example: t 0.25 gives about 0.707 of the way to m_end, and t 0.5 gives m_end itself.
        t = Mathf.Sin(t * Mathf.PI);

        transform.rotation = Quaternion.Lerp(m_start, m_end, t);
    }
	
}
