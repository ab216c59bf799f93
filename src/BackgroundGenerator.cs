using UnityEngine;

/// <summary>
/// The background's layers, nearest first; the background quality sets how many show.
/// </summary>
public class BackgroundGenerator : MonoBehaviour
{
    static BackgroundGenerator instance;

    public GameObject[] layers;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        ApplySetttings();
    }

    public static void ApplySetttings()
    {
        for (int i = 0; i < instance.layers.Length; i++)
        {
            instance.layers[i].SetActive(i <= GameManager.Instance.settings.BackgroundQuality);
        }
    }
}
