// The console program: starts the engine stand-in on a scene (default Menu) and runs its frames in
// real time. Standard input gives one command a line: click X Y, key NAME, wait SECONDS.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program {
	public static int Main(string[] args) {
		Scenes.Register();
		BlockingCollection<string> commands = new BlockingCollection<string>();
		new Thread(() => {
			string line;
			while ((line = Console.In.ReadLine()) != null) {
				commands.Add(line);
			}
			commands.CompleteAdding();
		}) { IsBackground = true }.Start();

		Engine.Start(args.Length > 0 ? args[0] : "Menu");
		Stopwatch clock = Stopwatch.StartNew();
		int waitFrames = 0;
		for (long frame = 1; !Engine.QuitRequested; frame++) {
			string command;
			if (waitFrames > 0) {
				waitFrames--;
			} else if (commands.TryTake(out command)) {
				waitFrames = Apply(command);
			} else if (commands.IsCompleted) {
				break;
			}
			Engine.Frame();
			int ahead = (int)(frame * 1000 * Engine.FrameStep - clock.ElapsedMilliseconds);
			if (ahead > 0) {
				Thread.Sleep(ahead);
			}
		}
		Engine.Out.Flush();
		return 0;
	}

	// Returns how many frames to run before the next command.
	static int Apply(string command) {
		string[] words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (words.Length > 0 ? words[0] : "") {
			case "click":
				Engine.Click(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
				return 0;
			case "key":
				Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
				return 0;
			case "wait":
				return Math.Max(0, (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) / Engine.FrameStep) - 1);
			case "":
				return 0;
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
		}
		Console.Error.WriteLine("unknown command: " + command + " (click X Y, key NAME, wait SECONDS)");
		return 0;
	}
}
