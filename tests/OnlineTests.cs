using System;
using System.IO;
using UnityEngine;
using Xunit;

// This test process is one player (and hosts the relay, having connected first); the example's
// console program beside it is the other.
public class OnlineTests {
	const string Shoot = "button shoot 50,470,150,150";

	static Play Join(out Remote other, bool otherHosts = false) {
		string port = Play.FreePort().ToString();
		other = null;
		if (otherHosts) {
			other = new Remote("Multiplayer", port, Path.Combine(Path.GetTempPath(), "duel-remote-" + Guid.NewGuid().ToString("N")));
			Remote r = other;
			Assert.True(System.Threading.SpinWait.SpinUntil(() => r.Shows("shown P1"), 20000));
		}
		Play play = new Play("Multiplayer", port: port);
		PlayerPrefs.SetString("PlayerMode", "Guest");
		other = other ?? new Remote("Multiplayer", port, play.Dir + "-remote");
		Remote o = other;
		Assert.True(play.Until(() => play.Shows(Shoot) && o.Shows(Shoot), 40), play.Screen + "\n" + o.Screen);
		return play;
	}

	[Fact]
	public void AShotMeetsALoadAndBothSeeTheLoserLoseALife() {
		Play play = Join(out Remote other);
		using (other) {
			Assert.True(play.Shows("text Name_P1=Guest") && play.Shows("text Name_P2=Guest"));
			Engine.Click(125, 545);
			other.Send("click 325 545");
			Assert.True(play.Until(() => !play.Shows("shown P2/hp1") && !other.Shows("shown P2/hp1")), play.Screen + "\n" + other.Screen);
			Assert.True(play.Shows("shown P2/hp2") && play.Shows("shown P1/hp1") && other.Shows("shown P1/hp1"), play.Screen + "\n" + other.Screen);
			Assert.True(play.Shows("texture profile_decision_p1=texture_shoot") && play.Shows("texture profile_decision_p2=texture_load"), play.Screen + "\n" + other.Screen);
			Assert.Equal(2, GameMulti.p2lives_pub);
			Assert.Equal(3, GameMulti.p1lives_pub);
		}
	}

	[Fact]
	public void WhoForfeitsLoses() {
		Play play = Join(out Remote other);
		using (other) {
			Engine.Click(75, 37);
			play.Frames(2);
			Engine.Click(350, 220);
			Assert.True(play.Until(() => play.Shows("texture Lose=Lose") && other.Shows("texture Win=Win")), play.Screen + "\n" + other.Screen);
			Assert.Equal(0, GameMulti.p1lives_pub);
		}
	}

	[Fact]
	public void TimeRunningOutCostsALifeOnlyToWhoDidNotChoose() {
		Play play = Join(out Remote other);
		using (other) {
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
			other.Send("key Escape");
			Assert.True(play.Until(() => play.Shows("texture Win=Win")), play.Screen);
			Assert.True(other.Exited);
		}
	}

	[Fact]
	public void LosingTheServerShowsDisconnectedAndATapFindsANewRoom() {
		Play play = Join(out Remote other, true);
		using (other) {
			other.Send("key Escape");
			Assert.True(play.Until(() => Application.loadedLevelName == "Disconnected"), play.Screen);
			play.Frames(2);
			Assert.True(play.Shows("texture text_return=text_return"));
			play.Tap();
			Assert.True(play.Until(() => play.Shows("shown P1"), 10), play.Screen);
			Assert.Single(PhotonNetwork.playerList);
		}
	}
}
