using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Finds an online race for MP_Controller (same object): spends the online fuel, connects to
/// Photon, joins a random room or creates a two-player one, and only then loads the map. A lost
/// connection brings the menu back: its alerts while searching, the menu scene during a race.
/// </summary>
public class MP_Connect : MonoBehaviour
{
    /// <summary>
    /// Scene name of the online race map.
    /// </summary>
    public string map;
    public string gameVersion = "1";
    public byte maxPlayers = 2;

    private bool isConnecting;

    public void StartMP()
    {
        // ConsumFuel shows the fuel alert and puts the mode panels back when the fuel is out.
        if (UI_Garage_controller.instance && !UI_Garage_controller.instance.ConsumFuel())
        {
            return;
        }

        isConnecting = true;

        if (PhotonNetwork.connectedAndReady)
        {
            PhotonNetwork.JoinRandomRoom();
        }
        else
        {
            PhotonNetwork.ConnectUsingSettings(gameVersion);
        }
    }

    void OnJoinedLobby()
    {
        if (isConnecting)
        {
            PhotonNetwork.JoinRandomRoom();
        }
    }

    void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        if (isConnecting)
        {
            Debug.Log("Свободной комнаты нет, создаем свою");
            RoomOptions roomOptions = new RoomOptions();
            roomOptions.MaxPlayers = maxPlayers;
            PhotonNetwork.CreateRoom(null, roomOptions, null);
        }
    }

    void OnJoinedRoom()
    {
        if (isConnecting)
        {
            Debug.Log("Мы в комнате, загружаем карту " + map);
            isConnecting = false;
            SceneManager.LoadScene(map);
        }
    }

    void OnDisconnectedFromPhoton()
    {
        if (isConnecting)
        {
            isConnecting = false;

            if (UI_Garage_controller.instance)
            {
                UI_Garage_controller.instance.ViewDisconnect();
            }
            if (UIMP_ModesGame.instance && UIMP_ModesGame.instance.gameObject.activeSelf)
            {
                UIMP_ModesGame.instance.go_Connecting.SetActive(false);
                UIMP_ModesGame.instance.go_SelectRoom.SetActive(true);
            }
        }
        // MP_UI.Click_Menu shows Loading before it disconnects and loads the menu itself.
        else if (SceneManager.GetActiveScene().name == map && !(MP_UI.instance && MP_UI.instance.go_loading.activeSelf))
        {
            Debug.Log("Связь потеряна, возвращаемся в меню");
            SceneManager.LoadScene("menu");
        }
    }
}
