/*
 * Starts a two-player match with Join and plays it from both sides. This process runs frames in
 * real time and is clicked through Engine, while the other is sent commands through its Remote.
 * Each test checks both screens, the lives held in GameMulti and the saved Parse user. Join waits
 * until both sides show the shoot button before a test begins.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using Parse;
using UnityEngine;
using Xunit;

// This test process is one player (and hosts the relay, having connected first); the example's
// console program beside it is the other.
public class OnlineTests {
	/// <summary>
	/// The middle of this rect is 125,545, where the tests click to shoot.
	/// </summary>
	const string Shoot = "button shoot 50,470,150,150";

	// name: this player signs in to Facebook with that name, 100 gold and 5 wins; else a guest.
	static Play Join(out Remote other, bool otherHosts = false, string name = null) {
		// One free port for the relay, shared by both processes.
		string port = Play.FreePort().ToString();
		other = null;
		if (otherHosts) {
			other = new Remote("Multiplayer", port, Path.Combine(Path.GetTempPath(), "duel-remote-" + Guid.NewGuid().ToString("N")));
			Remote r = other;
			// When the other hosts, it must show P1 before this player starts, so that it connects
			// first.
			Assert.True(System.Threading.SpinWait.SpinUntil(() => r.Shows("shown P1"), 20000));
		}
		Play play = new Play("Multiplayer", port: port);
		PlayerPrefs.SetString("PlayerMode", name == null ? "Guest" : "Facebook");
		if (name != null) {
			// The profile is saved before Until runs any frame, so the match reads the name and
			// stats given.
			ParseUser user = ParseFacebookUtils.LogInAsync("1001", "token", DateTime.Now).Result;
			user["name"] = name;
			user["pic_url"] = "https://pics.test/1001.png";
			user["model"] = "Blue";
			user["gold"] = 100;
			user["wins"] = 5;
			user["losses"] = 0;
			user.SaveAsync();
		}
		other = other ?? new Remote("Multiplayer", port, play.Dir + "-remote");
		Remote o = other;
		// Both sides must show the shoot button within 40 s of real time.
		Assert.True(play.Until(() => play.Shows(Shoot) && o.Shows(Shoot), 40), play.Screen + "\n" + o.Screen);
		return play;
	}

	[Fact]
	public void AShotMeetsALoadAndBothSeeTheLoserLoseALife() {
		Play play = Join(out Remote other);
		using (other) {
			Assert.True(play.Shows("text Name_P1=Guest") && play.Shows("text Name_P2=Guest"));
			Engine.Click(125, 545);
			// The other's click at 325,545 lands on load, as the decision textures checked below
			// confirm.
			other.Send("click 325 545");
			// P2's hp1 leaving both screens marks the round as resolved: P2 drops to 2 lives and
			// P1 keeps 3.
			Assert.True(play.Until(() => !play.Shows("shown P2/hp1") && !other.Shows("shown P2/hp1")), play.Screen + "\n" + other.Screen);
			Assert.True(play.Shows("shown P2/hp2") && play.Shows("shown P1/hp1") && other.Shows("shown P1/hp1"), play.Screen + "\n" + other.Screen);
			Assert.True(play.Shows("texture profile_decision_p1=texture_shoot") && play.Shows("texture profile_decision_p2=texture_load"), play.Screen + "\n" + other.Screen);
			Assert.Equal(2, GameMulti.p2lives_pub);
			Assert.Equal(3, GameMulti.p1lives_pub);
		}
	}

	[Fact]
	public void WhoForfeitsLosesAndEachNameTagShowsItsOwner() {
		Play play = Join(out Remote other, name: "Ann");
		using (other) {
			Assert.True(play.Until(() => play.Shows("text P2/NameTag=Guest") && other.Shows("text P1/NameTag=Ann"), 5), play.Screen + "\n" + other.Screen);
			// These two clicks, two frames apart, forfeit for this player, who ends with 0 lives
			// and sees Lose while the other sees Win.
			Engine.Click(75, 37);
			play.Frames(2);
			Engine.Click(350, 220);
			Assert.True(play.Until(() => play.Shows("texture Lose=Lose") && other.Shows("texture Win=Win")), play.Screen + "\n" + other.Screen);
			Assert.Equal(0, GameMulti.p1lives_pub);
			Assert.DoesNotContain("Won!", play.Log.ToString());
			// Only the loser's record changes here: a win taken back, a loss, and twice the stake of 20 gold.
			JsonObject user = play.User;
			// 5 wins less 1 gives 4, 0 losses plus 1 gives 1, and 100 gold less 40 gives 60.
			Assert.Equal(new[] { 4, 1, 60 }, new[] { (int)user["wins"], (int)user["losses"], (int)user["gold"] });
		}
	}

	[Fact]
	public void TimeRunningOutCostsALifeOnlyToWhoDidNotChoose() {
		Play play = Join(out Remote other);
		using (other) {
			// Only the other player chooses. Within 25 s this player's time runs out and costs P1
			// a life, while P2 keeps 3.
			other.Send("click 325 545");
			Assert.True(play.Until(() => GameMulti.p1lives_pub < 3, 25));
			play.Frames(2);
			Assert.Equal(3, GameMulti.p2lives_pub);
			Assert.True(play.Until(() => !other.Shows("shown P1/hp1") && other.Shows("shown P2/hp1"), 5), other.Screen);
		}
	}

	[Fact]
	public void AnOpponentLeavingGivesTheWin() {
		Play play = Join(out Remote other);
		using (other) {
			// Escape ends the other process, and its leaving gives this player the win.
			other.Send("key Escape");
			Assert.True(play.Until(() => play.Shows("texture Win=Win")), play.Screen);
			Assert.True(other.Exited);
		}
	}

	[Fact]
	public void LosingTheServerShowsDisconnectedAndATapFindsANewRoom() {
		// Here the remote hosts, so when it quits this side loses the server and goes to the
		// Disconnected scene.
		Play play = Join(out Remote other, true);
		using (other) {
			other.Send("key Escape");
			Assert.True(play.Until(() => Application.loadedLevelName == "Disconnected"), play.Screen);
			play.Frames(2);
			Assert.True(play.Shows("texture text_return=text_return"));
			// The default tap at 1100,20 leads on to a new room, where this player is alone as P1.
			play.Tap();
			Assert.True(play.Until(() => play.Shows("shown P1"), 10), play.Screen);
			Assert.Single(PhotonNetwork.playerList);
		}
	}
}
