/// <summary>
/// Holds one emoji's saved state (1 selected, else not); GetInfoAsString gives "name,state" text,
/// and the methods that change state save all emojis through PlayerInfo.SaveEmojis unless told not
/// to.
/// </summary>
public class EmojiInfo
{
	public string emojiName;
	public int state;
	public EmojiData emojiData;

	public EmojiInfo(EmojiData emojiData_, int state_)
	{
		emojiData = emojiData_;
		emojiName = emojiData.displayName;
		state = state_;
	}

	public string GetInfoAsString()
	{
		return emojiName + "," + state;
	}

	public void DeleteEmoji(bool isNeedSelectFirst = true, bool isNeedSave = true)
	{
		state = 0;

		if (isNeedSelectFirst) {
			// Falls back to the first emoji so one stays selected.
			PlayerInfo.emojis [0].SelectEmoji (true);
		}
		// With both flags true this saves twice, once inside SelectEmoji.
		if (isNeedSave) {
			PlayerInfo.SaveEmojis ();
		}
	}

	public void SelectEmoji(bool isNeedSave = true)
	{
		state = 1;

		if (isNeedSave) {
			PlayerInfo.SaveEmojis ();
		}
	}

	public bool IsSelected()
	{
		return state == 1;
	}
}
