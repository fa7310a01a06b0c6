/*
 * Counts down from 7 seconds each time the panel is enabled, shows the seconds left, reveals
 * btnNot below 4 and hides the panel below 0; in the scene "level_4" the panel hides itself at
 * once.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UI_WinGoCheckPointController : MonoBehaviour
{
    public GameObject btnNot;

    public Text timerText;
    private bool isCounting;
    private float timer = 10f;

    private void OnEnable()
    {
        if (SceneManager.GetActiveScene().name == "level_4")
        {
            isCounting = false;
            gameObject.SetActive(false);
            return;
        }
        btnNot.SetActive(false);
        timer = 7f;
        isCounting = true;
    }

    private void Update()
    {
        if (isCounting && timer > 0)
        {
            timer -= Time.deltaTime;
            // CeilToInt rounds up, so 3.2 s left shows as 4.
            timerText.text = string.Empty + Mathf.CeilToInt(timer);
        }
        if (isCounting && timer < 4)
        {
            btnNot.SetActive(true);
        }
        if (isCounting && timer < 0)
        {
            isCounting = false;
            gameObject.SetActive(false);
        }
    }
}
