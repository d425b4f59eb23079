/*
 * Shared coin-economy settings, all read as static members: PlayerPrefs key parts, analytics event
 * category names, reward amounts, popup animation names and delay, and booster costs. For example,
 * the install-app screen builds each per-app key as KEY_INSTALL plus the install URL, and sends
 * GETFREECOIN_CATELORY as the event category.
 */
using UnityEngine;
using UnityEngine.UI;

public struct CoinManager
{
    /// <summary>
    /// Prefix joined to an app's install URL to form its PlayerPrefs flag. A stored 1 means the
    /// reward was taken; 0 or absent means it is still offered.
    /// </summary>
    public const string KEY_INSTALL = "installed-";

    public const string GETFREECOIN_CATELORY = "get-free-coin-event";
    public const string SHOP_CATELORY = "Shop";
    public const string VIEWVIDEO_CATELORY = "View Video";
    public const string RATING_CATELORY = "Rating";
    public const string MORE_APP_CATELORY = "More App";
    public const string SOCIAL_CATELORY = "Social";

    public const int FREECOIN_RATING = 5;
    /// <summary>
    /// The first four names match the first four BOOSTER_PRICE entries by index.
    /// </summary>
    public static string[] KEYITEM = { "rainbow", "superaim", "superswap", "dragonegg", "none" };
    public const string KEY_COIN = "coin";
    public const string PROMOTION_LANTERN = "Promotion";
    public const string PROMOTION_RAINBOW = "Promo_Rainbow";
    public const string PROMOTION_SUPERAIM = "Promo_SuperAim";
    public const string PROMOTION_SUPERSWAP = "Promo_SuperSwap";
    public const string PROMOTION_DRAGONEGG = "Promo_DragonEgg";

    /// <summary>
    /// These rewards are static fields, not constants, so they can be reassigned at run time.
    /// </summary>
    public static int FREECOIN_INSTALL_APP = 5;
    public static int FREECOIN_WATCH_VIDEO = 1;

    public const float POPUP_DELAY_TIME = 1f;
    public const string POPUP_HIDE_ANIMATION = "HideCoinPopup";
    public const string POPUP_SHOW_ANIMATION = "OpenCoinPopup";
    
    public const int COST_RAINBOW = 20;
    public const int COST_SUPERAIM = 25;
    public const int COST_SUPERSWAP = 10;
    public const int COST_DRAGONEGG = 120;
    public const int COST_10EXTRA = 40;
    public const int COST_BLUE_LANTERN = 15;
    public const int COST_RED_LANTERN = 15;
    public const int COST_YELLOW_LANTERN = 15;
    public const int COST_GREEN_LANTERN = 15;

    /// <summary>
    /// Index 4 holds the 10-extra cost, and indices 5 to 8 hold the four lantern costs.
    /// </summary>
    public static int[] BOOSTER_PRICE = new int[9]
    {
        COST_RAINBOW,
        COST_SUPERAIM,
        COST_SUPERSWAP,
        COST_DRAGONEGG,
        COST_10EXTRA,
        COST_BLUE_LANTERN,
        COST_RED_LANTERN,
        COST_YELLOW_LANTERN,
        COST_GREEN_LANTERN
    };
    
    public static CoinManager action;
    public static string KEY_RATE;
    public Configurations.State gameState;
}
