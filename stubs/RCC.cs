// Stand-in for the car controller and camera asset (RCC_*), which no registry serves: only what
// src/ and example/ use, with no car physics and no rendering.
using UnityEngine;

/// <summary>Drives a car from the player's input; here only its enabled switch.</summary>
public class RCC_CarControllerV3 : MonoBehaviour { }

/// <summary>Follows the player's car.</summary>
public class RCC_Camera : MonoBehaviour
{
    /// <summary>The scene's camera, once the scene is awake.</summary>
    public static RCC_Camera CamGG;

    public Transform playerCar;
    public Rigidbody playerRigid;
    public RCCHoodCamera hoodCam;
    public RCCWheelCamera wheelCam;

    void Awake()
    {
        CamGG = this;
    }
}

public class RCCHoodCamera : MonoBehaviour { }

public class RCCWheelCamera : MonoBehaviour { }
