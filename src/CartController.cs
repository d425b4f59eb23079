/*
 * Runs a coin shop overlay. It keeps every coin label in step with the total saved in PlayerPrefs,
 * deducts coins for boosters, extra shots and lantern refills, and credits rewarded-video and
 * rating coins. Each popup change plays a hide animation, waits, and only then swaps which child
 * popup is active. During the wait the scene's state holder is set to DELAY; that holder is
 * HomeScene.home.state or CoinManager.action.gameState, chosen by the loaded scene index (Home,
 * LevelSelect, Play). IndexPopup and popupidx record which popup was left, so closing the warning
 * or free-coin popup can return to it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ChartboostSDK;

public class CartController : MonoBehaviour
{
		/// <summary>
		/// Set in Start, so it refers to whichever cart instance started most recently.
		/// </summary>
		public static CartController cartcontroller;

		/// <summary>
		/// Besides the Inspector value, this is fetched from the main camera by Warning and
		/// ShowFreeCoinPopup when the LevelSelect scene is loaded.
		/// </summary>
		public LevelSelectController levelSelectController;
		/// <summary>
		/// Start writes labels into children 2 and 3 of the rateApp, watchVideo, chartboost and
		/// adcolony buttons, and into the first child of child 4. Each of those must carry a Text
		/// component.
		/// </summary>
		public Button rateApp;
		public Button watchVideo;
		public Button chartboost;
		public Button adcolony;
		public Button installApp;

		public GameObject StorePopup;
		public GameObject PopUp;
		public GameObject GetFreeCoinPopup;
		public GameObject NotEnoughPopup;
		public GameObject _10ExtraPopup;
		public GameObject ConfirmPopup;

		public GameObject BuyBoosterPopup;
		/// <summary>
		/// Every label here shows the same number. Start hands this same array to the three
		/// video-ad controllers so they can update it too.
		/// </summary>
		public Text[] coinNumbers;
		/// <summary>
		/// Label i shows CoinManager.BOOSTER_PRICE[i], so this array must not be longer than that
		/// price table.
		/// </summary>
		public Text[] ItemPrices;
		public BoosterTextCount boosterTextCount;
		public BoosterManager booster;

		public Text txtPrice10Extra;

		/// <summary>
		/// Cached by SetTextItem from PlayerPrefs. BuyItem reads these counts after BuyChecker has
		/// incremented the stored count and refreshed them, so they already include the item just
		/// bought.
		/// </summary>
		private int rainbowCount;
		private int superAimCount;
		private int superSwapCount;
		private int dragonEggCount;

		//buy booster
		public Configurations.BoosterItem item;
		public Image icon;
		public Text price;
		public Text desc;

		//rewarded datas
		private int popupidx = -1;

		/// <summary>
		/// Set by videoViewed only when the whole video was watched. adFinished consumes it, so
		/// each full view pays once.
		/// </summary>
		private bool isAddCoin = false;
		/// <summary>
		/// Holds the running count-up animation so a second AddCoin can stop it before starting its
		/// own.
		/// </summary>
		private Coroutine incCoins;

		/// <summary>
		/// Records which popup was hidden when the warning opened: 0 is the store in Play, 1 the
		/// 10-extra popup, 2 the level-select confirm-play popup, 3 the store in LevelSelect, and
		/// 10 the buy-booster popup. The close paths branch on these values.
		/// </summary>
		private int IndexPopup = 0;

		/// <summary>
		/// Shares the coin labels with the ad controllers before setting any values. It then loads
		/// the saved total and prices, decides which reward buttons are visible, subscribes to
		/// Vungle, and fills in button texts and booster counts.
		/// </summary>
		void Start ()
		{
				cartcontroller = this;
				PelneVia.pelneVia.VideoAds.CoinText = coinNumbers;
				ChartBoostController.control.CoinText = coinNumbers;
				AdColonyController.control.CoinText = coinNumbers;

				//Init Coin
				int coin = PlayerPrefs.GetInt (CoinManager.KEY_COIN, 0);
				SetcoinNumber (coin);

				//Init Item Prices
				SetItemPrices ();

				SetEnableButton ();

				// Removing before adding keeps this instance's handler registered at most once on
				// the static event. OnDestroy removes it again.
				Vungle.onCachedAdAvailableEvent -= onCachedAdAvailable;
				Vungle.onCachedAdAvailableEvent += onCachedAdAvailable;

				// The rate button shows the rate_reward amount. The three video buttons below all
				// show video_reward.coin.
				rateApp.transform.GetChild (4).GetChild (0).GetComponent<Text> ().text = PelneVia.pelneVia.rewardInfo.rate_reward.coin.ToString ();
				rateApp.transform.GetChild (2).GetComponent<Text> ().text = "Rate App";
				rateApp.transform.GetChild (3).GetComponent<Text> ().text = "Rate App to get " + PelneVia.pelneVia.rewardInfo.rate_reward.coin.ToString () + " coins";

				watchVideo.transform.GetChild (4).GetChild (0).GetComponent<Text> ().text = PelneVia.pelneVia.rewardInfo.video_reward.coin.ToString ();
				watchVideo.transform.GetChild (2).GetComponent<Text> ().text = "Watch video";
				watchVideo.transform.GetChild (3).GetComponent<Text> ().text = "Watch video to get " + PelneVia.pelneVia.rewardInfo.video_reward.coin.ToString () + " coins";

				chartboost.transform.GetChild (4).GetChild (0).GetComponent<Text> ().text = PelneVia.pelneVia.rewardInfo.video_reward.coin.ToString ();
				chartboost.transform.GetChild (2).GetComponent<Text> ().text = "Watch video";
				chartboost.transform.GetChild (3).GetComponent<Text> ().text = "Watch video to get " + PelneVia.pelneVia.rewardInfo.video_reward.coin.ToString () + " coins";

				adcolony.transform.GetChild (4).GetChild (0).GetComponent<Text> ().text = PelneVia.pelneVia.rewardInfo.video_reward.coin.ToString ();
				adcolony.transform.GetChild (2).GetComponent<Text> ().text = "Watch video";
				adcolony.transform.GetChild (3).GetComponent<Text> ().text = "Watch video to get " + PelneVia.pelneVia.rewardInfo.video_reward.coin.ToString () + " coins";

				SetTextItem ();

		}

		private void SetcoinNumber (int coins)
		{
				for (int i = 0; i < coinNumbers.Length; i++) {
						coinNumbers [i].text = coins.ToString ();
				}
		}

		private void SetItemPrices ()
		{
				for (int i = 0; i < ItemPrices.Length; i++) {
						ItemPrices [i].text = CoinManager.BOOSTER_PRICE [i].ToString ();
				}
		}


		/// <summary>
		/// With no network, all four reward buttons are hidden. With a network, the three video
		/// buttons are only re-evaluated when the video reward is positive; otherwise they keep
		/// their current active state.
		/// </summary>
		private void SetEnableButton ()
		{
				if (IsInternetConnection ()) {
						if (PelneVia.pelneVia.rewardInfo.video_reward.coin > 0) {
								if (Vungle.isAdvertAvailable ()) {
										watchVideo.gameObject.SetActive (true);
								} else {
										watchVideo.gameObject.SetActive (false);
								}
								// The cache request is made on every call, so a later call, such
								// as the next OpenFreeCoinPopup, can find a video ready even if
								// this check fails.
								Chartboost.cacheRewardedVideo (CBLocation.Default);
								if (Chartboost.hasRewardedVideo (CBLocation.Default)) {
										chartboost.gameObject.SetActive (true);
								} else {
										chartboost.gameObject.SetActive (false);

								}

								if (AdColony.IsV4VCAvailable (AdColonyController.control.zoneID)) {
										adcolony.gameObject.SetActive (true);
								} else {
										adcolony.gameObject.SetActive (false);
								}


						}

						// The rate button shows only when three conditions hold: the player has
						// not rated yet, a rate URL exists, and the reward is positive.
						if (!Utilities.PlayerPrefs.GetBool ("Rated", false) && !string.IsNullOrEmpty (PelneVia.pelneVia.rewardInfo.rate_reward.url) && PelneVia.pelneVia.rewardInfo.rate_reward.coin > 0) {
								rateApp.gameObject.SetActive (true);
								rateApp.interactable = true;
						} else {
								rateApp.gameObject.SetActive (false);
						}
				} else {
						rateApp.gameObject.SetActive (false);
						watchVideo.gameObject.SetActive (false);
						adcolony.gameObject.SetActive (false);
						chartboost.gameObject.SetActive (false);


				}
		}

		void OnDestroy ()
		{
				Vungle.onCachedAdAvailableEvent -= onCachedAdAvailable;
		}

		/// <summary>
		/// Runs every frame. While any Chartboost view is on screen, all four reward buttons are
		/// locked. Otherwise they are unlocked again, which overrides interactable values set
		/// elsewhere. The rate button stays locked once "Rated" is saved.
		/// </summary>
		void Update ()
		{
				if (ChartBoostController.control.isAnyViewVisible ()) {
						rateApp.interactable = false;
						watchVideo.interactable = false;
						adcolony.interactable = false;
						chartboost.interactable = false;

				} else {

						rateApp.interactable = !Utilities.PlayerPrefs.GetBool ("Rated", false);
						watchVideo.interactable = true;

						adcolony.interactable = true;
						chartboost.interactable = true;
				}
		}

		//chartboost events
		public void PlayChartBoostVideo ()
		{
				Chartboost.showRewardedVideo (CBLocation.Default);
		}

		/// <summary>
		/// When no AdColony video is available, this reconfigures AdColony with the zone instead of
		/// playing anything, so the player has to tap again once a video has loaded.
		/// </summary>
		public void PlayAdColonyVideo ()
		{
				if (!AdColony.IsV4VCAvailable (AdColonyController.control.zoneID)) {
						Debug.Log ("PlayAdColony: False");
						AdColony.Configure (AdColonyController.control.version, AdColonyController.control.appID, new string[] { AdColonyController.control.zoneID });
				} else {
						Debug.Log ("PlayAdColony:True");
						AdColony.ShowV4VC (false, AdColonyController.control.zoneID);
				}
		}

		//vungle events
		public void PlayVideo ()
		{
				PelneVia.pelneVia.VideoAds.StartVideo ();
		}

		/// <summary>
		/// Only an exact match of watched time and total duration earns the reward. A skipped or
		/// partial view leaves isAddCoin false.
		/// </summary>
		public void videoViewed (double timeWatched, double totalDuration)
		{
				if (timeWatched == totalDuration) {
						isAddCoin = true;
				}
		}

		public void onCachedAdAvailable ()
		{
				watchVideo.interactable = true;
		}

		public void adStarted ()
		{

		}

		/// <summary>
		/// Credits through the shared VideoAds.AddCoin, then clears the flag so a later adFinished
		/// without a full view pays nothing.
		/// </summary>
		public void adFinished ()
		{
				if (isAddCoin) {
						PelneVia.pelneVia.VideoAds.AddCoin (PelneVia.pelneVia.rewardInfo.video_reward.coin);
						isAddCoin = false;
				}
		}

		/// <summary>
		/// Saves the new total at once, but the labels start from the old total and count up. For
		/// example, 100 coins plus 20 saves 120 immediately, while the labels step 101 to 120 over
		/// about two seconds. A zero or negative amount leaves the labels at the old total.
		/// </summary>
		public void AddCoin (int coin)
		{
				int _coin = PlayerPrefs.GetInt (CoinManager.KEY_COIN, 0);
				PlayerPrefs.SetInt (CoinManager.KEY_COIN, _coin + coin);
				SetcoinNumber (_coin);
				if (incCoins != null)
						StopCoroutine (incCoins);
				incCoins = StartCoroutine (IEIncCoins (coin, _coin));
		}

		/// <summary>
		/// Unlike BuyChecker, this subtracts without comparing against the balance, and the labels
		/// jump straight to the new total.
		/// </summary>
		public void MinusCoin (int coin)
		{
				int _coin = PlayerPrefs.GetInt (CoinManager.KEY_COIN, 0);
				_coin -= coin;
				PlayerPrefs.SetInt (CoinManager.KEY_COIN, _coin);
				SetcoinNumber (_coin);
		}

		public void ClosePopup ()
		{
				// Acts only in the Play scene. Gameplay is held in DELAY for the 0.5 s hide
				// animation and set back to PLAYING after the cart is hidden.
				if (Application.loadedLevel == (int)Configurations.Scene.Play) {
						CoinManager.action.gameState = Configurations.State.DELAY;
						StartCoroutine (IEClosePopup ());
				}
		}

		private IEnumerator IEClosePopup ()
		{
				StorePopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
				yield return new WaitForSeconds (0.5f);
				gameObject.SetActive (false);
				CoinManager.action.gameState = Configurations.State.PLAYING;
		}





		public void BuyRainbow ()
		{
				BuyItem (Configurations.BoosterItem.RAINBOW);
		}

		public void BuySuperAim ()
		{
				BuyItem (Configurations.BoosterItem.SUPERAIM);
		}

		public void BuySuperSwap ()
		{
				BuyItem (Configurations.BoosterItem.SUPERSWAP);
		}

		public void BuyDragon ()
		{
				BuyItem (Configurations.BoosterItem.DRAGONEGG);
		}

		public void Buy10Extra ()
		{
				BuyItem (Configurations.BoosterItem._10EXTRA);
		}

		/// <summary>
		/// Buys whatever item the last ShowBuyBoosterPopup stored in the item field.
		/// </summary>
		public void BuyBooster ()
		{
				BuyItem (item);
		}

		/// <summary>
		/// Reads the item from the given BoosterItem component, which lets a UI button pass its own
		/// item.
		/// </summary>
		public void BuyBooster (BoosterItem bi)
		{
				BuyItem (bi.item);
		}

		/// <summary>
		/// Each PlayerPrefs key is looked up in CoinManager.KEYITEM by the enum's integer value, so
		/// KEYITEM's order must match the BoosterItem enum. Missing keys show as 0.
		/// </summary>
		public void SetTextItem ()
		{
				superSwapCount = PlayerPrefs.GetInt (CoinManager.KEYITEM [(int)Configurations.BoosterItem.SUPERSWAP], 0);
				rainbowCount = PlayerPrefs.GetInt (CoinManager.KEYITEM [(int)Configurations.BoosterItem.RAINBOW], 0);
				dragonEggCount = PlayerPrefs.GetInt (CoinManager.KEYITEM [(int)Configurations.BoosterItem.DRAGONEGG], 0);
				superAimCount = PlayerPrefs.GetInt (CoinManager.KEYITEM [(int)Configurations.BoosterItem.SUPERAIM], 0);
				
				boosterTextCount.superswapCount.text = superSwapCount.ToString ();
				boosterTextCount.rainbowCount.text = rainbowCount.ToString ();
				boosterTextCount.dragoneggCount.text = dragonEggCount.ToString ();
				boosterTextCount.superaimCount.text = superAimCount.ToString ();
		}

		/// <summary>
		/// Every case gates its effect on BuyChecker, which both deducts the cost and increments
		/// the stored count, so nothing below runs when coins are short. Enum values without a case
		/// do nothing.
		/// </summary>
		void BuyItem (Configurations.BoosterItem item)
		{
				switch (item) {
				case Configurations.BoosterItem.SUPERSWAP:
						if (BuyChecker (CoinManager.COST_SUPERSWAP, CoinManager.KEYITEM [(int)Configurations.BoosterItem.SUPERSWAP])) {
								// superSwapCount was just refreshed by SetTextItem inside
								// BuyChecker, so this writes back the same incremented value.
								PlayerPrefs.SetInt (CoinManager.KEYITEM [(int)Configurations.BoosterItem.SUPERSWAP], superSwapCount); 
								// The in-game booster display is updated only when a
								// BoosterManager is assigned.
								if (booster != null) {
										booster.UpdateBoosterItem (booster.superSwap, superSwapCount);
										booster._superSwapCount = superSwapCount; 
								}
								PelneVia.pelneVia.SendEvent ("Buy Item SUPER_SWAP", CoinManager.SHOP_CATELORY);
						}

						break;
				case Configurations.BoosterItem.RAINBOW:
						if (BuyChecker (CoinManager.COST_RAINBOW, CoinManager.KEYITEM [(int)Configurations.BoosterItem.RAINBOW])) {
								if (booster != null) {
										booster.UpdateBoosterItem (booster.rainBow, rainbowCount);
										booster._rainbowCount = rainbowCount;
								}
								PelneVia.pelneVia.SendEvent ("Buy Item RAINBOW", CoinManager.SHOP_CATELORY);
						}
						break;
				case Configurations.BoosterItem.DRAGONEGG:
						if (BuyChecker (CoinManager.COST_DRAGONEGG, CoinManager.KEYITEM [(int)Configurations.BoosterItem.DRAGONEGG])) {
								if (booster != null) {
										booster.UpdateBoosterItem (booster.dragonBubble, dragonEggCount);
										booster._dragonEggCount = dragonEggCount;
								}
								PelneVia.pelneVia.SendEvent ("Buy Item EAGLE_EGG", CoinManager.SHOP_CATELORY);
						}
						break;
				case Configurations.BoosterItem.SUPERAIM:
						if (BuyChecker (CoinManager.COST_SUPERAIM, CoinManager.KEYITEM [(int)Configurations.BoosterItem.SUPERAIM])) {
								if (booster != null) {
										booster.UpdateBoosterItem (booster.superAim, superAimCount);
										booster._superAimCount = superAimCount;
								}
								PelneVia.pelneVia.SendEvent ("Buy Item SUPER_AIM", CoinManager.SHOP_CATELORY);
						}
						break;
				case Configurations.BoosterItem._10EXTRA:
						// The 10-extra and lantern cases pass KEYITEM[4] as their inventory key.
						// BuyChecker skips the inventory increment only when the key equals
						// "none".
						if (BuyChecker (CoinManager.COST_10EXTRA, CoinManager.KEYITEM [4])) {
								// The shots are added before the popup swap, so they take effect
								// even if the confirm animation is interrupted.
								GameplayController.AddExtraShoot (10);
								StartCoroutine (OpenConfirmPopup ());
								PelneVia.pelneVia.SendEvent ("Buy Item 10 EXTRA BUBBLES", CoinManager.SHOP_CATELORY);
						}
						break;
				case Configurations.BoosterItem.LANDTERNFILL_BLUE:
						if (BuyChecker (CoinManager.COST_BLUE_LANTERN, CoinManager.KEYITEM [4])) {
							
								// Bottle indices 0 to 3 are used for the blue, red, yellow and
								// green cases. The buy-booster popup then closes, which reopens
								// the play dialog when in LevelSelect.
								StartCoroutine (GameplayController.Instance.UpdateBottleStatus (0, true));
								CloseBuyBoosterPopup ();
								PelneVia.pelneVia.SendEvent ("Buy Item BLUE_LANTERN_FILL", CoinManager.SHOP_CATELORY);
						}

						break;
				case Configurations.BoosterItem.LANDTERNFILL_RED:
						if (BuyChecker (CoinManager.COST_RED_LANTERN, CoinManager.KEYITEM [4])) {		
								StartCoroutine (GameplayController.Instance.UpdateBottleStatus (1, true));
								CloseBuyBoosterPopup ();
								PelneVia.pelneVia.SendEvent ("Buy Item RED_LANTERN_FILL", CoinManager.SHOP_CATELORY);
						}
						break;
				case Configurations.BoosterItem.LANDTERNFILL_YELLOW:
						if (BuyChecker (CoinManager.COST_YELLOW_LANTERN, CoinManager.KEYITEM [4])) {			
								StartCoroutine (GameplayController.Instance.UpdateBottleStatus (2, true));
								CloseBuyBoosterPopup ();
								PelneVia.pelneVia.SendEvent ("Buy Item YELLOW_LANTERN_FILL", CoinManager.SHOP_CATELORY);
						}
						break;
				case Configurations.BoosterItem.LANDTERNFILL_GREEN:
						if (BuyChecker (CoinManager.COST_GREEN_LANTERN, CoinManager.KEYITEM [4])) {
								StartCoroutine (GameplayController.Instance.UpdateBottleStatus (3, true));
								CloseBuyBoosterPopup ();
								PelneVia.pelneVia.SendEvent ("Buy Item GREEN_LANTERN_FILL", CoinManager.SHOP_CATELORY);
						}
						break;
				}
		}

		/// <summary>
		/// Equal coins and cost is enough to buy. For example, 50 coins and a cost of 80 shows the
		/// warning, returns false and saves nothing. 100 coins and a cost of 80 saves 20, shows 20,
		/// adds one to the item count, refreshes the counts and returns true.
		/// </summary>
		bool BuyChecker (int itemCost, string keyItem)
		{
				int _coin = PlayerPrefs.GetInt (CoinManager.KEY_COIN, 0);

				if (_coin < itemCost) {
						SetcoinNumber (_coin);
						Warning ();
						return false;
				} else {
						_coin -= itemCost;
						PlayerPrefs.SetInt (CoinManager.KEY_COIN, _coin);
						SetcoinNumber (_coin);
						if (keyItem != "none") {
								int totalItem = PlayerPrefs.GetInt (keyItem, 0);
								PlayerPrefs.SetInt (keyItem, totalItem + 1);
								SetTextItem ();
						} 

						return true;
				}
		}

		/// <summary>
		/// Scenes other than Home, LevelSelect and Play get no warning, though BuyChecker has still
		/// refused the purchase.
		/// </summary>
		public void Warning ()
		{
				if (Application.loadedLevel == (int)Configurations.Scene.Home) {
						StartCoroutine (IEWarning ());
				} else if (Application.loadedLevel == (int)Configurations.Scene.LevelSelect) {
						gameObject.SetActive (true);
						levelSelectController = Camera.main.GetComponent<LevelSelectController> ();
						// Moves the cart to the main camera's height so the popup appears in the
						// scrolled level-select view.
						gameObject.transform.position = new Vector3 (gameObject.transform.position.x, Camera.main.transform.position.y, gameObject.transform.position.z);

						StartCoroutine (IELevelWarning ());
				} else if (Application.loadedLevel == (int)Configurations.Scene.Play) {
						StartCoroutine (IEPlayWarning ());
				} 
		}

		/// <summary>
		/// Home keeps input blocked with DELAY until the not-enough popup has finished showing,
		/// then sets WARNING.
		/// </summary>
		IEnumerator IEWarning ()
		{
				HomeScene.home.state = Configurations.State.DELAY;
				StorePopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
				StorePopup.SetActive (false);
				NotEnoughPopup.SetActive (true);
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
				HomeScene.home.state = Configurations.State.WARNING;
		}

		/// <summary>
		/// The store is checked first because a hide animation leaves it active. IndexPopup is 3
		/// when the store was open and 2 otherwise, which IELevelSelectCloseWarning and
		/// Play_CloseFreeCoinPopup use to reopen the right popup.
		/// </summary>
		IEnumerator IELevelWarning ()
		{
				HomeScene.home.state = Configurations.State.DELAY;
				if (StorePopup.activeSelf) {
						IndexPopup = 3;
						StorePopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
				} else {
						IndexPopup = 2;
						levelSelectController.ConfirmPlayPopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
				}

				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);

				// Deactivation happens only after the animation wait, so whichever popup was
				// animating is removed before the warning appears.
				if (StorePopup.activeSelf) {
						StorePopup.SetActive (false);
				}

				if (levelSelectController.ConfirmPlayMenu.activeSelf) {
						levelSelectController.ConfirmPlayMenu.SetActive (false);
				}
		
				NotEnoughPopup.SetActive (true);
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
				HomeScene.home.state = Configurations.State.WARNING;
		}

		/// <summary>
		/// Checks the popups in priority order: store, then 10-extra, then buy-booster. If none is
		/// active, IndexPopup keeps its previous value and nothing is hidden.
		/// </summary>
		IEnumerator IEPlayWarning ()
		{
				
				CoinManager.action.gameState = Configurations.State.DELAY;
		
				if (StorePopup.activeSelf) {
						IndexPopup = 0;
						StorePopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
				} else if (_10ExtraPopup.activeSelf) {
						IndexPopup = 1;
						_10ExtraPopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
				} else if (BuyBoosterPopup.activeSelf) {
						IndexPopup = 10;
						BuyBoosterPopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
				}
				
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
				
				if (StorePopup.activeSelf) {
						StorePopup.SetActive (false);
				} else if (_10ExtraPopup.activeSelf) {
						_10ExtraPopup.SetActive (false);
				} else if (BuyBoosterPopup.activeSelf) {
						BuyBoosterPopup.SetActive (false);
				}
				
				NotEnoughPopup.SetActive (true);
				
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
				CoinManager.action.gameState = Configurations.State.WARNING;
		}

		/// <summary>
		/// Scenes other than Home, LevelSelect and Play leave the warning open.
		/// </summary>
		public void CloseWarning ()
		{
				if (Application.loadedLevel == (int)Configurations.Scene.Home) {
						StartCoroutine (IECloseWarning ());
				} else if (Application.loadedLevel == (int)Configurations.Scene.LevelSelect) {
						StartCoroutine (IELevelSelectCloseWarning ());
				} else if (Application.loadedLevel == (int)Configurations.Scene.Play) {
						StartCoroutine (IEPlayCloseWarning ());
				} 
		}

		/// <summary>
		/// In Home, closing the warning always returns to the store.
		/// </summary>
		IEnumerator IECloseWarning ()
		{
				HomeScene.home.state = Configurations.State.DELAY;
				NotEnoughPopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
				NotEnoughPopup.SetActive (false);
				StorePopup.SetActive (true);
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
				HomeScene.home.state = Configurations.State.SHOPPING;
		}

		/// <summary>
		/// With 3 the store returns and gameplay state becomes SHOPPING. With 2 the cart hides and
		/// the confirm-play menu returns. HomeScene.home.state ends as SHOPPING whatever the value.
		/// </summary>
		IEnumerator IELevelSelectCloseWarning ()
		{
				HomeScene.home.state = Configurations.State.DELAY;
				NotEnoughPopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
				NotEnoughPopup.SetActive (false);
			
				if (IndexPopup == 3) {
						StorePopup.SetActive (true);
						yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
						CoinManager.action.gameState = Configurations.State.SHOPPING;
				} else if (IndexPopup == 2) {
						gameObject.SetActive (false);
						levelSelectController.ConfirmPlayMenu.SetActive (true);
						yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);												
				}

				HomeScene.home.state = Configurations.State.SHOPPING;
		}

		/// <summary>
		/// With 0 the store returns. With 1, StartAnnounceDefeated hides the cart after 1 s and
		/// shows the lose menu. With 10 the cart hides. Only the store branch moves gameState out
		/// of DELAY here.
		/// </summary>
		IEnumerator IEPlayCloseWarning ()
		{
				CoinManager.action.gameState = Configurations.State.DELAY;
				NotEnoughPopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
				NotEnoughPopup.SetActive (false);
				
				if (IndexPopup == 0) {
						StorePopup.SetActive (true);
						yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
						CoinManager.action.gameState = Configurations.State.SHOPPING;
				} else if (IndexPopup == 1) {
						StartCoroutine (StartAnnounceDefeated (1f));
				} else if (IndexPopup == 10) {
						gameObject.SetActive (false);
				}
		}

		/// <summary>
		/// popupindex is 1 when opened from the not-enough popup, 2 when opened from the store, and
		/// 3 or more when there is no popup to hide. It is kept in popupidx so the close path knows
		/// whether to return to the store or hide the cart. Ad buttons are re-evaluated first so
		/// they match current availability.
		/// </summary>
		public void OpenFreeCoinPopup (int popupindex)
		{
				SetEnableButton ();
				popupidx = popupindex;
				if (Application.loadedLevel == (int)Configurations.Scene.Home) {
						StartCoroutine (Home_OpenFreeCoinPopup (popupindex));
				} else if (Application.loadedLevel == (int)Configurations.Scene.LevelSelect || Application.loadedLevel == (int)Configurations.Scene.Play) {
						StartCoroutine (Play_OpenFreeCoinPopup (popupindex));
				}

				PelneVia.pelneVia.GA.LogScreen ("Get Free Coins Screen");

		}

		IEnumerator Home_OpenFreeCoinPopup (int popupindex)
		{
				HomeScene.home.state = Configurations.State.DELAY;

				// Index 0 or below also waits here without hiding anything. Index 2 hides
				// whichever of the store and not-enough popups is active.
				if (popupindex < 3) {
						if (popupindex == 1) {
								NotEnoughPopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
						} else if (popupindex == 2) {
								if (StorePopup.activeSelf) {
										StorePopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
								}
								if (NotEnoughPopup.activeSelf) {
										NotEnoughPopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
								}
						}
						yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
				}

				if (popupindex == 1) {
						NotEnoughPopup.SetActive (false);
				} else if (popupindex == 2) {
						if (StorePopup.activeSelf) {
								StorePopup.SetActive (false);
						}
						if (NotEnoughPopup.activeSelf) {
								NotEnoughPopup.SetActive (false);
						}
				}

				GetFreeCoinPopup.SetActive (true);
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
				HomeScene.home.state = Configurations.State.GETFREECOIN;
		}

		/// <summary>
		/// Also used for LevelSelect, where the cart moves to the camera's height. Unlike the other
		/// moves, this one sets z to 0. Index 2 hides the store without checking whether it is
		/// active.
		/// </summary>
		IEnumerator Play_OpenFreeCoinPopup (int popupindex)
		{				
				CoinManager.action.gameState = Configurations.State.DELAY;
				if (Application.loadedLevel == (int)Configurations.Scene.LevelSelect) {
						gameObject.transform.position = new Vector3 (gameObject.transform.position.x, Camera.main.transform.position.y, 0);
				}
				if (popupindex < 3) {

						if (popupindex == 1) {
								NotEnoughPopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
						} else if (popupindex == 2) {
								StorePopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
						}
						yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
				}
	
				if (popupindex == 1) {
						NotEnoughPopup.SetActive (false);
				} else if (popupindex == 2) {
						StorePopup.SetActive (false);
				}
				GetFreeCoinPopup.SetActive (true);
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
				CoinManager.action.gameState = Configurations.State.GETFREECOIN;
		}

		public void CloseFreeCoinPopup ()
		{
				if (Application.loadedLevel == (int)Configurations.Scene.Home) {
						StartCoroutine (Home_CloseFreeCoinPopup ());
				} else if (Application.loadedLevel == (int)Configurations.Scene.LevelSelect || Application.loadedLevel == (int)Configurations.Scene.Play) {
						StartCoroutine (Play_CloseFreeCoinPopup ());
				}

				// StartCoroutine runs the coroutine up to its first yield before returning, so
				// this collection runs after the hide animation has started.
				System.GC.Collect ();
		}

		/// <summary>
		/// Below 3 it returns to the store. Otherwise the whole cart hides while GetFreeCoinPopup
		/// itself stays active; OpenStorePopup turns that popup off the next time the store opens.
		/// </summary>
		IEnumerator Home_CloseFreeCoinPopup ()
		{
				HomeScene.home.state = Configurations.State.DELAY;
				GetFreeCoinPopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);

				if (popupidx < 3) {
						GetFreeCoinPopup.SetActive (false);
						StorePopup.SetActive (true);
						yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
						HomeScene.home.state = Configurations.State.SHOPPING;
				} else {
						HomeScene.home.state = Configurations.State.NOTHING;
						gameObject.SetActive (false);
				}

		}

		/// <summary>
		/// When opened from a popup (popupidx below 3), IndexPopup picks the return path: store,
		/// lose menu, level play dialog, or hiding the cart. Otherwise the cart hides, and popupidx
		/// 4 also reopens the play dialog of the last visited level. For example,
		/// ShowFreeCoinPopup(4) in LevelSelect returns to the play dialog after closing.
		/// </summary>
		IEnumerator Play_CloseFreeCoinPopup ()
		{
				CoinManager.action.gameState = Configurations.State.DELAY;
				GetFreeCoinPopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
				GetFreeCoinPopup.SetActive (false);
	
				if (popupidx < 3) {
			
						if (IndexPopup == 0 || IndexPopup == 3) {
								StorePopup.SetActive (true);
								yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
								CoinManager.action.gameState = Configurations.State.SHOPPING;
						} else if (IndexPopup == 1) {
								StartCoroutine (StartAnnounceDefeated (1f));
						} else if (IndexPopup == 2) {
								gameObject.SetActive (false);
								// Cleared before reopening the dialog so the level-select
								// controller does not refresh its booster items for this reopen.
								levelSelectController.NeedUpdateBoosterItem = false;
								LevelSelectController.ShowPlayDialog (LevelSelectController.LastVisit);							
						} else if (IndexPopup == 10) {
								gameObject.SetActive (false);
						}
				} else {
						gameObject.SetActive (false);
						if (popupidx == 4) {
				
								levelSelectController.NeedUpdateBoosterItem = false;
								LevelSelectController.ShowPlayDialog (LevelSelectController.LastVisit);			
						}
				}
		}

		/// <summary>
		/// Advances a local copy of the start value by one every 0.1 s. Deactivating the cart stops
		/// this count-up, leaving the labels at the last value shown until the next SetcoinNumber.
		/// </summary>
		IEnumerator IEIncCoins (int coins, int start)
		{
				for (int i = 0; i < coins; i++) {
						start++;
						SetcoinNumber (start);
						yield return new WaitForSeconds (0.1f);
				}
		}

		/// <summary>
		/// Coins are credited and "Rated" is saved as soon as the store page opens. Update then
		/// keeps the button locked, and the next SetEnableButton hides it. With no network nothing
		/// happens. In scenes other than the three listed, the event is sent with an empty
		/// category.
		/// </summary>
		public void GetRewardRateApp ()
		{
				if (IsInternetConnection ()) {
						Application.OpenURL (AdLoader.RateLinkANDROID);
						PelneVia.pelneVia.VideoAds.AddCoin (PelneVia.pelneVia.rewardInfo.rate_reward.coin);
						Utilities.PlayerPrefs.SetBool ("Rated", true);
						rateApp.interactable = false;

						string category = string.Empty;

						if (Application.loadedLevel == (int)Configurations.Scene.Home) {
								category = "Home Rating";		
						} else if (Application.loadedLevel == (int)Configurations.Scene.LevelSelect) {
								category = "Level Rating";	
						} else if (Application.loadedLevel == (int)Configurations.Scene.Play) {
								category = "Game Play Rating";	
						}

						PelneVia.pelneVia.SendEvent (category, CoinManager.RATING_CATELORY);
				}
		}

		/// <summary>
		/// Reads only Unity's reachability flag: LAN or carrier data counts as connected, and
		/// NotReachable gives false. No request is made.
		/// </summary>
		public static bool IsInternetConnection ()
		{
				bool rst = false;

				if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
						rst = true;
				}

				return rst;

		}



		/// <summary>
		/// Sets IndexPopup to 0 in every scene. The state holder stays DELAY for 1 s until
		/// IEOpenShop sets SHOPPING through waitToDo. GetFreeCoinPopup is turned off here in case
		/// an earlier close left it active.
		/// </summary>
		public void OpenStorePopup ()
		{			

				if (Application.loadedLevel == (int)Configurations.Scene.LevelSelect) {
						gameObject.transform.position = new Vector3 (gameObject.transform.position.x, Camera.main.transform.position.y, gameObject.transform.position.z);
				}
				HomeScene.home.state = Configurations.State.DELAY;
				IndexPopup = 0;
				gameObject.SetActive (true);
				StorePopup.SetActive (true);
				GetFreeCoinPopup.SetActive (false);
				waitToDo (1, IEOpenShop ());
				PelneVia.pelneVia.GA.LogScreen ("Shop Screen");

		}

		/// <summary>
		/// The store's hide animation gets 1 s before IECloseShop deactivates the store and cart
		/// and sets the state to NOTHING.
		/// </summary>
		public void CloseStorePopup ()
		{
				StorePopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
				waitToDo (1, IECloseShop ());
		}

		/// <summary>
		/// The default of 3 means no popup is hidden on open, and closing hides the whole cart.
		/// </summary>
		public void ShowFreeCoinPopup (int indx = 3)
		{
				if (Application.loadedLevel == (int)Configurations.Scene.LevelSelect) {
						levelSelectController = Camera.main.GetComponent<LevelSelectController> ();
				}

				gameObject.SetActive (true);
				StorePopup.SetActive (false);
				OpenFreeCoinPopup (indx);
		}

		public void HideFreeCoinPopup ()
		{
				// From popupidx 3 on, the close coroutine itself hides the cart once its animation has run.
				popupidx = 3;
				CloseFreeCoinPopup ();
		}



		IEnumerator IEOpenShop ()
		{
				HomeScene.home.state = Configurations.State.SHOPPING;	
				yield break;
		}

		IEnumerator IECloseShop ()
		{
				HomeScene.home.state = Configurations.State.NOTHING;
				StorePopup.SetActive (false);
				gameObject.SetActive (false);
				yield break;
		}

		/// <summary>
		/// The next step runs as a separate coroutine after the delay. If the cart is deactivated
		/// before then, Unity stops the pending wait and the step never runs.
		/// </summary>
		public void waitToDo (float delayTime, IEnumerator nextstep)
		{
				StopCoroutine ("IEWaitToDo");
				StartCoroutine (IEWaitToDo (delayTime, nextstep));
		}

		IEnumerator IEWaitToDo (float delayTime, IEnumerator nextstep)
		{
				yield return new WaitForSeconds (delayTime);
				StartCoroutine (nextstep);
		}

		/// <summary>
		/// Hides the cart before asking GameplayController for the lose menu.
		/// </summary>
		IEnumerator StartAnnounceDefeated (float delayTime)
		{

				yield return new WaitForSeconds (delayTime);
				gameObject.SetActive (false);
				GameplayController.Instance.ShowLoseMenu ();

		}

		//Add Extra Bubble
		public void CloseAddExtraBubble ()
		{
				StartCoroutine (Play_CloseAddExtraBubble ());		
		}

		/// <summary>
		/// Closing the 10-extra popup without buying hides the whole cart once the animation wait
		/// is over.
		/// </summary>
		public IEnumerator Play_CloseAddExtraBubble ()
		{
				_10ExtraPopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
				_10ExtraPopup.SetActive (false);
				gameObject.SetActive (false);
		}

		/// <summary>
		/// Runs after a successful 10-extra purchase. It swaps the 10-extra popup for the confirm
		/// popup and plays the confirm popup's show animation.
		/// </summary>
		IEnumerator OpenConfirmPopup ()
		{
				
				_10ExtraPopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
				_10ExtraPopup.SetActive (false);
				ConfirmPopup.SetActive (true);
				ConfirmPopup.GetComponent<Animator> ().Play (CoinManager.POPUP_SHOW_ANIMATION);
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
		}

		public void CloseConfirmPopup ()
		{
				StartCoroutine (Play_CloseConfirmPopup ());

		}

		IEnumerator Play_CloseConfirmPopup ()
		{
			
				ConfirmPopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
				ConfirmPopup.SetActive (false);
				gameObject.SetActive (false);
		}

		/// <summary>
		/// The count is target minus result. For example, a target of 20 and a result of 17 gives
		/// "3 pets" and "them". One, zero or a negative count uses "pet" and "it". Child 6 of the
		/// 10-extra popup must hold the Text that receives the message.
		/// </summary>
		public void ShowAddExtraBubblePopup ()
		{
				int petsToSave = GameManager.currentInstance.targetPanda - GameManager.currentInstance.result;
				string grammarFirst = string.Empty;
				string grammarSecond = string.Empty;

				if (petsToSave <= 1) {
						grammarFirst = petsToSave + " pet";
						grammarSecond = "it";
				} else {
						grammarFirst = petsToSave + " pets";
						grammarSecond = "them";
				}

				gameObject.SetActive (true);
				StorePopup.SetActive (false);
				_10ExtraPopup.SetActive (true);	
				_10ExtraPopup.transform.GetChild (6).GetComponent<Text> ().text = "The only " + grammarFirst + " to save\r\nGet 10 bubbles to save " + grammarSecond;
				txtPrice10Extra.text = "Buy " + CoinManager.COST_10EXTRA;

				StartCoroutine (Play_OpenAddExtraBubblePopup ());
		}

		IEnumerator Play_OpenAddExtraBubblePopup ()
		{
				_10ExtraPopup.GetComponent<Animator> ().Play (CoinManager.POPUP_SHOW_ANIMATION);
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
		}


		/// <summary>
		/// While the tutorial waits for coins, the price is granted once, guarded by the
		/// PROMOTION_LANTERN flag. For example, 30 coins and a price of 50 saves 80 and sets the
		/// flag to 1; later calls grant nothing. The coin labels are not refreshed here, but
		/// BuyChecker refreshes them on purchase. The item is stored for BuyBooster().
		/// </summary>
		public void ShowBuyBoosterPopup (Configurations.BoosterItem _item, int _price, Image _icon, string _desc)
		{
                if (TutorialController.instance.isWaitingCoin)
                {
                    var coin = PlayerPrefs.GetInt(CoinManager.KEY_COIN, 0);
                    var _promotion = PlayerPrefs.GetInt(CoinManager.PROMOTION_LANTERN, 0);
                    if (_promotion == 0)
                    {
                        coin += _price;
                        _promotion = 1;
                        PlayerPrefs.SetInt(CoinManager.PROMOTION_LANTERN, _promotion);
                        PlayerPrefs.SetInt(CoinManager.KEY_COIN, coin);
                    }
                }

                // Cleared on every call, so the tutorial grant is only possible on the first popup
                // shown while it is waiting.
                TutorialController.instance.isWaitingCoin = false;
                this.item = _item;
				price.text = _price.ToString ();
				icon.sprite = _icon.sprite;
				desc.text = _desc;

				gameObject.SetActive (true);
				StorePopup.SetActive (false);
				BuyBoosterPopup.SetActive (true);	

				StartCoroutine (Play_OpenBuyBoosterPopup ());
		}

		/// <summary>
		/// In LevelSelect the cart first moves to the camera's height so the popup shows in the
		/// scrolled view.
		/// </summary>
		IEnumerator Play_OpenBuyBoosterPopup ()
		{
				if (Application.loadedLevel == (int)Configurations.Scene.LevelSelect) {
						gameObject.transform.position = new Vector3 (gameObject.transform.position.x, Camera.main.transform.position.y, gameObject.transform.position.z);
				}

				BuyBoosterPopup.GetComponent<Animator> ().Play (CoinManager.POPUP_SHOW_ANIMATION);
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
		}

		public void CloseBuyBoosterPopup ()
		{
				StartCoroutine (Play_CloseBuyBoosterPopup ());
		}

		/// <summary>
		/// Runs both when the player closes the popup and after a lantern purchase. In LevelSelect
		/// it reopens the play dialog of the last visited level.
		/// </summary>
		IEnumerator Play_CloseBuyBoosterPopup ()
		{			
				BuyBoosterPopup.GetComponent<Animator> ().Play (CoinManager.POPUP_HIDE_ANIMATION);
				yield return new WaitForSeconds (CoinManager.POPUP_DELAY_TIME);
				BuyBoosterPopup.SetActive (false);
				gameObject.SetActive (false);

				if (Application.loadedLevel == (int)Configurations.Scene.LevelSelect) {
						LevelSelectController.ShowPlayDialog (LevelSelectController.LastVisit);
				}
		}


}
