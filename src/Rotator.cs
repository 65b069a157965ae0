using UnityEngine;

public class Rotator : MonoBehaviour {
	public float rotateSpeed = 5f;
	
	// Update is called once per frame
	void Update () {
		// The speed is in degrees per second about the Y axis, and deltaTime keeps it independent
		// of frame rate.
		transform.Rotate(new Vector3(0, rotateSpeed * Time.deltaTime, 0));
	}
}
