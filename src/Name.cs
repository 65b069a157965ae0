/*
 * Blanks this object's TextMesh once GuiMulti reports the match is over.
 */
using UnityEngine;

public class Name : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
		
		if (GuiMulti.GameOver) {
			GetComponent<TextMesh>().text = ""; 
		}
	}
}
