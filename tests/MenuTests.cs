/*
 * Drives the menu through the Play harness. Tests reach the menu with Menu() or by ending a run,
 * then press buttons and swipes with Host.Run and let frames pass with Host.Frames. They check the
 * screen text, labels, PlayerPrefs, GameManager and the captured output of the stubbed services.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
	/// <summary>
	/// Looked up on every use by its clone name, since Instantiate appends "(Clone)". Find only
	/// returns active objects, so this is null once the menu is gone.
	/// </summary>
	static MenuScreenScript MenuScreen { get { return GameObject.Find("MenuScreen(Clone)").GetComponent<MenuScreenScript>(); } }
	static MissionScript Missions { get { return GameObject.FindWithTag("SceneManager").GetComponent<MissionScript>(); } }

	[Fact]
	public void BackToTheMenuReportsTheScoreChecksMissionsAndShowsTheRun()
	{
		Start();
		Clear(3);
		// Three clear steps and then a gap: the death text checked below shows that the next hop
		// ends the run with a fall.
		Gap(1);
		// Set directly so the reported score, the tomb score and the best value all read a known
		// 150.
		Game.score = 150;
		Host.Run("tap");
		Host.Frames(Hop + 5);
		Host.Run("click MenuButton");
		Host.Frames(25);
		Assert.Contains("Social.ReportScore: 150 to YOUR_LEADERBOARD_ID", output.ToString());
		Assert.True(Missions.rewardClaimable);
		// Ending the run made the first mission's reward claimable, and the Missions button's
		// label turned red to show it.
		Assert.Equal(new Color(1, 0, 0), GameObject.Find("MissionsButton").transform.GetChild(0).GetComponent<Text>().color);
		Assert.Contains("DeathCause: Oops! | <size=20>TIP:Just.. Don't fall, okay?</size>", Screen);
		Assert.Contains("TombScore: 150", Screen);
		Assert.Contains("TombCharacter: elephant", Screen);
		Assert.Contains("BestCoins: 150 | 0", Screen);
		Assert.Null(GameObject.Find("Runner"));
	}

	[Fact]
	public void PanelButtonsAndAFlickMoveBetweenPanels()
	{
		Menu();
		Host.Run("click MissionsButton");
		Host.Frames(15);
		// anchorMin.x tells which panel is in view: -1 shows PlayButton and the Missions button
		// moves to -2. A swipe right adds 1 and each swipe left takes 1, so two lefts from -1
		// reach -3. Three decimals allow for the slide.
		Assert.Equal(-2, MenuScreen.panel.anchorMin.x, 3);
		Assert.DoesNotContain("[PlayButton]", Screen);
		Host.Run("swipe right");
		Host.Frames(15);
		Assert.Equal(-1, MenuScreen.panel.anchorMin.x, 3);
		Assert.Contains("[PlayButton]", Screen);
		Host.Run("swipe left");
		Host.Run("swipe left");
		Host.Frames(15);
		Assert.Equal(-3, MenuScreen.panel.anchorMin.x, 3);
	}

	[Fact]
	public void PlayAgainStartsANewRun()
	{
		Menu();
		Host.Run("click PlayButton");
		Host.Frames(2);
		Assert.Null(GameObject.Find("MenuScreen(Clone)"));
		Assert.Equal(GameScene.GAME_STATE.START, Game.gameState);
		Assert.Contains("ScoreText: 1", Screen);
		Clear(3);
		Host.Run("tap");
		Host.Frames(Hop);
		Assert.Contains("ScoreText: 2", Screen);
	}

	[Fact]
	public void UpgradesCostMoreEachLevelUpToMax()
	{
		Menu();
		Host.Run("click UpgradesButton");
		Host.Run("click EnergyUpgrade");
		Assert.Contains("MessageText: NOT ENOUGH COINS. BUY SOME IN THE SHOP?", Screen);
		Host.Run("click YesButton");
		Host.Frames(15);
		// Answering yes to the shop offer slides to the panel at 2.
		Assert.Equal(2, MenuScreen.panel.anchorMin.x, 3);
		Assert.DoesNotContain("MessageText", Screen);

		GameManager.IncreaseCoinBy(10000);
		Assert.Equal("10", Label("EnergyUpgrade"));
		Host.Run("click EnergyUpgrade");
		Assert.Equal(9990, GameManager.GetCoin());
		Assert.Equal("50", Label("EnergyUpgrade"));
		Assert.Equal("ENERGY (100->150)", Label("EnergyTitle"));
		Assert.Equal("COIN CHANCE (15%->17%)", Label("CoinChanceTitle"));
		for (int i = 0; i < 5; i++)
			Host.Run("click EnergyUpgrade");
		// Each level costs five times the last (10, 50, 250, 1250, 6250), so the coins end at
		// 2190. The sixth click, at MAX, takes nothing, and ENERGY's digit reads 5.
		Assert.Equal(10000 - 10 - 50 - 250 - 1250 - 6250, GameManager.GetCoin());
		Assert.Equal("MAX", Label("EnergyUpgrade"));
		Assert.Equal("ENERGY (300)", Label("EnergyTitle"));
		Assert.Equal("005000", PlayerPrefs.GetString("UpgradeLevel"));
	}

	[Fact]
	public void AClaimPaysTheRewardAndMovesToTheNextMission()
	{
		// Setting rewardClaimable equal to the stored mission index, 0 here and 25 below, makes
		// that mission's reward claimable.
		PlayerPrefs.SetInt("rewardClaimable", 0);
		Menu();
		Host.Run("click MissionsButton");
		Host.Run("click ClaimButton");
		Assert.Equal(50, GameManager.GetCoin());
		Assert.Equal(1, Missions.GetMissionIndex());
		Assert.Contains("Header: MISSIONS | <size=20>(Score x1.05)</size>", Screen);
		Assert.False(GameObject.Find("ClaimButton").GetComponent<Button>().interactable);

		PlayerPrefs.SetInt("missionIndex", 25);
		PlayerPrefs.SetInt("rewardClaimable", 25);
		Menu();
		Host.Run("click ClaimButton");
		// Coins carry over within the test: 50 from the first claim plus 2500 for mission 25 make
		// 2550. After that claim the list reads completed and the claim button is gone.
		Assert.Equal(2550, GameManager.GetCoin());
		Assert.Contains("COMPLETED!", Screen);
		Assert.DoesNotContain("[ClaimButton]", Screen);
	}

	[Fact]
	public void SoundAndMusicTurnOffAndOnAndAreKept()
	{
		Menu();
		Host.Run("click SoundButton");
		Assert.Equal("OFF", Label("SoundButton"));
		Assert.False(GameManager.IsSoundOn());
		Assert.Equal(0, PlayerPrefs.GetInt("soundOn"));
		AudioSource music = GameObject.FindWithTag("Music").GetComponent<AudioSource>();
		Host.Run("click MusicButton");
		// The music switch stops and restarts the AudioSource tagged Music, not just the saved
		// flag.
		Assert.False(music.isPlaying);
		Assert.Equal(0, PlayerPrefs.GetInt("musicOn"));
		Host.Run("click MusicButton");
		Assert.True(music.isPlaying);
		Assert.Equal("ON", Label("MusicButton"));
		Assert.Equal(1, PlayerPrefs.GetInt("musicOn"));
	}

	[Fact]
	public void TheLeaderboardButtonShowsTheBoard()
	{
		Menu();
		Host.Run("click LeaderboardButton");
		Assert.Contains("PlayGames leaderboard shown: YOUR_LEADERBOARD_ID", output.ToString());
	}

	[Fact]
	public void EveryFifthPlayShowsAnInterstitialWhileAdsAreOn()
	{
		PlayerPrefs.SetInt("playCount", 3);
		Menu();
		// With 3 plays stored, the first menu shows no ad, while returning to the menu after one
		// more play does.
		Assert.DoesNotContain("interstitial ad shown", output.ToString());
		Host.Run("click PlayButton");
		DieOn("Fall", null);
		Host.Run("click MenuButton");
		Host.Frames(2);
		Assert.Contains("interstitial ad shown", output.ToString());
	}

	[Fact]
	public void The25thPlayAsksForARatingWhileAdsAreOff()
	{
		PlayerPrefs.SetInt("removeAd", 1);
		PlayerPrefs.SetInt("playCount", 24);
		Menu();
		Assert.DoesNotContain("interstitial ad shown", output.ToString());
		// With ads removed, the 25th play brings up a rating prompt instead of an interstitial.
		// Yes opens the store page and closes the message.
		Assert.Contains("MessageText: WOULD YOU LIKE TO RATE", Screen);
		Host.Run("click YesButton");
		Assert.Contains("Application.OpenURL: market://details?id=", output.ToString());
		Assert.DoesNotContain("MessageText", Screen);
	}

	[Fact]
	public void TheMenuVideoAdGives250Coins()
	{
		Menu();
		Host.Run("click ShopButton");
		Host.Run("click VideoButton");
		Assert.Contains("video ad shown", output.ToString());
		Assert.Equal(250, GameManager.GetCoin());
		Host.Frames(50);
		// The coin count is granted at once, but the Coins label only shows it after frames pass.
		Assert.Equal("250", Label("Coins"));
	}

	[Fact]
	public void TheShopShowsTheStorePricesAndItsPacksAreDeclined()
	{
		Menu();
		Assert.Equal("PRICE", Label("Pack0"));
		Host.Run("click ShopButton");
		// The label reads PRICE until the shop opens and is then replaced by the store's price,
		// which is empty here.
		Assert.Equal("", Label("Pack0"));
		Host.Run("click Pack3");
		// Fresh makes the store decline, so buying a pack prints "not paid" and leaves coins at 0
		// and ads on.
		Assert.Contains("store: YOUR_COIN_PACK_3_ID not paid", output.ToString());
		Assert.Equal(0, GameManager.GetCoin());
		Assert.True(GameManager.showAd);
	}
}
