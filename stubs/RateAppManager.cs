// Stand-in for the rate-app prompt: records the screen it would prompt on and shows nothing.
using Core.Utils;

namespace Core
{
    public class RateAppManager : MonoSingleton<RateAppManager>
    {
        public ScreenID PopupScreen { get; private set; }

        public void SetPopupScreen(ScreenID screen)
        {
            PopupScreen = screen;
        }
    }
}
