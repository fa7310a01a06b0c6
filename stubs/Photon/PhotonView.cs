// Stand-in for Photon PUN classic's PhotonView and Photon.MonoBehaviour (v1 API): a networked object's id and
// owner, and the photonView shortcut of scripts that sit beside it.
using UnityEngine;

/// <summary>
/// viewID = owner's actor number * 1000 + a number. Mine when this client owns it, or when its owner is not
/// in the room (a view not yet numbered) and this client is the master.
/// </summary>
public class PhotonView : MonoBehaviour
{
    public int viewID;

    public bool isMine
    {
        get { return viewID / PhotonNetwork.MAX_VIEW_IDS == PhotonNetwork.player.ID || PhotonNetwork.isMasterClient; }
    }
}

namespace Photon
{
    /// <summary>A script with a photonView: the PhotonView on its own GameObject, or null.</summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }
}

namespace Photon.Pun
{
    /// <summary>Only makes the namespace exist for a using; the game uses the PUN classic names above.</summary>
    internal static class PunNamespacePlaceholder
    {
    }
}
