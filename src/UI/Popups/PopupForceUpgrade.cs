/*
 * Popup type that adds nothing to PopupBase.
 */
namespace UI.Popups
{
	public class PopupForceUpgrade : PopupBase
	{
	}
}
