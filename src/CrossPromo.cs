/*
 * Shows a banner image whose address comes from Unity Remote Settings. The Updated event copies
 * the "url_img" value into url, and Completed starts the download when url is not empty. The
 * downloaded texture becomes the sprite of img. Both handlers are removed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CrossPromo : MonoBehaviour
{
    public Image img;
    public string url = "https://cdn.example/promo/banner.jpg";
    public float Timeout = 0.125f;

    void Start()
    {
        RemoteSettings.Updated += RemoteSettingsUpdated;
        RemoteSettings.Completed += HandleRemoteSettings;
    }

    void OnDestroy()
    {
        RemoteSettings.Updated -= RemoteSettingsUpdated;
        RemoteSettings.Completed -= HandleRemoteSettings;
    }

    void RemoteSettingsUpdated()
    {
        // A missing key gives an empty string, which stops HandleRemoteSettings from downloading.
        url = RemoteSettings.GetString("url_img", string.Empty);
    }
    /// <summary>
    /// Runs when the remote settings have been fetched, after Updated has set the URL, and starts
    /// the download.
    /// </summary>
    void HandleRemoteSettings(bool wasUpdatedFromServer, bool settingsChanged, int serverResponse)
    {
        if (url != string.Empty)
            StartCoroutine(LoadImage());
    }

    IEnumerator LoadImage()
    {
        WWW www = new WWW(url);
        yield return www;

        // The sprite covers the whole texture, with its pivot at the bottom-left corner.
        img.sprite = Sprite.Create(www.texture, new Rect(0,0, www.texture.width, www.texture.height), new Vector2(0, 0));
    }
}
