/*
 * Drives the next-level indicator: on level completion it fades the indicator image to white and
 * plays a flash animation, and at Start it sets the label and backing to white and puts the
 * animator back in its default state. The completion handler is attached in Awake and detached in
 * OnDestroy, so it also fires while the object is inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUI : Core.Utils.BaseBehaviour 
{
	
	private const string ANIM_LEVELCOMPLETEFLASH = "LevelCompleteFlash";
	private const string ANIM_DEFAULT = "Default";

	[SerializeField]
	private Image m_fill;
	[SerializeField]
	private Text m_level;
	[SerializeField]
	private Text m_nextLevel;
	[SerializeField]
	private UI.UIAnimator m_nextLevelAnim;
	[SerializeField]
	private Image m_nextLevelImage;
	[SerializeField]
	private Image m_nextLevelBackingImage;

	protected override void Awake ()
	{
		base.Awake ();
		// Subscribing in Awake rather than OnEnable lets completion be heard while the object is
		// inactive, a case the handler covers.
		GameEvents.LevelComplete += HandleLevelComplete;
	}

	void HandleCustomiseScreenClosed ()
	{
		gameObject.SetActive (true);
	}

	void HandleCustomiseScreenOpened ()
	{
		gameObject.SetActive (false);
	}


	/// <summary>
	/// Each reference is null-checked, so any of them can be left unassigned in the inspector.
	/// </summary>
	private void HandleRestart(bool value)
	{
		if (m_nextLevelImage) 
		{
		}

		if (m_nextLevel) 
		{
			m_nextLevel.color = Color.white;
		}

		if(m_nextLevelBackingImage) 
		{
			m_nextLevelBackingImage.color = Color.white;
		}

		if (m_nextLevelAnim) 
		{
			m_nextLevelAnim.PlayAnimation(ANIM_DEFAULT, null, 0f, false);
		
		}
	}

	void HandleLevelComplete ()
	{
	
		// Fades the next-level image from its current colour to white over half a second, or sets
		// white at once while inactive, where no coroutine can run; m_nextLevelImage and
		// m_nextLevelAnim must be assigned or this throws.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine( GraphicUtils.ChangeColorInTime (m_nextLevelImage, m_nextLevelImage.color, Color.white, Ease.Type.LINEAR, 0.5f, 0f));
		}
		else
		{
			m_nextLevelImage.color = Color.white;
		}
		m_nextLevelAnim.PlayAnimation (ANIM_LEVELCOMPLETEFLASH, null, 0f, false);
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		// Detaching here stops the static event from keeping and calling a destroyed component.
		GameEvents.LevelComplete -= HandleLevelComplete;
	}

	private void HandleGameStarted()
	{
		SetLevelNumbers ();
	}

	private void SetLevelNumbers()
	{
		
	}

	protected override void Start ()
	{
		base.Start ();
		SetLevelNumbers ();
		HandleRestart (false);
	}


	protected override void Update ()
	{
		base.Update ();
	}
}
