namespace Configurations
{
	/// <summary>
	/// The store's items, in the order of CoinManager.BOOSTER_PRICE and SpriteManager.descs.
	/// </summary>
	public enum BoosterItem
	{
		RAINBOW,
		SUPERAIM,
		SUPERSWAP,
		DRAGONEGG,
		_10EXTRA,
		LANDTERNFILL_BLUE,
		LANDTERNFILL_RED,
		LANDTERNFILL_YELLOW,
		LANDTERNFILL_GREEN
	}

	/// <summary>
	/// What the menus of a scene are doing, as HomeScene.state and CoinManager.gameState hold it.
	/// </summary>
	public enum State
	{
		NOTHING,
		FULLSCREEN,
		MOREAPP,
		SHOPPING,
		GETFREECOIN,
		WARNING,
		DELAY,
		PLAYING
	}

	/// <summary>
	/// The scenes by their build index.
	/// </summary>
	public enum Scene
	{
		Splash = 0,
		Home = 1,
		LevelSelect = 2,
		Transition = 3,
		Play = 4
	}
}
