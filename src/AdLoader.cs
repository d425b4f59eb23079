/// <summary>
/// Where the app's own store page is, as PelneVia.Rate opens it.
/// </summary>
public static class AdLoader
{
	public static string RateLinkANDROID
	{
		get { return "https://play.google.com/store/apps/details?id=" + PelneVia.pelneVia.packageName; }
	}
}
