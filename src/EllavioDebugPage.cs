/*
 * Config names the page's GameObject, runs three hooks that a subclass uses to fill its lists,
 * then builds one child per text config and one per input-field config. The hooks run first, so
 * every config they add is built in the same call. Buttons have no list and are made at once by
 * CreateButton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A page of the debug menu: its buttons, texts and input fields are children of the page.
/// </summary>
public class EllavioDebugPage : MonoBehaviour
{
	protected List<EllavioDebugMenu.DebugTextConfig> m_debugText = new List<EllavioDebugMenu.DebugTextConfig>();
	protected List<EllavioDebugMenu.DebugInputFieldConfig> m_inputFields = new List<EllavioDebugMenu.DebugInputFieldConfig>();

	public void Config(string pageName)
	{
		name = pageName;

		AddFunctionButtonsToList();
		AddTextStringsToList();
		AddInputFieldsToList();

		foreach (EllavioDebugMenu.DebugTextConfig config in m_debugText)
		{
			Text text = CreateChild(config.text).AddComponent<Text>();
			text.text = config.text;
			text.color = config.colour;
			text.fontSize = config.fontSize;
			text.alignment = config.alignment;
		}

		// Each field's object is named after its label.
		foreach (EllavioDebugMenu.DebugInputFieldConfig config in m_inputFields)
		{
			GameObject fieldObject = CreateChild(config.label);
			fieldObject.AddComponent<Text>().text = config.label;

			InputField field = fieldObject.AddComponent<InputField>();
			field.contentType = config.contentType;
			// onEndEdit passes the final text, and it also fires when the field loses focus, not
			// only on submit.
			field.onEndEdit.AddListener(config.onSubmit.Invoke);
		}
	}

	protected virtual void AddFunctionButtonsToList()
	{
	}

	protected virtual void AddTextStringsToList()
	{
	}

	protected virtual void AddInputFieldsToList()
	{
	}

	protected EllavioDebugButton CreateButton(EllavioDebugMenu.DebugButtonConfig config)
	{
		EllavioDebugButton button = CreateChild(config.text).AddComponent<EllavioDebugButton>();
		button.Init(config);
		return button;
	}

	private GameObject CreateChild(string childName)
	{
		GameObject child = new GameObject(childName);
		// With worldPositionStays false the child keeps its local position, rotation and scale
		// rather than being adjusted to hold its world pose.
		child.transform.SetParent(transform, false);
		return child;
	}
}
