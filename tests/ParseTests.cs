/*
 * Feeds Parse hand-written JSON and checks which fields land in DataInfo, RewardInfo and
 * InstallItem. Two tests cover full answers, one covers a part carrying ErrorCode, and one covers
 * empty, truncated or non-JSON input. In that last case each method has its own fallback: null, an
 * empty list, an object with null fields, or an empty string.
 */
using Xunit;

public class ParseTests
{
	[Fact]
	public void FullScreenReadsTheShareTextsAndTheRateCondition()
	{
		// The keys are spelled as the parser reads them, twiter_share included; picture holds two
		// names joined by a semicolon and is expected back unsplit.
		string json = "{\"appUrl\":\"market://details?id=com.other.one\",\"thumbnailUrl\":\"file:///promo.png\","
			+ "\"facebook_share\":{\"name\":\"N\",\"caption\":\"C\",\"description\":\"D\",\"link\":\"L\",\"picture\":\"a.png;b.png\"},"
			+ "\"twiter_share\":{\"message\":\"M\",\"picture\":\"t.png\"},\"facebook_invite\":{\"message\":\"I\"},"
			+ "\"number_level_passed_to_rate\":{\"rate_condition\":\"3\"}}";
		DataInfo info = new Parse().GetFullScreen(json);
		Assert.Equal("file:///promo.png", info.thumbnailUrl);
		Assert.Equal("a.png;b.png", info.facebook_share.picture);
		Assert.Equal("M", info.twiter_share.message);
		Assert.Equal("I", info.facebook_invite.message);
		Assert.Equal("3", info.number_level_passed_to_rate.rate_condition);
	}

	[Fact]
	public void FullScreenStopsAtAMissingPartAndKeepsWhatCameBefore()
	{
		// An ErrorCode inside facebook_share stops reading, so its later name stays null. The
		// appUrl read before it is kept, and the rate condition keeps its default of 5.
		DataInfo info = new Parse().GetFullScreen("{\"appUrl\":\"A\",\"facebook_share\":{\"ErrorCode\":\"1\",\"name\":\"skipped\"}}");
		Assert.Equal("A", info.appUrl);
		Assert.Null(info.facebook_share.name);
		Assert.Equal("5", info.number_level_passed_to_rate.rate_condition);
	}

	[Fact]
	public void InstallAppReadsTheRewardsAndTheApps()
	{
		// Numbers arrive as strings such as "7" and are expected back as ints; the item's url key
		// comes back as installUrl.
		string json = "{\"rating\":{\"coin\":\"7\",\"url\":\"R\"},\"watch_video\":{\"coin\":\"3\"},"
			+ "\"install_apps\":[{\"name\":\"A\",\"icon\":\"i.png\",\"url\":\"U\",\"coin\":\"12\",\"description\":\"D\"}]}";
		RewardInfo reward = new RewardInfo();
		string debug = null;
		InstallItem item = Assert.Single(new Parse().GetInstallApp(json, ref reward, ref debug));
		Assert.Equal(7, reward.rate_reward.coin);
		Assert.Equal("R", reward.rate_reward.url);
		Assert.Equal(3, reward.video_reward.coin);
		Assert.Equal(12, item.coin);
		Assert.Equal("U", item.installUrl);
	}

	[Fact]
	public void EmptyOrBrokenAnswersAreHandled()
	{
		Parse parse = new Parse();
		RewardInfo reward = new RewardInfo();
		string debug = null;
		// Empty and truncated input both give null for GetMoreApp. GetFullScreen gives null for
		// null input, but for non-JSON text it gives an object with a null appUrl.
		Assert.Null(parse.GetMoreApp("", "p"));
		Assert.Null(parse.GetMoreApp("[{\"appUrl\":", "p"));
		Assert.Null(parse.GetFullScreen(null));
		Assert.Null(parse.GetFullScreen("not json").appUrl);
		// GetInstallApp tells the two cases apart: empty input gives null, and broken JSON gives
		// an empty list.
		Assert.Null(parse.GetInstallApp("", ref reward, ref debug));
		Assert.Empty(parse.GetInstallApp("{broken", ref reward, ref debug));
		Assert.Equal("", parse.GetRateUrl("{broken"));
		Assert.Equal("S", parse.GetRateUrl("{\"url\":\"S\"}"));
	}
}
