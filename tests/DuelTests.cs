/*
 * Plays the single-player Game scene against the AI through its buttons. Each move is a click,
 * followed by cont to start the next round. Results are read from the statics in Gui, Game and AI,
 * from the screen line, and from the log, where the AI's draw is written. Moves the rules refuse
 * are only logged and start no round.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class DuelTests {
	[Fact]
	public void RoundsFollowTheRulesUntilGameOverAndANewGame() {
		Play play = new Play("Game");
		UnityEngine.Random.seed = 7;
		play.Frames(2);
		foreach (string item in new[] { "button shoot 50,470,300,150", "button load 418,470,300,150", "button block 786,470,300,150",
				"shown hp3", "shown bullet1", "shown aihp3", "shown aibullet1" }) {
			Assert.True(play.Shows(item), item);
		}
		Assert.False(play.Shows("shown bullet2"));

		play.Click("shoot");
		// The expected results follow the AI's logged draw. With Load it takes the shot and drops
		// from 3 lives to 2. With Shoot it spends its one bullet, leaving 0.
		string ai = Regex.Match(play.Log.ToString(), "Computer has drawn:(\\w+)").Groups[1].Value;
		Assert.Equal(0, Gui.playerbullets);
		Assert.Equal(ai == "Load" ? 2 : 3, Game.AILives);
		Assert.Equal(ai == "Shoot" ? 0 : 1, AI.aibullets);
		Assert.Equal(ai != "Load", play.Shows("shown aihp1"));
		Assert.False(play.Shows("shown bullet1"));
		Assert.Contains("sound aud_shoot", play.Out.ToString());
		Assert.True(play.Shows("button cont 418,370,300,150"));
		Assert.False(play.Shows("button shoot 50,470,300,150"));

		play.Click("cont");
		Assert.True(play.Shows("button shoot 50,470,300,150"));
		Assert.Equal(1f, Time.timeScale);

		// Shoots while a bullet remains and loads otherwise. The cap of 300 rounds ends the loop
		// even if the game never does.
		for (int round = 0; round < 300 && !Gui.GameOver; round++) {
			play.Click(Gui.playerbullets > 0 ? "shoot" : "load");
			if (!Gui.GameOver) {
				play.Click("cont");
			}
		}
		Assert.True(Game.PlayerLives < 1 || Game.AILives < 1);
		Assert.True(play.Shows("button gameover 418,320,300,150"), play.Screen);
		Assert.DoesNotContain("button cont", play.Screen);
		Assert.DoesNotContain("button shoot", play.Screen);

		play.Click("gameover");
		// Two frames let the new game reset both sides to 3 lives and 1 bullet.
		play.Frames(2);
		Assert.Equal(3, Game.PlayerLives);
		Assert.Equal(3, Game.AILives);
		Assert.Equal(1, Gui.playerbullets);
		Assert.Equal(1, AI.aibullets);
		Assert.True(play.Shows("shown hp1") && play.Shows("shown aihp1") && play.Shows("button shoot 50,470,300,150"));
	}

	[Fact]
	public void RefusedMovesOnlyLog() {
		Play play = new Play("Game");
		play.Frames(2);
		Gui.playerbullets = 0;
		play.Click("shoot");
		Assert.Contains("No Bullets", play.Log.ToString());
		Assert.DoesNotContain("Computer has drawn", play.Log.ToString());
		// A refused move takes no turn, so the buttons stay enabled.
		Assert.True(Gui.GUIEnabled);

		Gui.playerbullets = 3;
		play.Click("load");
		Assert.Contains("Full Mag", play.Log.ToString());
		Assert.DoesNotContain("Computer has drawn", play.Log.ToString());
		Assert.True(play.Shows("shown bullet3") && play.Shows("button load 418,470,300,150"));
	}
}
