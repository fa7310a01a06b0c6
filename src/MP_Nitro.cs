/*
 * Runs a car's nitro boost in a networked race, using a tank in nitro_Curr that must be full
 * before a boost starts and, for a human player, a count of charges in currApply. Update acts only
 * for the owner of the PhotonView. While boosting, it pushes the car forward, fades the sound in
 * and times the boost; otherwise it refills the tank and fades the sound out. ApplyNitro is where
 * the boost state changes and is announced to other players through MP_Events; ViewNitro only
 * shows or hides the flame object.
 */
using UnityEngine;

public class MP_Nitro : Photon.MonoBehaviour {
    
    Rigidbody rigidBody;
    Transform tr;
    MP_Car mp_Car;

    public float nitroSoundTransirion = 2;
    public float nitro_Max = 10;
    public float nitro_Consum = 1;
    public float nitro_Add = 10;
    public float nitroForce = 2000000;
    public float speedLimit = 25;
    public float timerApply_Max = 5;

    public GameObject nitro_GO;
    public AudioSource nitroSound;

    public float nitro_Curr;
    public bool isNitro;
    public float timerApply_Curr;
    public int currApply;

    // Use this for initialization
    void Start () {
        rigidBody = GetComponent<Rigidbody>();
        mp_Car = GetComponent<MP_Car>();
        tr = transform;

        // The tank starts full, so a boost can fire at once if charges allow.
        nitro_Curr = nitro_Max;
        if (nitro_GO) {
            nitro_GO.SetActive(false);
            nitroSound.volume = 0;
        }
    }

    public void Init () {
        if (mp_Car == null) {
            mp_Car = GetComponent<MP_Car>();
        }

        // Charges scale with carInfo.nitro and the upgrade coefficient: base 2, nitro 3 and
        // valKoef 0.5 give 2 + 2 * 3 * 0.5 = 5.
        currApply = Mathf.RoundToInt(mp_Car.carData.nitroBase + mp_Car.carData.nitroBase * mp_Car.carInfo.nitro * AllData.Instance.upgradeNitro.valKoef);
        MP_UI.instance.txt_currNitroApply.text = string.Empty + currApply;
    }
    // Update is called once per frame
    void Update () {
        if (!photonView || (photonView && !photonView.isMine)) { return; }

        if (isNitro) {
            // Force is added only below speedLimit, so the boost tops up speed rather than raising
            // it without bound.
            if (rigidBody.velocity.magnitude < speedLimit) {
                rigidBody.AddForce(tr.forward * nitroForce);
            }
            if (nitroSound && nitroSound.volume < 1) {
                // With nitroSoundTransirion at 2, the volume goes from 0 to 1 in half a second.
                nitroSound.volume += Time.deltaTime * nitroSoundTransirion;
            }
            if (photonView.isMine) {
                // A boost lasts timerApply_Max seconds, 5 by default, lengthened by the driver's
                // change_Nitro. After that the tank is emptied and nitro is switched off.
                if (timerApply_Curr < mp_Car.mpNitroTime) {
                    timerApply_Curr += Time.deltaTime;
                    if (!mp_Car.isBot) { MP_UI.instance.progress_Nitro.fillAmount = 1 - timerApply_Curr / mp_Car.mpNitroTime; }
                } else {
                    nitro_Curr = 0;
                    ApplyNitro(false);
                }
            }
        } else {
            // Refills at nitro_Add per second, so the defaults fill 0 to 10 in one second. The
            // player's tank stops refilling once charges reach zero; a bot's always refills.
            if (nitro_Curr < nitro_Max && (currApply > 0 || mp_Car.isBot)) {
                nitro_Curr += Time.deltaTime * nitro_Add;
            }
            if (nitroSound && nitroSound.volume > 0) {
                nitroSound.volume -= Time.deltaTime * nitroSoundTransirion;
            }

            if (!mp_Car.isBot) {
                MP_UI.instance.progress_Nitro.fillAmount = nitro_Curr / nitro_Max;
            }
        }
        if (!mp_Car.isBot) {
            MP_UI.instance.txt_Nitro.text = string.Empty + Mathf.RoundToInt(nitro_Curr) + "%";
        }
    }

    public void ApplyNitro (bool isNitro_) {
        // Turning on needs a full tank, and for a player at least one charge; turning off is never
        // refused here.
        if (nitro_Curr < nitro_Max && isNitro_ || (isNitro_ && !mp_Car.isBot && currApply == 0)) { return; }
        // Only a real change is sent and counted, so repeated calls with the same value, such as
        // from a held button, spend one charge.
        if (isNitro != isNitro_) {
            isNitro = isNitro_;
            if (photonView.isMine) {
                MP_Controller.instance.mp_Events.Send_Nitro(photonView.viewID.ToString(), isNitro);

                if (!mp_Car.isBot && isNitro_) {
                    currApply--;
                    MP_UI.instance.txt_currNitroApply.text = string.Empty + currApply;
                }

                timerApply_Curr = 0;
            }
        }
    }

    public void ViewNitro (bool isNitro_) {
        if (nitro_GO) {
            nitro_GO.SetActive(isNitro_);
        }
    }
}
