/*
 * Keeps the player's coin balance, saved under the "Coin" key of Utilities.PlayerPrefs, and runs a
 * shop panel where coins buy power-ups through GameplayController. Each balance change is saved,
 * flushed and followed by UpdateShop, which refreshes the counter and enables only the buttons the
 * player can afford. Opening the panel pauses gameplay and closing it restores the saved pause
 * state. Other code reaches the shop through the static Instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopController : MonoBehaviour {

	public int CurrentCoin = 0;
	public Button BTN_Wild;
	public Button BTN_Bomb;
	public Button BTN_ExtendArrowm;
	public Button BTN_MoreTurn;


    public Text HUD_CoinCounter;
    public GameObject CoinPrefab;
    public GameObject CoinDestinationPoint;
    public GameObject ShopPoint;



    public GameObject ShopPanel;
    public GameObject ShopObject;
    public Button ShopButton;
    public Button CloseShopButton;

    public static ShopController Instance;

    private bool gameplayStatePaused = false;

	void Awake(){
        Instance = this;

        // With no saved value, the balance starts at 99999.
        CurrentCoin = Utilities.PlayerPrefs.GetInt("Coin", 99999);
        UpdateShop();
	}

    void UpdateShop(bool updateButtonVisible = true) 
    {
        HUD_CoinCounter.text = CurrentCoin.ToString();
        if (updateButtonVisible)
        {
            // These thresholds equal the prices ChoosePower charges for powers 0, 1, 2 and 3: 10,
            // 15, 20 and 20.
            BTN_Wild.interactable = (CurrentCoin >= 10);
            BTN_Bomb.interactable = (CurrentCoin >= 15);
            BTN_ExtendArrowm.interactable = (CurrentCoin >= 20);
            BTN_MoreTurn.interactable = (CurrentCoin >= 20);
        }
    }


    public void GiveCoin(int coin)
    {
        CurrentCoin += coin;

        Utilities.PlayerPrefs.SetInt("Coin", CurrentCoin);
        Utilities.PlayerPrefs.Flush();
        UpdateShop();
    }

	public void ChoosePower(int power){
        GameplayController.Instance.PowerUp(power);

        if (power == 0)
        {
            CurrentCoin -= 10;
        }
        else if (power == 1)
        {
            CurrentCoin -= 15;
        }
        else if (power == 2)
        {
            CurrentCoin -= 20;
        }
        else if (power == 3)
        {
            CurrentCoin -= 20;
        }

        Utilities.PlayerPrefs.SetInt("Coin", CurrentCoin);
        Utilities.PlayerPrefs.Flush();

        HideShopPanel();
        UpdateShop();
	}

    public void ShowShopButtonAction()
    {
        ShopButton.animation.Play("ButtonEffect");
        // Invoke calls by name after 0.3 s so the button animation plays first, and the string
        // must match the method name.
        Invoke("ShowShopPanel", 0.3f);
    }

    public void CloseShopButtonAction()
    {
        CloseShopButton.animation.Play("ButtonEffect");
        Invoke("HideShopPanel", 0.3f);
    }

    public void ShowShopPanel()
    {
        if (GameplayController.Instance.gameEnded)
        {    
            return;
        }

        // Opening is refused while paused, so the state saved below is always false.
        if (GameplayController.Instance.gamePaused)
        {
            return;
        }

        ShopPanel.SetActive(true);
        ShopButton.interactable = false;

        gameplayStatePaused = GameplayController.Instance.gamePaused;
        GameplayController.Instance.gamePaused = true;
    }
    
    public void HideShopPanel()
    {
        ShopPanel.SetActive(false);
        ShopButton.interactable = true;

        GameplayController.Instance.gamePaused = gameplayStatePaused;
    }

    public void ActiveShop()
    {
        ShopButton.interactable = true;
    }

    public void SpawnCoinAt(Vector3 targetPosition)
    {
        GameObject coin = Instantiate(CoinPrefab) as GameObject;
        // The coin is parented without keeping its world position, then placed at targetPosition
        // in world space. CoinCloneController then moves it toward CoinDestinationPoint.
        coin.transform.SetParent(CoinDestinationPoint.transform, false);
        coin.transform.position = targetPosition;
        CoinCloneController coinClone = coin.GetComponent<CoinCloneController>();
        coinClone.targetPosition = CoinDestinationPoint.transform;
        coinClone.StartMoving();
    }

    void Update()
    {
        // Before gameplay starts, the shop object follows ShopPoint every frame; after that it
        // stays where it was left.
        if (GameplayController.Instance.gameStarted)
        {
            return;
        }

        ShopObject.transform.position = ShopPoint.transform.position;
        
    }

}
