using System;
using Core.Utils;

public class DefaultThemeManager : MonoSingleton<DefaultThemeManager>
{
    /// <summary>
    /// The player's AB group name as a theme; a name that is no ThemeType gives HEXAGON.
    /// </summary>
    public DefaultThemeClientAB.ThemeType GetThemeType()
    {
        DefaultThemeClientAB.ThemeType themeType;
        if (Enum.TryParse(DefaultThemeClientAB.Instance.GetCurrentGroup().m_name, true, out themeType))
        {
            return themeType;
        }

        return DefaultThemeClientAB.ThemeType.HEXAGON;
    }
}
