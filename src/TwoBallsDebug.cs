using UnityEngine;

public class TwoBallsDebug : EllavioDebugMenu
{
	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Instantiates the debug page prefab under the page holder, adds the game's page script,
	/// titles it, and registers it with the menu.
	/// </summary>
	protected override void AddProjectPages()
	{
		GameObject page = Instantiate(m_debugPage, m_pageHolder.transform);

		TwoBallsDebugPage debugPageScript = page.AddComponent<TwoBallsDebugPage>();
		debugPageScript.Config("TwoBalls");
		m_pages.Add(debugPageScript);
	}
}
