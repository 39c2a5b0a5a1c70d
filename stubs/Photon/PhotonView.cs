// Stand-in for Photon PUN's view and message types (classic API): PhotonView, Photon.MonoBehaviour,
// PhotonStream, PhotonMessageInfo, PhotonPlayer, RoomInfo, Room, PhotonTargets, PunRPC and the
// client states. PhotonNetwork.cs carries them to the other games.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;

public enum PhotonTargets { All }

public enum ClientState { PeerCreated, ConnectingToMasterserver, JoinedLobby, Joining, Joined, Disconnected }

[AttributeUsage(AttributeTargets.Method)]
public sealed class PunRPC : Attribute { }

public class PhotonPlayer
{
	public int ID;
	public string name = "";
}

public class RoomInfo
{
	public string name;
	public int playerCount;
}

public class Room : RoomInfo { }

public class PhotonMessageInfo { }

/// <summary>The values one view's owner writes about ten times a second, read in the same order.</summary>
public class PhotonStream
{
	internal readonly List<object> values;
	int next;
	public readonly bool isWriting;

	internal PhotonStream(bool writing, List<object> values)
	{
		isWriting = writing;
		this.values = values;
	}

	public void SendNext(object value) { values.Add(value); }
	public object ReceiveNext() { return values[next++]; }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	/// <summary>Set by the scene for its views (the same in every game); given by Instantiate to a prefab's.</summary>
	public int viewID;
	/// <summary>The owning player's ID; 0 for a scene view, which belongs to the room's first player.</summary>
	public int ownerId;

	public bool isMine
	{
		get { return !PhotonNetwork.inRoom || (ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID); }
	}

	/// <summary>Runs the method here at once and in the other games of the room when they receive it.</summary>
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		Execute(methodName, parameters);
		if (PhotonNetwork.inRoom) PhotonNetwork.SendData("rpc", viewID, new JsonObject { ["m"] = methodName, ["a"] = PhotonNetwork.Encode(parameters) });
	}

	public void RequestOwnership() { SetOwner(PhotonNetwork.player.ID); }
	public void TransferOwnership(int newOwnerId) { SetOwner(newOwnerId); }

	void SetOwner(int owner)
	{
		ownerId = owner;
		if (PhotonNetwork.inRoom) PhotonNetwork.SendData("own", viewID, new JsonObject { ["owner"] = owner });
	}

	internal void Execute(string methodName, object[] parameters)
	{
		var found = false;
		foreach (var c in gameObject.components.ToArray()) {
			var method = c is UnityEngine.MonoBehaviour ? Engine.FindMethod(c.GetType(), methodName) : null;
			if (method == null || !method.IsDefined(typeof(PunRPC), false)) continue;
			found = true;
			try { method.Invoke(c, parameters); }
			catch (TargetInvocationException e) { Debug.Log("Exception in RPC " + methodName + ": " + e.InnerException); }
		}
		if (!found) Debug.Log("PhotonView " + viewID + " has no [PunRPC] method " + methodName);
	}

	internal void Serialize(PhotonStream stream)
	{
		foreach (var c in gameObject.components.ToArray()) {
			if (c is UnityEngine.MonoBehaviour) Engine.Send(c, "OnPhotonSerializeView", stream, new PhotonMessageInfo());
		}
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}
