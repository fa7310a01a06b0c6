/*
 * One row in the area list: Setup binds an AreaInfo, shows its name, price, progress and icon, and
 * toggles buy or play. Play clears the remembered location and opens the area.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Locations_AreaItem : MonoBehaviour {
	public Text txt_Name, txt_Price, txt_Progress;
	public Image img_Icon;
	public GameObject go_Buy, go_Play;

	AreaInfo areaInfo;

	void Start() {
		
	}

	void Update() {
		
	}

	public void Setup(AreaInfo areaInfo_) {
		areaInfo = areaInfo_;

		// Areas priced 0 are marked bought on first display, so play shows instead of buy.
		if(areaInfo.areaData.price_Money == 0 && !areaInfo.isBuyed) {
			areaInfo.SetProgress(true);
		}

		txt_Name.text = areaInfo.areaData.displayName;
		txt_Price.text = "" + areaInfo.areaData.price_Money;
		txt_Progress.text = "" + areaInfo.GetProgressInPercent() + "%";
		img_Icon.sprite = areaInfo.areaData.icon;

		go_Buy.SetActive(!areaInfo.isBuyed);
		go_Play.SetActive(areaInfo.isBuyed);
	}

	public void Click_Buy() {
		areaInfo.Buy();
	}

	public void Click_Play() {
		UI_Locations.instance.locationCurr = null;
		UI_Locations.instance.OpenArea(areaInfo);
	}
}
