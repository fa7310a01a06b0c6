using UnityEngine;

/// <summary>
/// Marks the scene's sun, whose Light Settings.Shadows switches. On start it applies the saved
/// "Shadows" choice (on by default, as in Settings), so scenes without the settings panel follow it.
/// </summary>
public class LightController : MonoBehaviour
{
    void Start()
    {
        GetComponent<Light>().shadows = PlayerPrefs.GetInt("Shadows", 1) == 1 ? LightShadows.Hard : LightShadows.None;
    }
}
