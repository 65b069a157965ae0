/*
 * Runs one networked multiplayer round of a turn-based shoot/load/block duel between two players.
 * PhotonNetwork spawns the local soldier through StartGame1 or StartGame2. Update names the remote
 * player, exchanges names and profile pictures over buffered RPCs and runs the turn timer. A
 * choice reaches the game through setDP, travels to every client as the updateDP RPC, and fills
 * dp1 and dp2. When both are set, the Play coroutine resolves the turn, plays the animations and
 * sounds, and reopens the timer through GuiMulti. Most of the state is held in static fields, so
 * other scripts can read it and call the static methods without holding an instance.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using Parse;

public class GameMulti : Photon.MonoBehaviour {

    /// <summary>
    /// Spawn points and soldiers are static so that StartGame1, StartGame2 and ContinueGame can
    /// reach them without an instance. Start looks up the spawn points again each time the scene
    /// loads.
    /// </summary>
    static GameObject P2Spawn;

    //Timer Stuff
    public int time;

    //My GUI Stuff
    public GameObject texture_profile_p1;
    public GameObject texture_profile_p2;
    public Texture texture_shoot;
    public Texture texture_load;
    public Texture texture_dodge;
    public Texture texture_decided;
    public Texture texture_timesup;
    public GUIText timer_text;

    /// <summary>
    /// These are the panels that show each side's decision state: "decided", the revealed choice,
    /// or "time's up". Start hides both, and ContinueGame clears and hides them again between
    /// turns.
    /// </summary>
    static GameObject profile_decision_p1;
    static GameObject profile_decision_p2;
    
    /// <summary>
    /// Display names are held per client. They are filled either locally from the Parse user or by
    /// the sendnames RPC, and Update writes them to the name TextMesh objects every frame.
    /// </summary>
    private string p1_name = String.Empty;
    private string p2_name = String.Empty;
	static GameObject P1Spawn = null;
	static GameObject P1;
    static GameObject P2;

    /// <summary>
    /// These static flags are read by other scripts. GameActive is true only while the room holds
    /// exactly two players. playerDisconnected latches to true once a started game drops below two
    /// players.
    /// </summary>
    public static bool playerDisconnected;
    public static bool connected;
    public static bool GameActive;
    public static bool GuiActive;

    /// <summary>
    /// A flag is true only after that player blocked in a turn where nobody was hit. Every other
    /// outcome in Play sets it back to false.
    /// </summary>
    public static bool p1_recentlyblocked;
    public static bool p2_recentlyblocked;

	void Awake()
	{
	}

	/// <summary>
	/// Resets the static state left over from any earlier scene load, because static fields keep
	/// their values when the level changes. The spawn and decision objects must exist in the scene,
	/// or the Find calls return null and later lines throw.
	/// </summary>
	void Start () {

        GuiActive = false;
        //Timer stuff
        timer = time;
        // Sets the time scale back to 1 in case a slow-motion sequence in Play was interrupted
        // while it was at 0.2.
        Time.timeScale = 1;

        playerDisconnected = false;
        P1Spawn = GameObject.Find("P1Spawn");
        P2Spawn = GameObject.Find("P2Spawn");
        connected = false;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Uses the legacy particle emitter API to keep the fireworks from emitting when the round
        // starts.
        GameObject.Find("Fireworks").particleEmitter.emit = false;
        profile_decision_p1 = GameObject.Find("profile_decision_p1");
        profile_decision_p2 = GameObject.Find("profile_decision_p2");
        

		connected = false;
		tempDec = string.Empty;
		tempPlayer = 0;
		dp1 = string.Empty;
		dp2 = string.Empty;
		// Each player starts with 3 lives and 1 bullet. The _pub copies are the values that other
		// scripts read.
		p1lives = 3;
		p2lives = 3;
		p1bullets = 1;
		p2bullets = 1;

		p1lives_pub = 3;
		p2lives_pub = 3;
		p1bullets_pub = 1;
		p2bullets_pub = 1;
		
        profile_decision_p1.guiTexture.enabled = false;
        profile_decision_p2.guiTexture.enabled = false;

		// Copies the clips assigned in the Inspector into the private fields that PlaySound uses.
		sound_load = aud_load;
		sound_shoot = aud_shoot;
		sound_block = aud_block;

        playSequence = false;
	}
	
	// Update is called once per frame
	void Update () {

    	print("GAME ACTIVE:" + GameActive);

		//Timer stuff
		timer_text.text = timer.ToString();

		if(Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}


        if (ParseUser.CurrentUser != null)
        {
            print(ParseUser.CurrentUser["pic_url"]);
        }

		print("P1 Lives:" + p1lives + " ,P2 Lives:" + p2lives + " ,P1Bullets:" + p1bullets + " ,P2Bullets:" + p2bullets);

        // Everything in this block waits until the second player has joined. Until then GameActive
        // stays false and the remote soldier does not exist.
        if (PhotonNetwork.playerList.Length == 2)
        {
            // Closing and hiding the room stops a third player from finding it or joining it
            // through matchmaking.
            PhotonNetwork.room.open = false;
            PhotonNetwork.room.visible = false;

            GameActive = true;
            gameStarted = true;

            // If the local soldier was renamed P1, any object still carrying the Player tag is
            // taken as the other player. It is renamed P2 and retagged, so FindWithTag fails on
            // the next frame and this branch runs once per arrival. The local picture URL is then
            // sent for slot 1, or "guest" when there is no user or the player is in guest mode.
            if (GameObject.Find("P1") && GameObject.FindWithTag("Player"))
            {
                P2 = GameObject.FindWithTag("Player");
                P2.name = "P2";
                P2.tag = "Player2";
                if (ParseUser.CurrentUser == null || PlayerPrefs.GetString("PlayerMode") == "Guest")
                {
                    photonView.RPC("SendTexture", PhotonTargets.AllBuffered, "guest", 1);
                }
                else
                {
                    photonView.RPC("SendTexture", PhotonTargets.AllBuffered, ParseUser.CurrentUser["pic_url"], 1);
                }
            }

            // This is the mirror case for a client that owns P2: the untagged arrival becomes P1,
            // and the local picture goes to slot 2.
            if (GameObject.Find("P2") && GameObject.FindWithTag("Player"))
            {
                P1 = GameObject.FindWithTag("Player");
                P1.name = "P1";
                P1.tag = "Player2";
                if (ParseUser.CurrentUser == null || PlayerPrefs.GetString("PlayerMode") == "Guest")
                {
                    photonView.RPC("SendTexture", PhotonTargets.AllBuffered, "guest", 2);
                }
                else
                {
                    photonView.RPC("SendTexture", PhotonTargets.AllBuffered, ParseUser.CurrentUser["pic_url"], 2);
                }
            }

			// A name is chosen only for the slot whose PhotonView this client owns, and only
			// before it has been broadcast. The NameTag tag on the label marks that it has already
			// been sent.
			if(GameObject.Find("P1") && GameObject.Find("P1").GetPhotonView().isMine == true && p1_name == String.Empty && GameObject.Find("Name_P1").tag != "NameTag")
			{
				if(ParseUser.CurrentUser != null)
				{
					p1_name = ParseUser.CurrentUser.Get<string>("name");
				}
				else
				{
					p1_name = "Guest";
				}
			}
			if(GameObject.Find("P2") && GameObject.Find("P2").GetPhotonView().isMine == true && p2_name == String.Empty && GameObject.Find("Name_P2").tag != "NameTag")
			{
				if(ParseUser.CurrentUser != null)
				{
					p2_name = ParseUser.CurrentUser.Get<string>("name");
				}
				else
				{
					p2_name = "Guest";
				}
			}

			// Broadcasts the local name once with buffering, so a player who joins later still
			// receives it. Retagging the label stops the RPC from being sent again on every later
			// frame.
			if(p1_name != String.Empty && GameObject.Find("Name_P1").tag != "NameTag" && GameObject.Find("P1").GetPhotonView().isMine == true)
			{
				photonView.RPC("sendnames", PhotonTargets.AllBuffered,p1_name, 1);
				GameObject.Find("Name_P1").tag = "NameTag";
			}
			if(p2_name != String.Empty && GameObject.Find("Name_P2").tag != "NameTag"&& GameObject.Find("P2").GetPhotonView().isMine == true)
			{
				photonView.RPC("sendnames", PhotonTargets.AllBuffered, p2_name, 2);
				GameObject.Find("Name_P2").tag = "NameTag";
			}

			// Rewrites both labels every frame. A label shows an empty string until its name
			// arrives.
			GameObject.Find("Name_P1").GetComponent<TextMesh>().text = p1_name;
			GameObject.Find("Name_P2").GetComponent<TextMesh>().text = p2_name;
			

        }
        else
        {
            GameActive = false;
        }

		// If both soldiers are gone after the game has started, the client leaves for the
		// "Disconnected" scene.
		if(gameStarted == true && GameObject.Find("P1") == null && GameObject.Find("P2") == null)
		{
            Application.LoadLevel("Disconnected");
		}

        // When GameActive falls back to false after two players were present, it means one of them
        // left.
        if (gameStarted == true && GameActive == false)
        {
            playerDisconnected = true;
        }

        // connected is false only on the first Update after Start. Each client therefore sends
        // StartGame once, and because the RPC is buffered, every client runs it once for each
        // participant.
        if (connected == false)
        {
            connected = true;
            photonView.RPC("StartGame", PhotonTargets.AllBuffered);
        }

        // A pending local choice is resent every frame until updateDP clears tempPlayer and
        // tempDec.
        if (tempPlayer != 0 && tempDec != string.Empty && connected == true)
        {
            photonView.RPC("updateDP", PhotonTargets.AllBuffered, tempDec, tempPlayer);
        }
		Debug.Log("Player1:" + dp1 + " ,Player2:" + dp2);

        // Shows the generic "decided" image as soon as a side has chosen, without revealing the
        // choice. It is skipped during the 1.5-second lead-in of Play.
        if (dp1 != string.Empty && !playSequence)
        {
            profile_decision_p1.guiTexture.texture = texture_decided;
            profile_decision_p1.guiTexture.enabled = true;
        }
        if (dp2 != string.Empty && !playSequence)
        {
            profile_decision_p2.guiTexture.texture = texture_decided;
            profile_decision_p2.guiTexture.enabled = true;
        }

        // Play receives copies of both choices, and the fields are cleared at once. This stops the
        // coroutine from starting again on the next frame.
        if (dp1 != string.Empty && dp2 != string.Empty && connected == true)
        {
            StartCoroutine(Play(dp1,dp2));
            dp1 = string.Empty;
            dp2 = string.Empty;
        }

        // The timer runs only between turns and before the game is over. It also needs either the
        // StartGame RPC to have finished (GuiActive) or the continue state from GuiMulti.
        if (!GuiMulti.GameOver && !playSequence)
        {
            timer_text.enabled = true;
            if (GuiActive || GuiMulti.ContinueEnabled)
            {
                //Timer stuff
                temptimer += Time.deltaTime;

                // Counts whole seconds. Because the test is strictly greater than 1 and the
                // accumulator is reset to 0, each tick lasts slightly more than a second. The
                // colour is chosen before the decrement, so with time = 30 the display turns red
                // once it reads 10.
                if (temptimer > 1)
                {
                    if (timer <= 10)
                    {
                        timer_text.color = Color.red;
                    }
                    else
                    {
                        timer_text.color = Color.green;
                    }
                        timer--;
                    temptimer = 0;
                }

                // The timeout fires at -1, not at 0. With time = 30, the display counts down 30 to
                // 0 and the penalty applies on the next tick, after about 31 seconds.
                if (timer < 0)
                {
                    timer = time;

                    // Only a side that has not chosen is penalised: it loses one life on both
                    // counters and plays its death animation. Both choices are then discarded, so
                    // a side that did choose loses its choice too.
                    if (dp1 == string.Empty)
                    {
                        p1lives_pub--;
                        p1lives -= 1;
                        profile_decision_p1.guiTexture.texture = texture_timesup;
                        P1.animation.Play("soldierDieBack");
                    }
                    if (dp2 == string.Empty)
                    {
                        p2lives_pub--;
                        p2lives -= 1;
                        profile_decision_p2.guiTexture.texture = texture_timesup;
                        P2.animation.Play("soldierDieBack");
                    }
                    dp1 = string.Empty;
                    dp2 = string.Empty;

                    // Hands control to the continue state in GuiMulti instead of resolving a turn.
                    GuiMulti.ContinueEnabled = true;
                }
            }
        }
        else
        {
            timer_text.enabled = false;
        }


	}

    /// <summary>
    /// Ends the Photon session for this client. The remaining player then sees the player count
    /// drop, and playerDisconnected is set.
    /// </summary>
    public static void CloseAndLeave()
    {
        PhotonNetwork.Disconnect();
    }

	/// <summary>
	/// These are the current turn's choices: "Shoot", "Load", "Block", or empty while a side is
	/// undecided. They are filled only by updateDP.
	/// </summary>
	private string dp1;
	private string dp2;

    /// <summary>
    /// timer holds the seconds left in the turn. temptimer collects frame time until a full second
    /// has passed.
    /// </summary>
    static int timer;
    static float temptimer;

	public static int winner;

	private int p1lives;
	private int p2lives;
	private int p1bullets;
	private int p2bullets;

	/// <summary>
	/// Public mirrors of the private counters. Play copies the counters into them after each turn,
	/// while the timeout path decrements both sets directly.
	/// </summary>
	public static int p1lives_pub;
	public static int p2lives_pub;
	public static int p1bullets_pub;
	public static int p2bullets_pub;

    /// <summary>
    /// Spawns this client's soldier at P1Spawn through PhotonNetwork, so the other client receives
    /// a networked copy of it. The prefab is picked from the Parse user's "model" field. A model
    /// value outside the five cases leaves P1 as it was.
    /// </summary>
    public static void StartGame1()
    {
        if (ParseUser.CurrentUser == null)
        {
            // Players with no logged-in user always get the blue soldier.
            P1 = PhotonNetwork.Instantiate("Soldier_Blue", P1Spawn.transform.position, P1Spawn.transform.rotation, 0);
        }
        else
        {
            switch (ParseUser.CurrentUser.Get<string>("model"))
            {
                case "Blue":
                    P1 = PhotonNetwork.Instantiate("Soldier_Blue", P1Spawn.transform.position, P1Spawn.transform.rotation, 0);
                    break;
                case "Red":
                    P1 = PhotonNetwork.Instantiate("Soldier_Red", P1Spawn.transform.position, P1Spawn.transform.rotation, 0);
                    break;
                case "Green":
                    P1 = PhotonNetwork.Instantiate("Soldier_Green", P1Spawn.transform.position, P1Spawn.transform.rotation, 0);
                    break;
                case "White":
                    P1 = PhotonNetwork.Instantiate("Soldier_White", P1Spawn.transform.position, P1Spawn.transform.rotation, 0);
                    break;
                case "Flame":
                    P1 = PhotonNetwork.Instantiate("Soldier_Flame", P1Spawn.transform.position, P1Spawn.transform.rotation, 0);
                    break;
            }
        }

        // Naming the object P1 is what Update checks with GameObject.Find("P1") to work out which
        // slot this client plays.
        P1.name = "P1";
        P1.tag = "Player2";
        GuiActive = false;
    }

    /// <summary>
    /// Same as StartGame1 for the second slot: it spawns at P2Spawn and names the object P2.
    /// </summary>
    public static void StartGame2()
    {
        if (ParseUser.CurrentUser == null)
        {
            P2 = PhotonNetwork.Instantiate("Soldier_Blue", P2Spawn.transform.position, P2Spawn.transform.rotation, 0);
        }
        else
        {
            switch (ParseUser.CurrentUser.Get<string>("model"))
            {
                case "Blue":
                    P2 = PhotonNetwork.Instantiate("Soldier_Blue", P2Spawn.transform.position, P2Spawn.transform.rotation, 0);
                    break;
                case "Red":
                    P2 = PhotonNetwork.Instantiate("Soldier_Red", P2Spawn.transform.position, P2Spawn.transform.rotation, 0);
                    break;
                case "Green":
                    P2 = PhotonNetwork.Instantiate("Soldier_Green", P2Spawn.transform.position, P2Spawn.transform.rotation, 0);
                    break;
                case "White":
                    P2 = PhotonNetwork.Instantiate("Soldier_White", P2Spawn.transform.position, P2Spawn.transform.rotation, 0);
                    break;
                case "Flame":
                    P2 = PhotonNetwork.Instantiate("Soldier_Flame", P2Spawn.transform.position, P2Spawn.transform.rotation, 0);
                    break;
            }
        }

        P2.name = "P2";
        P2.tag = "Player2";
        GuiActive = false;
    }

    

    /// <summary>
    /// This runs on every client. It waits 2.5 seconds, then resets the turn timer and both
    /// players' lives and bullets, and enables GuiActive so the countdown starts.
    /// </summary>
    [RPC]
    IEnumerator StartGame()
    {
        yield return new WaitForSeconds(2.5f);
        timer = time;
        temptimer = 0;
        GuiActive = true;
        p1lives = 3;
        p2lives = 3;
        p1bullets = 1;
        p2bullets = 1;
        Time.timeScale = 1;
        
    }

    /// <summary>
    /// Stores the choice only locally. Update turns it into the buffered updateDP RPC on the next
    /// frame while the game is connected.
    /// </summary>
    public static void setDP(string str, int player)
    {
        Debug.Log("Player " + player + " Has Chosen To " + str);
        tempPlayer = player;
        tempDec = str;
    }

    /// <summary>
    /// Stores a received name in the given slot. Any playernum other than 1 or 2 is ignored.
    /// </summary>
    [RPC]
    void sendnames(string name, int playernum)
    {
        if (playernum == 1)
        {
            p1_name = name;
        }
        if (playernum == 2)
        {
            p2_name = name;
        }
    }

    /// <summary>
    /// Downloads a profile picture and shows it in the given slot. Nothing happens for "guest" or
    /// for any URL that IsWebUrl rejects, so that slot keeps its default texture.
    /// </summary>
    [RPC]
    IEnumerator SendTexture(string url, int num)
    {
        if (url != "guest" && IsWebUrl(url))
        {
            WWW www = new WWW(url);
            yield return www;
            if (num == 1)
            {
                texture_profile_p1.guiTexture.texture = www.texture;
            }
            else if (num == 2)
            {
                texture_profile_p2.guiTexture.texture = www.texture;
            }
        }
    }

    /// <summary>
    /// Accepts only absolute URIs with the http or https scheme. Relative paths, file URIs and
    /// malformed strings return false.
    /// </summary>
    private static bool IsWebUrl(string url)
    {
        Uri uri;
        return Uri.TryCreate(url, UriKind.Absolute, out uri)
            && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }

    /// <summary>
    /// Runs on every client. A choice sent with player 2 fills dp1, and one sent with player 1
    /// fills dp2. Clearing the pending fields stops Update from sending the choice again.
    /// </summary>
    [RPC]
    void updateDP(string str, int player)
    {
        if (player == 2)
        {
            dp1 = str;
        }
        if (player == 1)
        {
            dp2 = str;
        }
        tempPlayer = 0;
        tempDec = string.Empty;
    }

    /// <summary>
    /// Returns both soldiers to idle and clears and hides both decision panels. P1 and P2 must
    /// already be assigned, or the animation calls throw.
    /// </summary>
    public static void ContinueGame()
    {
        P1.animation.Play("soldierIdleRelaxed");
        P2.animation.Play("soldierIdleRelaxed");
        profile_decision_p1.guiTexture.texture = null;
        profile_decision_p2.guiTexture.texture = null;
        profile_decision_p1.guiTexture.enabled = false;
        profile_decision_p2.guiTexture.enabled = false;

        Time.timeScale = 1;
    }

    /// <summary>
    /// Resolves one turn from the two choices. It shows a lead-in, updates the counters, plays the
    /// matching animation sequence, and then reopens the timer. The parameters hide the dp1 and dp2
    /// fields, so the fields already cleared by Update are not touched here.
    /// </summary>
    IEnumerator Play(string dp1, string dp2)
    {
        playSequence = true;
        // While playSequence is true, Update hides the timer and stops counting, so a timeout
        // cannot fire during the reveal.
        yield return new WaitForSeconds(1.5f);
        playSequence = false;
        profile_decision_p1.guiTexture.enabled = true;

        // Replaces the "decided" images with each side's actual choice. A choice that matches none
        // of the four strings leaves the panel's previous texture in place.
        if (profile_decision_p1 != null && profile_decision_p2 != null)
        {
            profile_decision_p1.guiTexture.enabled = true;
            profile_decision_p2.guiTexture.enabled = true;

            if (dp1 == "Shoot")
            {
                profile_decision_p1.guiTexture.texture = texture_shoot;
            }
            if (dp1 == "Load")
            {
                profile_decision_p1.guiTexture.texture = texture_load;
            }
            if (dp1 == "Block")
            {
                profile_decision_p1.guiTexture.texture = texture_dodge;
            }
            if (dp1 == "TimesUp")
            {
                profile_decision_p1.guiTexture.texture = texture_timesup;
            }

            if (dp2 == "Shoot")
            {
                profile_decision_p2.guiTexture.texture = texture_shoot;
            }
            if (dp2 == "Load")
            {
                profile_decision_p2.guiTexture.texture = texture_load;
            }
            if (dp2 == "Block")
            {
                profile_decision_p2.guiTexture.texture = texture_dodge;
            }
            if (dp2 == "TimesUp")
            {
                profile_decision_p2.guiTexture.texture = texture_timesup;
            }
        }

        //p1 wins
        if (dp1 == "Shoot" && dp2 == "Load")
        {
            // Shoot against Load is the only case that costs a life. For example, if P1 shoots and
            // P2 loads from 3 lives and 1 bullet each, P2 drops to 2 lives and P1 drops to 0
            // bullets.
            p2lives -= 1;
            p1bullets -= 1;
        }
        //p2 wins
        else if (dp1 == "Load" && dp2 == "Shoot")
        {
            p1lives -= 1;
            p2bullets -= 1;
        }
        else
        {
            // In every other pairing nobody loses a life: loading adds a bullet, and shooting
            // spends one. Shoot against Block or Shoot against Shoot therefore costs bullets only.
            if (dp1 == "Load")
            {
                p1bullets++;
            }
            if (dp2 == "Load")
            {
                p2bullets++;
            }
            if (dp1 == "Shoot")
            {
                p1bullets -= 1;
            }
            if (dp2 == "Shoot")
            {
                p2bullets -= 1;
            }
        }

        // Publishes the new counters so that other scripts read the result of this turn.
        p1lives_pub = p1lives;
        p2lives_pub = p2lives;
        p1bullets_pub = p1bullets;
        p2bullets_pub = p2bullets;

        //p1 shoots p2 loads
        if (dp1 == "Shoot" && dp2 == "Load")
        {
            // After a hit, neither side keeps the recently-blocked state.
            p1_recentlyblocked = false;
            p2_recentlyblocked = false;

            P1.animation.CrossFade("soldierIdle", 0.1f);
            yield return new WaitForSeconds(0.1f);

            PlaySound(sound_shoot, P1);
            // Spawns the bullet locally with Instantiate rather than PhotonNetwork, so each client
            // animates its own copy. It starts level with the shooter and then moves past the
            // opposite spawn point in half a second.
            GameObject bullet = Instantiate(Resources.Load("Bullet"), new Vector3(P1Spawn.transform.position.x, P1.transform.position.y + 1, P1.transform.position.z + 1), P1Spawn.transform.rotation) as GameObject;
            iTween.MoveTo(bullet, new Vector3(P2Spawn.transform.position.x, P2Spawn.transform.position.y + 1, P2Spawn.transform.position.z + 5), 0.5f);
            P1.animation.CrossFade("soldierIdleRelaxed", 0.5f);

            P2.animation.Play("soldierDieFront");
            
            // When the LOCAL PLAYER gets SHOT, SET THE SCORE FOR THAT PLAYER on THEIR DEVICE
            if (P2.GetPhotonView().isMine)
            {
                // Only the client whose PhotonView owns the shot soldier passes this check, so the
                // call happens on exactly one of the two devices.
                Herald_pwned.setPwned();
            }

            //Slow Motion, slow it down
            Time.timeScale = .2f;

            //test wait
            yield return new WaitForSeconds(0.5f);
            //Slow Motion, set back to normal
            Time.timeScale = 1;
        }
        //p2 shoots p1 loads
        else if (dp2 == "Shoot" && dp1 == "Load")
        {
            // Mirror of the previous branch: P2 fires and P1 takes the hit. The bullet's target
            // lies 5 units on the other side of P1Spawn along z.
            p1_recentlyblocked = false;
            p2_recentlyblocked = false;

            P2.animation.CrossFade("soldierIdle", 0.1f);
            yield return new WaitForSeconds(0.1f);
    	
    		PlaySound(sound_shoot, P2);
            GameObject bullet = Instantiate(Resources.Load("Bullet"), new Vector3(P2Spawn.transform.position.x, P2.transform.position.y + 1, P2.transform.position.z + 1), P2Spawn.transform.rotation) as GameObject;
            iTween.MoveTo(bullet, new Vector3(P1Spawn.transform.position.x, P1Spawn.transform.position.y + 1, P1Spawn.transform.position.z - 5), 0.5f);
            P2.animation.CrossFade("soldierIdleRelaxed", 0.5f);

            P1.animation.Play("soldierDieFront");
                
            if (P1.GetPhotonView().isMine)
            {
                Herald_pwned.setPwned();
            }
            //Slow Motion, slow it down
            Time.timeScale = .2f;

            //test wait
            yield return new WaitForSeconds(0.5f);
            //Slow Motion, set back to normal
            Time.timeScale = 1;
        }
        //p2 shoots p1 dodged
        else if (dp2 == "Shoot" && dp1 == "Block")
        {
            // The dodge case. The shooter fires, and the blocker crouches, plays the block sound
            // and keeps its life. The bullet is aimed 0.7 units higher than in the hit case.
            p1_recentlyblocked = false;
            p2_recentlyblocked = false;

            P2.animation.CrossFade("soldierIdle", 0.1f);
            yield return new WaitForSeconds(0.1f);

            PlaySound(sound_shoot, P2);
            PlaySound(sound_block, P1);
            P1.animation.CrossFade("soldierCrouch", 0.1f);
            P2.animation.CrossFade("soldierIdleRelaxed", 0.5f);
            
            GameObject bullet = Instantiate(Resources.Load("Bullet"), new Vector3(P2Spawn.transform.position.x, P2.transform.position.y + 1, P2.transform.position.z + 1), P2Spawn.transform.rotation) as GameObject;
            // WaitForSeconds uses scaled time, so a 0.5-second wait at a time scale of 0.2 lasts
            // about 2.5 real seconds of slow motion.
            iTween.MoveTo(bullet, new Vector3(P1Spawn.transform.position.x, P1Spawn.transform.position.y + 1.7f, P1Spawn.transform.position.z - 5), 0.5f);
            
            //Slow Motion, slow it down
            Time.timeScale = .2f;
            // Only the client that owns the dodging soldier makes this call.
            if (P1.GetPhotonView().isMine)
            {
                Herald_dodged.setDodged();
            }
            
            //test wait
            yield return new WaitForSeconds(0.5f);
            //Slow Motion, set back to normal
            Time.timeScale = 1;
            P1.animation.CrossFade("soldierIdleRelaxed", 1);
        }
        //p1 shoots p2 dodged
        else if (dp2 == "Block" && dp1 == "Shoot")
        {
            // Mirror of the previous branch: P1 fires and P2 dodges.
            p1_recentlyblocked = false;
            p2_recentlyblocked = false;

            P1.animation.CrossFade("soldierIdle", 0.1f);
            yield return new WaitForSeconds(0.1f);

            PlaySound(sound_shoot, P1);
            PlaySound(sound_block, P2);
            P2.animation.CrossFade("soldierCrouch", 0.1f);
            P1.animation.CrossFade("soldierIdleRelaxed", 0.5f);

            GameObject bullet = Instantiate(Resources.Load("Bullet"), new Vector3(P1Spawn.transform.position.x, P1.transform.position.y + 1, P1.transform.position.z + 1), P1Spawn.transform.rotation) as GameObject;
            iTween.MoveTo(bullet, new Vector3(P2Spawn.transform.position.x, P2Spawn.transform.position.y + 1.7f, P2Spawn.transform.position.z + 5), 0.5f);
            
            //Slow Motion, slow it down
            Time.timeScale = .2f;
            

            if (P2.GetPhotonView().isMine)
            {
                Herald_dodged.setDodged();
            }
            
            //test wait
            yield return new WaitForSeconds(0.5f);
            //Slow Motion, set back to normal
            Time.timeScale = 1;
            P2.animation.CrossFade("soldierIdleRelaxed", 1);
        }
        //neither player is hit
        else
        {
			// This covers no hit at all, such as Load against Load, Block against Shoot-less
			// turns, or Shoot against Shoot. Each side's animation plays one after the other,
			// first P1 and then P2. A player is marked recently blocked only if it blocked here.
			if(dp1 == "Load")
			{
                p1_recentlyblocked = false;
                P1.animation.CrossFade("soldierHitFront", 0.2f);
                yield return new WaitForSeconds(0.2f);
                PlaySound(sound_load, P1);
				P1.animation.CrossFade("soldierIdleRelaxed", 0.5f);
			} else if (dp1 == "Block")
            {
                // This is the only place that sets p1_recentlyblocked to true.
                p1_recentlyblocked = true;
                P1.animation.CrossFade("soldierCrouch", 0.1f);
                yield return new WaitForSeconds(0.1f);
                P1.animation.CrossFade("soldierIdleRelaxed", 0.5f);
            } else if (dp1 == "Shoot")
            {
                p1_recentlyblocked = false;
                P1.animation.CrossFade("soldierIdle", 0.1f);
                yield return new WaitForSeconds(0.1f);
                PlaySound(sound_shoot, P1);
                P1.animation.CrossFade("soldierIdleRelaxed", 0.5f);
            }

            if (dp2 == "Load")
            {
                p2_recentlyblocked = false;
                P2.animation.CrossFade("soldierHitFront", 0.2f);
                yield return new WaitForSeconds(0.2f);
                PlaySound(sound_load, P2);
                P2.animation.CrossFade("soldierIdleRelaxed", 0.5f);

            } else if (dp2 == "Block")
            {
                p2_recentlyblocked = true;
                P2.animation.CrossFade("soldierCrouch", 0.1f);
                yield return new WaitForSeconds(0.1f);
                P2.animation.CrossFade("soldierIdleRelaxed", 0.5f);

            } else if (dp2 == "Shoot")
            {
                p2_recentlyblocked = false;
                P2.animation.CrossFade("soldierIdle", 0.1f);
                yield return new WaitForSeconds(0.1f);
                PlaySound(sound_shoot, P2);
                P2.animation.CrossFade("soldierIdleRelaxed", 0.5f);

            }
        }

        //Test Wait
        yield return new WaitForSeconds(0.5f);

        // The timer is reset and the continue state reopened only while the game is still running.
        // Once GuiMulti reports game over, no further turn starts.
        if (GuiMulti.GameOver == false)
        {
            GuiMulti.ContinueEnabled = true;
            //reset timer
            timer = time;
            temptimer = 0;
        }
        
    }

    /// <summary>
    /// Reopens the continue state two seconds after it is called, and sets the time scale back to
    /// normal.
    /// </summary>
    [RPC]
    IEnumerator SetContinue()
    {
        yield return new WaitForSeconds(2f);
        GuiMulti.ContinueEnabled = true;
        Time.timeScale = 1;
    }

    /// <summary>
    /// Overwrites a private counter by slot and stat name. It does not change the _pub mirrors, and
    /// unknown stat names or slots are ignored.
    /// </summary>
    [RPC]
    void UpdatePlayerStats_RPC(string stat, int val, int player)
    {
        if (player == 1)
        {
            if (stat == "lives")
            {
                p1lives = val;
            }
            if (stat == "bullets")
            {
                p1bullets = val;
            }
        }
        if (player == 2)
        {
            if (stat == "lives")
            {
                p2lives = val;
            }
            if (stat == "bullets")
            {
                p2bullets = val;
            }
        }
    }


    /// <summary>
    /// A choice that has been made locally but not yet sent. tempPlayer 0 means nothing is pending.
    /// </summary>
    static int tempPlayer;
    static string tempDec;

    /// <summary>
    /// True only during the lead-in of Play. Update checks it to hide the timer and the "decided"
    /// images.
    /// </summary>
    public static bool playSequence;



    //sound for load
    public AudioClip aud_load;
    AudioClip sound_load;

    //sound for shoot
    public AudioClip aud_shoot;
    AudioClip sound_shoot;

    //sound for block
    public AudioClip aud_block;
    AudioClip sound_block;




    /// <summary>
    /// Plays a one-shot clip at the soldier's current position.
    /// </summary>
    void PlaySound(AudioClip sound, GameObject location)
    {
        AudioSource.PlayClipAtPoint(sound, location.transform.position);
    }

    /// <summary>
    /// Becomes true the first time two players are present, and stays true. It separates "still
    /// waiting for an opponent" from "the opponent has left".
    /// </summary>
    bool gameStarted = false;
}
