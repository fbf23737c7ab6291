/*
 * Makes the camera follow a target. It keeps its current direction from the target but pulls
 * toward a set distance, 3 units in play and 6 while paused, and turns to face the target.
 */
using UnityEngine;

public class SmoothFollow2 : MonoBehaviour {
    public Transform target;
    public float distance = 3.0f;
    public float height = 3.0f;
    public float Yoffset = 0.0f;
    public float damping = 5.0f;
    public bool smoothRotation = true;
    public bool followBehind = true;
    public float rotationDamping = 10.0f;
    Transform Tr;
    // Use this for initialization
    void Start ()
    {
        Tr = transform;
    }

    public Vector3 wantedPosition;

    bool HasReset;
    float ResetTimer;
    Vector3 TargetPos;
    // Update is called once per frame
    void Update () {
        // After Reset, following stops for just over 0.1 seconds.
        if (HasReset) {
            ResetTimer += Time.deltaTime;
            if (ResetTimer > 0.1f) {
                ResetTimer = 0f;
                HasReset = false;
            }

            return;
        }
        // Yoffset raises the point that is followed and looked at, without moving the target
        // itself.
        TargetPos = new Vector3 (target.position.x, target.position.y + Yoffset, target.position.z);

        CalculateWantedPosition ();
        
        Tr.position = Vector3.Lerp (Tr.position, wantedPosition, Time.deltaTime * damping);

        float Dist = Vector3.Distance (Tr.position, TargetPos);

        // A second lerp in the same frame makes the camera catch up faster when it is farther than
        // distance from the target.
        if (Dist > distance) {
			Tr.position = Vector3.Lerp (Tr.position, wantedPosition, Time.deltaTime * damping);
        }

        // Always look at the smoothed The target.
        if (smoothRotation) {
            // Using the target's up vector makes the camera match the target's roll.
            Quaternion wantedRotation = Quaternion.LookRotation (TargetPos - Tr.position, target.up);
			Tr.rotation = Quaternion.Slerp (Tr.rotation, wantedRotation, Time.deltaTime * rotationDamping);
        }
        else Tr.LookAt (target, target.up);


    }

    public void CalculateWantedPosition () {

        // Only the direction is kept. If the camera sits exactly on the target, Vector3.Normalize
        // returns zero and wantedPosition becomes the target point.
        Vector3 Distance = Tr.position - TargetPos;

        Vector3 NDist = Vector3.Normalize (Distance);
        // Depends on GameManager.Instance being present, because the follow distance comes from
        // its PauseGame flag.
        if (GameManager.Instance.PauseGame) {
            wantedPosition = TargetPos + NDist * 6f;
        }
        else
            wantedPosition = TargetPos + NDist * 3f;


    }

    /// <summary>
    /// Called Reset, so Unity's editor also invokes it when the component is reset.
    /// </summary>
    public void Reset () {

        HasReset = true;
    }
}
