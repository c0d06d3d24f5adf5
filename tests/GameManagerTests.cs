/*
 * Checks that GameManager keeps coins, upgrades, records, characters and settings in PlayerPrefs.
 * Each test starts from an empty first-run file through Fresh, changes some state through
 * GameManager, and then often calls ReadUserInfo. Values asserted after that call must have been
 * written and read back, not just held in memory.
 */
using UnityEngine;
using Xunit;

public class GameManagerTests : Fresh
{
	[Fact]
	public void FirstRunDefaultsAreKeptAndReadBack()
	{
		Assert.True(GameManager.GetPurchased((int)GameManager.CHARACTER.ELEPHANT));
		Assert.Equal("elephant", GameManager.GetCharacterSelectionString());
		Assert.Equal(0, GameManager.GetCoin());
		// The upgrade string holds one digit per upgrade, six in all; the tests below show FOOD as
		// the fourth digit and ENERGY as the third.
		Assert.Equal("000000", PlayerPrefs.GetString("UpgradeLevel"));
		Assert.True(GameManager.IsSoundOn() && GameManager.IsMusicOn() && GameManager.showAd);

		GameManager.IncreaseCoinBy(300);
		GameManager.SetCharacterSelection(0);
		GameManager.InvertMusicOn();
		// Reloads everything from PlayerPrefs, so the checks below prove the coins, the character
		// (0 reads back as "bat") and the music switch were saved; sound was not touched and stays
		// on.
		GameManager.ReadUserInfo();
		Assert.Equal(300, GameManager.GetCoin());
		Assert.Equal("bat", GameManager.GetCharacterSelectionString());
		Assert.False(GameManager.IsMusicOn());
		Assert.True(GameManager.IsSoundOn());
	}

	[Fact]
	public void AnUpgradeSpendsItsPriceAndRaisesTheLevel()
	{
		GameManager.IncreaseCoinBy(100);
		GameManager.Upgrade(GameManager.UPGRADE.FOOD, 10);
		// A price of 10 out of 100 coins leaves 90, and the level string gains a 1 in FOOD's
		// place.
		Assert.Equal(90, GameManager.GetCoin());
		Assert.Equal(1, GameManager.GetUpgradeLevel(GameManager.UPGRADE.FOOD));
		Assert.Equal(12, GameManager.GetUpgradeValue(GameManager.UPGRADE.FOOD));
		Assert.Equal("000100", PlayerPrefs.GetString("UpgradeLevel"));
		GameManager.ReadUserInfo();
		Assert.Equal(1, GameManager.GetUpgradeLevel((int)GameManager.UPGRADE.FOOD));
	}

	[Fact]
	public void ACoinIsWorthTheCoinValueUpgrade()
	{
		GameManager.collectedCoins = 0;
		// Worked through: this coin adds 1 (1), the grant adds 10 (11), and the upgrade costs 10
		// (1). After COIN_VALUE reaches level 1, the next coin adds 2, giving 3 coins.
		// collectedCoins also ends at 3, so the grant of 10 was not counted there.
		GameManager.IncreaseCoinByOne();
		GameManager.IncreaseCoinBy(10);
		GameManager.Upgrade(GameManager.UPGRADE.COIN_VALUE, 10);
		GameManager.IncreaseCoinByOne();
		Assert.Equal(3, GameManager.collectedCoins);
		Assert.Equal(3, GameManager.GetCoin());
	}

	[Fact]
	public void TheRecordMovesOnlyWhenBeatenAndEachCharacterKeepsItsBest()
	{
		GameManager.SetRecord(50);
		// A lower score leaves the record at 50, and the elephant, still selected, keeps 50 as its
		// best.
		GameManager.SetRecord(30);
		Assert.Equal(50, GameManager.GetRecord());
		Assert.Equal(50, GameManager.GetBestOfCharacter((int)GameManager.CHARACTER.ELEPHANT));

		GameManager.PurchaseCharacter(0);
		GameManager.SetCharacterSelection(0);
		// With the bat selected, 40 becomes the bat's best, while the overall record stays 50
		// because it was not beaten.
		GameManager.SetRecord(40);
		Assert.Equal(50, GameManager.GetRecord());
		Assert.Equal(40, GameManager.GetBestOfCharacter(0));
		GameManager.ReadUserInfo();
		Assert.Equal(50, GameManager.GetRecord());
	}

	[Fact]
	public void BuyingACharacterSpendsCoinsAndIsKept()
	{
		GameManager.IncreaseCoinBy(3000);
		GameManager.PurchaseCharacter((int)GameManager.CHARACTER.PENGUIN);
		GameManager.ReadUserInfo();
		// 3000 less the penguin's price leaves 500, so that price is 2500. Elephant and penguin
		// make two owned characters, so a need of 2 is met and 3 is not.
		Assert.Equal(500, GameManager.GetCoin());
		Assert.True(GameManager.GetPurchased((int)GameManager.CHARACTER.PENGUIN));
		Assert.True(GameManager.IsPurchasedCharacterCountEnough(2));
		Assert.False(GameManager.IsPurchasedCharacterCountEnough(3));
	}

	[Fact]
	public void UpgradeLevelForNeedsEveryUpgradeAtTheLevel()
	{
		Assert.True(GameManager.GetUpgradeLevelFor(0));
		for (int i = 0; i < 5; i++)
			GameManager.Upgrade((GameManager.UPGRADE)i, 0);
		// Levels 0 to 4 are raised at no cost, but level 1 is not reached until the sixth upgrade,
		// FAST_CHANCE, is raised too. Level 2 still fails after that.
		Assert.False(GameManager.GetUpgradeLevelFor(1));
		GameManager.Upgrade(GameManager.UPGRADE.FAST_CHANCE, 0);
		Assert.True(GameManager.GetUpgradeLevelFor(1));
		Assert.False(GameManager.GetUpgradeLevelFor(2));
	}
}
