using System;
using UI;
using UnityEngine;

public class PopupBase : MonoBehaviour
{
	/// <summary>
	/// Instantiates the popup prefab at the Resources path on top of the screens.
	/// </summary>
	public static T ShowPopup<T>(string prefabPath, Action arg2 = null) where T : PopupBase
	{
		GameObject popupObject = Instantiate(Resources.Load<GameObject>(prefabPath), ScreenManager.Instance.GetCanvas().transform);
		Console.WriteLine("[popup] " + prefabPath);

		return popupObject.GetComponent<T>();
	}

	public void Close()
	{
		Destroy(gameObject);
	}
}
