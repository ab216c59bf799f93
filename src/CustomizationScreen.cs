using System.Collections.Generic;

/// <summary>
/// Rider skins: one SkinSelector per rider, and the page of the rider being previewed.
/// </summary>
public class CustomizationScreen : UIScreen
{
    public SkinInfoPage infoPage;
    public List<SkinSelector> selectors;

    TankRider.Type previewed;

    public override void Show()
    {
        base.Show();
        foreach (var selector in selectors)
        {
            selector.Set(selector.TankRiderType);
        }
    }

    public void PreviewTankRider(TankRider.Type type)
    {
        previewed = type;
        infoPage.SetPage(type);
    }

    public void SelectTankRider()
    {
        PersistentSingleton<GameManager>.Instance.ChangeTankRider(previewed);
        RefreshSelectors();
    }

    /// <summary>
    /// Pays the previewed rider's price out of the unspent intel and unlocks it; with too little
    /// intel nothing changes.
    /// </summary>
    public void Buy()
    {
        var player = PersistentSingleton<PlayerData>.Instance;
        int price = PersistentSingleton<ResourcesManager>.Instance.tankRiderDataList[previewed].PriceCoins;
        if (player.Intel < price) return;

        player.Intel -= price;
        player.UnlockedRiders[previewed] = 1;
        player.SaveAllData();
        infoPage.SetPage(previewed);
        RefreshSelectors();
    }

    void RefreshSelectors()
    {
        foreach (var selector in selectors)
        {
            selector.Refresh();
        }
    }
}
