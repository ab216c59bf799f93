using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// List entry for one rider skin showing its lock state and whether it is selected.
/// </summary>
public class SkinSelector : MonoBehaviour
{
	public Text NameText, DescriptionText;
	public Image TankRiderImage, LockedImage;

	public TankRider.Type TankRiderType;

	bool unlocked;

	public void Set(TankRider.Type tankRiderType)
	{
		TankRiderType = tankRiderType;

		// Get the data
		TankRiderData riderData = PersistentSingleton<ResourcesManager>.Instance.tankRiderDataList[tankRiderType];

		// Set the name
		NameText.text = riderData.Name;

		// Set the preview image
		Sprite sprite;
		// If the icon is missing, the previously assigned sprite stays.
		if (PersistentSingleton<ResourcesManager>.Instance.tankRiderSprites.TryGetValue(riderData.IconName, out sprite))
		{
			TankRiderImage.sprite = sprite;
		}

		// Reset the image color 
		TankRiderImage.color = new Color(1f, 1f, 1f, 1f);

		Refresh();
	}

	public void OnButton_Select()
	{
		ScreenManager.GetScreen<CustomizationScreen>().PreviewTankRider(TankRiderType);
	}

	public void Refresh()
	{
		// Should we show the lock? 
		unlocked = PersistentSingleton<PlayerData>.Instance.UnlockedRiders[TankRiderType] > 0 || PersistentSingleton<PlayerData>.Instance.PermanentBoostMode;
		LockedImage.gameObject.SetActive(!unlocked);

		// Set the descriptive text based on the above
		DescriptionText.text = !unlocked ? "Locked" : (PlayerData.TankRiderType == TankRiderType ? "Selected" : string.Empty);
	}
}
