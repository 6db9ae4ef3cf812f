/*
 * Singleton taking a Triggers value, of which COMPLETED_CHALLENGE is the only one, together with
 * an integer.
 */
using Core.Utils;

public class MenuObserver : MonoSingleton<MenuObserver>
{
	public enum Triggers
	{
		COMPLETED_CHALLENGE = 0,
	}

	public void FireTrigger(Triggers trigger, int value)
	{
	}
}
