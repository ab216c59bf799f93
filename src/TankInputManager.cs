using UnityEngine;

/// <summary>
/// The tank's on-screen controls; InstanceTIM is the scene's one.
/// </summary>
public class TankInputManager : MonoBehaviour
{
    public static TankInputManager InstanceTIM;

    public bool jumpHeld, fireHeld;

    void Awake()
    {
        InstanceTIM = this;
    }

    public void ResetInput()
    {
        jumpHeld = fireHeld = false;
    }
}
