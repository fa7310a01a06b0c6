/*
 * One list entry shared by the driver, animation and emoji pickers. Each Setup overload stores its
 * data asset, looks up the player's matching record by display name, and draws the icon, name and
 * markers. Click passes the item itself to UIMP_Driver.instance, which can read whichever data and
 * info pair was filled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMP_DriverItem : MonoBehaviour
{
	public Image img_Icon;
	public Text txt_Name;
	public GameObject go_Selected;
	public GameObject go_Lock;
	public GameObject go_SelectedBtn;
	public DriverData driverData;
	public DriverInfo driverInfo;
	public AnimationData animationData;
	public AnimationInfo animationInfo;
	public EmojiData emojiData;
	public EmojiInfo emojiInfo;
	
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}

	/// <summary>
	/// A missing record means the player lacks the entry. The lock then shows and the selected
	/// marker stays off, because IsSelected is only asked of a record that was found.
	/// </summary>
	public void Setup(DriverData driverData_)
	{
		driverData = driverData_;
		driverInfo = PlayerInfo.GetDriver(driverData.displayName);
		img_Icon.sprite = driverData.icon;
		txt_Name.text = driverData.displayName;
		go_Selected.SetActive(driverInfo != null && driverInfo.IsSelected());
		go_Lock.SetActive(driverInfo == null);
	}
	public void Setup(AnimationData animationData_)
	{
		animationData = animationData_;
		animationInfo = PlayerInfo.GetAnimation(animationData.displayName);
		img_Icon.sprite = animationData.icon;
		txt_Name.text = animationData.displayName;
		go_Selected.SetActive(animationInfo != null && animationInfo.IsSelected());
		go_Lock.SetActive(animationInfo == null);
	}
	public void Setup(EmojiData emojiData_)
	{
		emojiData = emojiData_;
		emojiInfo = PlayerInfo.GetEmoji(emojiData.displayName);
		img_Icon.sprite = emojiData.icon;
		txt_Name.text = emojiData.displayName;
		go_Selected.SetActive(emojiInfo != null && emojiInfo.IsSelected());
		go_Lock.SetActive(emojiInfo == null);
	}

	public void Click()
	{
		UIMP_Driver.instance.Click(this);
	}
}
