/*
 * Runs four coloured booster bottles in the gameplay UI. It shows and animates each bottle whose
 * GameManager fill is above zero. On a tap it either spends a full bottle or opens a shop popup to
 * buy a fill. Spending a bottle starts a timed coroutine that plays effects, drains the water
 * image and asks GameplayController to load a special bubble. EffectID records which colours have
 * been spent so that CheckValid can refuse a second use, and the end of each spend may trigger a
 * tutorial.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Bottle : MonoBehaviour
{
	public GameObject bottleRed;
	public GameObject bottleBlue;
	public GameObject bottleGreen;
	public GameObject bottleYellow;
	
	public Animation redAnim;
	public Animation blueAnim;
	public Animation greenAnim;
	public Animation yellowAnim;
	
	public Image redWater;
	public Image blueWater;
	public Image greenWater;
	public Image yellowWater;
	
	public GameObject redEffect;
	public GameObject blueEffect;
	public GameObject greenEffect;
	public GameObject yellowEffect;
	public GameObject lastEffect;
	
	public GameObject ParticleRed;
	public GameObject ParticleBlue;
	public GameObject ParticleYellow;
	public GameObject ParticleGreen;
	
	public RectTransform redLight;
	public RectTransform blueLight;
	public RectTransform greenLight;
	public RectTransform yellowLight;
	public GameplayController gamePlayController;
	
	/// <summary>
	/// Static, so shared by every Bottle; this class only reads them, in the tutorial check at the
	/// end of UseBottleInside.
	/// </summary>
	public static int lastLevel = 0;
	public static bool isShowed = false;
	
	public BoosterManager booster;
	public Image BoosterIcon;
	
	/// <summary>
	/// Bit set with one bit per colour: red adds 1, blue 2, green 4, yellow 8. For example,
	/// spending red and then green leaves 5; this class only adds to it.
	/// </summary>
	public int EffectID;
	
	/// <summary>
	/// Only activates bottles and never hides one, so a bottle already shown stays visible even if
	/// its fill later drops to zero.
	/// </summary>
	public void ShowBottles()
	{
		GameManager tmpManager = GameManager.currentInstance;
		if (tmpManager.bombFill > 0)
			bottleRed.SetActive(true);
		if (tmpManager.fireFill > 0)
			bottleYellow.SetActive(true);
		if (tmpManager.snakeFill > 0)
			bottleGreen.SetActive(true);
		if (tmpManager.horzFill > 0)
			bottleBlue.SetActive(true);
	}
	
	/// <summary>
	/// Uses the same fill-to-colour mapping as ShowBottles: bombFill is red, fireFill yellow,
	/// snakeFill green and horzFill blue.
	/// </summary>
	public void AppearBottles()
	{
		GameManager tmpManager = GameManager.currentInstance;
		if (tmpManager.bombFill > 0)
			redAnim.Play("RedAppear");
		if (tmpManager.fireFill > 0)
			yellowAnim.Play("YellowAppear");
		if (tmpManager.snakeFill > 0)
			greenAnim.Play("GreenAppear");
		if (tmpManager.horzFill > 0)
			blueAnim.Play("BlueAppear");
	}
	
	/// <summary>
	/// Type 1 to 4 means red, blue, green, yellow; any other value only plays the tap sound. Taps
	/// during pre-shooting or shooting are ignored entirely, sound included.
	/// </summary>
	public void UseBottle(int type)
	{
		if (this.gamePlayController.State == (int)GameplayController.Running.PRE_SHOOTING || this.gamePlayController.State == (int)GameplayController.Running.SHOOTING || this.gamePlayController.isShooting == true)
			return;
		
		AudioClipManager.instance.LanternTap();
		
		switch(type)
		{
		    case 1:
				// A bottle counts as full from 0.999, which allows for float drift in fillAmount;
				// anything lower opens the buy popup for that colour instead.
				if (redWater.fillAmount >= 0.999f)
				{
					if (CheckValid(1) == true)
					{
						redEffect.transform.position = bottleRed.transform.position;
						// The second argument is the bubble ID to load: 5 for red, 6 blue, 7
						// green, 8 yellow. The same water image is passed twice.
						StartCoroutine(UseBottleInside(redEffect, 5, redWater, redAnim, redLight, redWater, ParticleRed, "RedDeactive"));
						booster.UpdateColor(gamePlayController._loadedBubble.ID, gamePlayController._loadedBubble.ShowingPart.name, 1);
						// The state becomes CHARGED at once, while the coroutine still needs about
						// 1.75 seconds before it calls UpdateLoadedBubble.
						gamePlayController.State = (int)GameplayController.Running.CHARGED;
						this.EffectID += 1;
					}
				}
				else
				{
					Configurations.BoosterItem bItem = Configurations.BoosterItem.LANDTERNFILL_RED;
					BoosterIcon.sprite = SpriteManager._instance.helps[(int)bItem];
					string description = SpriteManager._instance.descs[(int)bItem];
					
					booster.shop.ShowBuyBoosterPopup(bItem,CoinManager.BOOSTER_PRICE[(int)bItem],BoosterIcon,description);
				}
		        break;
		    case 2:
				if (blueWater.fillAmount >= 0.999f)
				{
					if (CheckValid(2) == true)
					{
						blueEffect.transform.position = bottleBlue.transform.position;
						StartCoroutine(UseBottleInside(blueEffect, 6, blueWater, blueAnim, blueLight, blueWater, ParticleBlue, "BlueDeactive"));
						booster.UpdateColor(gamePlayController._loadedBubble.ID, gamePlayController._loadedBubble.ShowingPart.name, 2);
						gamePlayController.State = (int)GameplayController.Running.CHARGED;
						this.EffectID += 2;
					}
				}
				else
				{
					Configurations.BoosterItem bItem = Configurations.BoosterItem.LANDTERNFILL_BLUE;
					BoosterIcon.sprite = SpriteManager._instance.helps[(int)bItem];
					string description = SpriteManager._instance.descs[(int)bItem];
					
					booster.shop.ShowBuyBoosterPopup(bItem,CoinManager.BOOSTER_PRICE[(int)bItem],BoosterIcon,description);
				}
		        break;
		    case 3:
				if (greenWater.fillAmount >= 0.999f)
				{
					if (CheckValid(3) == true)
					{
						greenEffect.transform.position = bottleGreen.transform.position;
						StartCoroutine(UseBottleInside(greenEffect, 7, greenWater, greenAnim, greenLight, greenWater, ParticleGreen, "GreenDeactive"));
						booster.UpdateColor(gamePlayController._loadedBubble.ID, gamePlayController._loadedBubble.ShowingPart.name, 3);
						gamePlayController.State = (int)GameplayController.Running.CHARGED;
						this.EffectID += 4;
					}
				}
				else
				{
					Configurations.BoosterItem bItem = Configurations.BoosterItem.LANDTERNFILL_GREEN;
					BoosterIcon.sprite = SpriteManager._instance.helps[(int)bItem];
					string description = SpriteManager._instance.descs[(int)bItem];
					
					booster.shop.ShowBuyBoosterPopup(bItem,CoinManager.BOOSTER_PRICE[(int)bItem],BoosterIcon,description);
				}
		        break;
		    case 4:
				if (yellowWater.fillAmount >= 0.999f)
				{
					if (CheckValid(4) == true)
					{
						yellowEffect.transform.position = bottleYellow.transform.position;
						StartCoroutine(UseBottleInside(yellowEffect, 8, yellowWater, yellowAnim, yellowLight, yellowWater, ParticleYellow, "YellowDeactive"));
						booster.UpdateColor(gamePlayController._loadedBubble.ID, gamePlayController._loadedBubble.ShowingPart.name, 4);
						gamePlayController.State = (int)GameplayController.Running.CHARGED;
						this.EffectID += 8;
					}
				}
				else
				{
					Configurations.BoosterItem bItem = Configurations.BoosterItem.LANDTERNFILL_YELLOW;
					BoosterIcon.sprite = SpriteManager._instance.helps[(int)bItem];
					string description = SpriteManager._instance.descs[(int)bItem];
					
					booster.shop.ShowBuyBoosterPopup(bItem,CoinManager.BOOSTER_PRICE[(int)bItem],BoosterIcon,description);
				}
		        break;
		}
	}
	
	/// <summary>
	/// Timeline: after 0.45 s the particles and the deactivate clip start and the water begins
	/// draining; 1.3 s later the loaded bubble is replaced; 1.05 s after that all effects are
	/// hidden. Bubble swapping stays set to true for the whole time, about 2.8 s.
	/// </summary>
	IEnumerator UseBottleInside(GameObject obj, int ID, Image temp, Animation anim, RectTransform light, Image water, GameObject particle, string deactive)
	{
		gamePlayController.SetBubbleSwapping(true);
		obj.SetActive(true);
		yield return new WaitForSeconds(0.45f);
		particle.transform.position = obj.transform.position;
		particle.SetActive(true);
		anim.Play(deactive);
		StartCoroutine(Reset(light, water));
		yield return new WaitForSeconds(1.3f);
		lastEffect.SetActive(true);
		gamePlayController.UpdateLoadedBubble (ID);
		yield return new WaitForSeconds(1.05f);
		obj.SetActive(false);
		particle.SetActive(false);
		lastEffect.SetActive(false);
		gamePlayController.SetBubbleSwapping(false);
		
		// The tutorial appears only after at least the counter's worth of spends, and only when
		// the current level differs from lastLevel and isShowed is false.
		TutorialController.instance.FillLantern--;
		if (lastLevel != GlobalData.GetCurrentLevel() && isShowed == false && TutorialController.instance.FillLantern <= 0)
		{
			yield return new WaitForSeconds(0.4f);
			TutorialController.instance.ShowTutorial(GlobalData.GetCurrentLevel(), TutorialAppear.laternIsFull);
		}
	}
	
	/// <summary>
	/// Lowers the fill by 0.02 every 0.02 s, so a full bottle takes about 50 steps, roughly one
	/// second plus frame time. The loop ends once fillAmount clamps at zero.
	/// </summary>
	IEnumerator Reset(RectTransform light, Image water)
	{
		while (water.fillAmount > 0)
		{
			water.fillAmount -= 0.02f;
			yield return new WaitForSeconds(0.02f);
		}
	}
	
	/// <summary>
	/// Returns false once the game has ended, or when the requested colour's bit in EffectID is
	/// already set.
	/// </summary>
	private bool CheckValid(int type)
	{
		if (gamePlayController.State == (int)GameplayController.Running.ENDED)
			return false;
		
		if (type == 1 && EffectID % 2 == 1)
			return false;
		
		// For example, EffectID 6 (blue and green spent) gives 6 % 4 = 2, so blue is refused,
		// while red passes because 6 % 2 = 0.
		if (type == 2 && EffectID >= 2 && EffectID % 4 > 1)
			return false;
		
		if (type == 3 && EffectID >= 4 && EffectID % 8 > 3)
			return false;
		
		if (type == 4 && EffectID >= 8)
			return false;
		
		return true;
	}
}
