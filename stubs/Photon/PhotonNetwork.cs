// Stand-in for Photon PUN's client (classic API, PhotonNetwork): offline mode, and online play
// through the server stand-in (stubs/PhotonServer) at the address in PHOTON_SERVER (default
// 127.0.0.1:5055), one JSON object a line. What arrives is handled on the game's own frame by a
// kept PhotonMono object, and the callbacks reach every script by name.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;

public static class PhotonNetwork
{
	public static bool offlineMode;
	public static ClientState connectionStateDetailed = ClientState.PeerCreated;
	public static PhotonPlayer player = new PhotonPlayer { ID = -1 };
	public static Room room;
	static RoomInfo[] rooms = new RoomInfo[0];
	static readonly List<int> actors = new List<int>();
	static readonly List<(JsonObject data, int expires)> pending = new List<(JsonObject, int)>();
	static Connection connection;
	static PhotonHandler handler;
	static string failure;
	static int ping, lastViewId;

	public static bool inRoom { get { return !offlineMode && room != null; } }
	public static bool isMasterClient { get { return !inRoom || player.ID == actors.Min(); } }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		Disconnect();
		offlineMode = false;
		if (handler == null) {
			var go = new GameObject("PhotonMono");
			UnityEngine.Object.DontDestroyOnLoad(go);
			handler = go.AddComponent<PhotonHandler>();
		}
		var address = Environment.GetEnvironmentVariable("PHOTON_SERVER") ?? "127.0.0.1:5055";
		connectionStateDetailed = ClientState.ConnectingToMasterserver;
		try {
			connection = new Connection(address);
			Send(new JsonObject { ["op"] = "hello", ["version"] = gameVersion });
		} catch (Exception e) {
			connection = null;
			connectionStateDetailed = ClientState.Disconnected;
			failure = "no server at " + address + ": " + e.GetBaseException().Message;
		}
		return true;
	}

	/// <summary>
	/// Nothing is broadcast here or when the connection closes; PUN calls OnLeftRoom when in a room
	/// and OnDisconnectedFromPhoton.
	/// </summary>
	public static void Disconnect()
	{
		if (connection != null) connection.Close();
		connection = null;
		pending.Clear();
		actors.Clear();
		room = null;
		rooms = new RoomInfo[0];
		player = new PhotonPlayer { ID = -1 };
		connectionStateDetailed = ClientState.Disconnected;
	}

	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
	{
		connectionStateDetailed = ClientState.Joining;
		return Send(new JsonObject { ["op"] = "create", ["room"] = roomName, ["visible"] = isVisible, ["open"] = isOpen, ["max"] = maxPlayers });
	}

	public static bool JoinRoom(string roomName)
	{
		connectionStateDetailed = ClientState.Joining;
		return Send(new JsonObject { ["op"] = "join", ["room"] = roomName });
	}

	public static bool JoinRandomRoom()
	{
		connectionStateDetailed = ClientState.Joining;
		return Send(new JsonObject { ["op"] = "joinRandom" });
	}

	public static RoomInfo[] GetRoomList() { return rooms; }
	public static int GetPing() { return ping; }

	/// <summary>Clones the prefab here and, in a room, in the other games, with the same view ids.</summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		// Prefabs are looked up by name in Engine.prefabs; PUN loads them from a Resources folder.
		if (!Engine.prefabs.ContainsKey(prefabName)) {
			Debug.Log("PhotonNetwork.Instantiate: no prefab named " + prefabName);
			return null;
		}
		var go = Spawn(prefabName, position, rotation, null, inRoom ? player.ID : 0);
		if (inRoom) {
			var ids = new JsonArray();
			foreach (var view in Views(go)) ids.Add(view.viewID);
			Send(new JsonObject { ["op"] = "send", ["data"] = new JsonObject {
				["k"] = "inst", ["prefab"] = prefabName, ["at"] = Encode(new object[] { position, rotation }), ["ids"] = ids, ["owner"] = player.ID } });
		}
		return go;
	}

	static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int[] ids, int owner)
	{
		var go = (GameObject)UnityEngine.Object.Instantiate(Engine.prefabs[prefabName]);
		go.transform.position = position;
		go.transform.rotation = rotation;
		var views = Views(go);
		for (var i = 0; i < views.Length; i++) {
			views[i].viewID = ids != null ? ids[i] : Math.Max(owner, 1) * 1000 + ++lastViewId;
			views[i].ownerId = owner;
		}
		return go;
	}

	static PhotonView[] Views(GameObject go)
	{
		return Engine.Tree(go).Select(o => o.GetComponent<PhotonView>()).Where(v => v != null).ToArray();
	}

	static PhotonView Find(int viewId)
	{
		return Engine.Objects.Select(go => go.GetComponent<PhotonView>()).FirstOrDefault(v => v != null && v.viewID == viewId);
	}

	static bool Send(JsonObject message)
	{
		if (connection == null) {
			Debug.Log("Photon: not connected, can't send " + message["op"]);
			return false;
		}
		try {
			connection.Send(message);
			return true;
		} catch (Exception e) {
			Debug.Log("Photon: send failed: " + e.Message);
			return false;
		}
	}

	internal static void SendData(string kind, int viewId, JsonObject data)
	{
		data["k"] = kind;
		data["view"] = viewId;
		Send(new JsonObject { ["op"] = "send", ["data"] = data });
	}

	/// <summary>Runs on every frame of the game: what arrived, the views' serialization, the ping.</summary>
	internal static void Service()
	{
		if (failure != null) {
			var cause = failure;
			failure = null;
			Engine.Broadcast("OnFailedToConnectToPhoton", cause);
		}
		var current = connection;
		JsonObject message;
		while (current != null && connection == current && current.inbox.TryDequeue(out message)) Receive(message);
		if (current == null || connection != current) return;
		Deliver();
		// Every sixth frame is about ten times a second at 60 frames per second; PUN times this by
		// sendRateOnSerialize, which is 10 a second by default, whatever the frame rate.
		if (connection == current && inRoom && Engine.frameCount % 6 == 0) Serialize();
		if (connection == current && Engine.frameCount % 60 == 0) Send(new JsonObject { ["op"] = "ping", ["t"] = Environment.TickCount64 });
	}

	static void Receive(JsonObject m)
	{
		switch ((string)m["op"]) {
		case "lobby":
			rooms = Rooms(m);
			connectionStateDetailed = ClientState.JoinedLobby;
			Engine.Broadcast("OnJoinedLobby");
			Engine.Broadcast("OnReceivedRoomListUpdate");
			break;
		case "rooms":
			rooms = Rooms(m);
			if (connectionStateDetailed == ClientState.JoinedLobby) Engine.Broadcast("OnReceivedRoomListUpdate");
			break;
		// The room's creator also gets only OnJoinedRoom; PUN calls OnCreatedRoom before it.
		case "joined":
			actors.Clear();
			actors.AddRange(m["actors"].AsArray().Select(a => (int)a));
			room = new Room { name = (string)m["room"], playerCount = actors.Count };
			player = new PhotonPlayer { ID = (int)m["actor"] };
			connectionStateDetailed = ClientState.Joined;
			Engine.Broadcast("OnJoinedRoom");
			break;
		case "randomFailed":
			connectionStateDetailed = ClientState.JoinedLobby;
			Engine.Broadcast("OnPhotonRandomJoinFailed");
			break;
		// PUN also calls OnPhotonPlayerConnected here; this stub broadcasts nothing.
		case "entered":
			actors.Add((int)m["actor"]);
			room.playerCount = actors.Count;
			break;
		case "left":
			actors.Remove((int)m["actor"]);
			room.playerCount = actors.Count;
			Engine.Broadcast("OnPhotonPlayerDisconnected", new PhotonPlayer { ID = (int)m["actor"] });
			break;
		case "pong":
			ping = (int)(Environment.TickCount64 - (long)m["t"]);
			break;
		case "data":
			pending.Add(((JsonObject)m["data"], Engine.frameCount + 600));
			break;
		case "closed":
			Debug.Log("Photon: the server closed the connection");
			Disconnect();
			break;
		// The server's createFailed and joinFailed replies end here and are only logged; PUN calls
		// OnPhotonCreateRoomFailed or OnPhotonJoinRoomFailed.
		default:
			Debug.Log("Photon: " + m.ToJsonString());
			connectionStateDetailed = ClientState.JoinedLobby;
			break;
		}
	}

	static RoomInfo[] Rooms(JsonObject m)
	{
		return m["rooms"].AsArray().Select(r => new RoomInfo { name = (string)r["name"], playerCount = (int)r["players"] }).ToArray();
	}

	/// <summary>Messages for a view wait, in order, until it exists and is active (up to ten seconds).</summary>
	static void Deliver()
	{
		var current = connection;
		var blocked = new HashSet<int>();
		foreach (var item in pending.ToArray()) {
			if (connection != current) return;
			var d = item.data;
			var kind = (string)d["k"];
			if (kind == "inst") {
				pending.Remove(item);
				var at = Decode(d["at"]);
				Spawn((string)d["prefab"], (Vector3)at[0], (Quaternion)at[1], d["ids"].AsArray().Select(i => (int)i).ToArray(), (int)d["owner"]);
				continue;
			}
			var viewId = (int)d["view"];
			var view = blocked.Contains(viewId) ? null : Find(viewId);
			// RPC and ownership messages for an absent or inactive view wait up to 600 frames, ten
			// seconds at 60 fps, and hold back later messages for that view; PUN drops an RPC for
			// an unknown view with a warning.
			if (view == null || !view.gameObject.activeInHierarchy) {
				if (kind == "ser" || Engine.frameCount > item.expires) pending.Remove(item);
				else blocked.Add(viewId);
				continue;
			}
			pending.Remove(item);
			if (kind == "rpc") view.Execute((string)d["m"], Decode(d["a"]).ToArray());
			else if (kind == "own") view.ownerId = (int)d["owner"];
			else if (!view.isMine) view.Serialize(new PhotonStream(false, Decode(d["v"])));
		}
	}

	static void Serialize()
	{
		foreach (var go in Engine.Objects) {
			var view = go.GetComponent<PhotonView>();
			if (view == null || !go.activeInHierarchy || !view.isMine) continue;
			var stream = new PhotonStream(true, new List<object>());
			view.Serialize(stream);
			if (stream.values.Count > 0) SendData("ser", view.viewID, new JsonObject { ["v"] = Encode(stream.values) });
		}
	}

	/// <summary>
	/// Only these eight kinds can be sent, and any other type throws ArgumentException; PUN also
	/// carries types such as byte, long, double, arrays and Hashtable.
	/// </summary>
	internal static JsonArray Encode(IEnumerable<object> values)
	{
		var array = new JsonArray();
		foreach (var value in values) {
			if (value is bool) array.Add(new JsonArray("b", (bool)value));
			else if (value is int) array.Add(new JsonArray("i", (int)value));
			else if (value is float) array.Add(new JsonArray("f", (float)value));
			else if (value is string) array.Add(new JsonArray("s", (string)value));
			else if (value is Vector2 v2) array.Add(new JsonArray("v2", v2.x, v2.y));
			else if (value is Vector3 v3) array.Add(new JsonArray("v3", v3.x, v3.y, v3.z));
			else if (value is Quaternion q) array.Add(new JsonArray("q", q.x, q.y, q.z, q.w));
			else if (value == null) array.Add(new JsonArray("n"));
			else throw new ArgumentException("Photon can't send a " + value.GetType());
		}
		return array;
	}

	internal static List<object> Decode(JsonNode node)
	{
		var values = new List<object>();
		foreach (var item in node.AsArray()) {
			var a = item.AsArray();
			Func<int, float> f = i => a[i].GetValue<float>();
			switch ((string)a[0]) {
			case "b": values.Add(a[1].GetValue<bool>()); break;
			case "i": values.Add(a[1].GetValue<int>()); break;
			case "f": values.Add(f(1)); break;
			case "s": values.Add((string)a[1]); break;
			case "v2": values.Add(new Vector2(f(1), f(2))); break;
			case "v3": values.Add(new Vector3(f(1), f(2), f(3))); break;
			case "q": values.Add(new Quaternion(f(1), f(2), f(3), f(4))); break;
			default: values.Add(null); break;
			}
		}
		return values;
	}

	sealed class Connection
	{
		readonly TcpClient tcp = new TcpClient();
		readonly StreamWriter writer;
		public readonly ConcurrentQueue<JsonObject> inbox = new ConcurrentQueue<JsonObject>();

		public Connection(string address)
		{
			var parts = address.Split(':');
			if (!tcp.ConnectAsync(parts[0], int.Parse(parts[1])).Wait(2000)) throw new TimeoutException("no answer");
			writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
			var reader = new StreamReader(tcp.GetStream());
			new Thread(() => {
				try {
					string line;
					while ((line = reader.ReadLine()) != null) inbox.Enqueue((JsonObject)JsonNode.Parse(line));
				} catch (Exception) { }
				inbox.Enqueue(new JsonObject { ["op"] = "closed" });
			}) { IsBackground = true }.Start();
		}

		public void Send(JsonObject message)
		{
			lock (writer) writer.WriteLine(message.ToJsonString());
		}

		public void Close() { tcp.Close(); }
	}
}

/// <summary>The kept object whose frame runs the network, as PUN's own.</summary>
sealed class PhotonHandler : UnityEngine.MonoBehaviour
{
	void Update() { PhotonNetwork.Service(); }
}
