using UnityEngine;
using System.Collections;

public class DCScript : MonoBehaviour {
	
	GameObject texture_continue;
	
	void Start() {
		// This keeps the screen on while this scene is shown.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		texture_continue = GameObject.Find("text_return");
		StartCoroutine(fadeout());
	}
	
	// Update is called once per frame
	void Update () {
		// if the user clicks the screen, move back to the menu screen
		if (Input.GetMouseButtonDown (0)) {
			Application.LoadLevel("Multiplayer");
		}
	}
	
	// animations for fading the "Press here to return to Multiplayer" text
	IEnumerator fadeout() {
		// fadeout and fadein start each other, so the text pulses between alpha 0 and 0.5 once a
		// second until the scene is left.
		iTween.FadeTo(texture_continue, 0.0f, 1f);
		yield return new WaitForSeconds(1f);
		StartCoroutine(fadein());
	}
	IEnumerator fadein() {
		iTween.FadeTo(texture_continue, 0.5f, 1f);
		yield return new WaitForSeconds(1f);
		StartCoroutine(fadeout());
	}
}
