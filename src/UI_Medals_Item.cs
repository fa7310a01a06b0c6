/*
 * Fills one medal row from a MedalData, computing progress as the trick value from TrickDetect
 * divided by valMax.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Medals_Item : MonoBehaviour
{
    public Image img_Icon;
    public Text txt_Name;
    public Text txt_Desc;
    public Text txt_exp;
    public Text txt_money;  
    public Image img_Progress;
    public GameObject go_Finished;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Setup(MedalData medalData)
    {
        img_Icon.sprite = medalData.icon;
        txt_Name.text = medalData.displayName;
        txt_Desc.text = medalData.displayDesc;

        txt_exp.text = "" + medalData.reward_Exp;
        txt_money.text = "" + medalData.reward_Money;

        float progress = TrickDetect.instance.GetProgress(medalData.trick);
        
        // A ratio of 1 or more counts as finished: progress 30 against valMax 20 gives 1.5, a full
        // bar and the finished marker.
        img_Progress.fillAmount = progress / medalData.valMax;

        go_Finished.SetActive((progress / medalData.valMax) >= 1);
    }
}
