using UnityEngine;
using UnityEngine.UI;

public class ModeController : MonoBehaviour
{
    public static ModeController instance;
    public GameObject offline, online;
    // Use this for initialization
    void Awake()
    {
        instance = this;
        // The offline panel shows unless the player is both connected and inside a room. Exactly
        // one of the two panels is ever active.
        offline.SetActive(!PhotonNetwork.connected || !PhotonNetwork.inRoom);
        online.SetActive(PhotonNetwork.connected && PhotonNetwork.inRoom);
    }
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        

    }
}
