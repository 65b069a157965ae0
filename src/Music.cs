/*
 * Plays the background track unless MainMenu already started it, survives scene loads, and every
 * frame mutes it during games or when the Music pref is Off.
 */
using UnityEngine;

public class Music : MonoBehaviour {

	void Awake(){
		
		if (MainMenu.soundStarted == false) {
			audio.Play();
		}
		
		DontDestroyOnLoad(this);
	}
	
	void Update () {
		if (GameMulti.GameActive == true || PlayerPrefs.GetString("Music") == "Off") {
			audio.enabled = false;
		} else if (Application.loadedLevelName != "Multiplayer" && PlayerPrefs.GetString("Music") == "On" && audio.enabled == false) {
			audio.enabled = true;
			audio.Play();
		}
	}
}
