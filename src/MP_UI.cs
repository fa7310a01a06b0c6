/*
 * Drives the race screen as a singleton set in Awake. It switches between panels by name, tracks
 * both cars on progress sliders, turns the speedometer needle, forwards the nitro button and smile
 * clicks, and shows the smiles each car sends. Start and Update read MP_Scene.instance and
 * MP_Controller.instance, so both must exist before this runs. From the result panel, the flow
 * goes on to either a craft reward, rolled on the spot, or the money reward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SA.Android.Stores;

public class MP_UI : MonoBehaviour {

    public static MP_UI instance;

    public RectTransform ArrowSpeed;
    public Slider slider_My;
    public Slider slider_Enemy;

    public RCC_UIController btn_Nitro;
    public Text txt_Nitro;

    public GameObject go_hud;
	public GameObject go_wait;
	public GameObject go_lobby;
    public GameObject go_result;
    public GameObject go_resultReward;
    public GameObject go_resultCraft;
    public GameObject go_loading;

    public Text txt_lobby_timer;
    public Text txt_result_timerMy;
    public Text txt_result_timerEnemy;
    public Text txt_result_placeMy;
    public Text txt_result_placeEnemy;
    public Text txt_result_rewardMoney;
    public Text txt_result_rewardGold;

    public GameObject go_Timer;
    public GameObject[] go_TimerNum;

    public GameObject rewardedBlock;

	public Transform listPlace;

    public Image img_Craft;
    public Text txt_Craft;

    public Text txt_currNitroApply;
    public Image progress_Nitro;

    public Image avatar_My;
    public Image avatar_Enemy;

    public Text username_My;
    public Text username_Enemy;

    public List<GameObject> smiles_Menu = new List<GameObject> ();
    public List<GameObject> smiles_My = new List<GameObject>();
    public List<GameObject> smiles_Enemy = new List<GameObject>();

    /// <summary>
    /// block and timerBlock keep rewardedBlock shown for a short time after BeginAds; the 4 here is
    /// replaced by 3 on every BeginAds.
    /// </summary>
    private bool block;
    private float timerBlock = 4;

    void Awake () {
        instance = this;
    }

    // Use this for initialization
    void Start () {
        // Both sliders measure distance along x from the local respawn point: a respawn at 10 and
        // a finish at 510 give a range of 500.
        slider_My.maxValue = MP_Scene.instance.finish.position.x - MP_Scene.instance.respawn_my.position.x;
        slider_My.minValue = 0;

        slider_Enemy.maxValue = slider_My.maxValue;
        slider_Enemy.minValue = slider_My.minValue;

        ClearSmilesMy();
        ClearSmilesEnemy();

        SetKitEmojis(PlayerInfo.GetEmojiCurrent().emojiData, true, false, false);
        SetKitEmojis(PlayerInfo.GetEmojiCurrent().emojiData, false, true, false);
    }

    public void BeginAds () {
        block = true;
        timerBlock = 3;
        rewardedBlock.SetActive(true);
    }

    // Update is called once per frame
    void Update () {
        // Counts down while blocked, then hides the block once, on the first frame after
        // timerBlock reaches zero.
        if (block && timerBlock>0) {
            timerBlock -= Time.deltaTime;
        } else {
            if (block) {
                block = false;
                rewardedBlock.SetActive(false);
            }
        }

        if (MP_Controller.instance.car_my) { //текущее положение машины игрока
            slider_My.value = MP_Controller.instance.car_my.transform.position.x - MP_Scene.instance.respawn_my.position.x;
        }

        if (MP_Controller.instance.car_enemy) { //текущее положение машины соперника
            // The enemy is also measured from respawn_my, so both bars share one scale; a car at x
            // 260 reads 250.
            slider_Enemy.value = MP_Controller.instance.car_enemy.transform.position.x - MP_Scene.instance.respawn_my.position.x;
        }

        // ApplyNitro is retried every frame while the button is held and the boost is off, so it
        // fires as soon as the tank is full.
        if (btn_Nitro.pressing) {            
            if (!MP_Controller.instance.car_my_mp.mp_Nitro.isNitro) {
                MP_Controller.instance.car_my_mp.mp_Nitro.ApplyNitro(true);
            }
        }

        if (MP_Controller.instance.car_my_mp) {
            // The needle targets -360 - 260 * speed / 140: at 0 it sits at -360, at 70 at -490,
            // and at 140 a full 260 degrees round; Time.deltaTime * 5 eases it there.
            float angle = Mathf.LerpAngle(ArrowSpeed.eulerAngles.z, -360 - 260 * (MP_Controller.instance.car_my_mp.car_Controller.speed / 140), Time.deltaTime * 5);
            ArrowSpeed.eulerAngles = new Vector3(0, 0, angle);
        }
    }

    public void Click_Smile (string smileID) {
        MP_Controller.instance.mp_Events.Send_Smile(MP_Controller.instance.car_my_viewID.ToString(), smileID);
    }

    public void ViewSmile (bool isOur, string smileID) {
        if (isOur) {
            // Each side has its own list and timer, so a smile on one bar does not clear the
            // other, and a new one restarts its three seconds.
            ClearSmilesMy();
            for (int i=0; i<smiles_My.Count; i++) {
                if (smiles_My[i].name == smileID) {
                    smiles_My[i].SetActive(true);
                }
            }
            CancelInvoke("ClearSmilesMy");
            Invoke("ClearSmilesMy", 3);
            Debug.Log("Показываем "+smileID+" смайл у нас на слайдере");
        } else {
            ClearSmilesEnemy();
            for (int i = 0; i < smiles_Enemy.Count; i++) {
                if (smiles_Enemy[i].name == smileID) {
                    smiles_Enemy[i].SetActive(true);
                }
            }
            CancelInvoke("ClearSmilesEnemy");
            Invoke("ClearSmilesEnemy", 3);
            Debug.Log("Показываем " + smileID + " смайл у соперника на слайдере");
        }
    }

    void ClearSmilesMy () {
        for (int i = 0; i < smiles_My.Count; i++) {
            smiles_My[i].SetActive(false);
        }
    }
    void ClearSmilesEnemy () {
        for (int i = 0; i < smiles_Enemy.Count; i++) {
            smiles_Enemy[i].SetActive(false);
        }
    }

    /// <summary>
    /// Each known name shows only its own panel; an unknown name hides them all and, like every
    /// name except Wait, ends the wait state.
    /// </summary>
    public void openWindow (string window) {
		go_wait.SetActive(window == "Wait");
		if (window == "Wait") {
			// Only the master client enters the wait state.
			if (PhotonNetwork.isMasterClient) {
                MP_Controller.instance.EnableWaitState();
			}
		} else {
            MP_Controller.instance.DisableWaitState();
        }
		go_lobby.SetActive(window == "Lobby");
        go_Timer.SetActive(window == "Timer");
        go_result.SetActive(window=="Result");
        go_hud.SetActive(window=="HUD");
        go_loading.SetActive(window == "Loading");
        go_resultReward.SetActive(window == "ResultReward");
        go_resultCraft.SetActive(window == "ResultCraft");
    }

    /// <summary>
    /// digit is an index into go_TimerNum. A value outside the array hides every digit.
    /// </summary>
    public void ViewTimer (int digit) {
        for (int i = 0; i < go_TimerNum.Length; i++) {
            go_TimerNum[i].SetActive(i == digit);
        }
    }

    public void Click_Menu () {
        if (AnalyticEvents.instance) {
            AnalyticEvents.instance.MP_LeaveFindPlayer();
        }
        openWindow("Loading");
        PhotonNetwork.Disconnect();
        SceneManager.LoadScene("menu");
    }

    public void Click_AD () {
        MP_Controller.instance.SetAD();
    }

    public void Click_ResultContinue () {
        if (MP_Controller.instance.isGiveCraft) {
            openWindow("ResultCraft");
            CraftData craftData = AllData.Instance.AddCraftRandom();
            txt_Craft.text = craftData.craftName;
            img_Craft.sprite = craftData.Icon;
        } else {
            openWindow("ResultReward");
        }
        // openWindow hides the result panel, so it is switched back on to stay beneath the reward
        // panel.
        go_result.SetActive(true);
    }

    /// <summary>
    /// Each flag fills one list's Image sprites by index from emojiData.emojis, which needs at
    /// least as many entries as that list. Start fills the menu and own lists with the current kit
    /// and leaves the enemy list as it is.
    /// </summary>
    public void SetKitEmojis(EmojiData emojiData, bool isInMenu = false, bool isInMy = false, bool isInEnemy = false) {
        if (isInMenu) {
            for (int i=0; i< smiles_Menu.Count; i++) {
                smiles_Menu[i].GetComponent<Image>().sprite = emojiData.emojis[i];
            }
        }
        if (isInMy) {
            for (int i = 0; i < smiles_My.Count; i++) {
                smiles_My[i].GetComponent<Image>().sprite = emojiData.emojis[i];
            }
        }
        if (isInEnemy) {
            for (int i = 0; i < smiles_Enemy.Count; i++) {
                smiles_Enemy[i].GetComponent<Image>().sprite = emojiData.emojis[i];
            }
        }
    }
}
