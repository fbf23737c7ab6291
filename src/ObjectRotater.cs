/*
 * Spins its transform around each enabled axis at Speed degrees per second.
 */
using UnityEngine;

public class ObjectRotater : MonoBehaviour
{
    Transform Tr;
    public bool Yaxis = true;
    public bool Xaxis;
    public bool Zaxis;
    public float Speed = 350f;
    public bool DeactivateOnStart = true;
    // Use this for initialization
    void Start()
    {
        Tr = transform;
        // With DeactivateOnStart, Update never runs until some other code sets enabled back to
        // true.
        if (DeactivateOnStart)
            enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        // The axes add up, so several can be on at once. At the default 350, each axis turns
        // almost a full circle per second.
        if (Yaxis)
            Tr.Rotate(0, Speed * Time.deltaTime, 0);
        if (Xaxis)
            Tr.Rotate(Speed * Time.deltaTime, 0, 0);
        if (Zaxis)
            Tr.Rotate(0, 0, Speed * Time.deltaTime);


    }
}
