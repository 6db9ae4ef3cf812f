/*
 * Maps screen IDs to prefab paths and forwards push, replace and replace-all requests to the
 * shared screen manager.
 */
using UI;
using Core.Utils;

public static class TwoBallsScreenManager
{
    #region Screen Setup

    // The order of the screen name's must match the order found in the ScreenID enum
    // Screen prefabs must have the same name as the screen name
    public static string[] ScreenNames = new string[] { "NONE",
           "Screens/SplashScreen", "Screens/GameplayScreen", "Screens/CustomiseScreen", null, null, null, null };

    /// <summary>
    /// A non-null entry here overrides the normal path for the same ID; all entries start null.
    /// </summary>
    public static string[] SeasonalScreenNames = new string[8];

    #endregion

    #region Screens

    public static Screen PushScreen(ScreenID screen, bool pushBehind = false)
    {
        string screenName = GetScreenName(screen);
        return ScreenManager.Instance.PushScreen(screenName, pushBehind);
    }

    public static Screen ReplaceScreen(ScreenID screen, bool pushBehind = false)
    {
        string screenName = GetScreenName(screen);
        return ScreenManager.Instance.ReplaceScreen(screenName, pushBehind);
    }

    public static void ReplaceAllScreens(ScreenID screen)
    {
        string screenName = GetScreenName(screen);
        ScreenManager.Instance.ReplaceAllScreens(screenName);
    }
    #endregion

    #region private methods

    /// <summary>
    /// Uses the enum's integer value as an index into both 8-entry arrays, so IDs must be below 8.
    /// For an ID of 3 with no seasonal entry this returns "Screens/CustomiseScreen"; an ID whose
    /// entries are both null returns "non-registered-screen".
    /// </summary>
    private static string GetScreenName(ScreenID screen)
    {
        int id = (int)screen;
        if (SeasonalScreenNames[id] != null)
        {
            return SeasonalScreenNames[id];
        }

        return ScreenNames[id] ?? "non-registered-screen";
    }

    #endregion
}
