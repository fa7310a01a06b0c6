/*
 * Builds the car's wheels at startup. A copy of the wheel prefab goes under each mount point,
 * scaled by s, and shows the disk and tire whose indices were saved under this object's name, with
 * 0 as the default.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class WheelsTiresCarController : MonoBehaviour {
    public Transform[] wheels;
    public Transform[] wheelsLeft;

    public GameObject wheel;

    public float s;

    public static WheelsTiresCarController instance;

    void Start () {
        instance = this;
        int diskIndex = ObscuredPrefs.GetInt(gameObject.name + "disk", 0);
        int tireIndex = ObscuredPrefs.GetInt(gameObject.name + "tire", 0);
        foreach (Transform w in wheels)
        {
            var _wheel = Instantiate(wheel, w.position, w.rotation);
            _wheel.transform.parent = w;
            // Mounts in wheels turn -90 on Y and those in wheelsLeft turn 90, mirroring the model
            // between the two sides.
            _wheel.transform.localEulerAngles = new Vector3(0, -90f, 0);
            _wheel.transform.localScale = new Vector3(s, s, s);
            var diskTire = _wheel.GetComponent<DiskTire>();
            // Disks are optional and are skipped when the prefab has none; tires are always
            // enabled, so the saved index must be within both arrays.
            if (diskTire.disks.Length > 0)
                diskTire.disks[diskIndex].SetActive(true);
            diskTire.tires[tireIndex].SetActive(true);
        }
        foreach (Transform wl in wheelsLeft)
        {
            var _wheel = Instantiate(wheel, wl.position, wl.rotation);
            _wheel.transform.parent = wl;
            _wheel.transform.localEulerAngles = new Vector3(0, 90, 0);
            _wheel.transform.localScale = new Vector3(s, s, s);
            var diskTire = _wheel.GetComponent<DiskTire>();
            if (diskTire.disks.Length > 0)
                diskTire.disks[diskIndex].SetActive(true);
            diskTire.tires[tireIndex].SetActive(true);
        }
    }

    public void Set() {
    }

    void Update () {
		
	}
}
