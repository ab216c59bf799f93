using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Prefabs set in the scene; the riders (TankRiders sheet: name, description, icon, preview icon,
/// price, disabled), their sprites (Resources/Riders) and the taunts (Taunts sheet) loaded on Awake.
/// </summary>
public class ResourcesManager : PersistentSingleton<ResourcesManager>
{
    public IntelParticle IntelParticle;
    public Checkpoint Checkpoint;
    public Checkpoint FinishLine;

    public Dictionary<TankRider.Type, TankRiderData> tankRiderDataList;
    public Dictionary<string, Sprite> tankRiderSprites;
    public List<string> taunts;

    public override void Awake()
    {
        base.Awake();
        tankRiderDataList = SheetManager.Dictionaries["TankRiders"].ToDictionary(row => System.Enum.Parse<TankRider.Type>(row.Key), row => new TankRiderData
        {
            Name = SheetManager.GetTextFromReference(row.Value[0]),
            Description = SheetManager.GetTextFromReference(row.Value[1]),
            IconName = row.Value[2],
            PreviewIconName = row.Value[3],
            PriceCoins = int.Parse(row.Value[4]),
            Disabled = bool.Parse(row.Value[5]),
        });
        tankRiderSprites = Resources.LoadAll<Sprite>("Riders").ToDictionary(s => s.name);
        taunts = SheetManager.Dictionaries["Taunts"].Values.Select(row => row[0]).ToList();
    }
}
