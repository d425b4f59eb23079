/*
 * Drives a power meter: progress, capped at 20, is shown on PowerFiller and unlocks power-ups in
 * two tiers, at 10 and at 20. Opening the select panel pauses gameplay and remembers the earlier
 * pause state, which HidePowerPanel restores. ChoosePower applies the power through
 * GameplayController, takes its cost from the meter and closes the panel. A refresh does nothing
 * while the game is paused and disables every button once the game has ended.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpController : MonoBehaviour {

	public Slider PowerFiller;
	public Button PowerButton;
	public GameObject PowerUpSelectPanel;

	public Button BtnBomb;
	public Button BtnWild;
	public Button BtnUpgradeArrow;
	public Button BtnMoreTurn;

    public float progress = 0;
    private bool gameplayStatePaused = false;

    void UpdateF() {
        if (GameplayController.Instance.gameEnded)
        {
            ActivePowerButton(-1);
            return;
        }

        if (GameplayController.Instance.gamePaused)
        {
            return;
        }
        
        // This polls only while the meter is below 20; once full, the buttons stay as last set.
        if (progress < 20) UpdatePower();
    }

    public void UpdatePower()
    {
        if (GameplayController.Instance.gameEnded)
        {
            ActivePowerButton(-1);
            return;
        }

        if (GameplayController.Instance.gamePaused)
        {
            return;
        }
        PowerFiller.value = progress;

        // Below 10 gives phase -1, 10 to 19 gives phase 0, and 20 or more is clamped to 20 and
        // gives phase 1.
        if (progress >= 20)
        {
            progress = 20;
            ActivePowerButton(1);
        }
        else if (progress >= 10)
        {
            ActivePowerButton(0);
        }
        else
        {
            ActivePowerButton(-1);
        }
    }

    /// <summary>
    /// Phase -1 disables every button; 0 enables PowerButton, bomb and wild; 1 also enables
    /// upgrade-arrow and more-turn.
    /// </summary>
    private void ActivePowerButton(int phase)
    {
        if (phase >= 0)
        {
            PowerButton.interactable = true;
            if (phase >= 0)
            {
                BtnBomb.interactable = true;
                BtnWild.interactable = true;
            }
            else
            {
                BtnBomb.interactable = false;
                BtnWild.interactable = false;
            }

            if (phase >= 1)
            {
                BtnUpgradeArrow.interactable = true;
                BtnMoreTurn.interactable = true;
            }
            else
            {
                BtnUpgradeArrow.interactable = false;
                BtnMoreTurn.interactable = false;
            }
        }
        else
        {
            PowerButton.interactable = false;
            BtnBomb.interactable = false;
            BtnWild.interactable = false;
            BtnUpgradeArrow.interactable = false;
            BtnMoreTurn.interactable = false;
        }
    }

    public void ShowPowerPanel()
    {
        PowerUpSelectPanel.SetActive(true);
        PowerButton.interactable = false;

        // The earlier state is saved so HidePowerPanel can restore it. Calling Hide without a
        // prior Show restores false.
        gameplayStatePaused = GameplayController.Instance.gamePaused;
        GameplayController.Instance.gamePaused = true;
    }

    public void HidePowerPanel()
    {
        PowerUpSelectPanel.SetActive(false);

        GameplayController.Instance.gamePaused = gameplayStatePaused;

        UpdatePower();
    }

    public void ChoosePower(int power)
    {
        GameplayController.Instance.PowerUp(power);
        
        if (power == 0 || power == 1)
        {
            // Powers 0 and 1 cost 10 points, so a full meter of 20 drops to 10 and to phase 0.
            // Powers 2 and 3 empty the meter.
            progress -= 10;
        }
        else if (power == 2 || power == 3)
        {
            progress = 0;
        }

        HidePowerPanel();

        UpdatePower();
    }
}
