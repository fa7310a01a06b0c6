/*
 * Fills the shop screen each time it is enabled, with real-money prices and gold amounts from
 * IAPManager, and handles exchanging gold for coins stored through ObscuredPrefs. The code assumes
 * five packs, so each array needs at least five elements. Purchases for real money are handed to
 * IAPManager by ID.
 */
using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;

public class ShopController : MonoBehaviour {

    public Text[] prices;
	public Text[] textCountGold;
    public ObscuredInt[] countGold;
    public Text[] priceCoinText;
    public Text[] countCoinsText;
	 public Text desc;
    public ObscuredInt koefGoldToCoin=10;

	public GameObject winBuyed;

	public static ShopController instance;



	void OnEnable () 
	{
		instance=this;
		prices[0].text=IAPManager.instance.GetPriceID("SMALL");
		prices[1].text=IAPManager.instance.GetPriceID("NORMAL");
		prices[2].text=IAPManager.instance.GetPriceID("MEDIUM");
		prices[3].text=IAPManager.instance.GetPriceID("BIG");
		prices[4].text=IAPManager.instance.GetPriceID("EPIC");

        for (int i = 0; i < 5; i++)
        {
            textCountGold[i].text = "" + IAPManager.instance.countGold[i];

            // The coin amount grows with the pack index. For example, countGold=100, koef=10 and
            // i=2 give 100*10 + 100*2 = 1200 coins.
            countCoinsText[i].text = "" + (countGold[i] * koefGoldToCoin + countGold[i] * i);
            priceCoinText[i].text = "" + countGold[i];
        }

    winBuyed.SetActive(false);
	}

	public void clickBuy(string ID){

		IAPManager.instance.OnPurchaseClicked(ID);
	}

    public void clickBuyCoins(int i)
    {
        ObscuredInt gold = ObscuredPrefs.GetInt("MP_gold", 0);
        ObscuredInt money = ObscuredPrefs.GetInt("MP_money", 0);

        // Gold is spent only when the balance covers the pack. Otherwise nothing is stored, but
        // the player info and text are still refreshed.
        if (gold >= countGold[i])
        {
            ObscuredPrefs.SetInt("MP_gold", gold - countGold[i]);
            ObscuredPrefs.SetInt("MP_money", money + countGold[i] * koefGoldToCoin + countGold[i]*i);
            ObscuredPrefs.Save();

        }
        Debug.LogError("clickBuyCoins");
        // The player data is reloaded and the garage counter redrawn after every click.
        PlayerInfo.Load(string.Empty);
        UI_Garage_controller.instance.UpdateMPText();
    }
}
