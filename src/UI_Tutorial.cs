/*
 * Shows the tutorial's instruction panels and its death panel. The steps array is addressed from
 * 1: SetStep(n) hides the others and activates steps[n - 1]. Panel 4 also shows the variant
 * matching MobileInputController's type. Start and Click both feed back into
 * TutorialController.NextStep.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UI_Tutorial : MonoBehaviour
{
    public static UI_Tutorial instance;
    public GameObject[] steps;
    public GameObject step4_Type1;
    public GameObject step4_Type2;
    public GameObject stepDead;

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        if (TutorialController.instance && TutorialController.instance.isCanTutor())
        {
            // A level whose tutorial flag is unset advances the tutorial one step as soon as this
            // UI starts.
            if (PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + " tutorial", 0) == 0)
            {
                TutorialController.instance.NextStep();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    public void SetStep(int step)
    {
        Clear();
        steps[step - 1].SetActive(true);

        if(step == 4)
        {
            // Input types other than 1 and 2 show neither variant.
            step4_Type1.SetActive(MobileInputController.instance.type == 1);
            step4_Type2.SetActive(MobileInputController.instance.type == 2);
        }
    }

    public void Clear()
    {
        // Only the numbered panels are hidden; stepDead is left as it is.
        for (int i = 0; i < steps.Length; i++) 
        {
            steps[i].SetActive(false);
        }
    }

    public void SetDead()
    {
        Clear();
        stepDead.SetActive(true);
    }

    public void Click()
    {
        stepDead.SetActive(false);

        TutorialController.instance.NextStep();
    }
}
