/*
 * Shows a fading trick banner and a reward counter. View stores the current Trick and fades the
 * banner in; once the fade or the timer ends, the trick's stat and reward are saved once and the
 * banner fades out. Separately, UpdateAllReward makes the reward label grow to 1.1 scale and
 * shrink back, and each frame the label shows the car's x distance from the level respawn point.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_RewardedAction : MonoBehaviour
{ 
    public static UI_RewardedAction instance;
    public CanvasGroup canvasGroup;
    public float speedView = 1;
    public Text txt;
    public bool isView;
    public float timer;

    public Text txt_Reward;
    public RectTransform anim_Reward;
    public float animSpeed_Scale = 0.5f;
    public float animSpeed_UnScale = 0.25f;
    public bool isAnimReward;
    Trick trick;

    void Start()
    {
        instance = this;
    }

    void Update()
    {
        if (isView)
        {
            if (trick != null)
            {
                // Truncates to one decimal: 2.37 becomes 23 and then 2.3.
                float stat = (int)(trick.statTemp * 10) / 10f;
                txt.text = trick.GetTypeAsString() + " x" + stat;
            }

            if (canvasGroup.alpha < 1)
            {
                canvasGroup.alpha += Time.deltaTime * speedView;
            }
            else
            {
                // Reaching full opacity ends viewing, so in this same frame the block below saves
                // the trick and starts the fade-out.
                isView = false;
                timer = 1;
            }
        }

        if (!isView)
        {
            if (trick != null)
            {
                trick.SaveStatAndReward();
                trick = null;
            }

            if (canvasGroup.alpha > 0)
            {
                canvasGroup.alpha -= Time.deltaTime * speedView;
            }
        }

        // Bounds the fade-in: View sets 2 seconds, and if they run out before full opacity is
        // reached, viewing stops anyway.
        if (timer > 0)
            timer -= Time.deltaTime;
        else if (isView)
        {
            isView = false;
        }


        if (!isAnimReward)
        {
            // Shrinks at animSpeed_UnScale per second, then snaps to exactly 1 to remove the
            // overshoot of the last step.
            if (anim_Reward.localScale.x > 1)
            {
                anim_Reward.localScale = new Vector3(anim_Reward.localScale.x - animSpeed_UnScale * Time.deltaTime, anim_Reward.localScale.y - animSpeed_UnScale * Time.deltaTime, anim_Reward.localScale.z - animSpeed_UnScale * Time.deltaTime);
            }
            else if (anim_Reward.localScale != Vector3.one)
            {
                anim_Reward.localScale = Vector3.one;
            }
        }

        if (isAnimReward)
        {
            // Grows at animSpeed_Scale per second until x reaches 1.1. At the default 0.5, that
            // takes about 0.2 seconds from scale 1, and the shrink at 0.25 takes about 0.4
            // seconds.
            if (anim_Reward.localScale.x < 1.1f)
            {
                anim_Reward.localScale = new Vector3(anim_Reward.localScale.x + animSpeed_Scale * Time.deltaTime, anim_Reward.localScale.y + animSpeed_Scale * Time.deltaTime, anim_Reward.localScale.z + animSpeed_Scale * Time.deltaTime);
            }else
            {
                isAnimReward = false;
            }
        }
        // The int cast drops the fraction, so 12.8 shows 12; the value is negative when the car is
        // behind the respawn point.
        txt_Reward.text = string.Empty + (int)(RCC_CarControllerV3.instance.gameObject.transform.position.x - LevelController.instance.resp.position.x);
    }

    public void View(Trick trick_)
    {
        // A different trick type saves the previous trick at once and restarts the fade from 0. A
        // trick of the same type just replaces the stored one, with no save here.
        if (trick != null && trick.trickType != trick_.trickType)
        {
            //Если тип трюка изменился, нужно обнулить счетчик
            canvasGroup.alpha = 0;
            trick.SaveStatAndReward();
        }
        trick = trick_;
        isView = true;
        // Each call restarts the 2-second limit on the fade-in.
        timer = 2;
        
    }

    public void UpdateAllReward()
    {
        isAnimReward = true;
    }
}
