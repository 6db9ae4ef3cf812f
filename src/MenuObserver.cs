using System.Collections.Generic;
using Core.Utils;

/// <summary>
/// Records the last value of each menu trigger fired.
/// </summary>
public class MenuObserver : MonoSingleton<MenuObserver>
{
	public enum Triggers
	{
		COMPLETED_CHALLENGE = 0,
	}

	private Dictionary<Triggers, int> m_triggerValues = new Dictionary<Triggers, int>();

	public void FireTrigger(Triggers trigger, int value)
	{
		m_triggerValues[trigger] = value;
	}
}
