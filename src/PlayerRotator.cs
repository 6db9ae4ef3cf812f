/*
 * Drives the player: each frame while started and not completed it climbs at a speed scaled by the
 * game speed modifier and the tutorial factor, and turns m_rotatorTransform according to which
 * half of the screen the tracked finger is on. It builds the two balls from the equipped theme in
 * Awake and again whenever an item is equipped. GameOver records the position, and Revive puts the
 * player back there raised by the revive distance. It registers itself with the main camera's
 * CameraTracker in Awake and clears that in OnDestroy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerRotator : MonoBehaviour 
{
	[SerializeField] private Transform m_ball1Container;
	[SerializeField] private Transform m_ball2Container;

	private Ball m_ball1;
	private Ball m_ball2;

	private float m_rotateModifier = 70f;
	private float m_lerpModifier = 0.6f;

	/// <summary>
	/// Degrees per second of turn while touching, before the game speed modifier. Example: 61 with
	/// modifier 1.5 gives 91.5 degrees per second.
	/// </summary>
	private float m_tapToRotateAmmount = 61f;

	public Transform m_rotatorTransform;
	/// <summary>
	/// Taken from the theme in CreateBall; when false, Update resets the ball containers to
	/// identity rotation each frame.
	/// </summary>
	private bool m_shapeRotateWithPlayer = false;

	/// <summary>
	/// Set at each GameOver, then raised by the revive distance in Revive.
	/// </summary>
	private Vector3 m_deathPosition;

    private bool m_started = false;
    private bool m_completed = false;

	private float m_playerMoveSpeed = 1f;

    private Touch m_lastTouch;
	/// <summary>
	/// fingerId of the touch that steers; -1 means none is tracked.
	/// </summary>
	private int m_lastTouchFingerID = -1;

	/// <summary>
	/// Scales only the climb speed, not the turning.
	/// </summary>
	private float m_tutorialSpeedReduce = 1f;

    private void Awake()
    {
		GameEvents.LevelStarted += LevelStarted;
        GameEvents.GameOver += GameOver;
        GameEvents.RestartLevel += RestartLevel;
        GameEvents.Revive += Revive;
        GameEvents.LevelComplete += HandleLevelComplete;
        
        UIEvents.ItemEquipped += HandleItemEquipped;
        
        // This runs before CreateBall, so only colliders already under this object get radius 0.18
        // centred on their object; colliders on the balls instantiated below keep their own
        // settings.
        CircleCollider2D[] cols = GetComponentsInChildren<CircleCollider2D>();
        
        foreach(CircleCollider2D col in cols)
        {
            col.radius = 0.18f;
            col.offset = new Vector2(0f, 0f);
        }
		
		// Needs a main camera that carries a CameraTracker.
		CameraTracker cam = Camera.main.GetComponent<CameraTracker>();
		cam.SetCurrentPlayer(this);
		
		CreateBall();
    }

    private void HandleItemEquipped(InventoryItemAccessor itemInfo)
    {
        CreateBall();
    }

	public Vector3 GetRotatorPosition()
	{
		return transform.position;
	}

    private void CreateBall()
    {
        // Earlier ball instances are destroyed first, so equipping again replaces the balls
        // instead of adding more.
        if(m_ball1)
        {
            Destroy(m_ball1.gameObject);
        }

        if(m_ball2)
        {
            Destroy(m_ball2.gameObject);
        }

        BallThemeAccessor theme = TwoBallsThemeUtils.Instance.GetCurrentlyEquippedBall();
        m_shapeRotateWithPlayer = theme.m_rotateWithPlayer;
        m_ball1 = Instantiate<Ball>(theme.m_ballOne, m_ball1Container);
        m_ball2 = Instantiate<Ball>(theme.m_ballTwo, m_ball2Container);

        TwoBallsServerObject.Palette palette = TwoBallsPaletteManager.Instance.GetPalette(LevelManager.Instance.GetCurrentLevelIndex());

        // The palette for the current level index is applied only when one exists; otherwise the
        // prefabs keep their own look.
        if(palette != null)
        {
            m_ball1.ConfigureForPalette(palette);
            m_ball2.ConfigureForPalette(palette);
        }
    }

    public void SetTutorialSpeedReduce(float reduce)
    {
        m_tutorialSpeedReduce = reduce;
    }

	private void OnDestroy()
    {
		GameEvents.LevelStarted -= LevelStarted;
        GameEvents.GameOver -= GameOver;
        GameEvents.RestartLevel -= RestartLevel;
        GameEvents.Revive -= Revive;
        GameEvents.LevelComplete -= HandleLevelComplete;
        
        UIEvents.ItemEquipped -= HandleItemEquipped;
		
		Camera cam = Camera.main;
        if (cam != null)
        {
            CameraTracker camTrack = cam.GetComponent<CameraTracker>();
            if (camTrack)
            {
                camTrack.SetCurrentPlayer(null);
            }
        }
    }

	private void Revive()
	{
		TwoBallsServerObject.TwoBallsGameSettings settings = TwoBallsGameSettingsManager.Instance.GetGameSettings();
		
		// Raises the saved death position by the revive distance; since GameOver sets it again
		// each time, the offset is applied once per death.
		m_deathPosition.y += settings.gameOverSettings.reviveDistance;
		
		transform.rotation = Quaternion.identity;
		
		transform.position = m_deathPosition;
		
		m_started = true;
	}
	
	private void LevelStarted()
    {
        m_started = true;
    }
	
	private void GameOver()
	{
		m_started = false;
		
		m_deathPosition = transform.position;
	}
	
	private void RestartLevel()
	{
		m_started = false;
	}

    private void HandleLevelComplete()
    {
        m_completed = true;
    }
	
    private void Update()
    {
		if(!m_started)
		{
			return;
		}

        // After LevelComplete neither climbing nor steering happens.
        if(m_completed)
        {
            return;
        }

        TwoBallsServerObject.TwoBallsGameSettings settings = TwoBallsGameSettingsManager.Instance.GetGameSettings();
		
		// Climb for this frame. Example: speed 1, modifier 1.5, tutorial factor 0.5 and deltaTime
		// 0.02 give 0.015 units up.
		Vector3 moveVector = new Vector3(0, m_playerMoveSpeed * settings.gameplaySettings.gameSpeedModifier * m_tutorialSpeedReduce * Time.deltaTime, 0);
		
		Vector3 targetPosition = transform.position + moveVector;

		transform.position = targetPosition;
		
		if (Input.touchCount > 0)
        {
            // always test fingerIdx 0 first
            for (int i = 0; i < Input.touchCount; i++)
            {
				// this finger has finished happened, clear the last touch
				if(Input.touches[i].phase == TouchPhase.Ended && Input.touches[i].fingerId == m_lastTouchFingerID)
				{
					// This runs before the Began check, so a finger that begins later in the same
					// loop can take over at once.
					m_lastTouchFingerID = -1;
				}
				
				// you have touched down use this finger
				if(Input.touches[i].phase == TouchPhase.Began)
				{
					// When several fingers begin in one frame, the last one in the array is
					// tracked.
					m_lastTouchFingerID = Input.touches[i].fingerId;
				}
            }
			
			// we are touching, but not with the specific finger
			if(m_lastTouchFingerID == -1 && Input.touchCount > 1)
			{
				// Falls back to the first touch that is not ending, so a finger still held keeps
				// steering after the tracked one lifts.
				for (int i = 0; i < Input.touchCount; i++)
				{
					if(Input.touches[i].phase != TouchPhase.Ended)
					{
						m_lastTouchFingerID = Input.touches[i].fingerId;
						break;
					}
				}
			}
			
			if(m_lastTouchFingerID >= 0)
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					if(Input.touches[i].fingerId == m_lastTouchFingerID)
					{
						// Right half turns clockwise (negative z); left half turns anticlockwise.
						if(Input.touches[i].position.x > Screen.width * 0.5f)
						{
							m_rotatorTransform.Rotate(new Vector3(0, 0, -m_tapToRotateAmmount * settings.gameplaySettings.gameSpeedModifier * Time.deltaTime));
						}
						else
						{
							m_rotatorTransform.Rotate(new Vector3(0, 0, m_tapToRotateAmmount * settings.gameplaySettings.gameSpeedModifier * Time.deltaTime));
						}
						
						break;
					}
				}
			}
        }
		else
		{
			// With no touches at all, the tracked finger is forgotten.
			m_lastTouchFingerID = -1;		
		}
		
        if(!m_shapeRotateWithPlayer)
        {
            // Runs after the turn, so the balls keep a fixed world orientation while their
            // containers move round the rotator.
            m_ball1Container.rotation = Quaternion.identity;
            m_ball2Container.rotation = Quaternion.identity;
        }
    }
	
	public GameObject GetMovingObject()
	{
		return gameObject;
	}
	
	public float GetRotation()
	{
		// Euler z in degrees, as Unity reports it in the range 0 to 360.
		return m_rotatorTransform.rotation.eulerAngles.z;
	}
}
