using UnityEngine;

public class Name : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
		
		if (GuiMulti.GameOver) {
			((TextMesh)GetComponent(typeof(TextMesh))).text = ""; 
		}
	}
}
