// Stand-in for the Photon cloud (a game server, not rebuilt): a small relay on loopback TCP that
// keeps rooms, passes events between the players of a room, and sends buffered events to later
// joiners. One JSON object a line. The first game started on the machine hosts it in its process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

namespace Photon {
	internal sealed class Server {
		sealed class Peer {
			public StreamWriter writer;
			public int actor;
			public Room room;
			public void Send(JsonObject msg) {
				try {
					lock (this) {
						writer.WriteLine(msg.ToJsonString());
						writer.Flush();
					}
				} catch (IOException) {
				} catch (ObjectDisposedException) {
				}
			}
		}

		sealed class Room {
			public string name;
			public bool open = true, visible = true;
			public int nextActor = 1;
			public readonly List<Peer> peers = new List<Peer>();
			public readonly List<(int from, JsonObject msg)> buffer = new List<(int, JsonObject)>();
		}

		readonly List<Room> rooms = new List<Room>();
		readonly object gate = new object();

		// Listens on 127.0.0.1:port; false when another process listens there already.
		internal static bool TryHost(int port) {
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			try {
				listener.Start();
			} catch (SocketException) {
				return false;
			}
			Server server = new Server();
			new Thread(() => {
				while (true) {
					TcpClient client = listener.AcceptTcpClient();
					new Thread(() => server.Serve(client)) { IsBackground = true }.Start();
				}
			}) { IsBackground = true }.Start();
			return true;
		}

		void Serve(TcpClient client) {
			Peer peer = new Peer { writer = new StreamWriter(client.GetStream()) };
			try {
				StreamReader reader = new StreamReader(client.GetStream());
				string line;
				while ((line = reader.ReadLine()) != null) {
					lock (gate) {
						Handle(peer, JsonNode.Parse(line).AsObject());
					}
				}
			} catch (IOException) {
			} finally {
				lock (gate) {
					Leave(peer);
				}
				client.Close();
			}
		}

		void Handle(Peer peer, JsonObject msg) {
			switch ((string)msg["op"]) {
			case "joinRandom":
				Room open = rooms.FirstOrDefault(r => r.open && r.visible);
				if (open == null) {
					peer.Send(new JsonObject { ["op"] = "joinRandomFailed" });
				} else {
					Join(peer, open);
				}
				break;
			case "create":
				Room room = new Room { name = (string)msg["room"] ?? Guid.NewGuid().ToString("N") };
				rooms.Add(room);
				Join(peer, room);
				break;
			case "room":
				if (peer.room != null) {
					peer.room.open = (bool)msg["open"];
					peer.room.visible = (bool)msg["visible"];
				}
				break;
			case "event":
				if (peer.room == null) {
					break;
				}
				msg["from"] = peer.actor;
				if ((bool)msg["buffered"]) {
					peer.room.buffer.Add((peer.actor, msg));
				}
				foreach (Peer other in peer.room.peers.Where(p => p != peer)) {
					other.Send(msg);
				}
				break;
			}
		}

		// The joiner hears of its join first, then gets what the room has buffered.
		void Join(Peer peer, Room room) {
			Leave(peer);
			peer.actor = room.nextActor++;
			peer.room = room;
			room.peers.Add(peer);
			foreach (Peer other in room.peers.Where(p => p != peer)) {
				other.Send(new JsonObject { ["op"] = "playerJoined", ["actor"] = peer.actor });
			}
			peer.Send(new JsonObject {
				["op"] = "joined", ["room"] = room.name, ["actor"] = peer.actor,
				["players"] = new JsonArray(room.peers.Select(p => (JsonNode)p.actor).ToArray())
			});
			foreach (var buffered in room.buffer) {
				peer.Send(buffered.msg);
			}
		}

		// What a leaving player buffered goes with it; an empty room is closed.
		void Leave(Peer peer) {
			Room room = peer.room;
			if (room == null) {
				return;
			}
			peer.room = null;
			room.peers.Remove(peer);
			room.buffer.RemoveAll(b => b.from == peer.actor);
			foreach (Peer other in room.peers) {
				other.Send(new JsonObject { ["op"] = "playerLeft", ["actor"] = peer.actor });
			}
			if (room.peers.Count == 0) {
				rooms.Remove(room);
			}
		}
	}
}
