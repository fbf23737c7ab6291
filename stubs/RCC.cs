// Stand-in for the Realistic Car Controller package (vehicle physics and chase camera): the fields
// the game sets and reads, with no driving model.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour {
    public RCC_WheelCollider[] allWheelColliders;
}

/// <summary>
/// Sits on a wheel object beside its WheelCollider.
/// </summary>
public class RCC_WheelCollider : MonoBehaviour {
}

public class RCC_Camera : MonoBehaviour {
    public Transform playerCar;
}
