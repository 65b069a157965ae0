// Builds each scene and prefab in build order (Menu 0, Multiplayer 1, Top 2, Disconnected 3, Game 4)
// with only the objects that the scripts find by name or reference from public fields. Art is a
// placeholder named after its field; layout numbers put each button on the 1136x640 screen apart.
using UnityEngine;

public static class Scenes {
	/// <summary>
	/// Program calls this before Engine.Start, so the start scene is already registered when the
	/// engine starts on it.
	/// </summary>
	public static void Register() {
		Engine.AddScene("Menu", Menu);
		Engine.AddScene("Multiplayer", Multiplayer);
		Engine.AddScene("Top", Top);
		Engine.AddScene("Disconnected", Disconnected);
		Engine.AddScene("Game", Game);
		// All five soldier prefabs share the Soldier builder, so they differ only in their names:
		// Soldier_Red and Soldier_Flame build the same objects.
		foreach (string colour in new[] { "Blue", "Red", "Green", "White", "Flame" }) {
			Engine.AddPrefab("Soldier_" + colour, Soldier);
		}
		Engine.AddPrefab("Bullet", go => go.AddComponent<MeshRenderer>());
	}

	/// <summary>
	/// Each name here is both the field that Set fills and the name given to the new clip or
	/// object, so aud_shoot gets an AudioClip named aud_shoot.
	/// </summary>
	static readonly string[] clips = { "aud_load", "aud_shoot", "aud_block" };
	static readonly string[] icons = { "hp1", "hp2", "hp3", "bullet1", "bullet2", "bullet3" };

	// Sets each named public field of the script to what make builds for that name, in order.
	static void Set(object script, System.Func<string, object> make, params string[] fields) {
		// GetField finds public fields only. A name with no such field makes GetField return null
		// and SetValue throw NullReferenceException, and a value of the wrong type throws
		// ArgumentException, so a misspelt name fails while the scene is being built.
		foreach (string name in fields) {
			script.GetType().GetField(name).SetValue(script, make(name));
		}
	}

	/// <summary>
	/// Tex and Clip wrap the constructors so they can be passed as the make function of Set. Each
	/// call makes a new object, so two calls with one name give two distinct textures.
	/// </summary>
	static Texture Tex(string name) { return new Texture(name); }
	static AudioClip Clip(string name) { return new AudioClip(name); }

	/// <summary>
	/// The MeshRenderer gives the object a renderer that callers can turn off, as Menu does for
	/// welcome and Rope.
	/// </summary>
	static GameObject Shown(string name, GameObject parent = null) {
		GameObject go = new GameObject(name);
		go.AddComponent<MeshRenderer>();
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		return go;
	}

	/// <summary>
	/// The texture takes the object's name. Passing enabled false makes the object start hidden, as
	/// for Win and Lose.
	/// </summary>
	static GameObject GuiTexture(string name, bool enabled = true, GameObject parent = null) {
		GameObject go = new GameObject(name);
		GUITexture t = go.AddComponent<GUITexture>();
		t.texture = Tex(name);
		t.enabled = enabled;
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		return go;
	}

	static GUIText GuiText(string name) {
		return new GameObject(name).AddComponent<GUIText>();
	}

	static GameObject Mesh(string name, GameObject parent = null) {
		GameObject go = Shown(name, parent);
		go.AddComponent<TextMesh>().text = "";
		return go;
	}

	static GameObject Character(string name) {
		GameObject go = Shown(name);
		go.AddComponent<Animation>();
		return go;
	}

	// The single-player duel.
	static void Game() {
		GameObject player = Character("Player");
		GameObject enemy = Character("Enemy");
		GameObject go = new GameObject("Game");
		Game game = go.AddComponent<Game>();
		Gui gui = go.AddComponent<Gui>();
		go.AddComponent<AI>();
		Set(game, Clip, clips);
		// A lambda is needed because Shown has an optional parent parameter, so the method group
		// does not fit Func<string, object>. The six objects fill hp1 to bullet3, and the next
		// line gives the same names with an ai prefix to game.
		Set(gui, name => Shown(name), icons);
		Set(game, name => Shown(name), "aihp1", "aihp2", "aihp3", "aibullet1", "aibullet2", "aibullet3");
		gui.PlayerRep = player;
		gui.EnemyRep = enemy;
		Set(gui, Tex, "shoot", "load", "block", "gameover", "cont");
		gui.style_big = new GUIStyle();
		gui.style_small = new GUIStyle();
		// Move buttons 300x150 at x 50, 418 and 786, y 470.
		gui.width1 = 518;
		// Like width1, these values equal 568, half the 1136 width, minus the button's x: 568 -
		// 150 = 418 and 568 + 218 = 786.
		gui.width2 = 150;
		gui.width3 = -218;
		gui.height = 150;
	}

	// The main menu.
	static void Menu() {
		GameObject loggedIn = new GameObject("LoggedIn");
		// welcome sits under LoggedIn with its renderer off, while login_hint under LoggedOut
		// stays shown.
		Shown("welcome", loggedIn).renderer.enabled = false;
		GameObject loggedOut = new GameObject("LoggedOut");
		Shown("login_hint", loggedOut);
		GameObject picture = Shown("profilePicture");
		// This texture is a separate object from the menu's defaultProfilePictureTexture field set
		// below, though both carry the same name.
		picture.renderer.material.mainTexture = Tex("defaultProfilePictureTexture");
		GameObject go = new GameObject("MainMenu");
		MainMenu menu = go.AddComponent<MainMenu>();
		menu.FacebookEnabled = true;
		menu.loggedInUIElements = loggedIn;
		menu.loggedOutUIElements = loggedOut;
		menu.profilePicture = picture;
		menu.nameLabel = Mesh("nameLabel");
		menu.welcomeLabel = Mesh("welcomeLabel");
		menu.dlg = GuiTexture("dlg");
		menu.standby = GuiTexture("standby");
		// clicktocontinue, Flag, Flag_pole and Rope are kept in no field here, and Rope starts
		// with its renderer off.
		GuiTexture("clicktocontinue");
		Shown("Flag");
		Shown("Flag_pole");
		Shown("Rope").renderer.enabled = false;
		menu.menuSkin = new GUISkin();
		menu.style_big = new GUIStyle();
		menu.style_small = new GUIStyle();
		Set(menu, Tex, "facebook_login", "facebook_logout", "guest_login", "defaultProfilePictureTexture", "play",
			"settings", "store", "top", "back_texture", "alreadyConnected_texture", "texture_store_error", "texture_top_error",
			"connectingToFacebook", "music_on", "music_off");
		// Play, settings, store, top at x 50, 300, 450, 600, y 400; facebook_login (or logout) at x 20
		// and guest_login (or the music button) at x 700, y 400; back at 568,20; dialogs at 300,20.
		menu.width1_high = 518;
		// width2 to width4 follow width1 as 568 minus x: 568 - 268 = 300, 568 - 118 = 450 and 568
		// + 32 = 600.
		menu.width2_high = 268;
		menu.width3_high = 118;
		menu.width4_high = -32;
		menu.height1_high = 80;
		menu.height2_high = 80;
		menu.width5_high = 822;
		menu.height5_high = 80;
		menu.width6_high = -198;
		menu.height6_high = 80;
		menu.width7_high = 822;
		menu.height7_high = 80;
		menu.width8_high = 0;
		menu.height8_high = -300;
		menu.width9_high = 402;
		menu.height9_high = -300;
		menu.width10_high = 402;
		menu.height10_high = -200;
		menu.width11_high = -198;
		// The Music object pairs an AudioSource holding a clip named music with the Music script.
		GameObject music = new GameObject("Music");
		music.AddComponent<AudioSource>().clip = Clip("music");
		music.AddComponent<Music>();
	}

	// The leaderboard.
	static void Top() {
		Leaderboard board = new GameObject("Leaderboard").AddComponent<Leaderboard>();
		// Places 1 to 5 each get a picture, a name and a wins field. For example, place 3 fills
		// pic3 with a GUITexture object and fills name3 and wins3 with GUIText components.
		for (int place = 1; place <= 5; place++) {
			// GuiTexture needs the lambda because of its optional parameters. GuiText fits as a
			// method group, since its GUIText result converts to object.
			Set(board, name => GuiTexture(name), "pic" + place);
			Set(board, GuiText, "name" + place, "wins" + place);
		}
		board.back_texture = Tex("back_texture");
		board.style_small = new GUIStyle();
		// Back at 568,520.
		board.width = 0;
		// The width of 0 above puts back at x 568, by the same 568-minus-x rule as the move
		// buttons.
		board.height = 200;
	}

	// The online duel.
	static void Multiplayer() {
		GameObject go = new GameObject("GameMulti");
		// This view id is fixed and the same in every process. PhotonNetwork looks up an incoming
		// RPC's view by viewID, so an RPC sent from one GameMulti reaches the GameMulti of the
		// other process.
		go.AddComponent<PhotonView>().viewID = 1;
		go.AddComponent<PhotonScript>();
		go.AddComponent<MultiplayerScript>();
		GameMulti game = go.AddComponent<GameMulti>();
		game.time = 15;
		Set(game, Tex, "texture_shoot", "texture_load", "texture_dodge", "texture_decided", "texture_timesup");
		Set(game, Clip, clips);

		GameObject countdown = new GameObject("Countdown");
		GuiScript gui = countdown.AddComponent<GuiScript>();
		countdown.AddComponent<AudioSource>();
		gui.aud_beep = Clip("aud_beep");
		// Counter gives each countdown texture an Animation. The field is filled with the
		// GUITexture component rather than its object.
		Set(gui, Counter, "texture1", "texture2", "texture3");
		gui.bullet_guide = GuiTexture("bullet_guide").guiTexture;
		gui.health_guide = GuiTexture("health_guide").guiTexture;
		Herald(GuiTexture("pwned")).AddComponent<Herald_pwned>();
		Herald(GuiTexture("dodged")).AddComponent<Herald_dodged>();

		// The spawns face each other: P1 stands at z -5, and P2 stands at z 5, turned 180 degrees
		// about y.
		new GameObject("P1Spawn").transform.position = new Vector3(0, 0, -5);
		GameObject p2Spawn = new GameObject("P2Spawn");
		p2Spawn.transform.position = new Vector3(0, 0, 5);
		p2Spawn.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
		new GameObject("Fireworks").AddComponent<ParticleEmitter>();
		GuiTexture("profile_decision_p1");
		GuiTexture("profile_decision_p2");
		GameObject profiles = Shown("Profiles");
		// Both profile textures are children of the shown Profiles object and start enabled.
		game.texture_profile_p1 = GuiTexture("texture_profile_p1", true, profiles);
		game.texture_profile_p2 = GuiTexture("texture_profile_p2", true, profiles);
		game.timer_text = GuiText("timer_text");
		GuiText("gold_text");
		GuiTexture("Win", false);
		GuiTexture("Lose", false);
		Mesh("Name_P1").AddComponent<Name>();
		Mesh("Name_P2").AddComponent<Name>();
	}

	static GUITexture Counter(string name) {
		GameObject go = GuiTexture(name);
		go.AddComponent<Animation>();
		return go.guiTexture;
	}

	static GameObject Herald(GameObject go) {
		go.AddComponent<Animation>();
		return go;
	}

	// The players' soldiers: Soldier_Blue, _Red, _Green, _White and _Flame.
	static void Soldier(GameObject go) {
		go.tag = "Player";
		go.AddComponent<MeshRenderer>();
		// The view's id is left at 0 here. PhotonNetwork.Instantiate gives each view of a built
		// soldier its id.
		go.AddComponent<PhotonView>();
		go.AddComponent<Animation>();
		go.AddComponent<AudioSource>();
		GuiMulti gui = go.AddComponent<GuiMulti>();
		Set(gui, Tex, "shoot", "load", "block", "shoot_down", "load_down", "block_down", "shoot_cant", "load_cant",
			"block_cant", "error_shoot", "error_load", "error_dodge", "cont", "forfeit", "yes", "no", "error");
		// The icons are built as children of this soldier, so each player's soldier holds its own
		// set.
		Set(gui, name => Shown(name, go), icons);
		Mesh("NameTag", go).AddComponent<NameTag>();
		gui.aud_select = Clip("aud_select");
		gui.style_big = new GUIStyle();
		gui.style_small = new GUIStyle();
		// Moves 150x150 at x 50, 250, 450, y 470; yes and no at x 200 and 600, y 170; labels at 818,470.
		gui.width1 = 518;
		// As in Game, the move values are 568 minus x: 568 - 318 = 250 and 568 - 118 = 450.
		gui.width2 = 318;
		gui.width3 = 118;
		gui.height = 150;
		gui.width4 = 552;
		gui.width5 = -48;
		gui.height4 = -150;
		gui.width6 = -250;
		gui.height6 = 150;
	}

	// The lost connection.
	static void Disconnected() {
		new GameObject("DCScript").AddComponent<DCScript>();
		GuiTexture("text_return");
	}
}
