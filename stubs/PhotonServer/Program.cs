// Stand-in for Photon's cloud (the game's server): a TCP server with lobbies per game version and rooms;
// each message is one line of JSON in both directions. Listens on PHOTON_SERVER (host:port) or the first argument.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

class Client {
	public int Id;
	public TcpClient Tcp;
	public StreamWriter Writer;
	public string Version = "";
	public bool InLobby;
	public Room Room;
	public int Actor;
}

/// <summary>
/// Rooms here keep no custom properties; Photon rooms carry them and can show some of them in the
/// lobby list.
/// </summary>
class Room {
	public string Name, Version;
	public bool Visible, Open;
	public int Max, NextActor = 1;
	public List<Client> Members = new List<Client>();
	public bool HasSpace { get { return Max <= 0 || Members.Count < Max; } }
}

static class Program {
	static readonly object Gate = new object();
	static readonly List<Client> Clients = new List<Client>();
	static readonly List<Room> Rooms = new List<Room>();
	static int clientCounter, roomCounter;

	static void Main(string[] args) {
		string address = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PHOTON_SERVER");
		if (string.IsNullOrEmpty(address)) address = "127.0.0.1:5055";
		int colon = address.LastIndexOf(':');
		string host = address.Substring(0, colon);
		IPAddress ip;
		if (!IPAddress.TryParse(host, out ip)) ip = Dns.GetHostAddresses(host).First(a => a.AddressFamily == AddressFamily.InterNetwork);
		var listener = new TcpListener(ip, int.Parse(address.Substring(colon + 1)));
		listener.Start();
		Log("listening on " + listener.LocalEndpoint);
		while (true) {
			var tcp = listener.AcceptTcpClient();
			var c = new Client { Tcp = tcp, Writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { NewLine = "\n" } };
			lock (Gate) { c.Id = ++clientCounter; Clients.Add(c); }
			new Thread(() => Serve(c)) { IsBackground = true }.Start();
		}
	}

	static void Log(string line) {
		Console.Out.WriteLine(line);
		Console.Out.Flush();
	}

	static void Send(Client c, string line) {
		lock (c) {
			try { c.Writer.Write(line + "\n"); c.Writer.Flush(); } catch (Exception) { }
		}
	}

	static void Send(Client c, JsonObject msg) { Send(c, msg.ToJsonString()); }

	static void Serve(Client c) {
		Log("client " + c.Id + " connected");
		try {
			var reader = new StreamReader(c.Tcp.GetStream(), new UTF8Encoding(false));
			string line;
			while ((line = reader.ReadLine()) != null) {
				if (line.Trim().Length == 0) continue;
				try {
					using (var doc = JsonDocument.Parse(line)) {
						lock (Gate) Handle(c, doc.RootElement, line);
					}
				} catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException) {
					Log("client " + c.Id + " bad message ignored: " + line);
				}
			}
		} catch (Exception) { }
		lock (Gate) {
			Leave(c);
			c.InLobby = false;
			Clients.Remove(c);
			Log("client " + c.Id + " disconnected");
		}
		c.Tcp.Close();
	}

	static string Str(JsonElement m, string name) {
		JsonElement v;
		return m.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
	}

	static bool Bool(JsonElement m, string name, bool dflt) {
		JsonElement v;
		if (!m.TryGetProperty(name, out v)) return dflt;
		return v.ValueKind == JsonValueKind.True || (v.ValueKind != JsonValueKind.False && dflt);
	}

	static void Handle(Client c, JsonElement m, string line) {
		if (m.ValueKind != JsonValueKind.Object) { Log("client " + c.Id + " bad message ignored: " + line); return; }
		JsonElement v;
		switch (Str(m, "op")) {
		case "hello":
			c.Version = Str(m, "version") ?? "";
			c.InLobby = c.Room == null;
			Log("client " + c.Id + " hello version " + c.Version);
			Send(c, new JsonObject { ["op"] = "lobby", ["rooms"] = RoomList(c.Version) });
			break;
		case "create": {
			string name = Str(m, "room");
			if (string.IsNullOrEmpty(name)) {
				do name = "room-" + (++roomCounter); while (Find(c.Version, name) != null);
			}
			if (c.Room != null || Find(c.Version, name) != null) {
				Log("client " + c.Id + " create room " + name + " failed");
				Send(c, new JsonObject { ["op"] = "createFailed", ["room"] = name });
				break;
			}
			var r = new Room { Name = name, Version = c.Version, Visible = Bool(m, "visible", true), Open = Bool(m, "open", true),
				Max = m.TryGetProperty("max", out v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : 0 };
			Rooms.Add(r);
			Log("room " + name + " created by client " + c.Id);
			Enter(c, r);
			break;
		}
		case "join": {
			string name = Str(m, "room") ?? "";
			var r = Find(c.Version, name);
			if (c.Room != null || r == null || !r.Open || !r.HasSpace) {
				Log("client " + c.Id + " join room " + name + " failed");
				Send(c, new JsonObject { ["op"] = "joinFailed", ["room"] = name });
				break;
			}
			Enter(c, r);
			break;
		}
		case "joinRandom": {
			var r = c.Room != null ? null : Rooms.FirstOrDefault(x => x.Version == c.Version && x.Open && x.Visible && x.HasSpace);
			if (r == null) {
				Log("client " + c.Id + " random join failed");
				Send(c, new JsonObject { ["op"] = "randomFailed" });
				break;
			}
			Enter(c, r);
			break;
		}
		// Data goes to every other member at once and is not kept, so a player who joins later
		// receives none of it, earlier instantiations included; Photon can cache events in the
		// room, and PUN's Instantiate uses that cache to reach late joiners.
		case "send":
			if (c.Room == null) break;
			string data = m.TryGetProperty("data", out v) ? v.GetRawText() : "null";
			string relay = "{\"op\":\"data\",\"from\":" + c.Actor + ",\"data\":" + data + "}";
			foreach (var o in c.Room.Members) if (o != c) Send(o, relay);
			break;
		case "ping":
			string t = m.TryGetProperty("t", out v) ? v.GetRawText() : "null";
			Send(c, "{\"op\":\"pong\",\"t\":" + t + "}");
			break;
		default:
			Log("client " + c.Id + " unknown message ignored: " + line);
			break;
		}
	}

	static Room Find(string version, string name) {
		return Rooms.FirstOrDefault(r => r.Version == version && r.Name == name);
	}

	static void Enter(Client c, Room r) {
		c.InLobby = false;
		c.Room = r;
		c.Actor = r.NextActor++;
		r.Members.Add(c);
		Log("client " + c.Id + " joined room " + r.Name + " as actor " + c.Actor);
		var actors = new JsonArray();
		foreach (var a in r.Members.Select(x => x.Actor).OrderBy(x => x)) actors.Add(a);
		Send(c, new JsonObject { ["op"] = "joined", ["room"] = r.Name, ["actor"] = c.Actor, ["actors"] = actors });
		foreach (var o in r.Members) if (o != c) Send(o, new JsonObject { ["op"] = "entered", ["actor"] = c.Actor });
		BroadcastRooms(r.Version);
	}

	/// <summary>
	/// A client leaves a room only when its connection ends, since no leave operation is handled;
	/// Photon also accepts one, which PUN's LeaveRoom sends.
	/// </summary>
	static void Leave(Client c) {
		var r = c.Room;
		if (r == null) return;
		r.Members.Remove(c);
		c.Room = null;
		Log("client " + c.Id + " left room " + r.Name);
		foreach (var o in r.Members) Send(o, new JsonObject { ["op"] = "left", ["actor"] = c.Actor });
		if (r.Members.Count == 0) {
			Rooms.Remove(r);
			Log("room " + r.Name + " removed");
		}
		BroadcastRooms(r.Version);
	}

	static JsonArray RoomList(string version) {
		var list = new JsonArray();
		foreach (var r in Rooms) if (r.Version == version && r.Visible)
			list.Add(new JsonObject { ["name"] = r.Name, ["players"] = r.Members.Count, ["max"] = r.Max, ["open"] = r.Open });
		return list;
	}

	static void BroadcastRooms(string version) {
		string line = new JsonObject { ["op"] = "rooms", ["rooms"] = RoomList(version) }.ToJsonString();
		foreach (var c in Clients) if (c.InLobby && c.Version == version) Send(c, line);
	}
}
