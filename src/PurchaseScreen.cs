using UnityEngine;
using UnityEngine.UI;

// The shop panel: one button for each coin pack, bought through the PurchaseListener.
public class PurchaseScreen : MonoBehaviour {

	public Button[] packButtons;
	private PurchaseListener purchaseListener;

	void Awake() {
		purchaseListener = GameObject.FindWithTag("SceneManager").GetComponent<PurchaseListener>();
		for (var i=0; i<packButtons.Length; i++) {
			var j = i;
			packButtons[i].onClick.AddListener(() => {purchaseListener.BuyProduct(j);});
		}
	}

	// Writes each pack's price, as the store gives it, on its button.
	public void SetButtonTexts() {
		for (var i=0; i<packButtons.Length; i++) {
			packButtons[i].transform.GetChild(0).GetComponent<Text>().text = purchaseListener.GetLocalizedPrice(i);
		}
	}
}
