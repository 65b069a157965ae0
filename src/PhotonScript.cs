/*
 * Connects to Photon on Awake using the project's stored settings.
 */
using UnityEngine;

public class PhotonScript : Photon.MonoBehaviour {

	void Awake () {
		PhotonNetwork.ConnectUsingSettings("v4.2");
	}
	
	void Update () {
	
	}
}
