/*
 * Fills the disk and tire shop lists for the current car each time the window is enabled. Old rows
 * are destroyed first. Then, if a WheelsTiresCarController exists, each disk and each tire of its
 * wheel prefab gets a row with an icon, index, type (0 disk, 1 tire) and price. A list with no
 * entries is hidden, and without a car controller the lists are only cleared.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class WindowDiskTireController : MonoBehaviour
{
    public ItemListWheelsTires item;

    public RectTransform listDisk;
    public RectTransform listTires;

    private void OnEnable()
    {
        if (WheelsTiresCarController.instance) {
            var items = listDisk.GetComponentsInChildren<ItemListWheelsTires>();

            foreach (ItemListWheelsTires row in items)
            {
                // Destroy takes effect after the current frame, so old and new rows briefly exist
                // together under the list.
                Destroy(row.gameObject);
            }

            items = listTires.GetComponentsInChildren<ItemListWheelsTires>();

            foreach (ItemListWheelsTires row in items)
            {
                Destroy(row.gameObject);
            }

            // Options come from the prefab's DiskTire, so iconsDisks and iconsTires must be at
            // least as long as disks and tires.
            var diskTires = WheelsTiresCarController.instance.wheel.GetComponent<DiskTire>();

            if (diskTires.disks.Length == 0) {                
                listDisk.gameObject.SetActive(false);
            }
            else {
                listDisk.gameObject.SetActive(true);
                for (int i = 0; i < diskTires.disks.Length; i++) {
                    var it = Instantiate<ItemListWheelsTires>(item, listDisk);
                    it.icon.sprite = diskTires.iconsDisks[i];
                    it.count = i;
                    it.type = 0;
                    // Disk prices rise by 1500 per index: index 0 costs 1500 and index 2 costs
                    // 4500; tires below rise in steps of 1000.
                    it.price = (i+1) * 1500;
                    it.priceText.text = string.Empty + it.price;
                    Debug.Log(RCC_CarControllerV3.instance.gameObject.name + "diskOpen" + i);
                    // Purchase flags are keyed by the RCC car's object name plus "diskOpen" and
                    // the index; a bought option has its buy button hidden.
                    if (ObscuredPrefs.GetBool(RCC_CarControllerV3.instance.gameObject.name + "diskOpen" + i))
                    {
                        it.buttonBuy.SetActive(false);
                    }
                    // The first disk and the first tire are always treated as owned.
                    if(i == 0)it.buttonBuy.SetActive(false);
                }
            }

            if (diskTires.tires.Length == 0)
            {
                listTires.gameObject.SetActive(false);
            }
            else
            {
                listTires.gameObject.SetActive(true);
                for (int i = 0; i < diskTires.tires.Length; i++)
                {
                    var it = Instantiate<ItemListWheelsTires>(item, listTires);
                    it.icon.sprite = diskTires.iconsTires[i];
                    it.count = i;
                    it.type = 1;
                    it.price = (i + 1) * 1000;
                    it.priceText.text = string.Empty + it.price;
                    if (ObscuredPrefs.GetBool(RCC_CarControllerV3.instance.gameObject.name + "tireOpen" + i))
                    {
                        it.buttonBuy.SetActive(false);
                    }
                    if (i == 0) it.buttonBuy.SetActive(false);
                }
            }

        } else {
            var items = listDisk.GetComponentsInChildren<ItemListWheelsTires>();

            foreach (ItemListWheelsTires row in items)
            {
                Destroy(row.gameObject);
            }

            items = listTires.GetComponentsInChildren<ItemListWheelsTires>();

            foreach (ItemListWheelsTires row in items)
            {
                Destroy(row.gameObject);
            }
        }
    }

    void Update () {
		
	}
}
