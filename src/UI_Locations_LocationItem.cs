/*
 * One marker on an area's location map: Setup stores the LocationInfo and its playability, then
 * shows name, icon, lock and earned stars. Click hands this item to
 * UI_Locations.Click_LocationSelect, which reads both fields back.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Locations_LocationItem : MonoBehaviour {
	public Text txt_Name;
	public Image img_Icon;
	public GameObject go_Selected, go_Lock;
	public GameObject[] stars;
	public LocationInfo locationInfo;
	public bool isCanPlay;

	void Start() {
		
	}

	void Update() {
		
	}

	public void Setup(LocationInfo locationInfo_, bool isCanPlay_) {
		locationInfo = locationInfo_;
		isCanPlay = isCanPlay_;

		txt_Name.text = locationInfo.locationData.displayName;
		img_Icon.sprite = locationInfo.locationData.icon;

		go_Lock.SetActive(!isCanPlay);

		for(int i = 0; i < stars.Length; i++) {
			// A star is lit for each index below locationInfo.stars; 2 stars lights indices 0 and
			// 1.
			stars[i].SetActive(i < locationInfo.stars);
		}
	}

	public void Click() {
		UI_Locations.instance.Click_LocationSelect(this);
	}
}
