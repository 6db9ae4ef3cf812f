/// <summary>
/// PlayerHandler subclass whose static Instance returns the shared instance, typed as
/// TwoBallsPlayerHandler, through GetTypedInstance.
/// </summary>
public class TwoBallsPlayerHandler : PlayerHandler
{
    public static TwoBallsPlayerHandler Instance
    {
        get
        {
            return GetTypedInstance<TwoBallsPlayerHandler>();
        }
    }
}
