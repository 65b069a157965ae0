// Stand-in for Photon Unity Networking (PUN classic): PhotonNetwork, PhotonView, PhotonPlayer, Room,
// PhotonTargets, Photon.MonoBehaviour and GetPhotonView, talking to the relay of Server.cs on
// 127.0.0.1 and the port of setting PHOTON_PORT (default 5055). Messages are handled on the main
// thread once a frame, and PUN's callbacks go to every MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public enum PhotonTargets { All, Others, AllBuffered, OthersBuffered }

public class PhotonPlayer {
	/// <summary>
	/// A player here carries only its actor number. PUN's PhotonPlayer also has a name, custom
	/// properties and isLocal.
	/// </summary>
	public readonly int ID;
	internal PhotonPlayer(int id) { ID = id; }
}

// Setting open or visible closes the room on the server too.
public class Room {
	bool isOpen = true, isVisible = true;
	public bool open { get { return isOpen; } set { if (value != isOpen) { isOpen = value; PhotonNetwork.SendRoom(); } } }
	public bool visible { get { return isVisible; } set { if (value != isVisible) { isVisible = value; PhotonNetwork.SendRoom(); } } }
}

public class PhotonView : UnityEngine.MonoBehaviour {
	public int viewID;
	/// <summary>
	/// This is a plain field that starts true and is set false only for views built from another
	/// player's instantiate. PUN computes isMine from the view's owner.
	/// </summary>
	public bool isMine = true;
	internal bool networked;

	// All and AllBuffered run here at once and go to the others; Others* go to the others only.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters) {
		if (PhotonNetwork.room == null) {
			Debug.Log("RPC " + methodName + " dropped: not in a room");
			return;
		}
		if (target == PhotonTargets.All || target == PhotonTargets.AllBuffered) {
			Run(methodName, parameters);
		}
		PhotonNetwork.Send(new JsonObject {
			["kind"] = "rpc", ["view"] = viewID, ["method"] = methodName,
			["args"] = JsonSerializer.SerializeToNode(parameters)
		}, target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered);
	}

	// Calls the method on the components of this object; one that returns IEnumerator runs as a coroutine.
	internal void Run(string methodName, object[] args) {
		foreach (Component c in gameObject.components.ToList()) {
			if (c is UnityEngine.MonoBehaviour mb && !mb.destroyed && Engine.Invoke(mb, methodName, args) is IEnumerator routine) {
				mb.StartCoroutine(routine);
			}
		}
	}
}

namespace Photon {
	public class MonoBehaviour : UnityEngine.MonoBehaviour {
		// The view on this object or a parent.
		public PhotonView photonView {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					PhotonView view = t.gameObject.GetComponent<PhotonView>();
					if (view != null) {
						return view;
					}
				}
				return null;
			}
		}
	}
}

public static class GameObjectExtensions {
	public static PhotonView GetPhotonView(this GameObject go) { return go.GetComponent<PhotonView>(); }
}

public static class PhotonNetwork {
	static TcpClient client;
	static StreamWriter writer;
	static readonly ConcurrentQueue<JsonObject> inbox = new ConcurrentQueue<JsonObject>();
	static readonly List<int> players = new List<int>();
	static int actor, lastViewId;
	static bool hooked;

	public static Room room { get; private set; }

	public static PhotonPlayer[] playerList {
		get { return room == null ? new PhotonPlayer[0] : players.Select(id => new PhotonPlayer(id)).ToArray(); }
	}

	// Connects to the relay, first starting it in this process when none is listening.
	public static bool ConnectUsingSettings(string gameVersion) {
		if (!hooked) {
			hooked = true;
			Engine.AfterUpdate += Pump;
			Engine.Quitting += Disconnect;
		}
		if (client != null) {
			return false;
		}
		int port = int.Parse(Environment.GetEnvironmentVariable("PHOTON_PORT") ?? "5055");
		TcpClient c = new TcpClient();
		try {
			c.Connect("127.0.0.1", port);
		} catch (SocketException) {
			Photon.Server.TryHost(port);
			c = new TcpClient();
			c.Connect("127.0.0.1", port);
		}
		client = c;
		writer = new StreamWriter(c.GetStream());
		StreamReader reader = new StreamReader(c.GetStream());
		new System.Threading.Thread(() => {
			try {
				string line;
				while ((line = reader.ReadLine()) != null) {
					inbox.Enqueue(JsonNode.Parse(line).AsObject());
				}
			} catch (IOException) {
			} catch (ObjectDisposedException) {
			}
			inbox.Enqueue(new JsonObject { ["op"] = "lost", ["client"] = c.GetHashCode() });
		}) { IsBackground = true }.Start();
		inbox.Enqueue(new JsonObject { ["op"] = "lobby" });
		return true;
	}

	/// <summary>
	/// Both return nothing, whereas PUN's versions return a bool telling whether the request could
	/// be sent.
	/// </summary>
	public static void JoinRandomRoom() { Write(new JsonObject { ["op"] = "joinRandom" }); }
	public static void CreateRoom(string roomName) { Write(new JsonObject { ["op"] = "create", ["room"] = roomName }); }

	public static void Disconnect() {
		if (client == null) {
			return;
		}
		// No callback is broadcast after this, while PUN calls OnDisconnectedFromPhoton once a
		// requested disconnect completes.
		client.Close();
		client = null;
		Drop();
	}

	// Builds the prefab here with views of this player, and through the server on the others.
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group) {
		if (room == null) {
			Debug.Log("PhotonNetwork.Instantiate of " + prefabName + " failed: not in a room");
			return null;
		}
		// The group argument is not used. In PUN it picks the interest group for the object's
		// messages.
		List<int> ids = new List<int>();
		GameObject go = Build(prefabName, position, rotation, view => {
			view.viewID = actor * 1000 + ++lastViewId;
			ids.Add(view.viewID);
		});
		Send(new JsonObject {
			["kind"] = "instantiate", ["prefab"] = prefabName, ["ids"] = JsonSerializer.SerializeToNode(ids),
			["pos"] = new JsonArray(position.x, position.y, position.z), ["rot"] = new JsonArray(rotation.x, rotation.y, rotation.z, rotation.w)
		}, true);
		return go;
	}

	static GameObject Build(string prefabName, Vector3 position, Quaternion rotation, Action<PhotonView> setView) {
		return Engine.Build(() => {
			GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabName), position, rotation);
			foreach (PhotonView view in Views(go)) {
				view.networked = true;
				setView(view);
			}
			return go;
		});
	}

	static IEnumerable<PhotonView> Views(GameObject go) {
		return go.components.OfType<PhotonView>().Concat(go.transform.children.SelectMany(t => Views(t.gameObject)));
	}

	internal static void SendRoom() {
		Write(new JsonObject { ["op"] = "room", ["open"] = room.open, ["visible"] = room.visible });
	}

	internal static void Send(JsonObject evt, bool buffered) {
		evt["op"] = "event";
		evt["buffered"] = buffered;
		Write(evt);
	}

	static void Write(JsonObject msg) {
		if (writer == null || client == null) {
			Debug.Log("Photon: not connected, " + msg["op"] + " dropped");
			return;
		}
		try {
			writer.WriteLine(msg.ToJsonString());
			writer.Flush();
		} catch (IOException) {
		} catch (ObjectDisposedException) {
		}
	}

	// Every networked object here goes, and so does the room.
	static void Drop() {
		foreach (PhotonView view in Engine.All<PhotonView>().Where(v => v.networked).ToList()) {
			UnityEngine.Object.Destroy(view.gameObject);
		}
		room = null;
		players.Clear();
		JsonObject stale;
		while (inbox.TryDequeue(out stale)) {}
	}

	// Handles the messages that have arrived by the start of this frame.
	static void Pump() {
		JsonObject msg;
		for (int n = inbox.Count; n > 0 && client != null && inbox.TryDequeue(out msg); n--) {
			Handle(msg);
		}
	}

	static void Handle(JsonObject msg) {
		switch ((string)msg["op"]) {
		case "lobby":
			Engine.Broadcast("OnJoinedLobby");
			break;
		case "joinRandomFailed":
			Engine.Broadcast("OnPhotonRandomJoinFailed");
			break;
		case "joined":
			actor = (int)msg["actor"];
			players.Clear();
			players.AddRange(msg["players"].AsArray().Select(n => (int)n));
			room = new Room();
			Engine.Broadcast("OnJoinedRoom");
			break;
		case "playerJoined":
			players.Add((int)msg["actor"]);
			Engine.Broadcast("OnPhotonPlayerConnected", new PhotonPlayer((int)msg["actor"]));
			break;
		case "playerLeft":
			int left = (int)msg["actor"];
			players.Remove(left);
			foreach (PhotonView view in Engine.All<PhotonView>().Where(v => v.networked && v.viewID / 1000 == left).ToList()) {
				UnityEngine.Object.Destroy(view.gameObject);
			}
			Engine.Broadcast("OnPhotonPlayerDisconnected", new PhotonPlayer(left));
			break;
		case "lost":
			if ((int)msg["client"] == client.GetHashCode()) {
				client = null;
				Drop();
				Debug.Log("Photon: connection to the server lost");
				Engine.Broadcast("OnDisconnectedFromPhoton");
			}
			break;
		case "event":
			if ((string)msg["kind"] == "instantiate") {
				Queue<int> ids = new Queue<int>(msg["ids"].AsArray().Select(n => (int)n));
				JsonArray p = msg["pos"].AsArray(), r = msg["rot"].AsArray();
				Build((string)msg["prefab"], new Vector3((float)p[0], (float)p[1], (float)p[2]), new Quaternion((float)r[0], (float)r[1], (float)r[2], (float)r[3]), view => {
					view.viewID = ids.Dequeue();
					view.isMine = false;
				});
			} else {
				PhotonView target = Engine.All<PhotonView>().FirstOrDefault(v => v.viewID == (int)msg["view"]);
				// A received argument comes back as an int when it is a number and as a string
				// otherwise, whereas PUN delivers floats, bools, vectors and other types
				// unchanged.
				object[] args = msg["args"].AsArray().Select(a => a.GetValueKind() == JsonValueKind.Number ? (object)(int)a : (string)a).ToArray();
				if (target == null) {
					Debug.Log("Photon: RPC " + msg["method"] + " for missing view " + msg["view"]);
				} else {
					target.Run((string)msg["method"], args);
				}
			}
			break;
		}
	}
}
