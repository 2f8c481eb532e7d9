/*
 * Runs a resource shop where credits buy or refund ship stats one step at a time. BringIn opens it
 * with a credit amount and a sale stat. Each step charges or refunds credits, sends a ship stat
 * change through EncounterManager.ParseResults and refreshes the panels. Leaving is enabled only
 * when credits reach zero. The gain per step comes from the Normal dice multipliers, and the stat
 * on sale costs two credits per step instead of one.
 */
using LanleVan.Framework.Managers;
using LanleVan.OrionTrail.Game;
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.SO;
using LanleVan.OrionTrail.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResourceSelector : Menu
{
    public Text creditsText;
    public Button leaveButton;
    public ResourceSelectorPanel[] resourcePanels;
    public StatPanel referencedStatPanel;

    
    bool shownOnce = false;
    [SerializeField]
    private Sprite saleBackdrop;
    [SerializeField]
    private Sprite normalBackdrop;

    [SerializeField]
    private Sprite creditNormalSprite;
    [SerializeField]
    private Sprite creditSaleSprite;

    /// <summary>
    /// The credit counter is built with bounds of 0 and 999.
    /// </summary>
    private ClampedInt credits = new ClampedInt() { Min = 0, Max = 999 };
    public StatType statOnSale = StatType.NONE;

    /// <summary>
    /// True on the first BringIn, when panels are checked against the warning threshold; later
    /// openings use the critical threshold.
    /// </summary>
    bool useWarningValue = true;
    public int Credits
    {
        get
        {
            return credits.Value;
        }
        set
        {
            credits.Value = value;
            creditsText.text = credits.Value.ToString();
            // Leaving is allowed only when every credit has been spent.
            leaveButton.interactable = credits.Value == 0;
        }
    }


    public void BringIn(StatType statOnSale, int initialCredits = 0)
    {
        // Only the first opening grants initialCredits; later openings start at zero, and the
        // Credits setter then enables the leave button.
        useWarningValue = !shownOnce;
        this.statOnSale = statOnSale;
        Credits = shownOnce ? 0 : initialCredits;
        gameObject.SetActive(true);

        if (Credits > 0)
        {
            leaveButton.interactable = false;
        }

        Show();
        // Resets each panel with the new credits, sale flag, backdrop and credit sprite.
        UpdateButtonStates(0, StatType.NONE, true);

        shownOnce = true;

        
    }

    public void OnLaunchPressed()
    {
        // Hiding waits until the encounter UI reports that its choice buttons are ready.
        if(!UIManager.Instance.EncounterUI.ChoiceButtonsReady)
        {
            return;
        }
        Hide();
    }

    public override void OnButtonClicked(OTButton button)
    {
       
    }

	public void DecreaseStat(ResourceSelectorPanel panel)
	{
        AdjustStat(panel.stats, -1);
    }

	public void IncreaseStat(ResourceSelectorPanel panel)
	{
        AdjustStat(panel.stats, 1);
    }

    private void AdjustStat(StatType stat, int value)
    {
        // Example with a food multiplier of 10 and food on sale: a +1 step costs 2 credits and
        // adds round(1 × 10) = 10 food. A -1 step gives a cost of -2, so the check passes, Credits
        // -= -2 refunds 2 credits, and 10 food is removed.
        int cost = stat == statOnSale ? 2 * value : value;
        
        if(Credits < cost)
        {
            Debug.Log("THIS SALE IS INVALID.");
            return;
        }

        Credits -= cost;

		OTSettings.DiceDefinition diceSetttings = OTSettings.GetDice("Normal");
        float statGain = Mathf.Abs(value);
        statGain *= GetStatValue(stat);
        
        var outcomeDict = new Dictionary<OutcomeTarget, Dictionary<StatType, int>>()
        {
            {
                OutcomeTarget.Ship, new Dictionary<StatType, int>()
                {
                    {
                        stat,
                        Mathf.RoundToInt(Mathf.Sign(cost)  * statGain)
                    }
                }
            }
        };

		EncounterManager.Instance.ParseResults(
			0.1f,
			outcomeDict,
            new List<InventoryItem>(),
            false);

        // Only the adjusted stat's panel updates its credit display, but every panel re-tests its
        // availability.
        UpdateButtonStates(cost, stat, false);
    }


    private void UpdateButtonStates(int cost, StatType stat, bool reset)
    {
		OTSettings.DiceDefinition diceSetttings = OTSettings.GetDice("Normal");
		for (int i = 0; i < resourcePanels.Length; i++)
		{
			var sellStat = resourcePanels[i].stats;
			var statIsOnSale = sellStat == statOnSale;
			var statValue = GetStatValue(sellStat);
			// A panel counts as available only if the ship holds at least one step's worth of the
			// stat and the stat panel reports the stat above the warning or critical threshold
			// chosen by useWarningValue.
			var hasEnoughToBuy = PlayerManager.Instance.CurrentShip[sellStat] >= statValue;

            Debug.Log("HAS ENOUGH:  " + sellStat + ", " + PlayerManager.Instance.CurrentShip[sellStat] + ", " + statValue);

            if (reset)
            {
				resourcePanels[i].Reset(credits.Value, 
                    statIsOnSale, 
                    hasEnoughToBuy && (useWarningValue ? referencedStatPanel.IsAboveWarningValue(resourcePanels[i].stats) :  referencedStatPanel.IsAboveCriticalValue(resourcePanels[i].stats)), 
                    diceSetttings, statIsOnSale ? saleBackdrop : normalBackdrop, statIsOnSale ? creditSaleSprite : creditNormalSprite);
            }
            else
			{
                if (resourcePanels[i].stats == stat)
                {
                    resourcePanels[i].AdjustCredits(cost,GetStatValue(stat), statIsOnSale);
                }
				resourcePanels[i].TestValues(credits.Value, 
                    statIsOnSale,
                    hasEnoughToBuy && (useWarningValue ? referencedStatPanel.IsAboveWarningValue(resourcePanels[i].stats) :  referencedStatPanel.IsAboveCriticalValue(resourcePanels[i].stats)));

            }
        }
    }

    private float GetStatValue(StatType stat)
    {
        OTSettings.DiceDefinition diceSetttings = OTSettings.GetDice("Normal");
        // Stats other than food, fuel, hull and crew get a multiplier of 1.
        var statValue = 1.0f;
		switch (stat)
		{
			case StatType.Food:
				statValue = diceSetttings.foodGainMultiplier;
				break;

			case StatType.Fuel:
				statValue = diceSetttings.fuelGainMultiplier;
				break;

			case StatType.Hull:
				statValue = diceSetttings.hullGainMultiplier;
				break;

			case StatType.Crew:
				statValue = diceSetttings.crewGainMultiplier;
				break;
		}

        return statValue;
    }
}
