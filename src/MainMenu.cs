/*
 * Drives the title and main menu scene: a pulsing tap-to-continue prompt, then an immediate-mode
 * GUI whose panels (sign-in choice, settings, main buttons, error popups, back) are picked by
 * boolean flags that the button handlers flip. Launch state comes from PlayerPrefs
 * ("ConnectionNum", "PlayerMode", "Music") and the cached Parse user. Signing in runs FBLogin, and
 * FBLoginCallback then starts the ParseLogin coroutine, which on success requests /me.
 * FBAPICallback builds a profile dictionary and hands it to saveUserProfile, which stores it,
 * fills in missing user fields and binds the account to this device. A failure at any step goes
 * through ParseFBLogout and showSignInChoice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using System;
using Parse;

public class MainMenu : MonoBehaviour {
	
	public GUISkin menuSkin;
	public GameObject loggedInUIElements;
	public GameObject loggedOutUIElements;
	public GameObject profilePicture;
	public GameObject nameLabel;
	public GameObject welcomeLabel;
	public Texture facebook_login;
	public Texture facebook_logout;
	public Texture guest_login;
	public Texture defaultProfilePictureTexture;
	
	private TextMesh nameLabelMesh;
	private MeshRenderer profilePictureRenderer;
	
	private Rect loginButtonRect;
	private Rect logoutButtonRect;
	/// <summary>
	/// True when a Parse user is known for this session, set by Start on a later launch or by a
	/// login button before the result is known; it decides whether the sign-in panels offer logout
	/// or login, and whether the first tap goes straight to the main buttons.
	/// </summary>
	private bool alreadyLogged = false;
	/// <summary>
	/// OnGUI reads these flags on every call: facebook_buttons shows the Facebook-or-guest choice,
	/// settings_buttons the settings panel.
	/// </summary>
	private bool facebook_buttons = false;
	private bool settings_buttons = false;
	public static bool soundStarted;
	/// <summary>
	/// Shows the Play, Settings, Store and Top buttons.
	/// </summary>
	private bool guiEnabled = false;
	private GameObject texture_continue;
	public GameObject dlg;
	public GameObject standby;
	public Texture play;
	public Texture settings;
	public Texture store;
	public Texture top;
	public Texture back_texture;
	public Texture alreadyConnected_texture;
	public Texture texture_store_error;
	public Texture texture_top_error;
	public Texture connectingToFacebook;
	public Texture music_on;
	public Texture music_off;
	public static bool FacebookExternalError;
	/// <summary>
	/// Shows the Back button that returns from settings to the main buttons.
	/// </summary>
	private bool back = false;
	private bool store_error = false;
	private bool top_error = false;
	private bool connectingFB = false;
	
	/// <summary>
	/// Inspector offsets for button rects: heights are added to Screen.height/2 and widths
	/// subtracted from Screen.width/2, some after being divided by 1.5.
	/// </summary>
	public int height1_high;
	public int height2_high;
	public int height3_high;
	public int height5_high;
	public int height6_high;
	public int height7_high;
	public int height8_high;
	public int height9_high;
	public int height10_high;
	
	public int width1_high;
	public int width2_high;
	public int width3_high;
	public int width4_high;
	public int width5_high;
	public int width6_high;
	public int width7_high;
	public int width8_high;
	public int width9_high;
	public int width10_high;
	public int width11_high;
	
	/// <summary>
	/// Set when the Parse account stores a different device than this one; OnGUI then blocks the
	/// menu until the player logs out.
	/// </summary>
	bool differentUserLogged = false;
	
	public GUIStyle style_big;
	public GUIStyle style_small;
	int gold;
	
	/// <summary>
	/// Gates all Facebook setup in Awake and Start; on a later launch with a cached Parse user,
	/// Start clears it.
	/// </summary>
	public bool FacebookEnabled = false;
	
	private float last_move;
	
	IEnumerator Start() {
		
		Screen.SetResolution(1136, 640, true);
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		AdBuddizBinding.SetAndroidPublisherKey("YOUR_ADBUDDIZ_PUBLISHER_KEY");
		AdBuddizBinding.SetIOSPublisherKey("YOUR_ADBUDDIZ_PUBLISHER_KEY");
		
		AdBuddizBinding.CacheAds();
		
		
		// Static flags survive scene reloads, so they are reset each time the scene starts.
		FacebookExternalError = false;
		started = false;
		
		standby.guiTexture.enabled = false;
		profilePicture.renderer.enabled = false;
		back = false;
		differentUserLogged = false;
		// Counts launches in persistent prefs; it is incremented before the checks below, so the
		// first launch sees 1.
		PlayerPrefs.SetInt("ConnectionNum", PlayerPrefs.GetInt("ConnectionNum") + 1);
		
		// Acconting for the Facebook connections
		if (PlayerPrefs.GetInt("ConnectionNum") > 1 && ParseUser.CurrentUser != null) {
			// Later launch with a cached Parse user: restores the saved picture URL and the gold
			// value without a new sign-in.
			alreadyLogged = true;
			print("Already Connected To Parse");
				WWW www = new WWW(ParseUser.CurrentUser["pic_url"].ToString());
				// Waits for the download to finish before assigning the texture.
				yield return www;

				profilePicture.renderer.material.mainTexture = www.texture;
			FacebookEnabled = false;
			PlayerPrefs.SetString("PlayerMode", "Facebook");
			gold = ParseUser.CurrentUser.Get<int>("gold");
			// Ads are switched on once the stored win count exceeds 3; the SaveAsync below sends
			// the change.
			if (ParseUser.CurrentUser.Get<int>("wins") > 3) {
				ParseUser.CurrentUser["ads"] = true;
			}
			ParseUser.CurrentUser.SaveAsync();
			
			print("Device Identifier: " + SystemInfo.deviceUniqueIdentifier);
			
		} else if (PlayerPrefs.GetInt("ConnectionNum") == 1 && ParseUser.CurrentUser != null) {
			ParseUser.CurrentUser.SaveAsync();
			ParseFBLogout();
			PlayerPrefs.SetString("Music", "On");
		}
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		texture_continue = GameObject.Find("clicktocontinue");
		
		
		
		// Starts the fadeout/fadein loop that pulses the prompt until started becomes true.
		StartCoroutine(fadeout());
		
		/* Facebook continue */
		
		if (FacebookEnabled) {
		
		nameLabelMesh = nameLabel.GetComponent<TextMesh>();
		profilePictureRenderer = profilePicture.GetComponent<MeshRenderer>();
		
		// TextureScale is 2, so the login button is 360 by 76, and at 1136 wide x = (1136 - 360) /
		// 2 = 388, which centres it.
		float loginButtonWidth = TextureScale * 180;
		float loginButtonHeight = TextureScale * 38;
		float loginButtonX = (Screen.width - loginButtonWidth) / 2;
		loginButtonRect = new Rect(loginButtonX, 10, loginButtonWidth, loginButtonHeight);
		
		float logoutButtonWidth = TextureScale * 90;
		float logoutButtonHeight = TextureScale * 38;
		float logoutButtonX = (Screen.width - logoutButtonWidth) / 2;
		logoutButtonRect = new Rect(logoutButtonX, 10, logoutButtonWidth, logoutButtonHeight);
		
		// An existing Facebook session is reused: without a Parse user it signs into Parse,
		// otherwise it refreshes the profile at once.
		if (FB.IsLoggedIn) {
			showLoggedIn();
			if (ParseUser.CurrentUser == null) {
				StartCoroutine("ParseLogin");
			} else {
				UpdateProfile();
			}
		} else if (FacebookEnabled){
			showLoggedOut();
		}
		
		}
		
		StartCoroutine(logoDelay());
		
	}
	
	/// <summary>
	/// Runs before Start; with Facebook on, the component is disabled, so Start, Update and OnGUI
	/// wait until FB.Init calls SetInit.
	/// </summary>
	void Awake() {
		if (FacebookEnabled) {
		enabled = false;
		FB.Init(SetInit, OnHideUnity);
		}
	}
	
	/// <summary>
	/// Hides the splash after about 1.5 seconds, and only from then on does Update accept the first
	/// tap.
	/// </summary>
	IEnumerator logoDelay() {
		
		yield return new WaitForSeconds(1.0f);	
		
		iTween.FadeTo(dlg, 0, 0.3f);
		
		yield return new WaitForSeconds(0.5f);
		
		dlg.guiTexture.enabled = false;
		
		// Music.Awake skips calling Play when this is already true.
		soundStarted = true;
		
	}
	
	
	/// <summary>
	/// Static, so other scenes can read it; it turns true on the first accepted tap, which also
	/// ends the prompt's fade loop.
	/// </summary>
	public static bool started = false;
	
	
	void Update () {
		
		if (Input.GetKeyDown(KeyCode.Escape)) 
			Application.Quit();
		
		// Only the first click or tap counts, and only once logoDelay has disabled the splash
		// texture.
		if (Input.GetMouseButtonDown(0) && started == false) {
			try {
			if (dlg.guiTexture.enabled == false) {
				
				started = true;
				
				Destroy(texture_continue);
				
				profilePicture.renderer.enabled = true;
				GameObject.Find("Flag").renderer.enabled = false;
				GameObject.Find("Flag_pole").renderer.enabled = false;
				GameObject.Find("Rope").renderer.enabled = true;
				
				// A known user gets the main buttons after 0.4 seconds; anyone else sees the
				// Facebook-or-guest choice.
				if (alreadyLogged == true) {
					StartCoroutine(buttons());
					facebook_buttons = false;
				} else {
					facebook_buttons = true;
				}
				
				
			}
			} catch (MissingReferenceException) { }
		}
		
	}
	
	/// <summary>
	/// Calls fadein after one second, and fadein calls back here, so the prompt's alpha swings
	/// between 0 and 0.5 every second; the chain stops at the first check after started turns true.
	/// </summary>
	IEnumerator fadeout() {
		if (started == false) {
			iTween.FadeTo(texture_continue, 0, 1.0f);
			yield return new WaitForSeconds(1.0f);
			StartCoroutine(fadein());
		}
	}
	
	IEnumerator fadein() {
		if (started == false) {
			iTween.FadeTo(texture_continue, 0.5f, 1.0f);
			yield return new WaitForSeconds(1.0f);
			StartCoroutine(fadeout());
		}
	}
	
	IEnumerator buttons() {
		yield return new WaitForSeconds(0.4f);
		guiEnabled = true;
	}
	/* Facebook */
	
	void OnGUI() {
		/* Facebook */
		if (facebook_buttons) {
		// OnGUI can run several times per frame, and a button returns true only on the call that
		// handles its click, so each block acts on flags that earlier clicks flipped.
		if (alreadyLogged) {
			// With Screen.width 1136 and width7_high 300, x = 568 - 300 / 1.5 = 368.
			if (GUI.Button (new Rect(Screen.width/2-width7_high/1.5f, Screen.height/2+height7_high, 600, 600), facebook_logout, style_small)) {
				// Clearing the stored device frees the account, so the next sign-in passes the
				// device check in saveUserProfile; reloading the scene then resets all menu state.
				ParseUser.CurrentUser["device"] = string.Empty;
                ParseUser.CurrentUser.SaveAsync();
				back = false;
				ParseFBLogout();
				facebook_buttons = false;
				alreadyLogged = false;
				Application.LoadLevel(Application.loadedLevel);
			}
		} else {
			if (GUI.Button (new Rect(Screen.width/2-width5_high/1.5f, Screen.height/2+height5_high, 600, 200), facebook_login, style_small)) {
				
				// alreadyLogged is set before the result is known; showSignInChoice clears it
				// again if Facebook or Parse sign-in fails.
				connectingFB = true;
				
				back = false;
				alreadyLogged = true;
				facebook_buttons = false;
				
				FBLogin();
			}
			if (GUI.Button (new Rect(Screen.width/2-width6_high/1.5f, Screen.height/2+height6_high, 300, 200), guest_login, style_small)) {
				// In guest mode the Store button refuses entry, because it checks for "Facebook".
				PlayerPrefs.SetString("PlayerMode", "Guest");
                guiEnabled = true;
                facebook_buttons = false;
			}
		}
		
		}
		
		if (settings_buttons) {
			if (alreadyLogged) {
			if (GUI.Button (new Rect(Screen.width/2-width7_high/1.5f, Screen.height/2+height7_high, 600, 200), facebook_logout, style_small)) {
				ParseUser.CurrentUser["device"] = string.Empty;
				ParseUser.CurrentUser.SaveAsync();
				settings_buttons = false;
				back = false;
				ParseFBLogout();
				facebook_buttons = false;
				alreadyLogged = false;
				Application.LoadLevel(Application.loadedLevel);
			}
			} else {
			if (GUI.Button (new Rect(Screen.width/2-width5_high/1.5f, Screen.height/2+height5_high, 600, 200), facebook_login, style_small)) {
				
				connectingFB = true;
				back = false;
				settings_buttons = false;
				facebook_buttons = false;
				FBLogin();
				alreadyLogged = true;
				facebook_buttons = false;
			}
			}
            // The music pref is a PlayerPrefs string that Music polls every frame; this button
            // shows the current state and flips it.
            if (PlayerPrefs.GetString("Music") == "On") {
				if (GUI.Button (new Rect(Screen.width/2-width11_high/1.5f, Screen.height/2+height6_high, 300, 200), music_on, style_small)) {
                    PlayerPrefs.SetString("Music", "Off");
                }
            } else if (GUI.Button (new Rect(Screen.width/2-width11_high/1.5f, Screen.height/2+height6_high, 300, 200), music_off, style_small)) {
				PlayerPrefs.SetString("Music", "On");
            }
		}
		
		if (guiEnabled) {
		
		if (GUI.Button (new Rect(Screen.width/2-width1_high, Screen.height/2+height1_high, 200, 200), play, style_big)) {
			guiEnabled = false;
			standby.guiTexture.enabled = true;
			back = false;
			Application.LoadLevel("Multiplayer");
		}
		
			if (GUI.Button (new Rect(Screen.width/2-width2_high, Screen.height/2+height2_high, 100, 200), settings, style_big)) {
				
				facebook_buttons = false;
				settings_buttons = true;
				guiEnabled = false;
				back = true;
			
			}
			
		if (GUI.Button (new Rect(Screen.width/2-width3_high, Screen.height/2+height2_high, 100, 200), store, style_big)) {
			// Store needs a Facebook player; otherwise the store error popup takes the place of
			// the main buttons.
			if (PlayerPrefs.GetString("PlayerMode") == "Facebook") {
            standby.guiTexture.enabled = true;
            Application.LoadLevel("Store");
            guiEnabled = false;
			} else {
				print("Sign in to enter");
				store_error = true;
			}
		}
			
		if (GUI.Button (new Rect(Screen.width/2-width4_high, Screen.height/2+height2_high, 100, 200), top, style_big)) {
				// The leaderboard needs a Parse user with at least 15 wins; without a user the
				// error popup is shown.
				if (ParseUser.CurrentUser != null && ParseUser.CurrentUser.Get<int>("wins") >= 15) {
					guiEnabled = false;
					back = false;
					Application.LoadLevel("Top");
					print("Entering Leaderboard");
				} else {
					top_error = true;
				}
		}
			
		}
		
		/* Erros */
			
		if (store_error) {
			// Hides the main buttons on every GUI call while the popup is up; dismissing the popup
			// brings them back.
			guiEnabled = false;
			if (GUI.Button (new Rect(Screen.width/2-width9_high/1.5f, Screen.height/2+height9_high, 600, 600), texture_store_error, style_small)) {
				store_error = false;
				guiEnabled = true;
			}
		}
			
		if (top_error) {
			guiEnabled = false;
			if (GUI.Button (new Rect(Screen.width/2-width9_high/1.5f, Screen.height/2+height9_high, 600, 600), texture_top_error, style_small)) {
				top_error = false;
				guiEnabled = true;
			}
		}
		
		
		// Shown from a login press until showSignInChoice or saveUserProfile clears it.
		if (connectingFB) {
			GUI.Label (new Rect(Screen.width/2-width10_high/1.5f, Screen.height/2+height10_high, 600, 200), connectingToFacebook);
		}
		
		if (back == true) {
			if (GUI.Button (new Rect(Screen.width/2-width8_high/1.5f, Screen.height/2+height8_high, 200, 100), back_texture, style_small)) {
				facebook_buttons = false;
				settings_buttons = false;
				guiEnabled = true;
				back = false;
			}
		}
		
		
		// Blocks the menu while the account is tied to another device; the only way out logs out
		// and reloads the scene.
		if (differentUserLogged) {
			guiEnabled = false;
			connectingFB = false;
			print("Another Device is logged!");
			if (GUI.Button (new Rect(Screen.width/2-width9_high/1.5f, Screen.height/2+height9_high, 600, 600), alreadyConnected_texture, style_small)) {
			ParseFBLogout();
			back = false;
			differentUserLogged = false;
			Application.LoadLevel(Application.loadedLevel);
		}
		}
	}
	
	/* Facebook */
		
	
		private float TextureScale
		{
			// Fixed scale, used only for the button rects computed in Start.
			get { return 2; }
		}
		
		/// <summary>
		/// Completion callback for FB.Init: re-enables the component that Awake disabled.
		/// </summary>
		private void SetInit()
		{
			enabled = true;
		}
		
		/// <summary>
		/// Pauses game time while the Facebook UI hides the game, and resumes it when the game is
		/// shown again.
		/// </summary>
		private void OnHideUnity(bool isGameShown)
		{
			if (!isGameShown)
			{
				Time.timeScale = 0;
			}
			else
			{
				Time.timeScale = 1;
			}
		}
		
		// Hook into Facebook Login response. During that response, log into Parse.
		private IEnumerator ParseLogin() {
			if (FB.IsLoggedIn) {
				// Log in to Parse using Facebook
				var loginTask = ParseFacebookUtils.LogInAsync(FB.UserId, FB.AccessToken, System.DateTime.Now);
				
				// Polls the task once per frame rather than blocking the main thread.
				while (!loginTask.IsCompleted) {
					yield return null;
				}

				if (loginTask.IsFaulted || loginTask.IsCanceled) {
					// A cancelled task has no exception, and a network error is no ParseException.
					foreach (var e in (loginTask.Exception ?? new AggregateException()).InnerExceptions) {
						ParseException parseException = e as ParseException;
						Debug.Log("ParseLogin: error message " + e.Message);
						if (parseException != null) {
							Debug.Log("ParseLogin: error code: " + parseException.Code);
						}
					}
					// Any failure signs out of both services and returns to the Facebook-or-guest
					// choice.
					ParseFBLogout();
					showSignInChoice();
				} else {
					// The /me reply arrives in FBAPICallback, which builds and saves the profile.
					FB.API("/me", Facebook.HttpMethod.GET, FBAPICallback);
					UpdateProfile();
				}
			}
		}
		
		
		private void FBLogin() {
			// Requests the user_about_me permission; the result arrives in FBLoginCallback.
			FB.Login("user_about_me", FBLoginCallback);
		}
		
		private void FBLoginCallback(FBResult result) {
			// Success is judged by the session state, not by the result object.
			if (FB.IsLoggedIn) {
				showLoggedIn();
				StartCoroutine("ParseLogin");
			} else {
				Debug.Log ("FBLoginCallback: User canceled login");
				showSignInChoice();
			}
		}
		
		// After a cancelled or failed sign-in: back to the choice of Facebook or guest.
		private void showSignInChoice() {
			connectingFB = false;
			alreadyLogged = false;
			facebook_buttons = true;
		}
		
		// Log out of both Facebook and Parse
		private void ParseFBLogout() {
			FB.Logout();
			ParseUser.LogOut();
			showLoggedOut();
		}
		
		private void FBAPICallback(FBResult result) {
			// A failed /me request is handled the same way as a failed sign-in.
			if (!String.IsNullOrEmpty(result.Error)) {
				Debug.Log("FBAPICallback: Error getting user info: + " + result.Error);
				ParseFBLogout();
				showSignInChoice();
			} else {
				// Json.Deserialize returns nested objects as dictionaries, which is why location
				// is cast before its name is read.
				Dictionary<string, object> userInfo = Json.Deserialize(result.Text) as Dictionary<string, object>;
				
				// Create our own dictionary of things we want to package as keyvalue strings
				Dictionary<string, string> profile = new Dictionary<string, string>();
				
				// getDataValueForKey gives an empty string for a missing key and null for a
				// non-string value; both are trimmed below.
				profile["facebookId"] = getDataValueForKey(userInfo, "id");
				profile["name"] = getDataValueForKey(userInfo, "name"); 
				object locationBlob;
				if (userInfo.TryGetValue("location", out locationBlob)) {
					profile["location"] = ((Dictionary<string, object>)locationBlob)["name"] as string;
				}
				// The picture URL is built only when an id exists, so a profile without facebookId
				// also has no pictureURL.
				if (profile["facebookId"] != string.Empty) {
					profile["pictureURL"] = "https://graph.facebook.com/" + profile["facebookId"] + 
						"/picture?type=large&return_ssl_resources=1";
				}
				
				// Trim null or empty values
				var keysToRemove = profile.Where(pair => string.IsNullOrEmpty(pair.Value))
						.Select(pair => pair.Key)
						.ToList();
				// The keys are collected with ToList first, because a dictionary can't be changed
				// while it is being enumerated.
				foreach (var keyToRemove in keysToRemove) {
					profile.Remove(keyToRemove);
				}
				
				// Starting the coroutine by name passes the profile as its single argument.
				StartCoroutine("saveUserProfile", profile);
				
				
			}
		}
		
		
		/// <summary>
		/// Stores the profile, then ties the Parse account to this device and gives any missing
		/// game fields a default before a final save.
		/// </summary>
		private IEnumerator saveUserProfile(Dictionary<string, string> profile) {
			ParseUser user = ParseUser.CurrentUser;
			user["profile"] = profile;
			// Saves and waits only when the profile differs from the stored one; UpdateProfile
			// then shows the new name and picture.
			if (user.IsKeyDirty("profile")) {
				var saveTask = user.SaveAsync();
	
				while(!saveTask.IsCompleted) {
					yield return null;
				}
				
				UpdateProfile();
			}
			
			
			PlayerPrefs.SetString("PlayerMode", "Facebook");
			
			
			IDictionary<string, string> userProfile = user.Get<IDictionary<string, string>>("profile");
			
			try {
			// Get throws KeyNotFoundException when no device is stored, which sends a new account
			// to the catch block below; a different non-empty device marks a login elsewhere and
			// skips the defaults.
			if (user.Get<string>("device") != SystemInfo.deviceUniqueIdentifier && user.Get<string>("device") != string.Empty) {
				differentUserLogged = true;
			} else {
			
			differentUserLogged = false;
			user["device"] = SystemInfo.deviceUniqueIdentifier;
			
			try {
				// Stored gold below 0 is written back as 0.
				gold = user.Get<int>("gold");
					if (gold < 0) {
						user["gold"] = 0;
					}
			} catch (KeyNotFoundException) {
				user["gold"] = 0;
				gold = 0;
			}
			// Each missing field gets a default: model "Blue", ads true, wins 0, losses 0.
			try {
				user.Get<string>("model");
			} catch (KeyNotFoundException) {
				user["model"] = "Blue";
			}
			try {
				user.Get<bool>("ads");
			} catch (KeyNotFoundException) {
				user["ads"] = true;
			}
			try {
				user.Get<int>("wins");
			} catch (KeyNotFoundException) {
				user["wins"] = 0;
			}
			try {
				user.Get<int>("losses");
			} catch (KeyNotFoundException) {
				user["losses"] = 0;
			}
			try {
				user.Get<string>("device");
			} catch (KeyNotFoundException) {
				user["device"] = SystemInfo.deviceUniqueIdentifier;
			}
			// Saved without waiting, so the main buttons appear at once.
			user.SaveAsync();
			guiEnabled = true;
			connectingFB = false;
			
			}
			
			}
			catch (KeyNotFoundException) {
				
				// Path for an account with no stored device: claims this device and fills the same
				// defaults, except that ads starts as false here.
				user["device"] = SystemInfo.deviceUniqueIdentifier;
				
				differentUserLogged = false;
			
			try {
				gold = user.Get<int>("gold");
					if (gold < 0) {
						user["gold"] = 0;
					}
			} catch (KeyNotFoundException) {
				user["gold"] = 0;
				gold = 0;
			}
			try {
				user.Get<string>("model");
			} catch (KeyNotFoundException) {
				user["model"] = "Blue";
			}
			try {
				user.Get<bool>("ads");
			} catch (KeyNotFoundException) {
				user["ads"] = false;
			}
			try {
				user.Get<int>("wins");
			} catch (KeyNotFoundException) {
				user["wins"] = 0;
			}
			try {
				user.Get<int>("losses");
			} catch (KeyNotFoundException) {
				user["losses"] = 0;
			}
			guiEnabled = true;
			connectingFB = false;
			user.SaveAsync();
			}
			
		}
		
		/// <summary>
		/// Returns an empty string for a missing key, and null when the value isn't a string
		/// because of the as cast.
		/// </summary>
		private string getDataValueForKey(Dictionary<string, object> dict, string key) {
			object o;
			if (dict.TryGetValue(key, out o)) {
				return o as string;
			}
			return string.Empty;
		}
		
		private void UpdateProfile() {
			ParseUser user = ParseUser.CurrentUser;
			// Indexing throws KeyNotFoundException if the profile has no name, facebookId or
			// pictureURL.
			IDictionary<string, string> userProfile = user.Get<IDictionary<string, string>>("profile");
			
			// The name is wrapped at 12 characters per line, both for the stored user and for the
			// label mesh.
			user["name"] = ResolveTextSize(userProfile["name"], 12);
			nameLabelMesh.text = ResolveTextSize(userProfile["name"], 12);
			
			// pic_url is the URL Start loads on a later launch to show the picture without signing
			// in again.
			user["pic_url"] = "https://graph.facebook.com/" + userProfile["facebookId"] + "/picture?type=large&return_ssl_resources=1";
			
			user.SaveAsync();
			
			StartCoroutine("UpdateProfilePictureTexture", userProfile["pictureURL"]);
		}
		
		private IEnumerator UpdateProfilePictureTexture(String pictureURL) 
		{
			// pictureURL already carries a query string, so the token is appended with &.
			string url = pictureURL + "&access_token=" + FB.AccessToken;
			WWW www = new WWW(url);
			
			yield return www;
			
			profilePictureRenderer.materials[0].mainTexture = www.texture;
		}
		
		/// <summary>
		/// Toggles the renderer of each direct child in the two groups.
		/// </summary>
		private void showLoggedIn() {
			foreach (Transform uiElement in loggedOutUIElements.transform) {
				uiElement.renderer.enabled = false;
			}
			foreach (Transform uiElement in loggedInUIElements.transform) {
				uiElement.renderer.enabled = true;
			}
		}
		
		private void showLoggedOut() {
			foreach (Transform uiElement in loggedInUIElements.transform) {
				uiElement.renderer.enabled = false;
			}
			foreach (Transform uiElement in loggedOutUIElements.transform) {
				uiElement.renderer.enabled = true;
			}
			
			// The renderer is cached only in Start when Facebook is on, hence the null check.
			if (profilePictureRenderer != null) {
				profilePictureRenderer.materials[0].mainTexture = defaultProfilePictureTexture;
			}
		}

		/// <summary>
		/// Greedy word wrap: each word is added with a leading space, and a word that would push
		/// the line past lineLength starts a new line.
		/// </summary>
		private string ResolveTextSize(string input, int lineLength)
		{
			string[] stringArray = input.Split(new char[] { ' ' });
			string finalString = string.Empty;
			string currentLine = string.Empty;
			foreach (string s in stringArray)
			{
				string tempString = currentLine + " " + s;

				if (tempString.Length > lineLength)
				{
					finalString += currentLine + "\n";
					currentLine = s;
				}
				else
				{
					currentLine = tempString;
				}
			}
	
			finalString = finalString + currentLine;
			// Drops the leading space of the first line; for example "one two three" at 12 builds
			// " one two\nthree" and returns "one two\nthree", and an empty input returns an empty
			// string.
			return finalString.Substring(1, finalString.Length - 1);
		}
}
