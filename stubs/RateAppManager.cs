// Stand-in for the rate-app prompt: it has nothing to show.
using Core.Utils;

namespace Core
{
    public class RateAppManager : MonoSingleton<RateAppManager>
    {
        public void SetPopupScreen(ScreenID screen)
        {
        }
    }
}
