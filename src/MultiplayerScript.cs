using UnityEngine;

public class MultiplayerScript : Photon.MonoBehaviour {

}
