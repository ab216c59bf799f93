public class MenuScreen : UIScreen
{
    /// <summary>
    /// The menu's level buttons: an unlocked level becomes the one the next run plays, and the map
    /// shows it; a locked one is not chosen.
    /// </summary>
    public void SelectLevel(Level level)
    {
        if (PersistentSingleton<PlayerData>.Instance.LevelUnlockStates[level] == UnlockState.Locked) return;

        LevelManager.CurrentLevel = level;
        GetComponentInChildren<SimplifiedMapPanel>().Refresh(level);
    }
}
