/*
 * Runs one player's turn interface in a networked shoot, load or block duel, reading the shared
 * static state on GameMulti every frame. Update decides whether the three action buttons may
 * appear, mirrors lives and bullets onto icon objects and detects the end of the match. OnGUI
 * draws the buttons, reports a choice through GameMulti.setDP and shows a pressed label until a
 * continue click runs continueGame. The Label, GameOver and ContinueEnabled flags are static, so
 * the P1 and P2 instances share them. At the end, Win or Lose runs on the locally owned view,
 * shows the result and updates the Parse user's gold, wins and losses by the stake picked in
 * Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;

public class GuiMulti : Photon.MonoBehaviour {
	
	public  GUISkin skin;
	public  Texture shoot;               //Shoots
	public  Texture load;                //Loads
	public  Texture block;               //Blocks
	/// <summary>
	/// The _down textures are drawn as labels over the button spot while a chosen action is
	/// pending, and the _cant textures replace a button whose action is not allowed this turn.
	/// </summary>
	public  Texture shoot_down;          //Shoots
	public  Texture load_down;           //Loads
	public  Texture block_down;          //Blocks
	public  Texture shoot_cant;          //Shoots
	public  Texture load_cant;           //Loads
	public  Texture block_cant;          //Blocks
	/// <summary>
	/// Drawn by OnGUI while LabelError is set, picked by ErrorType after a press on a _cant button.
	/// </summary>
	public  Texture error_shoot;         //Out of Bullets
	public  Texture error_load;          //Full Mag
	public  Texture error_dodge;         //Recently Blocked
	public  Texture cont;				   //continue turn
	public  Texture forfeit;		       //forfeit button
	public  Texture yes;		           //agree to forfeit
	public  Texture no;			       //deny forfeit
	public  Texture error;		       //are you sure?
	
	/// <summary>
	/// Health icons: Update hides hp1 at 2 lives, hp1 and hp2 at 1, and all three at 0; nothing
	/// here shows them again.
	/// </summary>
	public GameObject hp1;
	public GameObject hp2;
	public GameObject hp3;
	/// <summary>
	/// Bullet icons: Update shows as many as the player has bullets, from 0 to 3; any other count
	/// leaves them as they were.
	/// </summary>
	public GameObject bullet1;
	public GameObject bullet2;
	public GameObject bullet3;
	
	private string Decision;
	public GUIStyle style_big;
	public GUIStyle style_small;
	private bool GUIEnabled;
	/// <summary>
	/// Public and static so other scripts can raise it; while set, OnGUI draws the continue texture
	/// and the next mouse press starts continueGame.
	/// </summary>
	public static bool ContinueEnabled = false;
	/// <summary>
	/// Also read by Name to blank the name text once the match ends.
	/// </summary>
	public static bool GameOver = false;
	public static bool Abandon = false;
	public static int playerbullets = 0;
	private Vector2 ScreenRatio;
	/// <summary>
	/// Set by the forfeit button; while true, OnGUI also draws the yes and no buttons.
	/// </summary>
	private bool confirm = false;
	
	/// <summary>
	/// Static, so the P1 and P2 instances see the same pending choice; Update keeps the buttons
	/// hidden while any of the first three is set.
	/// </summary>
	static private bool LabelShoot; //sequence begins when true
	static private bool LabelLoad; //sequence begins when true
	static private bool LabelBlock; //sequence begins when true
	static private bool LabelError; //sequence begins when true
	/// <summary>
	/// Holds "Shoot", "Load" or "Block" to pick the error texture; any other value draws nothing.
	/// </summary>
	static private string ErrorType;
	
	private bool recentlyBlocked = false;
	
	/// <summary>
	/// Stake for this match, set once in Start from the user's gold; Win adds it and Lose takes
	/// twice it.
	/// </summary>
	static int gold;
	
	/// <summary>
	/// Inspector offsets in pixels: widths are subtracted from the screen centre's x and heights
	/// added to its y, placing the buttons, labels, forfeit dialog and the continue or error
	/// texture.
	/// </summary>
	public int width1;
	public int width2;
	public int width3;
	public int width4;
	public int width5;
	public int width6;
	public int height;
	public int height4;
	public int height6;

	/// <summary>
	/// Keeps Win from being started more than once by this instance.
	/// </summary>
	private bool ended;
	/// <summary>
	/// Taken each frame from this object's name, P1 or P2; any other name leaves the last value.
	/// Static, so it is shared by all instances.
	/// </summary>
	static int playernum;
	public AudioClip aud_select;

	void Awake () {
		ScreenRatio.x = Screen.width / 960;
		ScreenRatio.y = Screen.height / 640;
		
		GUIEnabled=false;
	}
	
	void Start () {
		ended = false;
		// The stake text stays hidden until Win or Lose shows it.
		GameObject.Find("gold_text").guiText.enabled = false;
		if (ParseUser.CurrentUser != null) {
			
			int val = ParseUser.CurrentUser.Get<int>("gold");
			// Maps the stored gold onto a stake tier: up to 100 gives 20, up to 1000 gives 100, up
			// to 10000 gives 200, up to 50000 gives 500, up to 100000 gives 2000, and above that
			// 5000. For example, 750 gold falls in the second range, so the stake is 100: a win
			// adds 100 and a loss takes 200.
			if (val <= 100) {
				GameObject.Find ("gold_text").guiText.text = "20";
				gold = 20; 
			}
			if (val <= 1000 && val > 100) {
				GameObject.Find ("gold_text").guiText.text = "100";
				gold = 100;
			}
			if (val <= 10000 && val > 1000) {
				GameObject.Find ("gold_text").guiText.text = "200";
				gold = 200;
			}
			if (val <= 50000 && val > 10000) {
				GameObject.Find ("gold_text").guiText.text = "500";
				gold = 500;
			}
			if (val <= 100000 && val > 50000) {
				GameObject.Find ("gold_text").guiText.text = "2000";
				gold = 2000;
			}
			if (val > 100000) {
				GameObject.Find ("gold_text").guiText.text = "5000";
				gold = 5000;
			}
		} else {
			// Without a signed-in user the stake is 0, and Win and Lose skip saving.
			GameObject.Find ("gold_text").guiText.text = "0";
			gold = 0;
		}
		
		
		// Static fields keep their values across scene loads, so a new match must clear what the
		// last one left.
		LabelShoot = false; 
		LabelBlock = false;	
		LabelLoad = false; 		
		LabelError = false;
		
		GUIEnabled = false;
		ContinueEnabled = false;
		GameOver = false;
	}
	
	void Update () {
		// After the match, any left click leaves the room through GameMulti.CloseAndLeave and
		// loads the Multiplayer scene.
		if (GameOver == true) {
			GUIEnabled = false;
			LabelShoot = false; 
			LabelBlock = false;	
			LabelLoad = false;
			if (Input.GetMouseButtonDown(0)) {
				GameMulti.CloseAndLeave();
				Application.LoadLevel("Multiplayer");
			}
		} else if (LabelShoot == true || LabelBlock == true || LabelLoad == true) {
			GUIEnabled = false;
		}
		
		// While both players still have lives, GameOver is cleared; the checks further down can
		// set it again in this same frame.
		if (GameMulti.p1lives_pub != 0 && GameMulti.p2lives_pub != 0 ) {
			GameOver = false;
		}
		
		
		//determine which player this belongs to
		if (this.name == "P1") {
			playernum = 1;
		} else if (this.name == "P2") {
			playernum = 2;
		}
		
		//Determine what GUI to display
		if (GameMulti.connected 			//only show GUI after you're connected
			&& !ContinueEnabled 			//no forced continue button right now
			&& !LabelShoot 					//not choosing to shoot
			&& !LabelLoad 					//not choosing to load
			&& !LabelBlock 					//not choosing to block
			&& GameMulti.GameActive 		//don't show before game starts
			&& GameMulti.GuiActive 			//don't show during animations
			&& !GameOver 					//don't show if game ended
		) {
			GUIEnabled = true;
		} else {
			GUIEnabled = false;
		}
		
		// Lives count down from 3 here, so each lower value hides one more icon; for example, 1
		// life hides hp1 and hp2 and leaves hp3 shown.
		if (playernum == 1) {
			if (GameMulti.p1lives_pub == 2) {
				hp1.renderer.enabled = false;
			}
			if (GameMulti.p1lives_pub == 1) {
				hp2.renderer.enabled = false;
				hp1.renderer.enabled = false;
			}
			if (GameMulti.p1lives_pub == 0) {
				hp3.renderer.enabled = false;
				hp2.renderer.enabled = false;
				hp1.renderer.enabled = false;
				// Only the instance whose photon view is owned here runs Lose, so the result and
				// the Parse update happen on that player's own client.
				if (GameOver == false && photonView.isMine) {
					StartCoroutine(Lose());
				}
			}
			if(GameMulti.p1bullets_pub == 3) {
				bullet1.renderer.enabled = true;
				bullet2.renderer.enabled = true;
				bullet3.renderer.enabled = true;
			}
			if(GameMulti.p1bullets_pub == 2) {	
				bullet1.renderer.enabled = true;
				bullet2.renderer.enabled = true;
				bullet3.renderer.enabled = false;
			}
			if(GameMulti.p1bullets_pub == 1) {	
				bullet1.renderer.enabled = true;
				bullet2.renderer.enabled = false;
				bullet3.renderer.enabled = false;
			}
			if(GameMulti.p1bullets_pub == 0) {	
				bullet1.renderer.enabled = false;
				bullet2.renderer.enabled = false;
				bullet3.renderer.enabled = false;
			}
		}
		
		// Same mapping as above, using the P2 counters.
		if (playernum == 2) {
			if (GameMulti.p2lives_pub == 2) {
				hp1.renderer.enabled = false;
			}
			if (GameMulti.p2lives_pub == 1) {
				hp2.renderer.enabled = false;
				hp1.renderer.enabled = false;
			}
			if (GameMulti.p2lives_pub == 0) {
				hp3.renderer.enabled = false;
				hp2.renderer.enabled = false;
				hp1.renderer.enabled = false;
				if (GameOver == false && photonView.isMine) {
					StartCoroutine(Lose());
				}
			}
			if(GameMulti.p2bullets_pub == 3) {
				bullet1.renderer.enabled = true;
				bullet2.renderer.enabled = true;
				bullet3.renderer.enabled = true;
			}
			if(GameMulti.p2bullets_pub == 2) {	
				bullet1.renderer.enabled = true;
				bullet2.renderer.enabled = true;
				bullet3.renderer.enabled = false;
			}
			if(GameMulti.p2bullets_pub == 1) {	
				bullet1.renderer.enabled = true;
				bullet2.renderer.enabled = false;
				bullet3.renderer.enabled = false;
			}
			if(GameMulti.p2bullets_pub == 0) {	
				bullet1.renderer.enabled = false;
				bullet2.renderer.enabled = false;
				bullet3.renderer.enabled = false;
			}
		}
		if (GameOver == false) {
			// This instance wins when the other slot's lives reach 0 or GameMulti reports a
			// disconnected player. GameOver is set at once, while Win shows the result after its
			// delay.
			if ((GameMulti.p1lives_pub == 0 && playernum == 2) || (GameMulti.p2lives_pub == 0 && playernum == 1) || GameMulti.playerDisconnected == true) {
				GameOver = true;
				// ended stays true afterwards, so a later frame meeting the same condition starts
				// no second Win.
				if (!ended && photonView.isMine) {
					StartCoroutine(Win());
				}
				ended = true;
			}
		}
		
		
		
	}
	
	/// <summary>
	/// Clears both banners first, then waits one second before showing the win banner and
	/// fireworks.
	/// </summary>
	IEnumerator Win() {
		GameObject.Find("Win").guiTexture.enabled = false;
		GameObject.Find("Lose").guiTexture.enabled = false;
		yield return new WaitForSeconds(1f);
		GameOver = true;
		
		print ("Won!");
		GameObject.Find("Win").guiTexture.enabled = true;
		GameObject.Find("Lose").guiTexture.enabled = false;
		GameObject.Find("Fireworks").particleEmitter.emit = true;

		GUIEnabled = false;
		ContinueEnabled = false;
		Destroy(GameObject.Find("Profiles"));
		LabelLoad = false; 
		LabelBlock = false;	
		LabelShoot = false; 
		LabelError = false;
		// Shows the stake text that Start filled in.
		GameObject.Find("gold_text").guiText.enabled = true;
		
		// Adds the stake to gold and one to wins, then starts the save with SaveAsync without
		// awaiting it here.
		if (ParseUser.CurrentUser != null) {
			ParseUser.CurrentUser["gold"] = ParseUser.CurrentUser.Get<int>("gold") + gold; 
			ParseUser.CurrentUser["wins"] = ParseUser.CurrentUser.Get<int>("wins") + 1; 
			ParseUser.CurrentUser.SaveAsync();
		}
	}
	
	/// <summary>
	/// Mirrors Win, but waits 1.001 seconds and shows the lose banner with the fireworks off.
	/// </summary>
	IEnumerator Lose() {
		GameObject.Find("Win").guiTexture.enabled = false;
		GameObject.Find("Lose").guiTexture.enabled = false;
		yield return new WaitForSeconds(1.001f);
		
		confirm = false;
		GameOver = true;
		print ("Lost...");
		GameObject.Find("Win").guiTexture.enabled = false;
		GameObject.Find("Lose").guiTexture.enabled = true;
		GameObject.Find("Fireworks").particleEmitter.emit = false;
		GUIEnabled = false;
		ContinueEnabled = false;
		Destroy(GameObject.Find("Profiles"));
		LabelLoad = false; 
		LabelBlock = false;	
		LabelShoot = false; 
		LabelError = false;
		GameObject.Find("gold_text").guiText.enabled = true;
		
		if (ParseUser.CurrentUser != null) {
			// Takes twice the stake, clamped at 0: with 150 gold the stake is 100, and 150 minus
			// 200 is negative, so gold becomes 0.
			if (ParseUser.CurrentUser.Get<int>("gold") - gold*2 >= 0){
				ParseUser.CurrentUser["gold"] = ParseUser.CurrentUser.Get<int>("gold") - gold*2;
			}
			else {
				ParseUser.CurrentUser["gold"] = 0;
			} 
			ParseUser.CurrentUser["losses"] = ParseUser.CurrentUser.Get<int>("losses") + 1; 
			
			// A loss also takes one win away, never below 0, besides adding one loss.
			if (ParseUser.CurrentUser.Get<int>("wins") - 1 >= 0){
				ParseUser.CurrentUser["wins"] = ParseUser.CurrentUser.Get<int>("wins") - 1; 
			}
			else {
				ParseUser.CurrentUser["wins"] = 0;
			} 
			ParseUser.CurrentUser.SaveAsync();
		}
		
	}
	
	
	/// <summary>
	/// Runs on every client through the forfeit button's buffered RPC; 1 zeroes P1's lives, 2
	/// zeroes P2's, and any other value changes nothing. Update then sees the zero and runs the
	/// Lose and Win paths.
	/// </summary>
	[RPC]
	private void SetLivesZero(int player) {
		if (player == 1){
			GameMulti.p1lives_pub = 0;
		}
		
		if (player == 2){
			GameMulti.p2lives_pub = 0;
		}
	}
	
	/// <summary>
	/// Tells GameMulti to go on and clears the pending labels at once; GUIEnabled is set after two
	/// seconds, though Update also recomputes it every frame from the shared flags.
	/// </summary>
	IEnumerator continueGame() {
		GameMulti.ContinueGame();
		LabelShoot = false; 
		LabelLoad = false; 
		LabelBlock = false;	

		yield return new WaitForSeconds(2f);
		GUIEnabled = true;
		
	}
	
	void OnGUI () {
		//labels
		if (LabelShoot) { 
			GUI.Label(new Rect(Screen.width/2 - width1, (Screen.height/2) + height, 300, 150),shoot_down);
		}	
		if (LabelLoad) { 
			GUI.Label(new Rect(Screen.width/2 - width2, (Screen.height/2) + height, 300, 150),load_down);
		}	
		if (LabelBlock) { 
			GUI.Label(new Rect(Screen.width/2 - width3, (Screen.height/2) + height, 300, 150),block_down);
		}
		if (LabelError) {
			// Error textures share the continue texture's position, drawn at 300 by 300.
			switch (ErrorType)
			{
			case "Shoot":
				GUI.Label(new Rect(Screen.width/2 - width6, (Screen.height/2) + height6, 300, 300),error_shoot);
				break;
			case "Load":
				GUI.Label(new Rect(Screen.width/2 - width6, (Screen.height/2) + height6, 300, 300),error_load);
				break;
			case "Block":
				GUI.Label(new Rect(Screen.width/2 - width6, (Screen.height/2) + height6, 300, 300),error_dodge);
				break;
			}
		}
		// Drawing the continue texture clears any pending labels every time.
		if (ContinueEnabled) {
			LabelLoad = false; 
			LabelBlock = false;	
			LabelShoot = false;
			GUI.Label (new Rect(Screen.width/2 - width6, (Screen.height/2) + height6, 300, 150),cont);
			// Input.GetMouseButtonDown stays true for the whole frame, although OnGUI can run
			// several times in it; clearing ContinueEnabled right after starting continueGame
			// keeps it to one start.
			if (Input.GetMouseButtonDown(0)) {
				StartCoroutine(continueGame());
				ContinueEnabled = false;
			} 
		}
			
		// Buttons are drawn only for the locally owned view, so each client acts for its own
		// player.
		if (GUIEnabled && photonView.isMine) {
			//shoot button
			if (((this.name == "P1" && GameMulti.p1bullets_pub > 0) || (this.name == "P2" && GameMulti.p2bullets_pub > 0))) {
				if(GUI.Button(new Rect(Screen.width/2 - width1, (Screen.height/2) + height, 150, 150),shoot, style_big)) {
					GameMulti.setDP("Shoot",playernum);
					GUIEnabled = false;
					LabelShoot = true; 
					LabelError = false;
					recentlyBlocked = false;
					audio.PlayOneShot(aud_select);
					GameMulti.setDP("Shoot", playernum); 
				}
			} else {
				if(GUI.Button(new Rect(Screen.width/2 - width1, (Screen.height/2) + height, 150, 150),shoot_cant, style_big)) {
					LabelError = true;
					ErrorType = "Shoot";
					Debug.Log("No Bullets");
				}
			}
			//load button
			if ((this.name == "P1" && GameMulti.p1bullets_pub < 3) || (this.name == "P2" && GameMulti.p2bullets_pub < 3)) {
				if(GUI.Button(new Rect(Screen.width/2 - width2 , (Screen.height/2) + height, 150, 150),load, style_big)) {
					GameMulti.setDP("Load",playernum);
					GUIEnabled = false;
					LabelLoad = true; 
					LabelError = false;
					recentlyBlocked = false;	
					audio.PlayOneShot(aud_select);
					GameMulti.setDP("Load", playernum); 
				}
			} else {
				if(GUI.Button(new Rect(Screen.width/2 - width2, (Screen.height/2) + height, 150, 150),load_cant, style_big)) {
					LabelError = true;
					ErrorType = "Load";
					Debug.Log ("Full Mag");
				}				
			}
			//block button
			if (((this.name == "P1" && GameMulti.p1_recentlyblocked == false) || (this.name == "P2" && GameMulti.p2_recentlyblocked == false))) {
				if(GUI.Button(new Rect(Screen.width/2 - width3, (Screen.height/2) + height, 150, 150),block, style_big)) {
					GameMulti.setDP("Block",playernum);
					GUIEnabled = false;
					LabelBlock = true; 
					LabelError = false;
					recentlyBlocked = true;	
					audio.PlayOneShot(aud_select);
					GameMulti.setDP("Block", playernum); 
				}
			} else {
				if(GUI.Button(new Rect(Screen.width/2 - width3, (Screen.height/2) + height, 150, 150),block_cant, style_big)) {
					print ("Dodged last turn");
					ErrorType = "Block";
					LabelError = true;
				}	
			}
			//forfeit button
			if (!GameOver)  {
			  if (GUI.Button(new Rect(0,0,150,75), forfeit, style_small)) {
			  	confirm = true;
			  }
			  if (confirm) {
				  	if (GUI.Button(new Rect(Screen.width/2 - width4/1.5f, (Screen.height/2) + height4, 300, 100), yes, style_small)) {
						if (playernum == 1) {
							// Sent to all clients and buffered, so later joiners also receive it;
							// P1 sends 2 and P2 sends 1.
							photonView.RPC ("SetLivesZero", PhotonTargets.AllBuffered, 2);
						} else {
							photonView.RPC ("SetLivesZero", PhotonTargets.AllBuffered, 1);
						}
					}
					if (GUI.Button(new Rect(Screen.width/2 - width5/1.5f, (Screen.height/2) + height4, 300, 100), no, style_small)) {
						  confirm = false;
					}
			  }
			}
		}
	}
}
