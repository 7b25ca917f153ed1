using UnityEngine;

/// <summary>
/// The player's buttons, read from the engine's Input on every access, so each frame sees that
/// frame's state. Buttons (Input Manager names):
///   "Fire1"        fireHold         held while firing
///   "Fire Mode"    fireModePress    the frame it is pressed: steps semi / auto / burst
///   "Xbox Dpad Up" xboxDpadUpPress  the frame it is pressed: same as "Fire Mode" on a gamepad
///   "Reload"       reloadPress      the frame it is pressed: reloads
/// </summary>
public class InputControl : MonoBehaviour
{
    public bool fireHold
    {
        get { return Input.GetButton("Fire1"); }
    }

    public bool fireModePress
    {
        get { return Input.GetButtonDown("Fire Mode"); }
    }

    public bool xboxDpadUpPress
    {
        get { return Input.GetButtonDown("Xbox Dpad Up"); }
    }

    public bool reloadPress
    {
        get { return Input.GetButtonDown("Reload"); }
    }
}
