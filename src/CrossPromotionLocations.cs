/// <summary>
/// Five named cross-promotion placement strings, held in static fields that any code can reassign.
/// </summary>
public static class CrossPromotionLocations
{
	public static string AMBIENT = "Ambient";
	public static string INTERSTITIAL = "Interstitial";
	public static string BANNER = "Banner";
	public static string BOOT_INTERS = "Boot";
	public static string FEATURE = "Feature";
}
