public static class AdLoader
{
	public static string RateLinkANDROID = string.Empty;
}
