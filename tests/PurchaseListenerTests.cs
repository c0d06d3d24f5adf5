/*
 * Checks that PurchaseListener changes coins and the ad setting only when a purchase is paid. A
 * paid product 1 credits 13750 coins and turns showAd off, and ReadUserInfo keeps it off.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PurchaseListenerTests : Fresh
{
	static PurchaseListener Store()
	{
		PurchaseListener listener = new GameObject("SceneManager").AddComponent<PurchaseListener>();
		listener.Init();
		return listener;
	}

	[Fact]
	public void ADeclinedPurchaseChangesNothing()
	{
		// UnityPurchasing.pays is left unset here, so the purchase is declined.
		Store().BuyProduct(2);
		Assert.Equal(0, GameManager.GetCoin());
		Assert.True(GameManager.showAd);
		Assert.Equal(0, PlayerPrefs.GetInt("removeAd"));
	}

	[Fact]
	public void APaidPackGivesItsCoinsAndTurnsInterstitialsOff()
	{
		UnityPurchasing.pays = true;
		Store().BuyProduct(1);
		Assert.Equal(13750, GameManager.GetCoin());
		Assert.False(GameManager.showAd);
		GameManager.ReadUserInfo();
		Assert.False(GameManager.showAd);
	}
}
