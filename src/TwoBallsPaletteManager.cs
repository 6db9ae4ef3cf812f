/*
 * Typed singleton accessor for the shared palette manager, specialised to this game's server
 * palette type.
 */
using Core.Utils;
using Kanga;

public class TwoBallsPaletteManager : PaletteManager<TwoBallsServerObject.Palette>
{
    #region Static Variables

    public static TwoBallsPaletteManager Instance
    {
        get
        {
            return GetTypedInstance<TwoBallsPaletteManager>();
        }
    }

    #endregion
}
