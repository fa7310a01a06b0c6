/*
 * Restores saved graphics, audio and notification preferences from PlayerPrefs, shows them on the
 * settings screen and applies them, then stores each change when a UI control calls one of the
 * public handlers. Start publishes the component through the static instance and sets the toggles
 * and highlighted buttons from stored values; a missing key counts as 1. Each handler reads its
 * toggle's current state or the index passed in, writes the key, calls PlayerPrefs.Save and
 * applies the effect. Music and sound each keep two keys, an on/off int and a volume float, and a
 * toggle shows on only when both keys say on.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleAndroidNotifications;

public class Settings : MonoBehaviour
{

    public Sprite noActive;
    public Sprite Active;

    public Image[] qualitys;
    public Image[] resolutions;

    public Toggle shadow;
    public Toggle notif;
    public Toggle sound;
    public Toggle music;
    public AudioSource bg_music;

    public static Settings instance;

    // Use this for initialization
    void Start()
    {
        instance = this;

        // Volume comes from the int key, so it is either 0 or 1. For example, Music=1 with
        // MusicVal=0.5 gives volume 1, and MusicVal=0 gives 0 whatever Music holds.
        if (PlayerPrefs.GetFloat("MusicVal", 1.0f) > 0) bg_music.volume = PlayerPrefs.GetInt("Music", 1);
        else bg_music.volume = 0;

        QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("Quality", 1));
        // All three buttons are cleared before the stored index is marked, so exactly one shows
        // Active. The stored index must be 0 to 2, and the array needs at least three images.
        qualitys[0].sprite = noActive;
        qualitys[1].sprite = noActive;
        qualitys[2].sprite = noActive;
        qualitys[PlayerPrefs.GetInt("Quality", 1)].sprite = Active;

        resolutions[0].sprite = noActive;
        resolutions[1].sprite = noActive;
        resolutions[2].sprite = noActive;
        // Start only restores the highlight here. The resolution itself is applied through
        // ResolutionController only when Resolutions is called.
        resolutions[PlayerPrefs.GetInt("Resolutions", 1)].sprite = Active;

        if (PlayerPrefs.GetInt("Shadows", 1) == 1) shadow.isOn = true;
        else shadow.isOn = false;

        // AudioListener.volume is global, so turning sound off mutes every audio source, including
        // the background music.
        if (PlayerPrefs.GetInt("Sounds", 1) == 1 && PlayerPrefs.GetFloat("SoundsVal", 1.0f) > 0)
        {
            sound.isOn = true;
            AudioListener.volume = 1;
        }
        else
        {
            sound.isOn = false;
            AudioListener.volume = 0;
        }

        if (PlayerPrefs.GetInt("Notif", 1) == 1) notif.isOn = true;
        else notif.isOn = false;

        if (PlayerPrefs.GetInt("Music", 1) == 1 && PlayerPrefs.GetFloat("MusicVal", 1.0f) > 0) music.isOn = true;
        else music.isOn = false;

        // The null check lets the settings screen work in scenes that have no BGSoundControll.
        if (BGSoundControll.instance != null) BGSoundControll.instance.SetupVolume();

        Debug.LogError("SetupSliders: " + PlayerPrefs.GetInt("Music", 1) + "/" + PlayerPrefs.GetFloat("MusicVal", 1.0f) + ", " +
                  PlayerPrefs.GetInt("Sounds", 1) + "/" + PlayerPrefs.GetFloat("SoundsVal", 1.0f));


    }

    public void Shadows()
    {
        // FindObjectOfType runs on every toggle, and the scene must contain a LightController that
        // also has a Light component.
        if (shadow.isOn) { PlayerPrefs.SetInt("Shadows", 1); FindObjectOfType<LightController>().GetComponent<Light>().shadows = LightShadows.Hard; }
        else { PlayerPrefs.SetInt("Shadows", 0); FindObjectOfType<LightController>().GetComponent<Light>().shadows = LightShadows.None; }

        PlayerPrefs.Save();
    }

    public void Sounds()
    {
        if (sound.isOn)
        {
            PlayerPrefs.SetInt("Sounds", 1);
            // The toggle overwrites SoundsVal with exactly 1 or 0, so any partial level stored
            // earlier is replaced.
            PlayerPrefs.SetFloat("SoundsVal", 1);
            AudioListener.volume = 1;
        }
        else
        {
            PlayerPrefs.SetInt("Sounds", 0);
            PlayerPrefs.SetFloat("SoundsVal", 0);
            AudioListener.volume = 0;
        }
        if (BGSoundControll.instance != null) BGSoundControll.instance.SetupVolume();
        PlayerPrefs.Save();
        Debug.LogError("SetupSliders: " + PlayerPrefs.GetInt("Music", 1) + "/" + PlayerPrefs.GetFloat("MusicVal", 1.0f) + ", " +
                 PlayerPrefs.GetInt("Sounds", 1) + "/" + PlayerPrefs.GetFloat("SoundsVal", 1.0f));


    }

    public void Music()
    {
        if (music.isOn)
        {
            PlayerPrefs.SetInt("Music", 1);
            PlayerPrefs.SetFloat("MusicVal", 1.0f);
        }
        else
        {
            PlayerPrefs.SetInt("Music", 0);
            PlayerPrefs.SetFloat("MusicVal", 0.0f);
        }

        // The background source is set directly, as well as through the stored keys, so the change
        // is heard at once.
        if (music.isOn) bg_music.volume = 1;
        else bg_music.volume = 0;

        if (BGSoundControll.instance != null) BGSoundControll.instance.SetupVolume();
        PlayerPrefs.Save();

        Debug.LogError("SetupSliders: " + PlayerPrefs.GetInt("Music", 1) + "/" + PlayerPrefs.GetFloat("MusicVal", 1.0f) + ", " +
                    PlayerPrefs.GetInt("Sounds", 1) + "/" + PlayerPrefs.GetFloat("SoundsVal", 1.0f));

    }



    public void Notif()
    {
        if (notif.isOn)
        {
            PlayerPrefs.SetInt("Notif", 1);
            // When turned on, notifications are started through the NotificationController
            // singleton, which must exist when this is called.
            NotificationController.instance.Start();
        }
        else
        {
            PlayerPrefs.SetInt("Notif", 0);
            NotificationController.instance.Cancel();
        }
        PlayerPrefs.Save();
    }

    public void Quality(int i)
    {

        PlayerPrefs.SetInt("Quality", i);
        PlayerPrefs.Save();
        // The value is saved and then read back, so the level applied is i, indexing Unity's
        // quality levels.
        QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("Quality", 1));

        qualitys[0].sprite = noActive;
        qualitys[1].sprite = noActive;
        qualitys[2].sprite = noActive;
        qualitys[PlayerPrefs.GetInt("Quality", 1)].sprite = Active;


    }

    public void Resolutions(int i)
    {

        PlayerPrefs.SetInt("Resolutions", i);
        PlayerPrefs.Save();


        resolutions[0].sprite = noActive;
        resolutions[1].sprite = noActive;
        resolutions[2].sprite = noActive;
        // The index i must be 0 to 2 to match the three highlight images.
        resolutions[PlayerPrefs.GetInt("Resolutions", 1)].sprite = Active;

        ResolutionController.instance.SetRes(i);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
