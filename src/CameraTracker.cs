/*
 * Positions the camera each LateUpdate relative to the player's moving object, at a fixed z and a
 * y offset. It has four mutually exclusive modes checked in priority order: a timed glide back
 * after a restart, a constant climb during level completion, a timed glide from a reset point
 * after completion, and plain following. The two timed modes end by sending a GameEvents
 * notification. Nothing moves until SetCurrentPlayer supplies a rotator.
 */
using UnityEngine;
using Core.Utils;

public class CameraTracker : BaseBehaviour {

    [SerializeField] private float m_restartSpeed = 20.0f;
    [SerializeField] private float m_levelCompleteSpeed = 20.0f;
	[SerializeField] private float m_yPosOffset = -10.0f;

	private PlayerRotator m_playerRotator;
	private float m_fDefaultZPos;
	private bool m_restartMode;
	private Vector3 m_restartModeStartPosition;
	private float m_restartModeTimer;
	private float m_restartModeTimerModifier;
	private bool m_levelCompleteMode;
	private bool m_levelCompleteFinishMode;

    protected override void Awake()
    {
        base.Awake();

		m_fDefaultZPos = transform.position.z;
    }

	/// <summary>
	/// A null player is ignored, which keeps the previous rotator.
	/// </summary>
	public void SetCurrentPlayer(PlayerRotator player)
    {
		if(player)
        {
			m_playerRotator = player;
		}
	}

	public void SetAsRestartMode(){
		m_restartMode = true;
		m_restartModeTimer = 0.0f;
		// get current player
		Vector3 pos = m_playerRotator.GetMovingObject().transform.position;
		// change so z stays the same
		pos.z = m_fDefaultZPos;
		pos.y = pos.y + m_yPosOffset;
		// The modifier is speed over distance, so the glide lasts distance / speed seconds. For
		// example, a distance of 40 at speed 20 gives a modifier of 0.5, which is a 2 second
		// glide.
		m_restartModeTimerModifier = m_restartSpeed / Mathf.Abs (pos.y - transform.position.y);
		m_restartModeStartPosition = transform.position;
	}

	public void DoLevelCompleteTransition()
    {
		// The climb continues until LevelCompleteTransitionFinished is called, and nothing in this
		// class stops it on its own.
		m_levelCompleteMode = true;
	}

	public void LevelCompleteTransitionFinished()
    {
		// reset camera pos
		Vector3 pos = Vector3.zero;
		pos.z = m_fDefaultZPos;
		// The camera snaps to (0, −5) at the default z before gliding to the player.
		pos.y = pos.y - 5.0f;
		transform.position = pos;

		m_levelCompleteMode = false;
		m_levelCompleteFinishMode = true;
		m_restartModeStartPosition = pos;
		m_restartModeTimer = 0.0f;
		// A fixed modifier of 3 makes the glide last about one third of a second, whatever the
		// distance.
		m_restartModeTimerModifier = 3.0f;
	}

	private void LateUpdate () {
		if (m_playerRotator != null)
        {
			if (m_restartMode) {
				m_restartModeTimer += Time.deltaTime * m_restartModeTimerModifier;
				if (m_restartModeTimer >= 1.0f) {
					m_restartMode = false;
					// The event fires in the frame where the timer reaches 1, before that frame's
					// final position is applied.
					GameEvents.SendCameraRestartedEvent ();
				}

				Vector3 pos = m_playerRotator.GetMovingObject().transform.position;
				pos.z = m_fDefaultZPos;
				pos.y = pos.y + m_yPosOffset;

				// The target is recomputed every frame, so the glide follows a player that is
				// still moving. Vector3.Lerp clamps t, so a timer past 1 lands exactly on the
				// target.
				pos = Vector3.Lerp (m_restartModeStartPosition, pos, m_restartModeTimer);

				transform.position = pos;
			} else if (m_levelCompleteMode) {
				float deltaY = m_levelCompleteSpeed * Time.deltaTime;

				Vector3 pos = transform.position;
				pos.z = m_fDefaultZPos;

				// The climb speed is in world units per second, independent of frame rate.
				pos.y = pos.y + deltaY;

				transform.position = pos;
				
			} else if (m_levelCompleteFinishMode) {
				m_restartModeTimer += Time.deltaTime * m_restartModeTimerModifier;
				if (m_restartModeTimer >= 1.0f) {
					m_levelCompleteFinishMode = false;
					GameEvents.SendCameraFinishedLevelCompleteEvent ();
				}

				Vector3 pos = m_playerRotator.GetMovingObject().transform.position;
				pos.z = m_fDefaultZPos;
				pos.y = pos.y + m_yPosOffset;

				pos = Vector3.Lerp (m_restartModeStartPosition, pos, m_restartModeTimer);

				transform.position = pos;
			} else {
				Vector3 pos = transform.position;
				pos.z = m_fDefaultZPos;
				// set camera to be the same position as the player
				Vector3 playerPos = m_playerRotator.GetMovingObject().transform.position;
				playerPos.z = m_fDefaultZPos;
				playerPos.y = playerPos.y + m_yPosOffset;

				// The camera copies the player's x and snaps to the offset position without
				// smoothing.
				transform.position = playerPos;
			}
		}

	}
}
