/*
 * Tracks the player's progress through 26 missions in fixed order, keeping the current index and
 * claimable flag in PlayerPrefs. Progress comes from three counters: a per-run count, a count
 * persisted across runs under the mission's enum name, and per-obstacle hit counts. Gameplay code
 * raises these counters, GameOverCheckMissions checks the current mission at the end of a run, and
 * SetRewardClaimable marks it done until IncreaseMissionIndex moves on. Index 26 means all
 * missions are finished, and most checks return early there.
 */
using UnityEngine;

public class MissionScript : MonoBehaviour {
	private const int totalMissionCount = 26;
	private int missionIndex;
	private int missionObjectiveCount;
	public bool rewardClaimable;
	/// <summary>
	/// Rows follow MISSION order: description, coin reward, target value.
	/// </summary>
	private object[,] missionInfo = new object[,]{
		{ "Score 100",50,100 },
		{ "Collect 100 Coins in One Run",50,100 },
		{ "Use Trampoline 5 Times in One Run",50,5 },
		{ "Collect A Fast Power-Up",50,1 },
		{ "Score 500",100,500 },
		{ "Collect  500 Coins in One Run",100,500 },
		{ "Use Trampoline 10 Times in One Run",100,10 },
		{ "Collect 3 Fast Power-Ups in One Run",150,3 },
		{ "Upgrade Everything to Level 1",150,1 },
		{ "Score 1000",300,1000 },
		{ "Collect  1000 Coins in One Run",300,1000 },
		{ "Use Trampoline 25 Times in One Run",300,25 },
		{ "Upgrade Everything to Level 3",400,1 },
		{ "Eat 100 Apples",500,100 },
		{ "Unlock a Character",500,1 },
		{ "Continue After Death",250,1 },
		{ "Hit All Kinds of Obstacles in One Run",750,1 },
		{ "Unlock 3 Characters",1250,3 },
		{ "Eat 100 Icecream Cones",1000,100 },
		{ "Score 2500",1250,2500 },
		{ "Collect  2500 Coins in One Run",1250,2500 },
		{ "Drink 100 Bottles of Water",1500,100 },
		{ "Upgrade Everything to MAX",2500,1 },
		{ "Continue 3 Times After Death in One Run",1000,3 },
		{ "Eat 100 Hamburgers",2000,100 },
		{ "Unlock 7 Characters",2500,7 }
	};

	/// <summary>
	/// -1 means not yet loaded from PlayerPrefs this session.
	/// </summary>
	private int missionStoredObjectiveCount = -1;

	/// <summary>
	/// One hit counter per obstacle kind, indexed by ObstacleController.OBSTACLE_ORDER.
	/// </summary>
	private int[] obstacleObjective = new int[11];

	public enum MISSION { SCORE_100, COINS_100, TRAMPOLINE_5, FAST_1, SCORE_500, COINS_500, TRAMPOLINE_10, FAST_3, UPGRADE_1,
	SCORE_1000, COINS_1000, TRAMPOLINE_25, UPGRADE_3, APPLES_100, CHARACTER_1, CONTINUE_1, ALL_OBSTACLES, CHARACTER_3, ICECREAM_100,
	SCORE_2500, COINS_2500, WATER_100, UPGRADE_MAX, CONTINUE_3, HAMBURGER_100, CHARACTER_7
	};

	private void Start () {
		if (PlayerPrefs.HasKey ("missionIndex")) {
			missionIndex = PlayerPrefs.GetInt ("missionIndex");
		}
		if (PlayerPrefs.HasKey ("rewardClaimable")) {
			// The flag is stored as the mission index it was set for, so a flag left over from an
			// earlier mission does not carry over.
			if (PlayerPrefs.GetInt ("rewardClaimable") == missionIndex) {
				rewardClaimable = true;
			}
		}
	}

	public object[,] GetMissionInfo () {
		return missionInfo;
	}
	public int GetMissionIndex () {
		return missionIndex;
	}

	public void IncreaseIncrementalObjectiveCount () {
		missionObjectiveCount++;
	}

	public void SetObstacleObjective (string element) {
		// Picks the obstacle from its name's leading letters, using the second and, for some S
		// names, the third character; unmatched names are ignored. The name must be long enough
		// for the letters checked.
		switch (element [0]) {
			case 'B':
				obstacleObjective [(int)ObstacleController.OBSTACLE_ORDER.BOMB]++;
				break;
			case 'C':
				obstacleObjective [(int)ObstacleController.OBSTACLE_ORDER.COTTON]++;
				break;
			case 'D':
				obstacleObjective [(int)ObstacleController.OBSTACLE_ORDER.DUSTBIN]++;
				break;
			case 'I':
				obstacleObjective [(int)ObstacleController.OBSTACLE_ORDER.ICECREAM]++;
				break;
			case 'P':
				if (element [1] == 'a') {
					obstacleObjective [(int)ObstacleController.OBSTACLE_ORDER.BUSSTOP]++;
				} else if (element [1] == 'i') {
					obstacleObjective [(int)ObstacleController.OBSTACLE_ORDER.PIGGYBANK]++;
				}
				break;
			case 'S':
				switch (element [1]) {
					case 'a':
						obstacleObjective [(int)ObstacleController.OBSTACLE_ORDER.SAUSAGE]++;
						break;
					case 'n':
						obstacleObjective [(int)ObstacleController.OBSTACLE_ORDER.SNOWMAN]++;
						break;
					default:
						if (element [2] == 'o') {
							obstacleObjective [(int)ObstacleController.OBSTACLE_ORDER.STONE]++;
						} else if (element [2] == 'r') {
							obstacleObjective [(int)ObstacleController.OBSTACLE_ORDER.SHROOM]++;
						}
						break;
				}
				break;
			case 'T':
				obstacleObjective [(int)ObstacleController.OBSTACLE_ORDER.TIRE]++;
				break;
		}
	}

	public void IncreaseStoredIncrementalObjectiveCount () {
		if (missionIndex >= totalMissionCount) {
			return;
		}

		if (missionStoredObjectiveCount == -1) {
			// The first call this session loads the saved count and adds one, or starts at 1 and
			// saves it; later calls count in memory until CheckStoredObjective saves.
			string missionType = ((MISSION)missionIndex).ToString ();
			if (PlayerPrefs.HasKey (missionType)) {
				missionStoredObjectiveCount = PlayerPrefs.GetInt (missionType) + 1;
			} else {
				missionStoredObjectiveCount = 1;
				PlayerPrefs.SetInt (missionType, 1);
			}
		} else {
			missionStoredObjectiveCount++;
		}
	}

	public void CheckIncrementalObjective () {
		if (missionIndex >= totalMissionCount) {
			return;
		}

		// Compares the per-run count against the target immediately, so it can be called during a
		// run.
		if (missionObjectiveCount >= (int)missionInfo [missionIndex, 2])
			SetRewardClaimable ();
	}

	private void CheckStoredObjective () {
		if (missionIndex >= totalMissionCount) {
			return;
		}

		// The count is written back only while the target is unmet and after it was loaded, e.g. a
		// saved 40 plus three eaten items saves 43.
		if (missionStoredObjectiveCount >= (int)missionInfo [missionIndex, 2]) {
			SetRewardClaimable ();
		} else if (missionStoredObjectiveCount != -1) {
			string missionType = ((MISSION)missionIndex).ToString ();
			PlayerPrefs.SetInt (missionType, missionStoredObjectiveCount);
		}
	}

	private void CheckScoreObjective (int score) {
		if (missionIndex >= totalMissionCount) {
			return;
		}

		if (score >= (int)missionInfo [missionIndex, 2])
			SetRewardClaimable ();
	}

	private void CheckCoinObjective (int coins) {
		if (missionIndex >= totalMissionCount) {
			return;
		}

		if (coins >= (int)missionInfo [missionIndex, 2])
			SetRewardClaimable ();
	}

	/// <summary>
	/// Clears both counters and the flag for the new mission, then rechecks character and upgrade
	/// missions so one already met becomes claimable at once.
	/// </summary>
	public void IncreaseMissionIndex () {
		missionIndex++;
		PlayerPrefs.SetInt ("missionIndex", missionIndex);
		missionStoredObjectiveCount = -1;
		missionObjectiveCount = 0;
		rewardClaimable = false;

		CheckCharacterMission ();
		CheckUpgradeMission ();
	}

	public void ResetIncrementalObjective () {
		missionObjectiveCount = 0;
	}

	private void CheckObstacleMission () {
		bool done = true;
		for (int i = 0; i < 11; i++) {
			// Any kind never hit fails the mission and clears all counters, so every kind must be
			// hit within one run.
			if (obstacleObjective [i] < 1) {
				done = false;
				obstacleObjective = new int[11];
				break;
			}
		}
		if (done)
			SetRewardClaimable ();
	}

	public void CheckUpgradeMission () {
		switch (missionIndex) {
			case (int)MISSION.UPGRADE_1:
				// Passes 1, 3 or 5 to GetUpgradeLevelFor and marks the reward claimable when it
				// returns true.
				if (GameManager.GetUpgradeLevelFor (1))
					SetRewardClaimable ();
				break;
			case (int)MISSION.UPGRADE_3:
				if (GameManager.GetUpgradeLevelFor (3))
					SetRewardClaimable ();
				break;
			case (int)MISSION.UPGRADE_MAX:
				if (GameManager.GetUpgradeLevelFor (5))
					SetRewardClaimable ();
				break;
		}
	}

	public void CheckCharacterMission () {
		switch (missionIndex) {
			case (int)MISSION.CHARACTER_1:
				// The counts passed are one more than each mission's number: 2, 4 and 8.
				if (GameManager.IsPurchasedCharacterCountEnough (2))
					SetRewardClaimable ();
				break;
			case (int)MISSION.CHARACTER_3:
				if (GameManager.IsPurchasedCharacterCountEnough (4))
					SetRewardClaimable ();
				break;
			case (int)MISSION.CHARACTER_7:
				if (GameManager.IsPurchasedCharacterCountEnough (8))
					SetRewardClaimable ();
				break;
		}
	}

	public int GetStoredObjectiveCount () {
		// Before the count is loaded this returns the saved value without the +1 that the first
		// increment adds.
		if (missionStoredObjectiveCount == -1) {
			string missionType = ((MISSION)missionIndex).ToString ();
			if (PlayerPrefs.HasKey (missionType)) {
				return PlayerPrefs.GetInt (missionType);
			} else {
				return 0;
			}
		} else {
			return missionStoredObjectiveCount;
		}
	}

	public void GameOverCheckMissions (int score) {
		switch (missionIndex) {
			case (int)MISSION.SCORE_100:
			case (int)MISSION.SCORE_500:
			case (int)MISSION.SCORE_1000:
			case (int)MISSION.SCORE_2500:
				CheckScoreObjective (score);
				break;
			case (int)MISSION.COINS_100:
			case (int)MISSION.COINS_500:
			case (int)MISSION.COINS_1000:
			case (int)MISSION.COINS_2500:
				CheckCoinObjective (GameManager.collectedCoins);
				break;
			case (int)MISSION.ALL_OBSTACLES:
				CheckObstacleMission ();
				break;
			case (int)MISSION.CHARACTER_1:
			case (int)MISSION.CHARACTER_3:
			case (int)MISSION.CHARACTER_7:
				CheckCharacterMission ();
				break;
			case (int)MISSION.UPGRADE_1:
			case (int)MISSION.UPGRADE_3:
			case (int)MISSION.UPGRADE_MAX:
				CheckUpgradeMission ();
				break;
			// All other missions use the count stored across runs; index 26 also lands here and
			// returns early.
			default:
				CheckStoredObjective ();
				break;
		}
		// The per-run count always restarts after a run.
		ResetIncrementalObjective ();
	}

	public float GetScoreMultiplier () {
		// Each mission finished adds 5%, e.g. index 10 gives 1.5 and all 26 give 2.3.
		return 1.0f + missionIndex * 0.05f;
	}

	public void SetRewardClaimable () {
		rewardClaimable = true;
		PlayerPrefs.SetInt ("rewardClaimable", missionIndex);
	}
}
