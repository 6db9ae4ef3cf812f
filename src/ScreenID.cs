/// <summary>
/// Screens by index into TwoBallsScreenManager.ScreenNames.
/// </summary>
public enum ScreenID
{
    NONE,
    START_SCREEN,
    GAMEPLAY_SCREEN,
    SHOP_SCREEN
}
