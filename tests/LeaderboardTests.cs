/*
 * Writes Score rows into the Top scene's Parse data file. It then checks that the board shows the
 * name, wins and picture for places one to five, and that a missing place stays blank.
 */
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class LeaderboardTests {
	// Score rows for the places given, stored out of order.
	static Play Board(params int[] places) {
		Play play = new Play("Top");
		string rows = string.Join(",", places.Reverse().Select(p =>
			"{\"objectId\": \"s" + p + "\", \"place\": " + p + ", \"name\": \"Player " + p + "\", \"wins\": " + (100 - p) + ", \"pic_url\": \"https://pics.test/" + p + ".png\"}"));
		File.WriteAllText(Path.Combine(play.Dir, "parse.json"), "{\"Score\": [" + rows + "]}");
		// Polls up to 100 frames, 10 ms apart, until the last place given shows its wins. For
		// example, Board(1, 2, 4, 5) waits for wins5=95.
		for (int i = 0; i < 100 && !play.Shows("text wins" + places.Last() + "=" + (100 - places.Last())); i++) {
			play.Frames(1);
			Thread.Sleep(10);
		}
		play.Frames(10);
		return play;
	}

	[Fact]
	public void ShowsPlacesOneToFiveWithTheirPictures() {
		Play play = Board(1, 2, 3, 4, 5);
		for (int p = 1; p <= 5; p++) {
			Assert.True(play.Shows("text name" + p + "=Player " + p), play.Screen);
			Assert.True(play.Shows("text wins" + p + "=" + (100 - p)));
			Assert.True(play.Shows("texture pic" + p + "=https://pics.test/" + p + ".png"));
		}
		play.Click("back_texture");
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void AMissingPlaceStaysEmptyAndNoPictureChanges() {
		Play play = Board(1, 2, 4, 5);
		Assert.True(play.Shows("text name3=") && play.Shows("text wins3="));
		Assert.True(play.Shows("text name4=Player 4") && play.Shows("text wins1=99"));
		for (int p = 1; p <= 5; p++) {
			// With place 3 missing, every picture keeps its default texture, named after its slot.
			Assert.True(play.Shows("texture pic" + p + "=pic" + p));
		}
	}
}
