/*
 * Defines the plain config types the debug page and button read: text, action and text colour for
 * a button; label, content type and submit handler for an input field; and text, colour, size and
 * alignment for a text line. The menu calls AddProjectPages from Start, so that hook runs after
 * the Awake of every object loaded with the scene.
 */
using System;
using System.Collections.Generic;
using Core.Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Debug menu: a project adds its pages under the page holder in AddProjectPages.
/// </summary>
public class EllavioDebugMenu : BaseBehaviour
{
	public class DebugButtonConfig
	{
		public string text;
		public Action onPressed;
		public Color textColour;

		public DebugButtonConfig(string text, Action onPressed, Color buttonColour, Color textColour)
		{
			this.text = text;
			this.onPressed = onPressed;
			this.textColour = textColour;
		}
	}

	public class DebugInputFieldConfig
	{
		public string label;
		public InputField.ContentType contentType;
		/// <summary>
		/// Called with the field's text when its editing ends; EllavioDebugPage wires it to
		/// onEndEdit.
		/// </summary>
		public Action<string> onSubmit;

		public DebugInputFieldConfig(string label, InputField.ContentType contentType, Action<string> onSubmit)
		{
			this.label = label;
			this.contentType = contentType;
			this.onSubmit = onSubmit;
		}
	}

	public class DebugTextConfig
	{
		public string text;
		public Color colour;
		public int fontSize;
		public TextAnchor alignment;

		public DebugTextConfig(string text, Color colour, int fontSize, TextAnchor alignment)
		{
			this.text = text;
			this.colour = colour;
			this.fontSize = fontSize;
			this.alignment = alignment;
		}
	}

	/// <summary>
	/// The page prefab each project page is instantiated from.
	/// </summary>
	[SerializeField]
	protected GameObject m_debugPage;

	[SerializeField]
	protected GameObject m_pageHolder;

	protected List<EllavioDebugPage> m_pages = new List<EllavioDebugPage>();

	protected override void Start()
	{
		base.Start();
		AddProjectPages();
	}

	protected virtual void AddProjectPages()
	{
	}
}
