/*
 * Plays the beeping three-step countdown that opens the match and a shorter sequence on request.
 * Awake copies the inspector textures into statics and shows the bullet and health guides. Update
 * starts PlayCountdown once GameMulti.GameActive turns true; only after it ends are the guides
 * hidden and GameMulti.GuiActive set, which GuiMulti needs before drawing buttons. PlaySequence
 * runs each time GameMulti.playSequence turns true again after being false.
 */
using UnityEngine;
using System.Collections;

public class GuiScript : MonoBehaviour {

	public GUITexture texture1;
	public GUITexture texture2;
	public GUITexture texture3;
	public GUITexture bullet_guide;
	public GUITexture health_guide;
	
	static GUITexture t1;
	static GUITexture t2;
	static GUITexture t3;
	static GUITexture bulletGuide;
	static GUITexture healthGuide;
	
	static Vector3 vector1;
	static Vector3 vector2;
	static Vector3 vector3;
	
	public AudioClip aud_beep;

	private bool countplayed = false;
	private bool sequenceplayed=false;
	
	void Awake() {
		t1 = texture1;
		t2 = texture2;
		t3 = texture3;
		bulletGuide = bullet_guide;
		healthGuide = health_guide;
		t1.enabled = false;
		t2.enabled = false;
		t3.enabled = false;		
		bulletGuide.enabled = true;		
		
		healthGuide.enabled = true;		
		
		vector1 = texture1.transform.position;
		vector2 = texture2.transform.position;
		vector3 = texture3.transform.position;
		
	}
	
	void Update () {
		if (GameMulti.GameActive && !countplayed) { //Starts countdown as the game starts
			StartCoroutine(PlayCountdown());
		}
		if (GameMulti.playSequence && !sequenceplayed) { //Plays sequence once each time it is requested
			StartCoroutine(PlaySequence());
		}
		// Rearms the sequence once the request flag drops, so the next request plays again.
		if (!GameMulti.playSequence) {
			sequenceplayed = false;
		}
	}
	
	IEnumerator PlayCountdown() {
		// Set before the first wait, so frames during the 3-second wait start no second countdown.
		countplayed = true;
		yield return new WaitForSeconds(3f);
		
		t1.enabled = true;
		t1.animation.Play("count");
		
		audio.PlayOneShot(aud_beep);
		yield return new WaitForSeconds(1f);
		
		t2.enabled = true;
		t2.animation.Play("count");
		
		audio.PlayOneShot(aud_beep);
		yield return new WaitForSeconds(1f);
		
		t3.enabled = true;
		t3.animation.Play("count");
		
		audio.PlayOneShot(aud_beep);
		yield return new WaitForSeconds(1f);

		bulletGuide.enabled = false;
		healthGuide.enabled = false;
		GameMulti.GuiActive = true;
	}


	IEnumerator PlaySequence() {
		sequenceplayed = true;

		// Speeds the count animation to 1.2 for the half-second steps; the speed stays on the
		// animation state afterwards.
		t1.animation["count"].speed = 1.2f;
		t2.animation["count"].speed = 1.2f;
		t3.animation["count"].speed = 1.2f;
		
		t1.enabled = true;
		t1.animation.Play("count");
		
		audio.PlayOneShot(aud_beep);
		yield return new WaitForSeconds(0.5f);
		
		t2.enabled = true;
		t2.animation.Play("count");
		
		audio.PlayOneShot(aud_beep);
		yield return new WaitForSeconds(0.5f);
		
		t3.enabled = true;
		t3.animation.Play("count");
		
		audio.PlayOneShot(aud_beep);
		yield return new WaitForSeconds(0.5f);

	}
	
	//plays sound
	void PlaySound(AudioClip sound, GameObject location) {
		// Plays the clip as a one-off sound at the given object's position.
		AudioSource.PlayClipAtPoint(sound, location.transform.position);
	}
}
