/*
 * Shows the dodged texture for half a second. Static setDodged enables it, plays its animation and
 * sets ended, then the next Update starts setFalse to hide it. setDodged needs Start to have
 * stored the texture first.
 */
using UnityEngine;
using System.Collections;

public class Herald_dodged : MonoBehaviour {

	static GUITexture thisTexture = null;
	private static bool ended = false;
	
	// Use this for initialization
	void Start () {
		thisTexture = guiTexture;
		guiTexture.enabled = false;
		ended = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (ended) {
				StartCoroutine(setFalse());
				ended = false;
			}
	}
	
	public static void setDodged () {
		thisTexture.enabled = true;
		thisTexture.animation.Play("dodged");
		ended = true;
	}
	
	IEnumerator setFalse() {
		yield return new WaitForSeconds(0.5f);
		thisTexture.enabled = false;
	}
}
