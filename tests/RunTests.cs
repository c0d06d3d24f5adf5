/*
 * Plays whole runs. Each test starts the scene and shapes the rows ahead with Clear, Tile and Gap.
 * It then sends taps, swipes, keys and clicks through Host and advances frames. Finally it reads
 * the GameScene, the Runner and the screen text. Times are counted in frames, where Hop frames
 * make one ordinary hop of 180 units.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class RunTests : Play
{
	[Fact]
	public void TheGameStartsWithTheBoardTheScoreAndTheMusicBySetting()
	{
		Start();
		Assert.Null(GameObject.Find("LoadingScreen"));
		Assert.Equal(30, Game.tiles.Count);
		Assert.Equal(GameScene.GAME_STATE.START, Game.gameState);
		Assert.Contains("CoinText: 0", Screen);
		// The score starts at 1 and rises by one for each row advanced: 2 after one hop, 5 after
		// four.
		Assert.Contains("ScoreText: 1", Screen);
		Assert.True(GameObject.FindWithTag("Music").GetComponent<AudioSource>().isPlaying);

		// Flipping the music setting and starting again shows that the scene follows it.
		GameManager.InvertMusicOn();
		Start();
		Assert.False(GameObject.FindWithTag("Music").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void ATapStartsTheRunnerHoppingTileToTileAndSwipesAndKeysTurnIt()
	{
		Start();
		Clear(5);
		Host.Run("tap");
		Assert.Equal(GameScene.GAME_STATE.PLAY, Game.gameState);
		Host.Frames(Hop);
		Assert.Equal(180, Runner.position.z, 2);
		Assert.Contains("ScoreText: 2", Screen);

		// A swipe moves one column (horizontalIndex 1, x 180), and the left key moves back.
		Host.Run("swipe right");
		Host.Frames(20);
		Assert.Equal(1, Runner.horizontalIndex);
		Assert.Equal(180, Runner.position.x);
		Host.Run("key left");
		Host.Frames(20);
		Assert.Equal(0, Runner.horizontalIndex);
		Host.Frames(3 * Hop - 53);
		// The runner has reached its fourth row by now, 4 × 180 = 720.
		Assert.Equal(4 * 180, Runner.position.z, 2);
		Assert.Contains("ScoreText: 5", Screen);
		Assert.False(Runner.gameOver);
	}

	[Theory]
	[InlineData(GameManager.CHARACTER.BAT)]
	[InlineData(GameManager.CHARACTER.PENGUIN)]
	public void TheChosenCharacterRunsAndTakesAPowerUp(GameManager.CHARACTER character)
	{
		GameManager.SetCharacterSelection((int)character);
		Start();
		Clear(3);
		Tile(1, "FastTile", "FastPowerup");
		Host.Run("tap");
		Host.Frames(Hop);
		// The model is the character's name in lower case plus "(Clone)", so BAT gives
		// "bat(Clone)".
		Assert.Equal(character.ToString().ToLower() + "(Clone)", Runner.model.name);
		Assert.Equal(2, Runner.GetSpeedFactor());
		Assert.Contains("ScoreText: 2", Screen);
	}

	[Theory]
	[InlineData("Fall", "Oops!")]
	[InlineData("Hit", "BUMP")]
	[InlineData("Trap", "Baited!")]
	[InlineData("Energy", "Out of Energy!")]
	[InlineData("Punch", "Punched into Oblivion")]
	public void EachEndShowsItsText(string cause, string text)
	{
		Start();
		switch (cause)
		{
			case "Fall":
				DieOn("Fall", null);
				break;
			case "Hit":
				DieOn("Untagged", "Tree");
				break;
			case "Trap":
				DieOn("TrapTile", "FakeCoin");
				break;
			case "Energy":
				// Energy falls by 0.075 a frame, so one hop uses 31 × 0.075 = 2.325, more than the
				// 1 left.
				Runner.energy = 1;
				DieOn("Untagged", null);
				break;
			case "Punch":
				Clear(3);
				// The box is moved 180 to the side, into the next column, rather than onto the
				// runner's tile.
				Tile(1, "PunchTile", "PunchBox").localPosition = new Vector3(180, 0, 0);
				Host.Run("tap");
				Host.Frames(Hop + 5);
				break;
		}
		Assert.Equal(GameScene.GAME_STATE.END, Game.gameState);
		Assert.Contains("GameEndText: " + text, Screen);
		Assert.Contains("[ContinueAdButton]", Screen);
		// The first coin continue costs 250.
		Assert.Contains("Price: 250", Screen);
	}
}

public class RunRulesTests : Play
{
	[Fact]
	public void PauseHoldsTheRunnerAndResumeWaitsForTheCountdown()
	{
		Start();
		Clear(5);
		Host.Run("tap");
		Host.Frames(10);
		Host.Run("click PausePlayButton");
		Assert.Equal(GameScene.GAME_STATE.PAUSED, Game.gameState);
		Vector3 held = Runner.position;
		Host.Frames(100);
		// A hundred paused frames leave the runner exactly where it was.
		Assert.Equal(held, Runner.position);

		Host.Run("click PausePlayButton");
		Assert.Contains("CountdownText: 3", Screen);
		Assert.DoesNotContain("[PausePlayButton]", Screen);
		Host.Frames(140);
		// The countdown keeps the game paused through 140 frames and gives way to play by 150.
		Assert.Equal(GameScene.GAME_STATE.PAUSED, Game.gameState);
		Host.Frames(10);
		Assert.Equal(GameScene.GAME_STATE.PLAY, Game.gameState);
		Assert.Contains("[PausePlayButton]", Screen);
		Assert.DoesNotContain("CountdownText", Screen);
		Host.Frames(1);
		Assert.True(Runner.position.z > held.z);
	}

	[Fact]
	public void ContinuingForCoinsDoublesThePriceAndNeedsTheCoins()
	{
		Start();
		DieOn("TrapTile", "FakeCoin");
		Host.Run("click ContinueCoinButton");
		Assert.Contains("MessageText: NOT ENOUGH COINS", Screen);
		Host.Run("click NoButton");
		// Declining the message leaves the run ended.
		Assert.DoesNotContain("MessageText", Screen);
		Assert.Equal(GameScene.GAME_STATE.END, Game.gameState);

		GameManager.IncreaseCoinBy(1000);
		Host.Run("click ContinueCoinButton");
		// The rows ahead are reset so the resumed run has tiles to land on.
		Clear(6);
		Assert.Equal(750, GameManager.GetCoin());
		Assert.DoesNotContain("GameEndText", Screen);
		Host.Frames(150);
		Assert.Equal(GameScene.GAME_STATE.PLAY, Game.gameState);
		Assert.False(Runner.gameOver);

		Runner.energy = -1;
		Host.Frames(Hop);
		Assert.Contains("GameEndText: Out of Energy!", Screen);
		// The second continue costs double: 1000 − 250 = 750, then 750 − 500 = 250.
		Assert.Contains("Price: 500", Screen);
		Host.Run("click ContinueCoinButton");
		Assert.Equal(250, GameManager.GetCoin());
	}

	[Fact]
	public void AVideoAdContinuesOnceOnly()
	{
		Start();
		DieOn("TrapTile", "FakeCoin");
		Host.Run("click ContinueAdButton");
		Clear(6);
		Host.Frames(150);
		Assert.Equal(GameScene.GAME_STATE.PLAY, Game.gameState);
		// An ad continue counts one try, and after that the ad button is gone.
		Assert.Equal(1, Game.tryCount);

		Runner.energy = -1;
		Host.Frames(Hop);
		Assert.Equal(GameScene.GAME_STATE.END, Game.gameState);
		Assert.DoesNotContain("[ContinueAdButton]", Screen);
		Host.Run("click MenuButton");
		// Leaving for the menu reports the score exactly once.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(output.ToString(), "Social.ReportScore"));
	}

	[Fact]
	public void ACoinAddsTheCoinValueUpgrade()
	{
		GameManager.IncreaseCoinBy(10);
		GameManager.Upgrade(GameManager.UPGRADE.COIN_VALUE, 10);
		Start();
		Clear(3);
		Tile(1, "CoinTile", "Coin");
		Host.Run("tap");
		Host.Frames(Hop);
		// The 10 coins given are spent on the upgrade, so the 2 counted afterwards comes from a
		// single coin.
		Assert.Equal(2, GameManager.GetCoin());
		Assert.Contains("CoinText: 2", Screen);
		Assert.False(Runner.gameOver);
	}

	[Fact]
	public void FoodRefillsEnergyUpToTheMaximum()
	{
		Start();
		Clear(3);
		Tile(1, "FoodTile", "Apple");
		Tile(2, "FoodTile", "Water");
		Runner.energy = 20;
		Host.Run("tap");
		Host.Frames(Hop);
		// 20 − 31 × 0.075 + 10 = 27.675 after the apple. The water then lifts 45 only to the cap
		// of 50.
		Assert.Equal(20 - Hop * 0.075f + 10, Runner.energy, 3);
		Runner.energy = 45;
		Host.Frames(Hop);
		Assert.Equal(50, Runner.energy);
	}

	[Fact]
	public void AFastPowerUpCarriesTheRunnerUnharmedAtDoubleSpeed()
	{
		Start();
		Clear(3);
		Tile(1, "FastTile", "FastPowerup");
		Host.Run("tap");
		Host.Frames(Hop);
		Assert.Equal(2, Runner.GetSpeedFactor());
		Clear(5);
		Gap(1);
		Tile(2, "Untagged", "Tree");
		Tile(3, "TrapTile", "FakeCoin");
		Gap(4);
		// Five hops of about 15 frames, twice the usual speed, carry the runner over gaps, a tree
		// and a trap to row 6 unharmed. The speed factor is then back to 1.
		Host.Frames(5 * 15);
		Assert.False(Runner.gameOver);
		Assert.Equal(6, Mathf.Round(Runner.position.z / 180));
		Assert.Equal(1, Runner.GetSpeedFactor());
		Clear(6);
		Gap(5);
		Gap(6);
		Host.Frames(5 * Hop);
		Assert.False(Runner.gameOver);
		// At normal speed, the gaps set five and six rows ahead end the run.
		Host.Frames(2 * Hop);
		Assert.Equal(GameScene.GAME_STATE.END, Game.gameState);
	}

	[Fact]
	public void ATrampolineCarriesTheRunnerTwoTilesOverAnObstacle()
	{
		Start();
		Clear(4);
		Tile(1, "TrampolineTile", "Trampoline");
		Tile(2, "Untagged", "Tree");
		Host.Run("tap");
		Host.Frames(Hop + 63);
		Assert.False(Runner.gameOver);
		// The trampoline carries the runner from row 1 past the tree to row 3, z 540. The score is
		// 4, one more than the rows advanced.
		Assert.Equal(3 * 180, Runner.position.z, 2);
		Assert.Contains("ScoreText: 4", Screen);
	}
}
