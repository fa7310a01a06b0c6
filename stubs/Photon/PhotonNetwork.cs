// Stand-in for Photon PUN classic's PhotonNetwork (v1 API, global namespace) as a plain in-process game server
// for one client: connect, lobby, join random room (fails: nobody else ever makes one), create room (this client
// is its master), leave, disconnect, RaiseEvent back to this client per receiver group, Instantiate by Resources
// name. Replies come on the next frame through ReplyRunner; callbacks are called by name on every MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The connection of this client and the game server it talks to. Each request changes the state at once
/// (Connecting, Joining, Leaving) and completes on the next frame with PUN's callbacks:
/// ConnectUsingSettings: OnConnectedToPhoton, then OnJoinedLobby.
/// JoinRandomRoom: OnPhotonRandomJoinFailed(object[] {(short)32760, "No match found"}).
/// CreateRoom: OnCreatedRoom, then OnJoinedRoom. LeaveRoom: OnLeftRoom, then OnJoinedLobby.
/// Disconnect: leaves at once, then OnDisconnectedFromPhoton.
/// </summary>
public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    /// <summary>Receives every raised event that reaches this client.</summary>
    public static EventCallback OnEventCall;

    internal const int MAX_VIEW_IDS = 1000;

    enum State { Disconnected, Connecting, JoinedLobby, Joining, Joined, Leaving }

    static State state;
    static Room currentRoom;
    static readonly PhotonPlayer localPlayer = new PhotonPlayer(-1);
    static readonly List<GameObject> instantiated = new List<GameObject>();
    static int lastViewNumber;

    static PhotonNetwork()
    {
        EngineHost.Resetting += () =>
        {
            state = State.Disconnected;
            currentRoom = null;
            localPlayer.ID = -1;
            instantiated.Clear();
            OnEventCall = null;
            ReplyRunner.Clear();
        };
    }

    public static bool connected
    {
        get { return state >= State.JoinedLobby; }
    }

    /// <summary>Connected and not between two operations (joining or leaving a room).</summary>
    public static bool connectedAndReady
    {
        get { return state == State.JoinedLobby || state == State.Joined; }
    }

    public static bool inRoom
    {
        get { return state == State.Joined; }
    }

    /// <summary>The current room, or null outside one.</summary>
    public static Room room
    {
        get { return inRoom ? currentRoom : null; }
    }

    public static PhotonPlayer player
    {
        get { return localPlayer; }
    }

    public static bool isMasterClient
    {
        get { return inRoom && currentRoom.MasterClientId == localPlayer.ID; }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (state != State.Disconnected)
        {
            Debug.LogWarning("ConnectUsingSettings() failed: can only connect while disconnected");
            return false;
        }
        state = State.Connecting;
        ReplyRunner.Post(() =>
        {
            if (state != State.Connecting) return;
            state = State.JoinedLobby;
            SendCallback("OnConnectedToPhoton");
            SendCallback("OnJoinedLobby");
        });
        return true;
    }

    /// <summary>
    /// Asks for an open room with a free seat. Rooms exist only while a player is in one and this client is
    /// the server's only player, so none is ever found when it asks.
    /// </summary>
    public static bool JoinRandomRoom()
    {
        State before = state;
        if (!OnMaster("JoinRandomRoom")) return false;
        ReplyRunner.Post(() =>
        {
            if (state != State.Joining) return;
            state = before;
            SendCallback("OnPhotonRandomJoinFailed", new object[] { new object[] { (short)32760, "No match found" } });
        });
        return true;
    }

    /// <summary>Creates a room with this client as actor 1 and master.</summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!OnMaster("CreateRoom")) return false;
        ReplyRunner.Post(() =>
        {
            if (state != State.Joining) return;
            currentRoom = new Room(roomOptions ?? new RoomOptions());
            localPlayer.ID = 1;
            currentRoom.MasterClientId = localPlayer.ID;
            currentRoom.PlayerCount = 1;
            lastViewNumber = 0;
            state = State.Joined;
            SendCallback("OnCreatedRoom");
            SendCallback("OnJoinedRoom");
        });
        return true;
    }

    /// <summary>Leaves the room; on the next frame its networked objects are destroyed and the room closes.</summary>
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (!inRoom)
        {
            Debug.LogWarning("LeaveRoom() failed: not in a room");
            return false;
        }
        state = State.Leaving;
        ReplyRunner.Post(() =>
        {
            if (state != State.Leaving) return;
            CloseRoom();
            state = State.JoinedLobby;
            SendCallback("OnLeftRoom");
            SendCallback("OnJoinedLobby");
        });
        return true;
    }

    /// <summary>Drops the connection at once (leaving any room and its networked objects).</summary>
    public static void Disconnect()
    {
        if (state == State.Disconnected) return;
        CloseRoom();
        state = State.Disconnected;
        ReplyRunner.Post(() => SendCallback("OnDisconnectedFromPhoton"));
    }

    /// <summary>
    /// Sends an event to the room's players chosen by the options; the only player is this client, which gets
    /// it for All or a TargetActors list naming it. Room caching has no one to serve.
    /// </summary>
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (!inRoom)
        {
            Debug.LogWarning("RaiseEvent(" + eventCode + ") failed: not in a room");
            return false;
        }
        bool toMe;
        if (options != null && options.TargetActors != null) toMe = Array.IndexOf(options.TargetActors, localPlayer.ID) >= 0;
        else toMe = options != null && options.Receivers != ReceiverGroup.Others;

        if (toMe)
        {
            // The content travels as a copy, as it would over the wire.
            Array array = eventContent as Array;
            object content = array != null ? array.Clone() : eventContent;
            Room sentIn = currentRoom;
            int sender = localPlayer.ID;
            ReplyRunner.Post(() =>
            {
                if (inRoom && currentRoom == sentIn && OnEventCall != null) OnEventCall(eventCode, content, sender);
            });
        }
        return true;
    }

    /// <summary>Instantiates the Resources prefab and numbers its PhotonViews as this client's.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        if (!inRoom)
        {
            Debug.LogError("PhotonNetwork.Instantiate(" + prefabName + ") failed: not in a room");
            return null;
        }
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate(" + prefabName + ") failed: no such prefab in Resources");
            return null;
        }
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        foreach (PhotonView view in go.transform.GetComponentsInChildren<PhotonView>())
        {
            lastViewNumber++;
            view.viewID = localPlayer.ID * MAX_VIEW_IDS + lastViewNumber;
        }
        instantiated.Add(go);
        return go;
    }

    public static void Destroy(GameObject targetGo)
    {
        instantiated.Remove(targetGo);
        UnityEngine.Object.Destroy(targetGo);
    }

    public static void Destroy(PhotonView targetView)
    {
        Destroy(targetView.gameObject);
    }

    static bool OnMaster(string operation)
    {
        if (state != State.JoinedLobby)
        {
            Debug.LogWarning(operation + "() failed: the client is not on the master server or not ready");
            return false;
        }
        state = State.Joining;
        return true;
    }

    /// <summary>The last player left: its networked objects go and the server drops the room.</summary>
    static void CloseRoom()
    {
        foreach (GameObject go in instantiated)
        {
            if (go != null) UnityEngine.Object.Destroy(go);
        }
        instantiated.Clear();
        currentRoom = null;
        localPlayer.ID = -1;
    }

    /// <summary>
    /// Calls the named method (any access, no parameters or exactly these) on every MonoBehaviour of every
    /// active object; one returning IEnumerator runs as a coroutine.
    /// </summary>
    static void SendCallback(string methodName, params object[] args)
    {
        foreach (MonoBehaviour target in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (target == null) continue;
            MethodInfo method = FindMethod(target.GetType(), methodName, args.Length);
            if (method == null) continue;
            object[] callArgs = method.GetParameters().Length == 0 ? null : args;
            IEnumerator routine = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, callArgs, null) as IEnumerator;
            if (routine != null) target.StartCoroutine(routine);
        }
    }

    static MethodInfo FindMethod(Type type, string name, int argCount)
    {
        for (; type != null; type = type.BaseType)
        {
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                int count = m.GetParameters().Length;
                if (m.Name == name && (count == 0 || count == argCount)) return m;
            }
        }
        return null;
    }
}
