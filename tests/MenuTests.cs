/*
 * Walks the Menu scene: a dialog shown first, a tap that leads to the choice of Facebook or guest
 * sign-in, and the menu buttons behind it. The Facebook login is fed a profile file through
 * FB_USER. The saved Parse user is read back from the play folder's data file. Passing an earlier
 * play's folder to Enter or SignIn stands for a restart, or for a second device on the same
 * account.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using Parse;
using UnityEngine;
using Xunit;

public class MenuTests {
	static Play Enter(string device = "test-device", string dir = null) {
		Play play = new Play("Menu", device, dir);
		// Waits 60 frames, past the 1.6 s the dialog is shown, before tapping through to the
		// sign-in choice.
		play.Seconds(2);
		play.Tap(568, 100);
		play.Seconds(0.5);
		return play;
	}

	static Play SignIn(string device = "test-device", string dir = null) {
		Play play = Enter(device, dir);
		string me = Path.Combine(play.Dir, "me.json");
		File.WriteAllText(me, "{\"id\": \"1001\", \"name\": \"John Smith Doe\", \"location\": {\"name\": \"Lyon\"}}");
		// FB_USER points the login at this profile; without it the login is cancelled, as the
		// guest test shows.
		Environment.SetEnvironmentVariable("FB_USER", me);
		play.Click("facebook_login");
		Assert.Contains("label connectingToFacebook 300,120,600,200", play.Out.ToString());
		return play;
	}

	[Fact]
	public void GuestGetsTheButtonsAndStoreShowsItsError() {
		Play play = new Play("Menu");
		play.Frames(1);
		Assert.True(play.Shows("texture dlg=dlg"));
		// 1.6 s is 48 frames at 30 a second, after which the dialog texture is gone.
		play.Seconds(1.6);
		Assert.False(play.Shows("texture dlg=dlg"));
		play.Tap(568, 100);
		Assert.True(play.Shows("button facebook_login 20,400,600,200") && play.Shows("button guest_login 700,400,300,200"));
		play.Click("facebook_login");	// no FB_USER: the login is cancelled and the choice comes back
		Assert.True(play.Shows("button facebook_login 20,400,600,200") && play.Shows("button guest_login 700,400,300,200"));
		Assert.DoesNotContain("connectingToFacebook", play.Screen);
		play.Click("guest_login");
		foreach (string b in new[] { "play 50,400,200,200", "settings 300,400,100,200", "store 450,400,100,200", "top 600,400,100,200" }) {
			Assert.True(play.Shows("button " + b), b);
		}
		play.Click("store");
		Assert.True(play.Shows("button texture_store_error 300,20,600,600"));
		Assert.DoesNotContain("button play", play.Screen);
		play.Click("texture_store_error");
		Assert.True(play.Shows("button play 50,400,200,200"));
		play.Click("top");
		Assert.True(play.Shows("button texture_top_error 300,20,600,600"));
		play.Click("texture_top_error");
		// Escape only records a quit request, so the scene keeps running and play can still be
		// clicked.
		Engine.Key(KeyCode.Escape);
		play.Frames(1);
		Assert.True(Engine.QuitRequested);
		play.Click("play");
		Assert.Equal("Multiplayer", Application.loadedLevelName);
	}

	[Fact]
	public void SettingsTurnTheMusicOffAndOn() {
		Play play = Enter();
		play.Click("guest_login");
		play.Click("settings");
		Assert.True(play.Shows("button back_texture 568,20,200,100"));
		play.Click("music_off");
		play.Click("music_on");
		// After music_off and then music_on, the Music object's audio is disabled.
		Assert.False(GameObject.Find("Music").audio.enabled);
		int sounds = play.Out.ToString().Split("sound music").Length;
		play.Click("music_off");
		Assert.True(GameObject.Find("Music").audio.enabled);
		// The second music_off enables the audio again and plays the music once more, adding
		// exactly one sound music line to the output.
		Assert.Equal(sounds + 1, play.Out.ToString().Split("sound music").Length);
		play.Click("back_texture");
		Assert.True(play.Shows("button play 50,400,200,200"));
	}

	[Fact]
	public void FacebookSignInSavesTheParseUser() {
		Play play = SignIn();
		Assert.True(play.Shows("button play 50,400,200,200"));
		// The space before Doe is shown and saved as a line break.
		Assert.True(play.Shows("text nameLabel=John Smith\\nDoe"));
		JsonObject user = play.User;
		Assert.Equal("John Smith\nDoe", (string)user["name"]);
		// The picture link is built from the Facebook id 1001.
		Assert.Equal("https://graph.facebook.com/1001/picture?type=large&return_ssl_resources=1", (string)user["pic_url"]);
		Assert.Equal("test-device", (string)user["device"]);
		Assert.Equal("Blue", (string)user["model"]);
		// A new account starts with 0 gold, 0 wins and 0 losses.
		Assert.Equal(0, (int)user["gold"] + (int)user["wins"] + (int)user["losses"]);
		Assert.Equal("Facebook", PlayerPrefs.GetString("PlayerMode"));

		play.Click("settings");
		play.Click("facebook_logout");
		Assert.Null(ParseUser.CurrentUser);
		// Logging out leaves the saved user in place but empties its device field.
		Assert.Equal("", (string)play.User["device"]);
	}

	[Fact]
	public void AnAccountInUseOnAnotherDeviceIsSignedOut() {
		Play first = SignIn("phone");
		// The tablet shares the phone's folder, so it signs in to the same saved user, which still
		// names phone as its device.
		Play play = SignIn("tablet", first.Dir);
		Assert.True(play.Shows("button alreadyConnected_texture 300,20,600,600"));
		Assert.DoesNotContain("button play", play.Screen);
		play.Click("alreadyConnected_texture");
		Assert.Null(ParseUser.CurrentUser);
		Assert.True(play.Shows("texture dlg=dlg"));
		// The account stays with the first device.
		Assert.Equal("phone", (string)play.User["device"]);
	}

	[Fact]
	public void TopNeedsFifteenWinsAndARestartSkipsTheSignIn() {
		Play play = SignIn();
		play.Click("top");
		Assert.True(play.Shows("button texture_top_error 300,20,600,600"));

		// With the 0 wins of a new account Top showed an error. With 15 wins saved, Top opens.
		ParseUser.CurrentUser["wins"] = 15;
		ParseUser.CurrentUser.SaveAsync();
		// The same device and folder keep the prefs and the Parse user, so the restarted menu
		// skips the sign-in buttons.
		Play again = Enter("test-device", play.Dir);
		Assert.DoesNotContain("facebook_login", again.Screen);
		Assert.True(again.Shows("button top 600,400,100,200"));
		again.Click("top");
		Assert.Equal("Top", Application.loadedLevelName);
	}
}
