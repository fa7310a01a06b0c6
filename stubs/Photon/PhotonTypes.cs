// Stand-in for Photon PUN classic (v1 API, global namespace): the player, room, room options, lobby and
// event option types the game and its connection code use.

/// <summary>A player in the game server. The local player's ID is -1 outside a room, its actor number inside.</summary>
public class PhotonPlayer
{
    public int ID { get; internal set; }

    internal PhotonPlayer(int id)
    {
        ID = id;
    }
}

/// <summary>The room the local player is in. Only its master client (this client) may open or hide it.</summary>
public class Room
{
    public int PlayerCount { get; internal set; }
    public bool IsOpen { get; set; }
    public bool IsVisible { get; set; }
    internal int MasterClientId;

    internal Room(RoomOptions options)
    {
        IsOpen = options.IsOpen;
        IsVisible = options.IsVisible;
    }
}

/// <summary>Settings of a room to create.</summary>
public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsOpen = true;
    public bool IsVisible = true;
}

/// <summary>The lobby a room is listed in; the server has only the default one.</summary>
public class TypedLobby
{
}

public enum EventCaching
{
    DoNotCache,
    AddToRoomCache
}

public enum ReceiverGroup
{
    Others,
    All
}

/// <summary>Who receives a raised event. Receivers defaults to Others; TargetActors, when set, wins.</summary>
public class RaiseEventOptions
{
    public EventCaching CachingOption;
    public byte InterestGroup;
    public int[] TargetActors;
    public ReceiverGroup Receivers;
}

public static class Extensions
{
    /// <summary>The items' own strings in brackets, e.g. "[1, a, null]".</summary>
    public static string ToStringFull(this object[] data)
    {
        if (data == null) return "null";
        string[] items = new string[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            items[i] = data[i] == null ? "null" : data[i].ToString();
        }
        return "[" + string.Join(", ", items) + "]";
    }
}
