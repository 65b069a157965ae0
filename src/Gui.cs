using UnityEngine;

/// <summary>
/// This draws the move, Continue and game-over buttons and keeps the player's bullet and life icons
/// current. Only the player's move is taken here; the AI answers inside Game.AIPlay.
/// </summary>
public class Gui : MonoBehaviour {
	
	public GUISkin skin;			// uses the main skin
	public Texture shoot;			// stores the texture of the shoot move
	public Texture load;			// stores the texture of the load move
	public Texture block;			// stores the texture of the block move
	public Texture gameover;		// stores the texture of the gameover graphic
	public Texture cont;			// stores the texture of the continue graphic(displayed only during rounds)
	
	public static int playerbullets; 	// tracks player bullets
	
	/*	The following variables are for decrementing the 
		representations of the player bullets and player lives */
	public GameObject bullet1;
	public GameObject bullet2;
	public GameObject bullet3;
	public GameObject hp1;
	public GameObject hp2;
	public GameObject hp3;
	
	public static int lives;	// tracks player lives	
	
	// Character representations
	public GameObject PlayerRep;
	public GameObject EnemyRep;

	
	public int width1;
	public int width2;
	public int width3;
	public int height;
	
	
	public GUIStyle style_big; 			// bigger style for text
	public GUIStyle style_small; 		// smaller style for text
	public static bool GUIEnabled;		// var to track whether gui is enabled
	public static bool ContinueEnabled;	// var to track whether continue button is enabled
	public static bool GameOver;		// var to track whether game is over
	
	Vector2 ScreenRatio;				// var to track current screen resolution

	void Awake() {
		// set up screenratio
		ScreenRatio.x = Screen.width/960;
		ScreenRatio.y = Screen.height/640;
	}
	
	// first function to be called at the beginning of the game
	void Start() {
		
		// set variables at the beginning of the game
		GUIEnabled = true;
		// Continue stays hidden until a round has been played.
		ContinueEnabled = false;
		GameOver = false;
	}
	
	// Update is called once per frame
	void Update () {
		
		// decremnet player lives
		if (Game.PlayerLives == 2) {
			// Life icons are only hidden here, and reloading the scene brings them back.
			hp1.renderer.enabled = false;
		}
		if (Game.PlayerLives == 1) {
			hp2.renderer.enabled = false;
		}
		if (Game.PlayerLives == 0) {
			hp3.renderer.enabled = false;
		}
		
		// decrement player bullets
		if (playerbullets == 3) {
			// The icons are redrawn from playerbullets on every frame, so a shot taken here and a
			// load added in Game.Compare both show at once.
			bullet1.renderer.enabled = true;
			bullet2.renderer.enabled = true;
			bullet3.renderer.enabled = true;
		}
		if (playerbullets == 2) {
			bullet1.renderer.enabled = true;
			bullet2.renderer.enabled = true;
			bullet3.renderer.enabled = false;
		}
		if (playerbullets == 1) {
			bullet1.renderer.enabled = true;
			bullet2.renderer.enabled = false;
			bullet3.renderer.enabled = false;
		}
		if (playerbullets == 0) {
			bullet1.renderer.enabled = false;
			bullet2.renderer.enabled = false;
			bullet3.renderer.enabled = false;
		}
	}
	
	// function to display the gui
	void OnGUI() {
		
		// Check if the continue button is enabled
		if (ContinueEnabled == true) {
			// disply the continue button
			if (GUI.Button (new Rect(Screen.width/2-(150),Screen.height/2+50,300,150), cont)) {
				// Showing the move buttons again starts the next round, with both characters back
				// in idle.
				GUIEnabled = true;	// enable other move buttons
				ContinueEnabled = false; // disable continue button			
				
				// display idle animation for both characters
				PlayerRep.animation.Play("soldierIdleRelaxed");
	 			EnemyRep.animation.Play("soldierIdleRelaxed");
				
				// This undoes the 0.3 slow motion that Game.Compare sets after a blocked shot.
				Time.timeScale = 1f;	// set time scale back to normal
			}
		}
		// if the game is over, show the gameover button
		if (GameOver) {
			// Reloading the scene restarts the game. Game's Awake and Start reset the static
			// state, since statics survive the reload.
			if (GUI.Button (new Rect(Screen.width/2-(150),Screen.height/2,300,150), gameover)) {
				// start a new game by reloading the level
				Application.LoadLevel(Application.loadedLevel);
			}		
		}
			
		// special case for handling resolutions that are lower than the target resolution
		if (GUIEnabled == true) {
			// Below 960x640 the buttons are offset by width/1.5 instead of width, which puts them
			// nearer the centre. On an 800-wide screen with width1 at 300, x is 400 - 200 = 200.
			if ((Screen.width < 960) || (Screen.height < 640)) {
				
				// Every move button's top is Screen.height/2 + height, so height 100 on a 640-high
				// screen gives 420.
				if (GUI.Button (new Rect(Screen.width/2 - width1/1.5f,Screen.height/2-height+height*2,300,150), shoot)) {
					// display sound effects and play animations for this move
					// and implement reloading code
					if (playerbullets > 0) {
						// The bullet is spent here, before Game.Compare runs, and Compare never
						// takes a player bullet.
						playerbullets--;
						Game.playerDecision = "Shoot";
						PlayerRep.animation.Play("soldierIdle");
						PlayerRep.animation.CrossFade("soldierIdleRelaxed", 0.5f);
						// AIPlay resolves the whole round before it returns. The buttons then stay
						// hidden until Continue is pressed.
						GUIEnabled = false;
						Game.AIPlay();
					}
					else {
						Debug.Log("No Bullets");
					}
				}
				if (GUI.Button (new Rect(Screen.width/2 - width2/1.5f,Screen.height/2-height+height*2,300,150), load)) {
					// display sound effects and play animations for this move
					// and implement reloading code
					if (playerbullets != 3) {
						Game.playerDecision = "Load";
						PlayerRep.animation.Play("soldierHitFront");
						PlayerRep.animation.CrossFade("soldierIdleRelaxed", 0.5f);
						Game.AIPlay();
						GUIEnabled = false;
					}
					else {
						Debug.Log("Full Mag");
					}
				}
				if (GUI.Button (new Rect(Screen.width/2 - width3/1.5f,Screen.height/2-height+height*2,300,150), block)) {
					// display sound effects and play animations for this move
					Game.playerDecision = "Block";
					PlayerRep.animation.Play("soldierCrouch");
					PlayerRep.animation.CrossFade("soldierIdleRelaxed", 0.5f);
					Game.AIPlay();
					GUIEnabled = false;
				}
				
			} 
			// resolution is configured correctly, display move buttons.
			else {
					
				// These are the same moves as above, laid out with the full width offsets. A
				// 960-wide screen with width1 at 300 gives x = 480 - 300 = 180.
				if (GUI.Button (new Rect(Screen.width/2 - width1,Screen.height/2-height+height*2,300,150), shoot)) {
					// display sound effects and play animations for this move
					// and implement reloading code
					if (playerbullets > 0) {
						playerbullets--;
						Game.playerDecision = "Shoot";
						PlayerRep.animation.Play("soldierIdle");
						PlayerRep.animation.CrossFade("soldierIdleRelaxed", 0.5f);
						GUIEnabled = false;
						Game.AIPlay();
					}
					else {
						Debug.Log("No Bullets");
					}
				}
				if (GUI.Button (new Rect(Screen.width/2-width2,Screen.height/2-height+height*2,300,150), load)) {
					// display sound effects and play animations for this move
					// and implement reloading code
					if (playerbullets != 3) {
						Game.playerDecision = "Load";
						PlayerRep.animation.Play("soldierHitFront");
						PlayerRep.animation.CrossFade("soldierIdleRelaxed", 0.5f);
						Game.AIPlay();
						GUIEnabled = false;
					}
					else {
						Debug.Log("Full Mag");
					}
				}
				if (GUI.Button (new Rect(Screen.width/2-width3,Screen.height/2-height+height*2,300,150), block)) {
					// display sound effects and play animations for this move
					Game.playerDecision = "Block";
					PlayerRep.animation.Play("soldierCrouch");
					PlayerRep.animation.CrossFade("soldierIdleRelaxed", 0.5f);
					Game.AIPlay();
					GUIEnabled = false;
				}
			}
		}
	}
}
