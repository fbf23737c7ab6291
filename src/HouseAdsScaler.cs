using UnityEngine;
using UnityEngine.UI;
public class HouseAdsScaler : MonoBehaviour
{
    Image IMG;
    Transform TR;

    // Use this for initialization
    Vector3 ls;
    bool S;
    void Start()
    {
        TR = transform;
        IMG = GetComponent<Image>();
        ls = transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {

        // Time/6 slows the pulse: scale grows up to 0.1 above its start and back, a full cycle
        // taking 1.2 seconds.
        TR.localScale = new Vector3(Mathf.PingPong(Time.time / 6f, 0.1f) + ls.x, Mathf.PingPong(Time.time / 6f, 0.1f) + ls.y, Mathf.PingPong(Time.time / 6f, 0.1f) + ls.z);
    }
}
