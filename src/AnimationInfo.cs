/*
 * Holds one animation's selection state and persists every change through
 * PlayerInfo.SaveAnimations; GetInfoAsString writes it as the display name, a comma and the state.
 */
using UnityEngine;

public class AnimationInfo
{
    public AnimationInfo(AnimationData animationData_, int state_)
    {
        animationData = animationData_;
        animationName = animationData.displayName;
        state = state_;
    }

    public string GetInfoAsString()
    {
        string info = string.Empty;
        info += animationName;
        info += "," + state;
        return info;
    }

    /// <summary>
    /// The reset to 0 comes before PlayerInfo.animations[0] is selected, so deleting that first
    /// entry ends with it selected again; the inner call passes true and saves on its own.
    /// </summary>
    public void DeleteAnimation(bool isNeedSelectFirst = true, bool isNeedSave = true)
    {
        state = 0;

        if (isNeedSelectFirst)
            PlayerInfo.animations[0].SelectAnimation(true); // по умолч. выбираем первую анимацию

        if (isNeedSave)
            PlayerInfo.SaveAnimations();
    }

    public void SelectAnimation(bool isNeedSave = true)
    {
        // Analytics fire only when this entry is not already the current one; only this entry's
        // state changes here, other entries are left as they are.
        if (PlayerInfo.GetAnimationCurrent() != this)
        {
            if (AnalyticEvents.instance)
                AnalyticEvents.instance.MP_VisUpgrade("animation");
        }

        state = 1;

        if (isNeedSave)
            PlayerInfo.SaveAnimations();
    }

    public bool IsSelected()
    {
        if (state == 1)
            return true;
        return false;
    }

    public string animationName;
    public int state;       // 0 - доступна, 1 - выбрана, 2 - недоступна

    public AnimationData animationData;
}
