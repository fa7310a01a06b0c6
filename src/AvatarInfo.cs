/*
 * Holds one avatar's state and persists changes through PlayerInfo.SaveAvatars; GetInfoAsString
 * gives the display name, a comma and the state, so a selected avatar ends in ",1".
 */
using UnityEngine;

public class AvatarInfo
{
    public AvatarInfo(AvatarData avatarData_, int state_)
    {
        avatarData = avatarData_;
        avatarName = avatarData.displayName;
        state = state_;
    }

    public string GetInfoAsString()
    {
        string info = string.Empty;
        info += avatarName;
        info += "," + state;
        return info;
    }

    /// <summary>
    /// Deleting PlayerInfo.avatars[0] itself ends with it selected again, because the reset to 0
    /// happens before that entry is selected.
    /// </summary>
    public void DeleteAvatar(bool isNeedSelectFirst = true, bool isNeedSave = true)
    {
        state = 0;

        if (isNeedSelectFirst)
            PlayerInfo.avatars[0].SelectAvatar(true); // по умолч. выбираем первый аватар

        if (isNeedSave)
            PlayerInfo.SaveAvatars();
    }

    /// <summary>
    /// Sets only this entry's state and sends no analytics event.
    /// </summary>
    public void SelectAvatar(bool isNeedSave = true)
    {
        state = 1;

        if (isNeedSave)
            PlayerInfo.SaveAvatars();
    }

    public bool IsSelected()
    {
        if (state == 1)
            return true;
        return false;
    }

    public string avatarName;
    public int state;       // 0 - доступна, 1 - выбрана, 2 - недоступна

    public AvatarData avatarData;
}
