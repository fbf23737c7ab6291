using UnityEngine;

public class WheelRotation : MonoBehaviour {

	public Rigidbody RB;
	Transform Tr;
	// Use this for initialization
	void Start () {
		Tr = transform;
	}

	// Update is called once per frame
	void Update () {

		// Turns a fixed 8 degrees per frame whenever moving, so spin speed follows frame rate, not
		// vehicle speed.
		if(RB.velocity.magnitude>0.1f)
			Tr.Rotate(8,0,0);

	}
}
