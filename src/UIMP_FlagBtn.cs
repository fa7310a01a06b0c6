/*
 * A flag picker button. Setup shows the flag, locks it when the car's inventory lacks it, and
 * marks it when it is the current flag. Click reports back to UIMP_MainMenu.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMP_FlagBtn : MonoBehaviour
{
	public FlagData flagData;
	public Image img_Flag;
	public GameObject go_Lock;
	public GameObject go_Selected;
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}

	public void Setup(CarInfo carInfo, FlagData flagData_)
	{
		flagData = flagData_;
		img_Flag.sprite = flagData.icon;
		go_Lock.SetActive(!carInfo.flags_inventory.Contains(flagData));
		go_Selected.SetActive(carInfo.flag_curr == flagData);
	}

	public void Click()
	{
		UIMP_MainMenu.instance.Click_Flag_Select(this);
	}
}
