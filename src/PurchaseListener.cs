using UnityEngine;
using UnityEngine.Purchasing;

// The game's listener on the store: the coin packs that GameManager.ProductPurchased gives, one product each.
public class PurchaseListener : MonoBehaviour, IStoreListener {

	private static string[] productIds = { "YOUR_COIN_PACK_0_ID", "YOUR_COIN_PACK_1_ID", "YOUR_COIN_PACK_2_ID", "YOUR_COIN_PACK_3_ID" };
	private IStoreController storeController;

	public void Init() {
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		for (int i = 0; i < productIds.Length; i++) {
			builder.AddProduct(productIds[i], ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	public void BuyProduct(int type) {
		storeController.InitiatePurchase(productIds[type]);
	}

	public string GetLocalizedPrice(int type) {
		return storeController.products.WithID(productIds[type]).metadata.localizedPriceString;
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		storeController = controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error) {
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
		GameManager.ProductPurchased(System.Array.IndexOf(productIds, e.purchasedProduct.definition.id));
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
	}
}
