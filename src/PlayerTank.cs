using UnityEngine;

/// <summary>
/// The player's tank. While its functions are enabled it drives right.
/// </summary>
public class PlayerTank : MonoBehaviour
{
    public int HP = 1;
    public float speed = 10f;
    public TankRider.Type rider;

    bool functionsDisabled = true;
    bool jumpInput, fireInput;

    void Start()
    {
        // A new tank begins a new run's tallies, with the rider the player chose.
        PlayerData.intelCollected = 0;
        PlayerData.timeInAir = 0;
        ChangeRider(PlayerData.TankRiderType);
    }

    void Update()
    {
        if (!functionsDisabled)
        {
            transform.position += Vector3.right * (speed * Time.deltaTime);
        }
    }

    public void DisableFunctions(bool disable)
    {
        functionsDisabled = disable;
    }

    public void ResetInput()
    {
        jumpInput = fireInput = false;
    }

    public void ChangeRider(TankRider.Type type)
    {
        rider = type;
    }
}
