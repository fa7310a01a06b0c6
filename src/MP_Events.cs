using System;
using UnityEngine;

/// <summary>
/// Sends and receives the race's Photon events. OnEventHandler's cases are the byte codes below,
/// so a change to one is a change to the other.
/// </summary>
public class MP_Events : MonoBehaviour {

    public MP_Controller mp_Controller;

    private RaiseEventOptions eventOptions;
    private RaiseEventOptions eventOptions_Other;

    /// <summary>
    /// Code 4 has no case in OnEventHandler, so a received 4 is ignored.
    /// </summary>
    private const byte eventCode_startTimer = 1;
    private const byte eventCode_bomb = 2;
    private const byte eventCode_checkpoint = 3;
    private const byte eventCode_finishPlayer = 4;
    private const byte eventCode_nitro = 5;
    private const byte eventCode_bang = 6;
    private const byte eventCode_smile = 7;
    private const byte eventCode_ready = 8;
    private const byte eventCode_setupCar = 9;
    private const byte eventCode_setupDriver = 10;

    // Use this for initialization
    void Start () {
        initEvents();
    }

    void initEvents () {
        // Events are not cached and are delivered to every player, including the sender. The
        // sender's own effects therefore run through OnEventHandler just like remote ones. The car
        // setup goes to the others only (eventOptions_Other), as it is stored as the enemy's.
        eventOptions = new RaiseEventOptions();
        eventOptions.CachingOption = EventCaching.DoNotCache;
        eventOptions.Receivers = ReceiverGroup.All;
        eventOptions.TargetActors = null;
        eventOptions.InterestGroup = 0;

        eventOptions_Other = new RaiseEventOptions();
        eventOptions_Other.CachingOption = EventCaching.AddToRoomCache;
        eventOptions_Other.Receivers = ReceiverGroup.Others;
        eventOptions_Other.TargetActors = null;
        eventOptions_Other.InterestGroup = 0;
        
        // subscribe to photon events
        PhotonNetwork.OnEventCall += this.OnEventHandler;
    }

    void OnDestroy () {
        PhotonNetwork.OnEventCall -= this.OnEventHandler;
    }
    
    void OnEventHandler (byte eventCode, System.Object content, int senderId) {
        // A destroyed Unity object compares false here. Events that arrive after destruction are
        // dropped before mp_Controller is touched.
        if (!this || !this.gameObject) { return; }

        switch (eventCode) {
            case eventCode_startTimer: //Начало гонки
                    Debug.Log("Старт таймера гонки");
                    mp_Controller.SetState(MP_State.StartTimer);
            break;

            case eventCode_bomb: //Взрыв на бомбе
                // Payload is [carID, objID]. A short array or a non-numeric car ID drops the event
                // silently.
                string[] bombEvent = content as string[];
                int bombPlayer;
                if (bombEvent == null || bombEvent.Length < 2 || !int.TryParse(bombEvent[0], out bombPlayer)) { break; }
                Debug.Log("Игрок " + bombEvent [0] + " подорвался на бомбе " + bombEvent [1]);
                mp_Controller.BangPlayer(bombPlayer, bombEvent[1]);
            break;

            case eventCode_checkpoint:  //Проход через чекпоинт
                string[] checkpointEvent = content as string[];
                int checkpointPlayer;
                if (checkpointEvent == null || checkpointEvent.Length < 2 || !int.TryParse(checkpointEvent[0], out checkpointPlayer)) { break; }
                Debug.Log("Игрок " + checkpointEvent [0] + " прошел через чекпоинт " + checkpointEvent [1]);
                mp_Controller.PassCheckpoint(checkpointPlayer, checkpointEvent[1]);
            break;

            case eventCode_nitro: //Нитро
                string[] nitroEvent = content as string[];
                int nitroPlayer;
                bool nitroState;
                // The flag arrives as bool.ToString(), which is "True" or "False", and
                // bool.TryParse accepts both.
                if (nitroEvent == null || nitroEvent.Length < 2 || !int.TryParse(nitroEvent[0], out nitroPlayer) || !bool.TryParse(nitroEvent[1], out nitroState)) { break; }
                mp_Controller.NitroPlayer(nitroPlayer, nitroState);
            break;

            case eventCode_bang:
                string bangEvent = content as string;
                int bangPlayer;
                // Carries a bare car ID string. It reuses BangPlayer with an empty object ID,
                // whereas code 2 names the mine.
                if (bangEvent == null || !int.TryParse(bangEvent, out bangPlayer)) { break; }
                Debug.Log("Игрок " + bangEvent + " потерял управление!");
                mp_Controller.BangPlayer(bangPlayer,string.Empty);
            break;

            case eventCode_smile: //Смайл
                string[] smileEvent = content as string[];
                int smilePlayer;
                if (smileEvent == null || smileEvent.Length < 2 || !int.TryParse(smileEvent[0], out smilePlayer)) { break; }
                Debug.Log("Игрок " + smileEvent [0] + " прислал смайл "+smileEvent[1]);
                mp_Controller.SmilePlayer(smilePlayer, smileEvent[1]);
            break;

            case eventCode_ready: //Второй готов к гонке!
                Debug.Log("Второй готов к гонке");
                // Only the master reacts. It spawns its own car, then starts the countdown one
                // second later. Invoke looks the method up by name, so renaming Send_StartTimer
                // breaks this without a compile error.
                if (PhotonNetwork.isMasterClient) {
                    Debug.Log("Второй готов к гонке, если мы первый игрок, то спавним свою машину и устанавливаем таймер отсчета до начала гонки");
                    mp_Controller.SpawnMyCar();
                    Invoke("Send_StartTimer", 1);
                }
            break;

            case eventCode_setupCar: //получили данные о машине
                string carSetup = content as string;
                if (carSetup == null) { break; }
                Debug.Log("Устанавливаем настройки авто "+carSetup);
                mp_Controller.enemy_setupCar = carSetup;
            break;

            case eventCode_setupDriver: //получили данные о водителе
                string[] setup = content as string[];
                // The six fields follow the order packed in Send_SetupDriver.
                if (setup == null || setup.Length < 6) { break; }
                Debug.Log("Устанавливаем настройки водителя " + setup.ToStringFull());
                mp_Controller.SetupDriver(setup[0], setup[1], setup[2], setup[3], setup[4], setup[5], true);
            break;
        }
    }
    
    /// <summary>
    /// Отправляем готовность ко гонке
    /// </summary>
    public void Send_Ready () {
        Debug.Log("Send_Ready");
        // Only the non-master announces readiness. The master's handler turns this into spawn and
        // countdown.
        if (!PhotonNetwork.isMasterClient) {
            Debug.Log("Если мы второй игрок, то отправляем, что мы готовы");
            PhotonNetwork.RaiseEvent(eventCode_ready, "ready", true, eventOptions);
        }
    }
    /// <summary>
    /// Отправляем настройки пилота
    /// </summary>
    public void Send_SetupDriver (string playerID, string driverID, string animationID, string avatarID, string username, string emojis) {
        Debug.Log("Send_SetupDriver");
        PhotonNetwork.RaiseEvent(eventCode_setupDriver, new string[] { playerID, driverID, animationID, avatarID, username, emojis }, true, eventOptions);
    }
    /// <summary>
    /// Отправляем настройки машины
    /// </summary>
    public void Send_SetupCar () {
        Debug.Log("Send_SetupCar");
        PhotonNetwork.RaiseEvent(eventCode_setupCar, PlayerInfo.GetCarProgress(AllData.Instance.GetCar(PlayerInfo.currentCar_MP).displayName, true).GetInfoAsString(), true, eventOptions_Other);
    }

    /// <summary>
    /// Отправляем сигнал о том, то надо запустить сначала гонки
    /// </summary>
    public void Send_StartTimer () {
        // The master check is repeated because this also runs later through Invoke.
        if (PhotonNetwork.isMasterClient) {
            Debug.Log("Send_StartTimer");
            PhotonNetwork.RaiseEvent(eventCode_startTimer, "startTimer", true, eventOptions);
        }
    }

    /// <summary>
    /// Отправляем сообщение о взрыве на бомбе
    /// </summary>
    public void Send_Bomb (string carID, string objID) {
        PhotonNetwork.RaiseEvent(eventCode_bomb, new string[] { carID, objID }, true, eventOptions);
    }

    /// <summary>
    /// Отправляем на всех игроков
    /// </summary>
    public void Send_Bang(string carID) {
        PhotonNetwork.RaiseEvent(eventCode_bang, carID, true, eventOptions);
    }
    
    /// <summary>
    /// Проход чекпоинта
    /// </summary>
    public void Send_Checkpoint (string carID, string checkpointID) {
        PhotonNetwork.RaiseEvent(eventCode_checkpoint, new string[] { carID, checkpointID }, true, eventOptions);
    }

    /// <summary>
    /// Включение нитро
    /// </summary>
    public void Send_Nitro(string carID, bool isNitro) {
        PhotonNetwork.RaiseEvent(eventCode_nitro, new string[] { carID, isNitro.ToString() }, true, eventOptions);
    }

    /// <summary>
    /// Отправка смайла
    /// </summary>
    public void Send_Smile(string carID, string smileID) {
        PhotonNetwork.RaiseEvent(eventCode_smile, new string[] { carID, smileID }, true, eventOptions);
    }
}
