using UnityEngine;

/// <summary>
/// Online car: holds the car's data, progress and driver, applies flag, colour and upgrades, and
/// drives itself when it is the master's bot. A copy owned by the other player registers itself
/// as MP_Controller's enemy car. The garage models carry it without a PhotonView.
/// </summary>
public class MP_Car : Photon.MonoBehaviour, IRCC_MPSetup
{
    public CarData carData;
    public CarInfo carInfo;
    public DriverData driverData;

    /// <summary>
    /// Respawn point: the start, then the last checkpoint passed in order.
    /// </summary>
    public Transform checkPoint;

    public MP_Nitro mp_Nitro;
    public MP_Smiles mp_Smiles;
    public RCC_CarControllerV3 car_Controller;

    public GameObject flagGO;
    public Renderer[] bodyRenderers;

    public bool isFinish;
    public bool isBot;
    public bool isCanTorque = true;
    public bool isRace;

    /// <summary>
    /// Force the bot adds each physics step, up to its top speed.
    /// </summary>
    public float botForce = 20000;

    Rigidbody rigidBody;
    Color defColor = Color.white;

    void Awake()
    {
        rigidBody = GetComponent<Rigidbody>();

        if (bodyRenderers != null && bodyRenderers.Length > 0)
        {
            defColor = bodyRenderers[0].material.GetColor("_BaseColor");
        }
    }

    void Start()
    {
        // Only the other player's car gets here: our own car and the bot are ours, and the garage
        // models have no PhotonView.
        if (photonView && !photonView.isMine && MP_Controller.instance)
        {
            Debug.Log("Машина соперника появилась");
            MP_Controller.instance.car_enemy = gameObject;
            MP_Controller.instance.car_enemy_mp = this;

            if (car_Controller)
            {
                car_Controller.enabled = false;
            }
            if (rigidBody)
            {
                rigidBody.isKinematic = true;
            }
        }
    }

    void FixedUpdate()
    {
        // The bot has no RCC input: it pushes itself forward while racing, except in MP_Trigger's
        // no-torque zones.
        if (!isBot || !isRace || isFinish || !isCanTorque || !photonView || !photonView.isMine || !rigidBody)
        {
            return;
        }

        if (rigidBody.velocity.magnitude < mpMaxSpeed / 3.6f)
        {
            rigidBody.AddForce(transform.forward * botForce);
        }
    }

    /// <summary>
    /// Our own car (and the wait showroom copy): driven by the player from ToGame on.
    /// </summary>
    public void SetupAsPlayer()
    {
        isBot = false;
        isFinish = false;
        isRace = false;

        if (car_Controller)
        {
            car_Controller.enabled = false;
        }
    }

    /// <summary>
    /// The master's bot: looks up its car and gives it random upgrades, flag and colour.
    /// </summary>
    public void SetupAsBot(string carName)
    {
        isBot = true;
        isFinish = false;
        isRace = false;
        isCanTorque = true;

        carData = AllData.Instance.GetCar(carName);
        CarInfo baseInfo = new CarInfo(carName, 0, 0, 0, 0, "0", "0", "0", "0");
        SetupCar(baseInfo.GetRandomInfoAsString(), false);
    }

    /// <summary>
    /// setup is a car progress line (CarInfo.GetInfoAsString); empty keeps carInfo, or with
    /// isReload reads the saved progress again. Applies flag, colour and upgrades.
    /// </summary>
    public void SetupCar(string setup, bool isReload)
    {
        if (setup != string.Empty)
        {
            string[] split = setup.Split(' ');
            carInfo = new CarInfo(split[0], int.Parse(split[1]), int.Parse(split[2]), int.Parse(split[3]), int.Parse(split[4]), split[5], split[6], split[7], split[8]);
        }
        else if (isReload)
        {
            carInfo = PlayerInfo.GetCarProgress(carData.displayName, true);
        }

        SetupFlag(carInfo.flag_curr);
        SetupColor(carInfo.color_curr);

        if (car_Controller)
        {
            car_Controller.SetupFromMPData(this);
        }
    }

    /// <summary>
    /// No flag hides the flag pole.
    /// </summary>
    public void SetupFlag(FlagData flagData)
    {
        if (flagGO == null)
        {
            return;
        }

        flagGO.SetActive(flagData != null);
        if (flagData != null && flagGO.GetComponent<Renderer>())
        {
            flagGO.GetComponent<Renderer>().material.mainTexture = flagData.texture;
        }
    }

    /// <summary>
    /// No colour restores the body's own colour.
    /// </summary>
    public void SetupColor(ColorData colorData)
    {
        if (bodyRenderers == null)
        {
            return;
        }

        for (int i = 0; i < bodyRenderers.Length; i++)
        {
            bodyRenderers[i].material.SetColor("_BaseColor", colorData != null ? colorData.color : defColor);
        }
    }

    /// <summary>
    /// The driver's changes reach the controller of a car we drive.
    /// </summary>
    public void SetupDriver(DriverData driverData_)
    {
        driverData = driverData_;

        if (car_Controller && (!photonView || photonView.isMine))
        {
            car_Controller.SetupFromMPData(this);
        }
    }

    public void SetupEmojis(EmojiData emojiData)
    {
        if (mp_Smiles)
        {
            mp_Smiles.Setup(emojiData);
        }
    }

    /// <summary>
    /// Race start: our cars are freed (the bot was left kinematic by MP_Controller) and our own
    /// car gets its controls. The other player's copy is left as its owner moves it.
    /// </summary>
    public void ToGame()
    {
        isRace = true;

        if (!photonView || !photonView.isMine)
        {
            return;
        }

        if (rigidBody)
        {
            rigidBody.isKinematic = false;
        }
        if (car_Controller && !isBot)
        {
            car_Controller.enabled = true;
        }
    }

    public void Finish()
    {
        isFinish = true;
        isRace = false;

        if (car_Controller)
        {
            car_Controller.enabled = false;
        }
    }

    /// <summary>
    /// A mine or a fall: the owner puts the car back on its last checkpoint, stopped.
    /// </summary>
    public void Bang()
    {
        Debug.Log("Машина потеряла управление");

        if (!photonView || !photonView.isMine || checkPoint == null)
        {
            return;
        }

        transform.position = checkPoint.position;
        transform.rotation = checkPoint.rotation;
        if (rigidBody)
        {
            rigidBody.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Engine torque from the car's engine level, raised by the driver's change_Engine.
    /// </summary>
    public float mpEngineTorque
    {
        get
        {
            float torque = carData.GetEngineByLevel(carInfo.engine);
            return driverData != null ? torque + torque * driverData.change_Engine : torque;
        }
    }

    /// <summary>
    /// Top speed from the car's speed level, raised by the driver's change_Speed.
    /// </summary>
    public float mpMaxSpeed
    {
        get
        {
            float speed = carData.GetSpeedByLevel(carInfo.speed);
            return driverData != null ? speed + speed * driverData.change_Speed : speed;
        }
    }

    /// <summary>
    /// A boost's length from MP_Nitro's timerApply_Max, raised by the driver's change_Nitro.
    /// </summary>
    public float mpNitroTime
    {
        get
        {
            float time = mp_Nitro.timerApply_Max;
            return driverData != null ? time + time * driverData.change_Nitro : time;
        }
    }
}
