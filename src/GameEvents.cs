/*
 * A static event hub: each Send method calls its event's subscribers synchronously if there are
 * any, and does nothing when the event has no subscribers. Because the events are static,
 * subscribers outlive scene changes unless they unsubscribe, as Ball and Block do in OnDestroy.
 */
using UnityEngine;

public class GameEvents : MonoBehaviour {

    public delegate void BasicDelegate();
    public delegate void FloatDelegate(float value);
    public delegate void IntDelegate(int value);

    public static event BasicDelegate RestartLevel;
    public static void SendRestartLevelEvent()
    {
        // The null check is needed because raising an event with no subscribers would throw
        // NullReferenceException.
        if (RestartLevel != null)
        {
            RestartLevel();
        }
    }

    public static event BasicDelegate LevelComplete;
	public static void SendLevelCompleteEvent()
	{
		if (LevelComplete != null) {
			LevelComplete ();
		}
	}

	public static event BasicDelegate CameraFinishedLevelComplete;
	public static void SendCameraFinishedLevelCompleteEvent()
	{
		if(CameraFinishedLevelComplete != null)
        {
			CameraFinishedLevelComplete();
		}
	}

	public static event BasicDelegate GameOver;
	public static void SendGameOverEvent()
	{
		// Handlers run in subscription order within this call, so the sender continues only after
		// all of them return.
		if (GameOver != null) {
			GameOver ();
		}
	}

	public static event BasicDelegate Revive;
	public static void SendReviveEvent()
	{
		if (Revive != null) {
			Revive ();
		}
	}
		
	public static event BasicDelegate LevelStarted;
	public static void SendLevelStartedEvent()
    {
		if (LevelStarted != null) {
			LevelStarted ();
		}
	}

	public static event BasicDelegate CameraRestarted;
	/// <summary>
	/// CameraTracker raises this when its restart glide completes, and Block listens for it to
	/// close its gates.
	/// </summary>
	public static void SendCameraRestartedEvent(){
		if (CameraRestarted != null) {
			CameraRestarted ();
		}
	}


}
