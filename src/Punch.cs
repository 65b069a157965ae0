/*
 * Raises the Animator's DoPunch flag whenever a collider leaves this object's trigger, and lowers
 * it again in Update.
 */
using UnityEngine;

public class Punch : MonoBehaviour {
	private Animator anim;
	private int hitState;
	private int doPunchBool;

	// Use this for initialization
	void Awake () {
		anim = GetComponent<Animator>();
		hitState = Animator.StringToHash("Base Layer.Hit");
		doPunchBool = Animator.StringToHash("DoPunch");
	}

	void OnTriggerExit (Collider other) {
		anim.SetBool(doPunchBool, true);
	}

	// Update is called once per frame
	void Update () {
		// Clears the flag once layer 0 reaches the Base Layer.Hit state.
		if (anim.GetCurrentAnimatorStateInfo(0).nameHash == hitState) {
			anim.SetBool(doPunchBool, false);
		}
	}
}
