// Drives the engine stand-in and the example's scenes frame by frame, with settings in a fresh folder.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play {
	static bool registered;
	public readonly string Dir;
	public readonly StringWriter Out = new StringWriter(), Log = new StringWriter();

	// A dir from an earlier Play keeps its prefs and data, as a restart on that machine would.
	public Play(string scene, string device = "test-device", string dir = null, string port = null) {
		Dir = dir ?? Path.Combine(Path.GetTempPath(), "duel-test-" + Guid.NewGuid().ToString("N"));
		if (!registered) {
			registered = true;
			Scenes.Register();
			Engine.AddScene("Empty", () => {});
		}
		Directory.CreateDirectory(Dir);
		Environment.SetEnvironmentVariable("UNITY_PREFS", Path.Combine(Dir, "prefs.json"));
		Environment.SetEnvironmentVariable("PARSE_DATA", Path.Combine(Dir, "parse.json"));
		Environment.SetEnvironmentVariable("DEVICE_ID", device);
		Environment.SetEnvironmentVariable("FB_USER", null);
		Environment.SetEnvironmentVariable("PHOTON_PORT", port ?? FreePort().ToString());
		FB.Logout();
		PhotonNetwork.Disconnect();
		GameMulti.GameActive = false;	// as in a fresh process; the scripts' statics outlive a scene
		Engine.Out = Out;
		Engine.Log = Log;
		Engine.Start(scene);
	}

	public static int FreePort() {
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public string Data { get { return File.ReadAllText(Path.Combine(Dir, "parse.json")); } }

	// The first row of Parse's _User class.
	public JsonObject User { get { return (JsonObject)JsonNode.Parse(Data)["_User"][0]; } }

	public string Screen { get { return Engine.ScreenLine ?? ""; } }

	public void Frames(int n) {
		for (int i = 0; i < n; i++) {
			Engine.Frame();
		}
	}

	public void Seconds(double s) { Frames((int)Math.Round(s * 30)); }

	// Runs frames in real time, as the other player's process does, until done or out of time.
	public bool Until(Func<bool> done, double seconds = 30) {
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		while (!done()) {
			if (clock.Elapsed.TotalSeconds > seconds) {
				return false;
			}
			Engine.Frame();
			System.Threading.Thread.Sleep((int)(1000 * Engine.FrameStep));
		}
		return true;
	}

	public bool Shows(string item) { return Shows(Screen, item); }

	// Whether the screen line holds that item.
	public static bool Shows(string screen, string item) { return screen.Split(new[] { ": ", " | " }, StringSplitOptions.None).Contains(item); }

	// Clicks the middle of the button drawn with that texture, and runs the click's frame and the next.
	public void Click(string texture) {
		Match m = Regex.Match(Screen, "button " + texture + " (-?\\d+),(-?\\d+),(\\d+),(\\d+)");
		Assert.True(m.Success, "no button " + texture + " on " + Screen);
		int[] r = Enumerable.Range(1, 4).Select(i => int.Parse(m.Groups[i].Value)).ToArray();
		Engine.Click(r[0] + r[2] / 2, r[1] + r[3] / 2);
		Frames(2);
	}

	public void Tap(float x = 1100, float y = 20) {
		Engine.Click(x, y);
		Engine.Frame();
	}
}
