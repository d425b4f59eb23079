/*
 * Applies four consumable boosters (rainbow, super swap, super aim and dragon egg) during play and
 * keeps their on-screen counters in step with the counts saved in PlayerPrefs. UseBooster picks a
 * booster by the name of the pressed object and re-reads that booster's count from PlayerPrefs. It
 * then changes the loaded or queued bubble through the GameplayController, writes the decremented
 * count back, and refreshes both its own label and the shop's text. A count of zero opens the
 * store instead. UpdateColor greys or restores board bubbles while super aim is on.
 */
using UnityEngine;
using System.Collections.Generic;
using Configurations;
using UnityEngine.UI;
public class BoosterManager : MonoBehaviour
{
	public GameplayController gamePlayController;
    public Animation anim;
    public GameObject rainBow;
    public GameObject superSwap;
    public GameObject superAim;
    public GameObject dragonBubble;
    public GameObject barrel;
    public Sprite[] sprites;
    public CartController shop;
    /// <summary>
    /// Cached counts. PlayerPrefs holds the real values under CoinManager.KEYITEM index 0 for
    /// rainbow, 1 for super aim, 2 for super swap and 3 for dragon egg.
    /// </summary>
    private int rainBowCount = 0;
    private int superSwapCount = 0;
    private int superAimCount = 0;
    private int dragonEggCount = 0;
	/// <summary>
	/// Set to true after a super swap; nothing in this class sets it back to false.
	/// </summary>
	private bool isBubbleQueue = false;

    public bool IsBubbleQueue()
    {
		return isBubbleQueue;
    }

    /// <summary>
    /// activeSelf reads only the shop object's own active flag, so it can be true while a parent is
    /// inactive.
    /// </summary>
    public bool isActiveShop()
    {
        return shop.gameObject.activeSelf;
    }
    public void ShowBooster()
    {
        //load booster from PlayerPrefs
        LoadBooster();
        // Each button expects child 2 to be the marker shown when stock is empty and child 3 to be
        // a Text holding the count.
        UpdateBoosterItem(rainBow, rainBowCount);
        UpdateBoosterItem(superAim, superAimCount);
        UpdateBoosterItem(superSwap, superSwapCount);
        UpdateBoosterItem(dragonBubble, dragonEggCount);        
    }
    public void ShowAddExtraBubblePopup()
    {
        shop.ShowAddExtraBubblePopup();
    }
    /// <summary>
    /// Example: a count of 3 hides child 2 and shows "3". A count of 0 or less shows child 2 and
    /// clears the label.
    /// </summary>
    public void UpdateBoosterItem(GameObject obj, int itemNumber)
    {
        if (itemNumber > 0)
        {
            obj.transform.GetChild(2).gameObject.SetActive(false);
            obj.transform.GetChild(3).GetComponent<Text>().text = itemNumber.ToString();
        }
        else
        {
            obj.transform.GetChild(2).gameObject.SetActive(true);
            obj.transform.GetChild(3).GetComponent<Text>().text = "";
        }
    }

    public void UseBooster(GameObject booster) //use booster
    {
		// Boosters are refused while a shot is being prepared or is in flight, so the loaded
		// bubble cannot change mid-shot.
		if(gamePlayController.State == (int)GameplayController.Running.PRE_SHOOTING ||
			gamePlayController.State == (int)GameplayController.Running.SHOOTING || gamePlayController.isShooting)
		{
			return;
		}
		int index = -1;
		// The name must match exactly; a button with any other name does nothing.
		switch (booster.name)
        {
            case "RainbowBubble":
                // The count is re-read here instead of trusting the cache, so any value written to
                // PlayerPrefs since the last load is used.
                rainBowCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[0], 0);
                if (rainBowCount > 0)
                {
					// With a positive count but the state already POST_SHOOTING or POST_HIT,
					// nothing happens and nothing is spent; the store opens only when the count is
					// zero.
					if(gamePlayController.State != (int)GameplayController.Running.POST_SHOOTING && 
						gamePlayController.State != (int)GameplayController.Running.POST_HIT )
					{
						GameObject prefab = BubblePrefabManager.GetPrefab(9, ref index);							
						// The part is parented with worldPositionStays true, so it keeps the
						// loaded bubble's position, and then it takes the prefab's own scale.
						gamePlayController._loadedBubble._rainbowPart = Instantiate(prefab) as GameObject;
						gamePlayController._loadedBubble._rainbowPart.transform.position = gamePlayController._loadedBubble.transform.position;
						gamePlayController._loadedBubble._rainbowPart.transform.SetParent(gamePlayController._loadedBubble.ShowingPart.transform, true);                    
						gamePlayController._loadedBubble._rainbowPart.transform.localScale = prefab.transform.localScale;
						gamePlayController._loadedBubble.effectID = 16;
						// The plain bubble sprite is hidden so only the attached booster art
						// shows.
						gamePlayController._loadedBubble.ShowingPart.GetComponent<SpriteRenderer>().enabled = false;
						// The count is decremented and persisted at once, so the stored value
						// matches the new count.
						rainBowCount--;
						PlayerPrefs.SetInt(CoinManager.KEYITEM[0], rainBowCount);
						Text text = rainBow.transform.GetChild(3).GetComponent<Text>();
						if (rainBowCount > 0)
							text.text = rainBowCount.ToString();
						else
						{
							text.text = "";
							rainBow.transform.GetChild(2).gameObject.SetActive(true);
						}
						shop.SetTextItem();
						// Moving to POST_SHOOTING makes the state check above reject a second
						// rainbow or dragon egg on this same bubble.
						gamePlayController.State = (int)GameplayController.Running.POST_SHOOTING;
						// The effect ID is nonzero here (16), so UpdateColor takes its restore
						// branch and ignores the name argument.
						if(gamePlayController.IsSuperAim)
						{
							UpdateColor(gamePlayController._loadedBubble.ID,gamePlayController._loadedBubble.transform.name,gamePlayController._loadedBubble.effectID);
						}
					}

                }
                else ShowStorePopup();
                break;
            case "SuperSwap":
                superSwapCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[2], 0);
                if (superSwapCount > 0)
                {
					// While the barrel shows sprites[0], a second swap is blocked and no count is
					// spent.
					if (barrel.GetComponent<SpriteRenderer>().sprite != sprites[0])
					{
						barrel.GetComponent<SpriteRenderer>().sprite = sprites[0];                
						// The last bubble of the queue list is removed from it, recolored with a
						// random board color and placed at the waiting position as the
						// post-waiting bubble.
						List<Bubble> listBubbles = gamePlayController.GetQueueBubble();
						if (listBubbles.Count > 0)
						{
							Bubble b = listBubbles[listBubbles.Count - 1];
							listBubbles.RemoveAt(listBubbles.Count - 1);
							int idRandom = -1;
							// GetRandomColor is retried until it returns a value other than -1.
							while (idRandom == -1)
							{
								idRandom = gamePlayController._bubbleBoard.GetRandomColor(); 
							}
							b.transform.position = gamePlayController.PosWaitingPosition.position;
                        
							b.transform.localScale = new Vector3(Bubble.BUBBLE_SCALE,Bubble.BUBBLE_SCALE,1f);
							b.SetBubbleColor(idRandom);
							b.UpdateEffectID(idRandom);
							b.gameObject.SetActive(true);
							gamePlayController._postWaitingBubble = b;
						}
						// The count is spent even when the queue was empty and no bubble changed.
						superSwapCount--;
						PlayerPrefs.SetInt(CoinManager.KEYITEM[2], superSwapCount);
						Text text = superSwap.transform.GetChild(3).GetComponent<Text>();
						if (superSwapCount > 0)
							text.text = superSwapCount.ToString();
						else
						{
							text.text = "";
							superSwap.transform.GetChild(2).gameObject.SetActive(true);
						}
						isBubbleQueue = true;
						shop.SetTextItem();
					}
                }

                else ShowStorePopup();
                break;
            case "SuperAim":
                superAimCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[1], 0);
                if (superAimCount > 0)
                {
					// Super aim is applied at most once while IsSuperAim stays true; pressing
					// again spends nothing.
					if(!gamePlayController.IsSuperAim)
					{
						GameplayController.Instance.PowerUp(2);

						gamePlayController.IsSuperAim = true;
						// The loaded bubble's effect ID picks the UpdateColor branch: 0 greys the
						// bubbles that do not match, and any other value restores them.
						UpdateColor(gamePlayController._loadedBubble.ID,gamePlayController._loadedBubble.ShowingPart.name,gamePlayController._loadedBubble.effectID);
						superAimCount--;
						PlayerPrefs.SetInt(CoinManager.KEYITEM[1], superAimCount);
						Text text = superAim.transform.GetChild(3).GetComponent<Text>();
						if (superAimCount > 0)
							text.text = superAimCount.ToString();
						else
						{
							text.text = "";
							superAim.transform.GetChild(2).gameObject.SetActive(true);
						}
						shop.SetTextItem();
					}
                }
                else ShowStorePopup();
                break;
            case "DragonEgg":
                dragonEggCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[3], 0);
                if (dragonEggCount > 0)
                {
					// This follows the same gating and flow as the rainbow case, but with prefab
					// 15, effect ID 15 and a bird effect added.
					if(gamePlayController.State != (int)GameplayController.Running.POST_SHOOTING && 
						gamePlayController.State != (int)GameplayController.Running.POST_HIT )
					{
						GameObject prefab = BubblePrefabManager.GetPrefab(15, ref index);							
						gamePlayController._loadedBubble._dragonPart = Instantiate(prefab) as GameObject;
						gamePlayController._loadedBubble._dragonPart.transform.position = gamePlayController._loadedBubble.transform.position;
						gamePlayController._loadedBubble._dragonPart.transform.SetParent(gamePlayController._loadedBubble.ShowingPart.transform, true);                    
						gamePlayController._loadedBubble._dragonPart.transform.localScale = prefab.transform.localScale;
						gamePlayController._loadedBubble.effectID = 15;

						gamePlayController._loadedBubble.ShowingPart.GetComponent<SpriteRenderer>().enabled = false;
						Effect.instance.CreateBird();
						dragonEggCount--;
						PlayerPrefs.SetInt(CoinManager.KEYITEM[3], dragonEggCount);
						Text text = dragonBubble.transform.GetChild(3).GetComponent<Text>();
						if (dragonEggCount > 0)
							text.text = dragonEggCount.ToString();
						else
						{
							text.text = "";
							dragonBubble.transform.GetChild(2).gameObject.SetActive(true);
						}
						shop.SetTextItem();
						gamePlayController.State = (int)GameplayController.Running.POST_SHOOTING;
						if(gamePlayController.IsSuperAim)
						{
							// With effect ID 15, UpdateColor restores colors, so the name passed
							// here is not used.
							UpdateColor(gamePlayController._loadedBubble.ID,gamePlayController._loadedBubble.ShowingPart.name,gamePlayController._loadedBubble.effectID);
						}
					}
                                
                }
                else ShowStorePopup();
                break;
                 
        }
    }

    /// <summary>
    /// Missing keys read as 0, so with nothing saved every button shows as empty.
    /// </summary>
    private void LoadBooster()
    {
        rainBowCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[0], 0);
        superAimCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[1], 0);
        superSwapCount = PlayerPrefs.GetInt(CoinManager.KEYITEM[2], 0);
        dragonEggCount= PlayerPrefs.GetInt(CoinManager.KEYITEM[3], 0);
    }


    /// <summary>
    /// Reached from every booster whose stored count is zero or less.
    /// </summary>
    private void ShowStorePopup()
    {
        shop.OpenStorePopup();
    }    
    
    /// <summary>
    /// These properties read and write only the cached counts. A set does not reach PlayerPrefs or
    /// the labels, and the next LoadBooster or UseBooster overwrites it.
    /// </summary>
    public int _rainbowCount
    {
        get
        {
            return rainBowCount;
        }
        set
        {
            rainBowCount = value;
        }
    }
    public int _superSwapCount
    {
        get
        {
            return superSwapCount;
        }
        set
        {
            superSwapCount = value;
        }
    }
    public int _superAimCount
    {
        get
        {
            return superAimCount;
        }
        set
        {
            superAimCount = value;
        }
    }

    public int _dragonEggCount
    {
        get
        {
            return dragonEggCount;
        }
        set
        {
            dragonEggCount = value;
        }
    }
    /// <summary>
    /// When effectId is 0, bubbles of a different ID and no effect are tinted
    /// Color32(202,205,205,150), about 59% opaque, and flagged IsBlured. A bubble of the given ID
    /// stays white only if one of its linked bubbles shares that ID. Any nonzero effectId runs the
    /// restore pass instead.
    /// </summary>
    public void UpdateColor(int id,string name,int effectId =0)
    {
        	if(effectId == 0)
			{
				foreach(Bubble item in gamePlayController._bubbleBoard.GetBubbleList())
				{
					// Bubbles of another ID that carry an effect are left untouched.
					if(item.ID != id && item.effectID == 0)
					{
					
						// For chained and locked bubbles, the last child of ShowingPart is tinted,
						// not ShowingPart's own sprite.
						if(item.IsChain())
						{
							item.ShowingPart.transform.GetChild(item.ShowingPart.transform.childCount-1).GetComponent<SpriteRenderer>().color = new Color32(202,205,205,150);
						}
						else if(item.IsLock())
						{
							// A lock whose last child bears the given name is left untinted only
							// if one of its linked bubbles has the given ID; otherwise it is
							// greyed.
							if(item.ShowingPart.transform.GetChild(item.ShowingPart.transform.childCount-1).name == name)
							{
								bool isExist = false;
								for(int i = 0; i< item.linkedBubbles.Count; i++)
								{
									if(item.linkedBubbles[i].ID == id)
									{
										isExist = true;
										break;
									}
								}
								if(!isExist)
								item.ShowingPart.transform.GetChild(item.ShowingPart.transform.childCount-1).GetComponent<SpriteRenderer>().color = new Color32(202,205,205,150);
							}
							else
							{
							item.ShowingPart.transform.GetChild(item.ShowingPart.transform.childCount-1).GetComponent<SpriteRenderer>().color = new Color32(202,205,205,150);
							}
						}
						else
						{
						item.ShowingPart.GetComponent<SpriteRenderer>().color = new Color32(202,205,205,150);
						}
						// The flag is set for every bubble in this branch, including a lock left
						// untinted above.
						item.IsBlured = true;
					}
					else if(item.ID == id)
					{
						// A bubble of the given ID whose linkedBubbles contain no bubble of that
						// ID is greyed and flagged.
						bool isExist = false;
						for(int i = 0; i< item.linkedBubbles.Count; i++)
						{
							if(item.linkedBubbles[i].ID == item.ID)
							{
								isExist = true;
								break;
							}
						}
						if(isExist)
						{
							item.ShowingPart.GetComponent<SpriteRenderer>().color = new Color32(255,255,255,255);
						}else
						{
							item.ShowingPart.GetComponent<SpriteRenderer>().color = new Color32(202,205,205,150);
							item.IsBlured = true;
						}
					}
				}
			}
			else
			{
				// The restore pass whitens every bubble without an effect, skipping IDs 13, 10 and
				// 11. IsBlured flags are left as they were.
				foreach(Bubble item in gamePlayController._bubbleBoard.GetBubbleList())
				{
					if(item.ID != 13 && item.ID != 10 && item.ID != 11 && item.effectID == 0)
					{
							item.ShowingPart.GetComponent<SpriteRenderer>().color = new Color32(255,255,255,255);
					}
				}
			}
    }
}
