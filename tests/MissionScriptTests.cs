/*
 * Checks how MissionScript follows the current mission's objective. Each test builds the script on
 * a new SceneManager object, with the mission index already in PlayerPrefs, and runs one engine
 * frame. It then makes the calls the game makes during a run and at its end. Per-run counts start
 * again after GameOverCheckMissions, while stored counts are kept in PlayerPrefs under the
 * mission's name. rewardClaimable is read from the same instance and from a rebuilt one, which
 * shows what persists.
 */
using UnityEngine;
using Xunit;

public class MissionScriptTests : Fresh
{
	// The mission script as the scene holds it, started at the given mission.
	static MissionScript At(int missionIndex)
	{
		// Written before the component is added, so that the frame that follows starts the script
		// at this mission.
		PlayerPrefs.SetInt("missionIndex", missionIndex);
		MissionScript missions = new GameObject("SceneManager").AddComponent<MissionScript>();
		// One frame lets the component's startup run before the caller touches it.
		Engine.RunFrame();
		return missions;
	}

	[Fact]
	public void AScoreReachedMakesTheRewardClaimableAndIsKeptUnderTheMission()
	{
		MissionScript missions = At((int)MissionScript.MISSION.SCORE_500);
		// 499 is one short and 500 meets the target, so the boundary is inclusive.
		missions.GameOverCheckMissions(499);
		Assert.False(missions.rewardClaimable);
		missions.GameOverCheckMissions(500);
		Assert.True(missions.rewardClaimable);
		// A rebuilt script at the same mission still sees the reward, so the flag is kept per
		// mission, and another mission starts without it.
		Assert.True(At((int)MissionScript.MISSION.SCORE_500).rewardClaimable);
		Assert.False(At((int)MissionScript.MISSION.COINS_500).rewardClaimable);
	}

	[Fact]
	public void CoinsCollectedInOneRunCount()
	{
		MissionScript missions = At((int)MissionScript.MISSION.COINS_100);
		GameManager.collectedCoins = 99;
		// A score of 1000 does not help: this mission reads GameManager.collectedCoins, not the
		// score argument.
		missions.GameOverCheckMissions(1000);
		Assert.False(missions.rewardClaimable);
		GameManager.collectedCoins = 100;
		missions.GameOverCheckMissions(0);
		Assert.True(missions.rewardClaimable);
	}

	[Fact]
	public void APerRunCountRestartsAfterEachRun()
	{
		MissionScript missions = At((int)MissionScript.MISSION.TRAMPOLINE_5);
		for (int i = 0; i < 4; i++)
			missions.IncreaseIncrementalObjectiveCount();
		missions.CheckIncrementalObjective();
		// The run ends with the count at 4, one short of 5. The next run's single increment then
		// leaves it at 1, not 5.
		missions.GameOverCheckMissions(0);
		missions.IncreaseIncrementalObjectiveCount();
		missions.CheckIncrementalObjective();
		Assert.False(missions.rewardClaimable);
		// 1 + 4 reaches 5 within the same run.
		for (int i = 0; i < 4; i++)
			missions.IncreaseIncrementalObjectiveCount();
		missions.CheckIncrementalObjective();
		Assert.True(missions.rewardClaimable);
	}

	[Fact]
	public void AStoredCountAddsUpAcrossRuns()
	{
		MissionScript missions = At((int)MissionScript.MISSION.APPLES_100);
		// 97 plus two increments gives 99, one short of 100, and that value is saved where the
		// next script reads it back.
		PlayerPrefs.SetInt("APPLES_100", 97);
		missions.IncreaseStoredIncrementalObjectiveCount();
		missions.IncreaseStoredIncrementalObjectiveCount();
		missions.GameOverCheckMissions(0);
		Assert.False(missions.rewardClaimable);
		Assert.Equal(99, PlayerPrefs.GetInt("APPLES_100"));

		missions = At((int)MissionScript.MISSION.APPLES_100);
		Assert.Equal(99, missions.GetStoredObjectiveCount());
		missions.IncreaseStoredIncrementalObjectiveCount();
		missions.GameOverCheckMissions(0);
		// 99 + 1 = 100 counts across the two runs.
		Assert.True(missions.rewardClaimable);
	}

	[Fact]
	public void TheNextMissionStartsAfreshAndCharacterAndUpgradeMissionsAreCheckedAtOnce()
	{
		MissionScript missions = At((int)MissionScript.MISSION.FAST_3);
		missions.IncreaseIncrementalObjectiveCount();
		missions.SetRewardClaimable();
		// Buying all six upgrades at price 0 means the upgrade mission that follows FAST_3 is
		// already met, so it is claimable as soon as the index advances.
		for (int i = 0; i < 6; i++)
			GameManager.Upgrade((GameManager.UPGRADE)i, 0);
		missions.IncreaseMissionIndex();
		Assert.Equal((int)MissionScript.MISSION.UPGRADE_1, PlayerPrefs.GetInt("missionIndex"));
		Assert.True(missions.rewardClaimable);

		missions = At((int)MissionScript.MISSION.APPLES_100);
		// The mission after APPLES_100 is unmet without an owned character. After character 0 is
		// bought, advancing finds it met at once.
		missions.IncreaseMissionIndex();
		Assert.False(missions.rewardClaimable);
		missions = At((int)MissionScript.MISSION.APPLES_100);
		GameManager.PurchaseCharacter(0);
		missions.IncreaseMissionIndex();
		Assert.True(missions.rewardClaimable);
		// The claim does not carry into the mission after that: checking it right away finds it
		// unmet.
		missions.IncreaseMissionIndex();
		missions.CheckIncrementalObjective();
		Assert.False(missions.rewardClaimable);
	}

	/// <summary>
	/// Eleven obstacle names. Each is passed with "(Clone)" appended, the name Unity gives
	/// instantiated copies.
	/// </summary>
	static readonly string[] obstacles = { "Tree", "PinkTree", "DeadTree", "Snowman", "IceTower", "Cactus", "SandTower", "PalmTree", "StreetLamp", "Bin", "StopSign" };

	[Fact]
	public void TheObstacleMissionNeedsAllElevenKindsInOneRun()
	{
		MissionScript missions = At((int)MissionScript.MISSION.ALL_OBSTACLES);
		// Starting at 1 leaves out Tree, so this run sees ten of the eleven kinds. Tree alone in
		// the next run does not complete the set, because the kinds must all come in one run.
		for (int i = 1; i < obstacles.Length; i++)
			missions.SetObstacleObjective(obstacles[i] + "(Clone)");
		missions.GameOverCheckMissions(0);
		Assert.False(missions.rewardClaimable);
		missions.SetObstacleObjective("Tree(Clone)");
		missions.GameOverCheckMissions(0);
		Assert.False(missions.rewardClaimable);

		foreach (string name in obstacles)
			missions.SetObstacleObjective(name + "(Clone)");
		missions.GameOverCheckMissions(0);
		Assert.True(missions.rewardClaimable);
	}

	[Fact]
	public void EachClaimedMissionRaisesTheScoreMultiplier()
	{
		Assert.Equal(1f, At(0).GetScoreMultiplier());
		// Mission 0 gives a multiplier of 1 and mission 10 gives 1.5, compared to three decimal
		// places.
		Assert.Equal(1.5f, At(10).GetScoreMultiplier(), 3);
	}
}
