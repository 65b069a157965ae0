using UnityEngine;

public class NameTag : Photon.MonoBehaviour {

	void Awake () {
	
	}
	
	void Update () {
		if (PlayerPrefs.GetString("PlayerMode") == "Guest") {
			((TextMesh)GetComponent(typeof(TextMesh))).text = "Guest";
		} else {
			((TextMesh)GetComponent(typeof(TextMesh))).text = Parse.ParseUser.CurrentUser.Get<string>("name"); 
		}
		if(photonView.isMine) {
				renderer.enabled = false;
			} else {
				renderer.enabled = true;
			}
		}
}
