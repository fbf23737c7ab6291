using UnityEngine;

public class ObjectScaler : MonoBehaviour
{
    Transform Tr;
    Vector3 ls;
    // Use this for initialization
    void Start()
    {
        Tr = transform;
        ls = Tr.localScale;
    }

    // Update is called once per frame
    void Update()
    {

        // Scale bounces between start and start+0.2 every 0.4 seconds.
        Tr.localScale = new Vector3(Mathf.PingPong(Time.time, 0.2f) + ls.x, Mathf.PingPong(Time.time, 0.2f) + ls.y, Mathf.PingPong(Time.time, 0.2f) + ls.z);
    }
}
