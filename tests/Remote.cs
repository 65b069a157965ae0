// The other player: the example's console program in its own process, on the same relay port.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// Wraps the other player's process: commands go in on standard input, and screen lines come back
/// on standard output.
/// </summary>
public sealed class Remote : IDisposable {
	readonly Process process;
	/// <summary>
	/// The output handler fills this list on another thread, so every access locks it.
	/// </summary>
	readonly List<string> lines = new List<string>();

	public Remote(string scene, string port, string dir) {
		Directory.CreateDirectory(dir);
		// Preset prefs put the remote in Guest mode.
		File.WriteAllText(Path.Combine(dir, "prefs.json"), "{\"PlayerMode\": \"Guest\"}");
		ProcessStartInfo start = new ProcessStartInfo("dotnet") {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = dir
		};
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
		start.ArgumentList.Add(scene);
		start.Environment["PHOTON_PORT"] = port;
		start.Environment["UNITY_PREFS"] = Path.Combine(dir, "prefs.json");
		start.Environment["PARSE_DATA"] = Path.Combine(dir, "parse.json");
		start.Environment["DEVICE_ID"] = "remote";
		// The child otherwise inherits this process's environment, so removing FB_USER keeps the
		// test's Facebook profile away from it.
		start.Environment.Remove("FB_USER");
		process = Process.Start(start);
		process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
		// Standard error is read and dropped so that a full pipe cannot stall the child.
		process.ErrorDataReceived += (s, e) => {};
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
	}

	/// <summary>
	/// The latest line starting with screen, or empty until one has arrived.
	/// </summary>
	public string Screen { get { lock (lines) return lines.LastOrDefault(l => l.StartsWith("screen ")) ?? ""; } }
	public bool Shows(string item) { return Play.Shows(Screen, item); }
	public bool Exited { get { return process.HasExited; } }

	public void Send(string command) {
		process.StandardInput.WriteLine(command);
		process.StandardInput.Flush();
	}

	/// <summary>
	/// Kills the process if it is still running; one that has exited is left as it is.
	/// </summary>
	public void Dispose() {
		if (!process.HasExited) {
			process.Kill();
		}
	}
}
