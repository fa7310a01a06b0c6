/*
 * Shows a new-version notice. On each enable the content is hidden while a coroutine downloads the
 * image from PlayfabController's URL. Once the download finishes, the image becomes the sprite and
 * Setup reveals the content with a description chosen by the saved language. Click opens
 * url_Android.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UI_NewVersion : MonoBehaviour
{
    public GameObject go;

    public Image img;
    public Text txt;

    public string url_Android;
    public string url_IOS;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnEnable()
    {
        go.SetActive(false);
        StartCoroutine(LoadImage());
    }

    private void Setup()
    {
        go.SetActive(true);
        // Only "en" and "ru" set the text; any other saved language leaves the label's current
        // text unchanged.
        string lang = PlayerPrefs.GetString("lang", "en");
        if (lang == "en")
        {  txt.text = PlayfabController.instance.newVersion_DescENG;
        }

        if (lang == "ru")
        {
            txt.text = PlayfabController.instance.newVersion_DescRU;
        }
    }

    public void Click()
    {
        Application.OpenURL(url_Android);
    }

    IEnumerator LoadImage()
    {
        WWW www = new WWW(PlayfabController.instance.newVersion_ImageURL);
        yield return www;
        Texture2D texture = new Texture2D(www.texture.width, www.texture.height, TextureFormat.RGB24, false);
        www.LoadImageIntoTexture(texture);

        // The sprite covers the whole downloaded texture, with its pivot at the bottom-left
        // corner.
        img.sprite = Sprite.Create(texture, new Rect(0f, 0f, www.texture.width, www.texture.height), new Vector2(0f, 0f));

        Setup();
    }
}
