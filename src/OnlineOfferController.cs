/*
 * Shows an offer for the ONLINE product on every second enable unless that product already has a
 * receipt, always refreshes the price label, and counts enables in PlayerPrefs.
 */
using UnityEngine;

public class OnlineOfferController : MonoBehaviour
{
    public GameObject window;
    public GameObject window2;
    public UnityEngine.UI.Text price ;

    public EMOpenCloseMotion motion;

    private void OnEnable()
    {
        int count = PlayerPrefs.GetInt("countOpenMP",1);

        // The count defaults to 1, so the first enable skips the offer and the second shows it.
        if(count%2 == 0 && !IAPManager.instance.controller.products.WithID("ONLINE").hasReceipt){

            window.SetActive(true);
            window2.SetActive(true);
            
            motion.Open("Motionacb7c");
        }

        price.text = IAPManager.instance.GetPriceID("ONLINE");

        // The count rises after the parity check, so the offer alternates; saving keeps that
        // alternation across app restarts.
        count ++;
        PlayerPrefs.SetInt("countOpenMP",count);
        PlayerPrefs.Save();
      
    }

    public void BuyPack(){
         IAPManager.instance.OnPurchaseClicked("ONLINE");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
