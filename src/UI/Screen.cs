/*
 * Base UI behaviour that gives subclasses a UIAnimator assigned in the inspector.
 */
using Core.Utils;
using UnityEngine;

namespace UI
{
	public class Screen : BaseBehaviour
	{
		[SerializeField]
		protected UIAnimator m_uiAnimator;
	}
}
