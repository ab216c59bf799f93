using System;
using UnityEngine.Advertisements;

public class UnityAdsManager : PersistentSingleton<UnityAdsManager>
{
    public string restartPlacementId = "video";

    /// <summary>
    /// Shows the restart ad if the ad service has one; the callback hears the result once, shown or not.
    /// </summary>
    public void ShowRestartAdWhenReady(Action<ShowResult, AdType, PlacementState> callback)
    {
        Advertisement.Show(restartPlacementId, result => callback(result, AdType.Restart, Advertisement.GetPlacementState(restartPlacementId)));
    }
}
