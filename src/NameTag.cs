using UnityEngine;

public class NameTag : Photon.MonoBehaviour {

	void Awake () {
	
	}
	
	void Update () {
		// The tag shows its soldier's owner: GameMulti keeps each player's name on Name_P1 or Name_P2.
		GameObject label = GameObject.Find("Name_" + photonView.name);
		if (label != null) {
			GetComponent<TextMesh>().text = label.GetComponent<TextMesh>().text;
		} else if (PlayerPrefs.GetString("PlayerMode") == "Guest") {
			GetComponent<TextMesh>().text = "Guest";
		} else {
			GetComponent<TextMesh>().text = Parse.ParseUser.CurrentUser.Get<string>("name"); 
		}
		// The owner sees no tag on their own soldier; only the opponent's tag is drawn.
		if(photonView.isMine) {
				renderer.enabled = false;
			} else {
				renderer.enabled = true;
			}
		}
}
