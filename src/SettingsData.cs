using System.Linq;

/// <summary>
/// Graphics settings. Each one steps round its values: past the last it starts again at 0.
/// </summary>
public class SettingsData
{
    public const int Version = 1;

    int visualQuality = 1, postProcessQuality = 1, backgroundQuality = 2, filmEffect;

    public int VisualQuality { get { return visualQuality; } set { visualQuality = value % 2; } }
    public int PostProcessQuality { get { return postProcessQuality; } set { postProcessQuality = value % 2; } }
    public int BackgroundQuality { get { return backgroundQuality; } set { backgroundQuality = value % 3; } }
    public int FilmEffect { get { return filmEffect; } set { filmEffect = value % 2; } }

    public string SerializeData()
    {
        return string.Join(",", VisualQuality, PostProcessQuality, BackgroundQuality, FilmEffect);
    }

    /// <summary>
    /// No data, or data of another version, gives the defaults.
    /// </summary>
    public static SettingsData DeserializeData(string data, int version)
    {
        var settings = new SettingsData();
        if (version != Version || string.IsNullOrEmpty(data)) return settings;

        var values = data.Split(',').Select(int.Parse).ToArray();
        settings.VisualQuality = values[0];
        settings.PostProcessQuality = values[1];
        settings.BackgroundQuality = values[2];
        settings.FilmEffect = values[3];
        return settings;
    }
}
