/*
 * Confirmation popup for a coin purchase. Show fills in the coin sprite, the coin and diamond
 * texts and the purchase callback; the purchase button runs that callback and closes, and cancel
 * only closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICoinPurchasePopup : MonoBehaviour {

    [SerializeField]
    private Image coinImg;

    [SerializeField]
    private Text coinCount;

    [SerializeField]
    private Text diaCount;

    [SerializeField]
    private Sprite[] coinImgSprites;

    System.Action onPurchase;

    public void Show(bool show, int index, string coinCnt, string diaCnt, System.Action purchase = null) {

        // When hiding, the texts and the stored callback are left unchanged; when showing, index
        // must be within coinImgSprites.
        if (show)
        {
            coinImg.sprite = coinImgSprites[index];

            coinCount.text = coinCnt;       
            diaCount.text = diaCnt;

            onPurchase = purchase;
        }

        this.gameObject.SetActive(show);
    }

    public void OnClickPurchaseButton() {

        if (this.onPurchase != null)
            onPurchase();

        this.gameObject.SetActive(false);
    }

    public void OnClickCancelButton() {
        this.gameObject.SetActive(false);
    }
}
