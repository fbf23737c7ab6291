/*
 * Gives the object a random orientation and a small random shift from its starting local position.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour
{
    Vector3 StartPos;
    void Awake()
    {
        // The start position is captured once, so repeated calls to Rot stay near it instead of
        // drifting.
        StartPos = transform.localPosition;
        Rot();
    }

    public void Rot()
    {
        transform.eulerAngles = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
        // The integer overload of Random.Range excludes its maximum, so the X and Z offsets are
        // each -1 or 0; Y is kept.
        transform.localPosition = new Vector3(StartPos.x + Random.Range(-1, 1), StartPos.y, StartPos.z + Random.Range(-1, 1));
    }
}
