/*
 * Fills a quest card from LocationData and shows the finished or failed marker. Click_Continue
 * starts the level timer only on the card's first press.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UI_Quest : MonoBehaviour {

    public Image img;

    public Text txt_desc;
    public Text txt_exp;
    public Text txt_money;

    public GameObject go_Finished;
    public GameObject go_Failed;

    bool isStart = true;

    void Start () {

    }

    void Update () {

    }

    public void Setup(LocationData location, bool isFinished, bool isStart)
    {

        char[] separator = new char[] { '%' };

        string desc = Localisation.instance.GetText(location.quest_Desc);
        string[] parts = Localisation.instance.GetText(location.quest_Desc).Split(separator);

        // A description with one '%' gets the target value in its place. For example, "Collect %
        // keys" with quest_ValMax 5 becomes "Collect 5 keys". Any other count of '%' leaves the
        // text unchanged.
        if (parts.Length == 2)
        {
            desc = parts[0] + location.quest_ValMax.ToString() + parts[1];
        }

        img.sprite = location.quest_Img;

        txt_desc.text = "" + desc;
        txt_exp.text = "" + location.quest_Exp;
        txt_money.text = "" + location.quest_Money;

        // These use the isStart parameter, not the field. The opening brief shows neither marker,
        // and afterwards exactly one shows.
        go_Finished.SetActive(!isStart && isFinished);
        go_Failed.SetActive(!isStart && !isFinished);

        Debug.LogError("Setup: " + (!isStart) + ", " + (!isFinished));
    }

    public void Click_Continue()
    {
        if (isStart)
        {
            LevelController.instance.isTime = true;
        }

        // Later presses leave isTime untouched.
        isStart = false;
    }
}
