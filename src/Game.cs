using UnityEngine;

/// <summary>
/// Round state lives in static fields so Gui and AI can reach it without references. Statics
/// survive Application.LoadLevel, so Awake and Start reset them for each new game.
/// </summary>
public class Game : MonoBehaviour {

	public static string playerDecision;		// stores the player decision
	public static string AIDecision;			// stores the AI decision
	public static int AILives; 					// tracks AI Lives
	public static int PlayerLives;				// tracks number of Player lives
	static GameObject PlayerRep;				// GameObject representing the player character
	static GameObject AIRep;					// GameObject representing the AI character
	public AudioClip aud_load; 					// store audio file for the load move
	public static AudioClip sound_load;			// stores load audio in the static context
	public AudioClip aud_shoot;					// store audio file for the shoot move
	public static AudioClip sound_shoot;		// store shoot audio in static context
	public AudioClip aud_block;					// store audio file for the block move
	public static AudioClip sound_block;		// store block audio in static context
	
	/*	The following variables are for decrementing the representations of the 
        AI bullets and lives */
	public GameObject aibullet1;
	public GameObject aibullet2;
	public GameObject aibullet3;
	
	public GameObject aihp1;
	public GameObject aihp2;
	public GameObject aihp3;
	
	
	// Use this for initialization
	void Awake () {
		// set up all the needed static variables at the beginning of the game
		PlayerRep = GameObject.Find("Player");	// player character representation
		AIRep = GameObject.Find("Enemy");		// ai character representation
		sound_load = aud_load;					// store the load audio in the static context
		sound_shoot = aud_shoot;				// store the shoot audio in the static context
		// Resetting in Awake means any Start that runs later already sees three lives and one
		// bullet per side.
		AIDecision = string.Empty;
		playerDecision = string.Empty;
		AILives = 3;
		PlayerLives = 3;
		AI.aibullets = 1;
		Gui.playerbullets = 1;
	}
	
	// first function to be called at the beginning of the game
	void Start() {
		// reset the game.
		AIDecision = string.Empty;
		playerDecision = string.Empty;
		AILives = 3;
		PlayerLives = 3;
		AI.aibullets = 1;
		Gui.playerbullets = 1;
	}
	
	// Update is called once per frame
	void Update () {
		// checks if any of the players have one, disable gui and game if so
		if (PlayerLives < 1) {
			Debug.Log("AI Wins!"); 
			// On the frame after the final round this clears ContinueEnabled, so only the
			// game-over button is left on screen.
			Gui.GameOver = true;
			Gui.GUIEnabled = false;
			Gui.ContinueEnabled = false;
		}
		if (AILives < 1) {
			Debug.Log("Player Wins!"); 
			Gui.GameOver = true;
			Gui.GUIEnabled = false;
			Gui.ContinueEnabled = false;
		}
		
		// decrements ai lives
		if (AILives == 2) {
			// Life icons are only ever hidden here. A new game brings them back by reloading the
			// scene.
			aihp1.renderer.enabled = false;
		}
		if (AILives == 1) {
			aihp2.renderer.enabled = false;
		}
		if (AILives == 0) {
			aihp3.renderer.enabled = false;
		}
		
		// decrements bullets
		if (AI.aibullets == 3) {
			// Bullet icons are set from the count on every frame, so they follow both shots and
			// loads. A count outside 0 to 3 leaves them as they were.
			aibullet1.renderer.enabled = true;
			aibullet2.renderer.enabled = true;
			aibullet3.renderer.enabled = true;
		}
		if (AI.aibullets == 2) {
			aibullet1.renderer.enabled = true;
			aibullet2.renderer.enabled = true;
			aibullet3.renderer.enabled = false;
		}
		if (AI.aibullets == 1) {
			aibullet1.renderer.enabled = true;
			aibullet2.renderer.enabled = false;
			aibullet3.renderer.enabled = false;
		}
		if (AI.aibullets == 0) {
			aibullet1.renderer.enabled = false;
			aibullet2.renderer.enabled = false;
			aibullet3.renderer.enabled = false;
		}
	}
	
	// call ai player to make decision
	public static void AIPlay() {
		// AI.Play sets AIDecision before it returns, so Compare sees both choices in the same
		// call.
		AI.Play();	// ai decision is randomly selected
		print("Computer has drawn:" + AIDecision);
		Compare();	 // compare the decisions
		// The move buttons stay hidden until Continue is pressed, and that press also restores
		// timeScale.
		Gui.ContinueEnabled = true; // enable continue button
	}
	
	// debug output
	public static void Victory(string str){
		Debug.Log(str + "Victory!");
	}
	
	// compare the player's decisions and the ai's decisions
	private static void Compare () {
		
		// if the player shoots while the ai loads, subtract a life from the AI
		if ((playerDecision == "Shoot") && (AIDecision == "Load")) {
			// A load met by a shot costs a life, and the load checks below then give no bullet.
			AILives--;
			AIRep.animation.Play("soldierDieFront"); // play death animation
			AudioSource.PlayClipAtPoint(sound_shoot, PlayerRep.transform.position);	//play shooting sound
			Debug.Log("AILives:" + AILives);
		}
		
		// if the ai shoots while the player loads, subtracts a life from the player
		else if ((AIDecision == "Shoot") && (playerDecision == "Load")) {
			PlayerLives--;
			PlayerRep.animation.Play("soldierDieFront"); // play player death animation
			AudioSource.PlayClipAtPoint(sound_shoot, AIRep.transform.position); // play sound of shooting
			Debug.Log("PlayerLives:" + PlayerLives);
		}
		
		// if the ai shoots but the player blocks, slowmo the game
		else if ((AIDecision == "Shoot") && (playerDecision == "Block")) {
			// Slow motion stays on until the Continue button sets timeScale back to 1.
			Time.timeScale = 0.3f; // set time
			AudioSource.PlayClipAtPoint(sound_shoot, AIRep.transform.position);
			Debug.Log("Dodged!");
			Debug.Log("PlayerLives:" + PlayerLives);
		}	
		
		// if the ai blocks but the player shoots, slowmo the game
		else if ((AIDecision == "Block") && (playerDecision == "Shoot")) {
			Time.timeScale = 0.3f; // set time
			AudioSource.PlayClipAtPoint(sound_shoot, PlayerRep.transform.position); // play sound of shooting
			Debug.Log("Dodged!");
			Debug.Log("PlayerLives:" + PlayerLives);
		}
	
		// if the player loads and the AI doesn't shoot, the player gets a bullet
		if ((playerDecision == "Load") && (AIDecision != "Shoot")) {
			AudioSource.PlayClipAtPoint(sound_load, PlayerRep.transform.position); // play sound of reload
			Gui.playerbullets++; // increment reload
			Debug.Log("PlayerLives:" + PlayerLives);
		}
		
		// play the sound for the shooting move
		if (playerDecision == "Shoot") {
			AudioSource.PlayClipAtPoint(sound_shoot, PlayerRep.transform.position);
			Debug.Log("PlayerLives:" + PlayerLives);
		}
		// if the AI loads and the player doesn't shoot, the AI gets a bullet
		if ((AIDecision == "Load") && (playerDecision != "Shoot")) {
			AudioSource.PlayClipAtPoint(sound_load, AIRep.transform.position); // play sound of reload
			AI.aibullets++; // increment ai reload
			Debug.Log("PlayerLives:" + PlayerLives);
		}
		

		// reset the decision variables to get ready for the next round
		AIDecision = string.Empty;
		playerDecision = string.Empty;
		
	}	
}
