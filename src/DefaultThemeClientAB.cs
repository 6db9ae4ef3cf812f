using Kanga;

/// <summary>
/// AB test of the starting ball skin; each group is named after a ThemeType.
/// </summary>
public class DefaultThemeClientAB : ClientAB
{
    public enum ThemeType
    {
        STAR,
        SQUARE,
        DIAMOND,
        HEXAGON,
        BIRD,
        HEART,
        SPADE,
        RING
    }

    public static DefaultThemeClientAB Instance
    {
        get
        {
            return GetTypedInstance<DefaultThemeClientAB>();
        }
    }
}
