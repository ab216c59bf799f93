/*
 * Moves the camera to the tank's position plus the offset each frame while in Game mode, and adds
 * random jitter while a shake lasts. It shows the post-processing and film effect objects when
 * their settings are above zero. The static methods go through Instance, which Awake sets.
 */
using UnityEngine;

/// <summary>
/// Follows the tank in game mode and owns the post-processing and film effects.
/// </summary>
public class CameraScript : MonoBehaviour
{
    public enum CameraMode { Game, End }

    public static CameraScript Instance;

    public CameraMode mode;
    /// <summary>
    /// The offset places the camera 3 above and 10 behind the tank.
    /// </summary>
    public Vector3 offset = new Vector3(0, 3, -10);
    public GameObject postProcessing, filmEffect;

    float shakeAmount, shakeTime;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        ApplySettings();
    }

    void Update()
    {
        if (mode == CameraMode.Game && GameManager.Instance.Player)
        {
            transform.position = GameManager.Instance.Player.transform.position + offset;
        }
        if (shakeTime > 0)
        {
            shakeTime -= Time.deltaTime;
            // Each frame picks a fresh offset within ±shakeAmount on x and y. For example,
            // Shake(0.2f, 0.5f) jitters the camera by up to 0.2 until half a second of frame time
            // has passed.
            transform.position += new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount));
        }
    }

    public static void ApplySettings()
    {
        var settings = GameManager.Instance.settings;
        Instance.postProcessing.SetActive(settings.PostProcessQuality > 0);
        Instance.filmEffect.SetActive(settings.FilmEffect > 0);
    }

    public static void ChangeMode(CameraMode mode)
    {
        Instance.mode = mode;
    }

    public static void Shake(float amount, float time)
    {
        Instance.shakeAmount = amount;
        Instance.shakeTime = time;
    }
}
