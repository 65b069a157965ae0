/*
 * Joins a random room from the lobby, creating an unnamed one if that fails; the room's first
 * player calls StartGame1, later ones StartGame2.
 */
using UnityEngine;

public class MultiplayerScript : Photon.MonoBehaviour {

	void OnJoinedLobby () {
		PhotonNetwork.JoinRandomRoom();
	}

	void OnPhotonRandomJoinFailed () {
		PhotonNetwork.CreateRoom(null);
	}

	void OnJoinedRoom () {
		if (PhotonNetwork.playerList.Length == 1) {
			GameMulti.StartGame1();
		} else {
			GameMulti.StartGame2();
		}
	}
}
