/*
 * A debug page with an invincibility toggle, a level jump field, a title and a line showing the
 * current client group. The toggle state is a static flag, so it outlives page instances, and Ball
 * reads it before any death.
 */
using UnityEngine;
using UnityEngine.UI;
using static EllavioDebugMenu;
using Core.Utils;

public class TwoBallsDebugPage : EllavioDebugPage
{
	private EllavioDebugButton m_playerInvincibleButton;

	public static bool PlayerInvincible
	{
		get
		{
			return m_playerInvincible;
		}
	}
	private static bool m_playerInvincible = false;

	protected override void AddFunctionButtonsToList()
	{
		// The button starts as "Mortal", matching the flag's default of false, and
		// SetPlayerInvincible switches the label each time it flips the flag.
		m_playerInvincibleButton = CreateButton(new DebugButtonConfig("Mortal", SetPlayerInvincible, Color.white, Color.black));

		SetGroupText();
	}

	protected override void AddTextStringsToList()
	{
		m_debugText.Add(new DebugTextConfig("Two Balls Debug Page", Color.black, 14, TextAnchor.MiddleCenter));
	}

	protected override void AddInputFieldsToList()
	{
		m_inputFields.Add(new DebugInputFieldConfig("Go To Level", InputField.ContentType.IntegerNumber, GoToLevel));
	}

	private void GoToLevel(string value)
	{
		int level = 0;
		// A failed parse leaves the current level as it is; level 1 is index 0.
		if (int.TryParse(value, out level))
		{
			// No range check is applied, so the stored index is simply the input minus one. For
			// example, typing 5 stores 4. After saving, the level is loaded, the background is
			// recoloured and the screen stack is reset to the start screen.
			SaveDataManager.SetInt(BucketProgress.CURRENT_LEVEL, level - 1);
			LevelManager.Instance.LoadCurrentLevel();
			TwoBallsBootstrap.Instance.ApplyBackgroundColorFromPalette();
			TwoBallsScreenManager.ReplaceAllScreens(ScreenID.START_SCREEN);
		}
	}

	private void SetPlayerInvincible()
	{
		m_playerInvincible = !m_playerInvincible;
		// The label always shows the new state, so the button text and the static flag stay in
		// step.
		m_playerInvincibleButton.SetButtonText(m_playerInvincible ? "Immortal" : "Mortal");
	}

    private void SetGroupText()
    {
		Kanga.ClientAB.Group group = Kanga.ClientAB.Instance.GetCurrentGroup();
		// The group name is read when the buttons are built, so a later group change does not show
		// until the page is rebuilt.
		m_debugText.Add(new DebugTextConfig("Client AB Group: " + group.m_name, Color.black, 14, TextAnchor.MiddleCenter));
	}
}
