/*
 * Plays a camera presentation the first time a scene is opened. Start checks a per-scene
 * PlayerPrefs flag and swaps the main camera and canvas for the presentation camera. Update
 * restores them once timer seconds have passed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PresentionLevelController : MonoBehaviour
{
    public GameObject camPresentation;
    public GameObject camMain;

    public GameObject canvas;

    bool presentation;
    public bool force;
    
    void Start()
    {
        string key = SceneManager.GetActiveScene().name + " presentation";

        int keyVal = PlayerPrefs.GetInt(key, 0);

        // The flag is saved at once, so the presentation plays only once per scene name unless
        // force is set.
        if (keyVal == 0 || force)
        {
            PlayerPrefs.SetInt(key, 1);
            PlayerPrefs.Save();

            camMain.SetActive(false);
            canvas.SetActive(false);

            camPresentation.SetActive(true);

            // The level gets the main camera even while its object is inactive.
            LevelController.instance.cam = camMain.GetComponent<Camera>();

            presentation = true;
        }
    }

    public float timer = 15f;

    void Update()
    {
        // The swap back happens on the first frame after timer reaches zero or below.
        if (presentation && timer > 0)
        {
            timer -= Time.deltaTime;

        } else if (presentation)
        {
            presentation = false;

            camMain.SetActive(true);

            canvas.SetActive(true);

            camPresentation.SetActive(false);
        }
    }
}
