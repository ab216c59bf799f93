using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail page for one rider skin, switching between buy, select and already-selected states.
/// </summary>
public class SkinInfoPage : InfoPage
{
	Sprite defaultSprite;
	public Text priceText;

	public GameObject topButtonParent, unlockContainer, selectContainer, selectedContainer;

	bool unlocked, isSkinSelected;

	TankRider.Type riderType;
	TankRiderData tankRiderData;

	public void SetPage(TankRider.Type tankRiderType)
	{
		// Refer to this skin again outside of initial set-up 
		riderType = tankRiderType;

		// The inspector's original sprite is captured once, before any skin overwrites it, as the
		// fallback for missing previews.
		if (defaultSprite == null)
		{
			defaultSprite = preview.sprite;
		}

		// Get this rider's data 
		tankRiderData = PersistentSingleton<ResourcesManager>.Instance.tankRiderDataList[riderType];

		// Name 
		nameText.text = tankRiderData.Name;

		// Description
		descText.text = tankRiderData.Description;

		// Preview
		Sprite sprite;
		if (PersistentSingleton<ResourcesManager>.Instance.tankRiderSprites.TryGetValue(tankRiderData.PreviewIconName, out sprite))
		{
			preview.sprite = sprite;
		}
		else
		{
			// Restoring the fallback stops the previous skin's preview staying visible when this
			// page is reused.
			preview.sprite = defaultSprite;
		}

		// Buy button 
		priceText.text = tankRiderData.PriceCoins.ToString();

		// Refresh our stuff
		RefreshButtons();
	}

	public void RefreshButtons()
	{
		// Is this unlocked? 
		unlocked = PersistentSingleton<PlayerData>.Instance.UnlockedRiders[riderType] > 0 || PersistentSingleton<PlayerData>.Instance.PermanentBoostMode;

		// Set container visibility based on the above 
		unlockContainer.SetActive(!unlocked);

		// Check if this player's rider type == the skin we're displaying 
		isSkinSelected = PlayerData.TankRiderType == riderType;

		// Set container visibility based on the above 
		selectedContainer.SetActive(isSkinSelected);

		// Select button is visible on when unlocked and not selected 
		selectContainer.SetActive(unlocked && !isSkinSelected);

		// If no skin exists to show for this subcategory, hide the top button 
		if (tankRiderData.Disabled || !unlocked)
        {
			topButtonParent.SetActive(false);
        }
		else
        {
			topButtonParent.SetActive(true);
        }
	}

	public void OnButton_Press()
	{
		if (unlocked)
		{
			// Selection happens on the customization screen, so it must already be previewing this
			// rider for the new state to match.
			ScreenManager.GetScreen<CustomizationScreen>().SelectTankRider();

			// Immediately refresh the button because that's all we're going to do 
			// NOTE: Its important to refresh the other captions after just in case we're unlocking all of them 
			//			in a particular selection (e.g. not just the player's current selection) 
			isSkinSelected = PlayerData.TankRiderType == riderType;

			// Set container visibility based on the above 
			selectedContainer.SetActive(isSkinSelected);

			// Select button is visible on when unlocked and not selected 
			selectContainer.SetActive(unlocked && !isSkinSelected);
		}
		else
		{
			// Buying goes through the customization screen; this page's buttons are not refreshed
			// here.
			ScreenManager.GetScreen<CustomizationScreen>().Buy();
		}
	}
}
