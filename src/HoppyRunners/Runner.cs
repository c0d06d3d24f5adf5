/*
 * Moves one hopping runner along a grid of 180-unit tiles. UpdateScript is not a Unity message and
 * runs only when called; each call drains energy, advances a hand-built jump arc, moves forward by
 * speed and copies position to the transform, and LateUpdate then eases the camera after it. Arc
 * length and forward speed are matched so each arc covers a whole number of tiles. Landings come
 * from TriggerEntered, which reacts by tile tag, or, during a fast run, from JumpFunction itself.
 * GameOver freezes all updates until ReturnToLastPosition revives the runner, and coroutines for
 * lane changes, blinking and shrinking share the fastJump, hasCollided and canTurn flags.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace HoppyRunners
{
	public class Runner : MonoBehaviour 
	{
		private GameScene gameScene;
		/// <summary>
		/// Set while a trampoline arc is in progress; the next trigger of any kind ends it and
		/// restores normal gravity and speed.
		/// </summary>
		private bool springJump;
		/// <summary>
		/// True during a fast run, when JumpFunction lands the runner by itself and traps,
		/// obstacles and punch gloves do not end the game.
		/// </summary>
		private bool fastJump;

		/// <summary>
		/// Cleared while TurnRunner moves between lanes, so only one lane change runs at a time.
		/// </summary>
		public bool canTurn = true;

		/// <summary>
		/// Logical position, copied to transform.position at the end of UpdateScript; lanes sit at
		/// x = index * 180 and tiles every 180 units of z.
		/// </summary>
		public Vector3 position;
		/// <summary>
		/// This class only changes the y component, the vertical speed per update.
		/// </summary>
		public Vector3 velocity;

		/// <summary>
		/// Last landing point snapped to the grid; ReturnToLastPosition respawns one tile past it.
		/// </summary>
		public Vector3 landingPosition;


		/// <summary>
		/// Set by LandingFunction and consumed by RunnerFell, which ignores one fall while it is
		/// set.
		/// </summary>
		private bool hasCollided;

		/// <summary>
		/// Current lane, from -2 to 2; nextHorizontalIndex is the lane TurnRunner is heading for.
		/// </summary>
		public int horizontalIndex;
		public int nextHorizontalIndex;

		public bool gameOver;
		/// <summary>
		/// Overwritten with -1 in Init; JumpFunction multiplies it by speedFactor and divides it by
		/// ownSpeedFactor.
		/// </summary>
		public float GRAVITY;

		public GameObject model;
		/// <summary>
		/// Landings still to be made automatically in the current fast run; the speed halves when
		/// it drops to 5.
		/// </summary>
		private int fastJumpCount;

		/// <summary>
		/// 2 during a trampoline arc, which halves gravity so the arc lasts longer; otherwise 1.
		/// </summary>
		private float ownSpeedFactor = 1.0f;
		/// <summary>
		/// Forward step per update. With gravity -1 and a take-off speed of 16 the arc returns to
		/// height 0 after 31 updates, and 180 / 31 gives this value, so one arc covers one tile.
		/// </summary>
		private float speed = 5.806451612903226f;
		/// <summary>
		/// 1 normally and 2 in the fast part of a fast run; it scales gravity, forward speed and
		/// lane-change speed.
		/// </summary>
		private float speedFactor = 1.0f;

		private Material orgMaterial;
		private Material transMaterial;

		public float maxEnergy;
		public float energy;
		public float foodEnergy;
		private Image energyBar;
		private RectTransform energyBarRectTransform;
		private Vector2 energyBarScale;
		private int fastAmount;
		private SoundScript soundManager;
		private Transform camTrans;
		private InterpolatedTransform interTransform;
		private MissionScript missionScript;

		private Text coinText;

		/// <summary>
		/// Colour band of the energy bar: 0 green, 1 yellow, 2 red.
		/// </summary>
		private int energyLevel;


		/***********************
		 * 		initialization
		 * *********************/


		public void Init(GameScene _gameScene, MissionScript ms)
		{
			missionScript = ms;

			interTransform = this.gameObject.AddComponent<InterpolatedTransform>();

			camTrans = Camera.main.transform;

			// Energy limits and fast-run length come from upgrade values; the fast-run value is
			// truncated to an int.
			maxEnergy = GameManager.GetUpgradeValue (GameManager.UPGRADE.ENERGY);
			energy = maxEnergy;
			foodEnergy = GameManager.GetUpgradeValue(GameManager.UPGRADE.FOOD);
			fastAmount = (int)GameManager.GetUpgradeValue (GameManager.UPGRADE.FAST);

			GameObject barGO = (GameObject)GameObject.Instantiate(Resources.Load("EnergyBar"));
			barGO.transform.SetParent(GameObject.FindWithTag("Canvas").transform);

			energyBar = barGO.transform.GetChild(0).GetComponent<Image>();

			barGO.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
			barGO.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

			energyBarScale = new Vector2(1, 1);
			// As first sibling the bar draws beneath the other UI on the canvas.
			barGO.transform.SetAsFirstSibling();
			energyBarRectTransform = energyBar.rectTransform;

			this.gameScene = _gameScene;
			this.coinText = gameScene.coinText;
			GRAVITY = -1;

			gameOver = false;

			// The model sits 270 units ahead of the runner's origin along z; ReturnToLastPosition
			// restores this offset.
			model = (GameObject)GameObject.Instantiate(Resources.Load("Characters/" + GameManager.GetCharacterSelectionString()), new Vector3(0, 0, 270), Quaternion.identity);
			model.transform.parent = transform;

			// For these two characters the collider and renderer sit on the first child instead of
			// the model root, so the runner reference is set there.
			switch ((GameManager.CHARACTER)GameManager.GetCharacterSelection()) {
			case GameManager.CHARACTER.BAT:
				model.transform.GetChild (0).GetComponent<ModelColliderScript> ().runner = this;
				break;
			case GameManager.CHARACTER.ELEPHANT:
				model.transform.GetChild (0).GetComponent<ModelColliderScript> ().runner = this;
				break;
			default:
				model.GetComponent<ModelColliderScript> ().runner = this;
				break;
			}

			position.x = 0;
			position.y = 0;
			position.z = 0;
			velocity.x = 0;
			// Starts the first arc with the same take-off speed that LandingFunction uses.
			velocity.y = 16;
			velocity.z = 0;

			transform.eulerAngles = new Vector3(0, 0, 0);
			transform.position = position;

			switch ((GameManager.CHARACTER)GameManager.GetCharacterSelection()) {
			case GameManager.CHARACTER.BAT:
				orgMaterial = model.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material;
				break;
			case GameManager.CHARACTER.ELEPHANT:
				orgMaterial = model.transform.GetChild(0).GetComponent<MeshRenderer>().material;
				break;
			default:
				orgMaterial = model.GetComponent<MeshRenderer>().material;
				break;
			}
			transMaterial = Resources.Load<Material>("TransparentMaterial");

			soundManager = GameObject.FindWithTag("SoundManager").GetComponent<SoundScript>();
		}




		/***********************
		 * 	update / movement
		 * *********************/


		public void UpdateScript()
		{
			if(gameOver)
			{
				return;
			}


			// Energy drains on every update, mid-air too; an empty bar ends the game only at the
			// next landing.
			UpdateEnergy();
			MovePlayer();

			transform.position = position;
		}




		/***********************
		 * 	camera movement
		 * *********************/


		void LateUpdate()
		{
			if(gameOver)
			{
				return;
			}


			// The camera target keeps a fixed offset and height; the lerp factor scales with frame
			// time.
			Vector3 newCameraPos = new Vector3(position.x + 250, 1000, position.z-350);
			camTrans.position = Vector3.Lerp(Camera.main.transform.position, newCameraPos, Time.smoothDeltaTime * 10);
		}


		private void MovePlayer()
		{
			JumpFunction();
			position.z += speed;
		}



		/// <summary>
		/// Integrates one step of the arc. Example with both factors at 1: velocity goes 15, 14,
		/// and so on, and the height after n steps is 16n − n(n+1)/2, which reaches 0 again at n =
		/// 31.
		/// </summary>
		private void JumpFunction()
		{
			//	increase velocity
			velocity.y += GRAVITY * speedFactor / ownSpeedFactor;


			//	increase height
			position.y += velocity.y;

			//	landing
			if(position.y <= 0)
			{
				// During a fast run the landing happens here instead of waiting for a tile
				// trigger, as long as landings remain.
				if(fastJump)
				{
					if(fastJumpCount > 0)
					{
						LandingFunction();

						fastJumpCount -= 1;

						// Starting from fastAmount + 5, the first fastAmount landings are at
						// double speed, then speed halves and blinking starts for the last five.
						// Example: fastAmount 3 gives 8, and landings take it to 7, 6, 5, where
						// the slowdown fires.
						if(fastJumpCount == 5)
						{
							DecreaseSpeed ();

							StartCoroutine(JumpTransparency());
						}
					}
					else
					{
						// The run is over, and landings again come from tile triggers.
						fastJump = false;

						//	exception on stepping off a trampoline
						if(position.y <= -3)
						{
							RunnerFell();
						}
					}
				}
				else
				{
					// A height between 0 and -3 is tolerated; only below -3 is the runner treated
					// as falling.
					if(position.y <= -3)
					{
						RunnerFell();
					}
				}
			}
		}


		/// <summary>
		/// Shared by trigger landings and automatic fast-run landings.
		/// </summary>
		public virtual void LandingFunction()
		{
			// Energy is checked only here, so an empty bar lets the current arc finish first.
			if(energy < 0)
			{
				GameOver("Energy");
				return;
			}

			// Snaps z to the nearest tile boundary, removing float drift; for example 359.9
			// becomes 360.
			position.z = Mathf.Round(position.z/180)
				             * 180;

			// x comes from the lane index rather than position.x, so a landing during a lane
			// change records the lane not yet left.
			landingPosition = new Vector3(horizontalIndex * 180, 0, position.z);

			hasCollided = true;
			// Restarting at height 0 with speed 16 gives every arc the same shape.
			velocity.y = 16;
			position.y = 0;

			gameScene.ProgressGame();
		}


		/// <summary>
		/// A fall ends the game only if hasCollided is clear; otherwise it just clears the flag.
		/// </summary>
		private void RunnerFell()
		{
			if(!hasCollided)
			{
				soundManager.PlaySound(SoundScript.SOUND.FALL);
				GameOver("Fall");


				StartCoroutine(ShrinkSize());
			}
			else
			{
				hasCollided = false;
			}
		}


		/// <summary>
		/// Shrinks the runner's first child by 0.025 per physics step, clamped at 0, until its x
		/// scale drops below 0.05.
		/// </summary>
		private System.Collections.IEnumerator ShrinkSize()
		{
			Transform trans = transform.GetChild(0);

			while(trans.localScale.x >= 0.05f)
			{
				Vector3 scale = trans.localScale;

				scale.x -= 0.025f;
				scale.y -= 0.025f;
				scale.z -= 0.025f;

				if(scale.x < 0)
				{
					scale.x = 0;
				}
				if(scale.y < 0)
				{
					scale.y = 0;
				}
				if(scale.z < 0)
				{
					scale.z = 0;
				}
					
				trans.localScale = scale;
					
				yield return new WaitForFixedUpdate();
			}
		}



		/// <summary>
		/// Tips the model forward 6 degrees a frame while hasCollided stays set, then runs the fall
		/// check.
		/// </summary>
		private System.Collections.IEnumerator SlidingFunction()
		{
			while(hasCollided)
			{
				Vector3 rot = model.transform.eulerAngles;

				rot.x -= 6;

				model.transform.localRotation = Quaternion.Euler(rot);

				yield return null;
			}

			RunnerFell();
		}




		/***********************
		 * 			input
		 * *********************/


		public void TurnLeft()
		{
			// The bound checks the current lane, and canTurn stops nextHorizontalIndex moving
			// twice before a turn finishes.
			if(canTurn && horizontalIndex > -2)
			{
				canTurn = false;
				nextHorizontalIndex -= 1;

				StartCoroutine (TurnRunner ());
			}
		}


		public void TurnRight()
		{
			if(canTurn && horizontalIndex < 2)
			{
				canTurn = false;
				nextHorizontalIndex += 1;

				StartCoroutine(TurnRunner());
			}
		}


		/// <summary>
		/// Snaps position to a 60-unit grid, which moves the runner, and turns it into a cell
		/// index: x/60 + 4, plus 10 per 60 units of z below 240. Example: x 180, z 0 gives 3 + 4 +
		/// 40 = 47; x 0, z 240 gives 4.
		/// </summary>
		public int ReturnPositionIndex()
		{
			position.x = Mathf.Round(position.x / 60) * 60;
			position.z = Mathf.Round(position.z / 60) * 60;

			return (int)(position.x / 60 + 4 + 10 * (4 - (position.z / 60)));
		}


		/// <summary>
		/// Covers the 180 units to the target lane at 9 * speedFactor per physics step, which is 20
		/// steps at factor 1 and 10 at factor 2. The step divides 180, so x lands exactly on the
		/// lane value and an overshoot is snapped back.
		/// </summary>
		private System.Collections.IEnumerator TurnRunner()
		{
			float amountToGo = 180;

			while(amountToGo > 0)
			{
				float moveAmount = 9 * speedFactor;

				if(nextHorizontalIndex > horizontalIndex)
				{
					position.x += moveAmount;
					amountToGo -= moveAmount;

					if(amountToGo < 0)
					{
						position.x = nextHorizontalIndex * 180;
					}
				}
				else
				{
					position.x -= moveAmount;
					amountToGo -= moveAmount;

					if(amountToGo < 0)
					{
						position.x = nextHorizontalIndex * 180;
					}
				}

				if(position.x == nextHorizontalIndex * 180)
				{
					horizontalIndex = nextHorizontalIndex;

					yield return new WaitForFixedUpdate();
				}
				else
				{
					yield return new WaitForFixedUpdate();
				}

				// A game over stops the move partway, and turning is still re-enabled.
				if(gameOver){
					break;
				}
			}

			canTurn = true;
		}



		/// <summary>
		/// Any trigger first ends a spring jump. The tag then picks the reaction, and most cases
		/// land the runner only outside a fast run, because fast-run landings come from
		/// JumpFunction.
		/// </summary>
		public void TriggerEntered(Collider otherCollider)
		{
			if(gameOver)
			{
				return;
			}

			if(springJump)
			{
				springJump = false;
				ownSpeedFactor = 1;

				RestoreJumpSpeed();
			}


			switch(otherCollider.tag)
			{
			case "TrampolineTile":

				// Trampolines work outside a fast run and in its last five landings, not in the
				// double-speed part.
				if(fastJumpCount <= 5)
				{
					soundManager.PlaySound(SoundScript.SOUND.JUMP);

					// Half gravity gives a 63-update arc, and SetJumpSpeed's value is 360 / 63, so
					// the bounce covers two tiles.
					ownSpeedFactor = 2.0f;
					SetJumpSpeed();


					springJump = true;

					model.transform.DOLocalRotate(new Vector3(360, 0, 0), 1.25f, RotateMode.FastBeyond360);

					// Outside a fast run, LandingFunction below calls ProgressGame again, so the
					// two-tile bounce calls it twice.
					gameScene.ProgressGame();


					switch(missionScript.GetMissionIndex())
					{
					case (int)MissionScript.MISSION.TRAMPOLINE_5:
					case (int)MissionScript.MISSION.TRAMPOLINE_10:
					case (int)MissionScript.MISSION.TRAMPOLINE_25:
							missionScript.IncreaseIncrementalObjectiveCount();
						break;
					}
				}


				if(!fastJump)
				{
					LandingFunction();
				}
				break;


			case "FoodTile":
				// The first letter of the food model's name picks the sound and the mission
				// counter.
				switch(otherCollider.transform.GetChild(0).name[0])
				{
					case 'A':
						soundManager.PlaySound(SoundScript.SOUND.APPLE);
					if(missionScript.GetMissionIndex() == (int)MissionScript.MISSION.APPLES_100)
					{
						missionScript.IncreaseStoredIncrementalObjectiveCount ();
					}
						break;
					case 'H':
						soundManager.PlaySound(SoundScript.SOUND.HAMBURGER);
					if(missionScript.GetMissionIndex() == (int)MissionScript.MISSION.HAMBURGER_100)
					{
						missionScript.IncreaseStoredIncrementalObjectiveCount ();
					}
						break;
					case 'I':
						soundManager.PlaySound(SoundScript.SOUND.ICECREAM);
					if(missionScript.GetMissionIndex() == (int)MissionScript.MISSION.ICECREAM_100)
					{
						missionScript.IncreaseStoredIncrementalObjectiveCount ();
					}
						break;
					case 'W':
						soundManager.PlaySound(SoundScript.SOUND.WATER);
					if(missionScript.GetMissionIndex() == (int)MissionScript.MISSION.WATER_100)
					{
						missionScript.IncreaseStoredIncrementalObjectiveCount ();
					}
						break;
				}

				// Food refills energy up to the maximum.
				energy += foodEnergy;

				if(energy > maxEnergy)
				{
					energy = maxEnergy;
				}

				UpdateEnergyColor();

				if(!fastJump)
				{
					LandingFunction ();
				}
			
				StartCoroutine(ShrinkObject(otherCollider.transform.GetChild(0).gameObject));
				break;



			case "CoinTile":

				if(!fastJump)
				{
					LandingFunction();
				}

				soundManager.PlaySound(SoundScript.SOUND.COIN);

				// After untagging, further contact with this tile lands as a plain tile and pays
				// nothing.
				otherCollider.tag = "Untagged";

				GameManager.IncreaseCoinByOne();
				coinText.text = GameManager.collectedCoins.ToString();

				// The coin model may already be gone, so the shrink starts only if a child exists.
				if(otherCollider.transform.childCount != 0)
				{
					StartCoroutine(ShrinkObject(otherCollider.transform.GetChild(0).gameObject));
				}
				break;



			case "Untagged":

				if(!fastJump)
				{
					LandingFunction ();
				}
				break;



			case "FastTile":

				switch(missionScript.GetMissionIndex())
				{
				case (int)MissionScript.MISSION.FAST_1:
				case (int)MissionScript.MISSION.FAST_3:
					missionScript.IncreaseIncrementalObjectiveCount();
					break;
				}

				if(!fastJump)
				{
					LandingFunction();
				}

				soundManager.PlaySound(SoundScript.SOUND.FAST);

				// Puts the normal material back, so a blinking slowdown turns solid again when the
				// run is extended.
				switch ((GameManager.CHARACTER)GameManager.GetCharacterSelection()) {
				case GameManager.CHARACTER.BAT:
					model.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material = orgMaterial;
					break;
				case GameManager.CHARACTER.ELEPHANT:
					model.transform.GetChild(0).GetComponent<MeshRenderer>().material = orgMaterial;
					model.transform.GetChild(1).GetComponent<MeshRenderer>().material = orgMaterial;
					break;
				default:
					model.GetComponent<MeshRenderer>().material = orgMaterial;
					break;
				}


				// A new run sets the count and doubles speed; another boost adds the same amount
				// and doubles speed only if the slowdown has already halved it.
				if(!fastJump)
				{
					IncreaseSpeed();
					fastJump = true;
					fastJumpCount = fastAmount + 5;

				}
				else
				{
					fastJumpCount += fastAmount + 5;

					if(speedFactor == 1)
					{
						IncreaseSpeed();
					}
				}

				otherCollider.tag = "Untagged";
				StartCoroutine(ShrinkObject(otherCollider.transform.GetChild(0).gameObject));
				break;



				// Flattens the box and disables both of its colliders so it does not fire again.
				case "PunchBox":
				otherCollider.GetComponent<BoxCollider>().enabled = false;
				otherCollider.transform.GetChild(1).GetComponent<BoxCollider>().enabled = false;
				otherCollider.transform.DOScaleY(0.1f, 0.25f);
				break;



				// Stepping on the tile scales the glove up and enables and stretches the punch
				// area's collider.
				case "PunchTile":

				if(!fastJump)
				{
					LandingFunction();
				}

				Transform punchGlove = otherCollider.transform.GetChild(0).GetChild(2);
				punchGlove.DOScale(new Vector3(1, 1, 1), 0.2f).SetEase(Ease.Linear);



				Transform punchArea = otherCollider.transform.GetChild(0).GetChild(1);
				punchArea.GetComponent<BoxCollider>().enabled = true;
				punchArea
					.DOScaleX(1, 0.05f).SetEase(Ease.OutBounce);

				soundManager.PlaySound(SoundScript.SOUND.PUNCH_GLOVE);
				break;



				// The cage drops from 1000 units above the tile either way; no landing is made,
				// and only outside a fast run does the game end.
				case "TrapTile":
				soundManager.PlaySound(SoundScript.SOUND.TRAP_TILE);

				GameObject cage = (GameObject)GameObject.Instantiate(Resources.Load("Cage"));
				cage.transform.SetParent(otherCollider.transform);
				cage.transform.localPosition = new Vector3(0, 1000, 0);

				cage
					.transform.DOLocalMoveY(0, 1f).SetEase(Ease.OutBounce);

				if(!fastJump)
				{
					GameOver("Trap");
				}
				break;



			// Outside a fast run the runner bumps, drops and shrinks while the obstacle tips over
			// in two seconds; in a fast run it just tips over in one.
			case "ObstacleTile":

				float tweenSpeed = 1.0f;

				if(!fastJump)
				{
					GameOver("Hit");

					//	bump animation
					model.transform.DOScaleZ(0.5f, 0.15f);
					// Chained tweens: squash and push forward, then drop the model 150 units, then
					// start ShrinkSize.
					model.transform.DOLocalMoveZ(290, 0.15f).OnComplete(delegate{
						transform.GetChild(0).DOLocalMove(new Vector3(0, -150, 290), 1).SetEase(Ease.InCirc).OnComplete(() => StartShrinking());
					});

					soundManager.PlaySound(SoundScript.SOUND.BUMP);

					tweenSpeed = 2;
				}

				otherCollider.transform.DOLocalRotate(new Vector3(90, 0, 0), tweenSpeed, RotateMode.Fast)
					.SetEase(Ease.InExpo).SetEase(Ease.OutBounce);

				switch(missionScript.GetMissionIndex())
				{
				case (int)MissionScript.MISSION.ALL_OBSTACLES:
					missionScript.SetObstacleObjective(otherCollider.name);
					break;
				}

				break;



				case "PunchGlove":

				//	dead direction
				if(!fastJump)
				{
					// The runner is thrown 1500 units to the side away from the glove.
					if(otherCollider.transform.position.x > transform.position.x)
					{
						transform.DOMoveX(-1500, 1.0f);
					}
					else
					{
						transform.DOMoveX(1500, 1.0f);
					}
					GameOver("Punch");
				}
				break;
			}
		}



		/// <summary>
		/// Grows the object by 0.05 per frame for 10 frames, so scale 1 peaks at 1.5, then shrinks
		/// it by 0.1 per frame until below 0.1 and sets it to exactly 0.
		/// </summary>
		private System.Collections.IEnumerator ShrinkObject(GameObject obj)
		{
			Transform trans = obj.transform;
			Vector3 scale = trans.localScale;


			for(int i = 0; i < 10; i++)
			{
				scale.x += 0.05f;
				scale.y += 0.05f;
				scale.z += 0.05f;

				trans.localScale = scale;

				yield return null;
			}


			while(trans.localScale.x >= 0.1f)
			{
				scale.x -= 0.1f;
				scale.y -= 0.1f;
				scale.z -= 0.1f;

				trans.localScale = scale;

				yield return null;
			}


			scale.x = 0;
			scale.y = 0;
			scale.z = 0;

			trans.localScale = scale;
		}



		private void StartShrinking()
		{
			StartCoroutine(ShrinkSize());
		}



		/// <summary>
		/// Setting gameOver stops UpdateScript, LateUpdate and TriggerEntered; interpolation stays
		/// off until ReturnToLastPosition re-enables it.
		/// </summary>
		void GameOver(string cause)
		{
			missionScript.CheckIncrementalObjective();

			transform.SetParent(transform.parent.GetChild (0));

			gameOver = true;
			gameScene.EndGame(cause);
			interTransform.enabled = false;
		}



		/// <summary>
		/// Swaps in the transparent material and ping-pongs its alpha by 0.05 per physics step,
		/// about 20 steps each way, while fastJump is set, then restores the original material.
		/// </summary>
		private System.Collections.IEnumerator JumpTransparency()
		{
			switch ((GameManager.CHARACTER)GameManager.GetCharacterSelection()) {
			case GameManager.CHARACTER.BAT:
				model.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material = transMaterial;
				break;
			case GameManager.CHARACTER.ELEPHANT:
				model.transform.GetChild(0).GetComponent<MeshRenderer>().material = transMaterial;
				model.transform.GetChild(1).GetComponent<MeshRenderer>().material = transMaterial;
				break;
			default:
				model.GetComponent<MeshRenderer>().material = transMaterial;
				break;
			}


			Color alphaColor = new Color(1, 1, 1, 1);
			bool decreaseAlpha = true;
			while(fastJump)
			{
				if(decreaseAlpha)
				{
					alphaColor.a -= 0.05f;
					if(alphaColor.a <= 0)
					{
						alphaColor.a = 0;
						decreaseAlpha = false;
					}
				}
				else
				{
					alphaColor.a += 0.05f;
					if(alphaColor.a >= 1)
					{
						alphaColor.a = 1;
						decreaseAlpha = true;
					}
				}

				transMaterial.color = alphaColor;

				yield return new WaitForFixedUpdate();
			}


			switch ((GameManager.CHARACTER)GameManager.GetCharacterSelection()) {
			case GameManager.CHARACTER.BAT:
				model.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material = orgMaterial;
				break;
			case GameManager.CHARACTER.ELEPHANT:
				model.transform.GetChild(0).GetComponent<MeshRenderer>().material = orgMaterial;
				model.transform.GetChild(1).GetComponent<MeshRenderer>().material = orgMaterial;
				break;
			default:
				model.GetComponent<MeshRenderer>().material = orgMaterial;
				break;
			}
		}




		/***********************
		 * 			misc
		 * *********************/


		public void ReturnToLastPosition()
		{
			interTransform.enabled = true;
			interTransform.ForgetPreviousTransforms();

			// Stops turns, blinking and shrinking, and the tweens below are killed, so no death
			// animation keeps moving the runner.
			StopAllCoroutines();
			ResetSpeed();
			springJump = false;
			ownSpeedFactor = 1;


			transform.DOKill();
			model.transform.DOKill ();


			// Respawns one tile past the last landing, in the lane recorded there.
			position = landingPosition;
			position.z += 180;

			horizontalIndex = (int)(position.x/180);
			nextHorizontalIndex = horizontalIndex;

			position.x = horizontalIndex * 180;


			transform.position = position;
			model.transform.localPosition = new Vector3(0, 0, 270);
			transform.localScale = new Vector3(1,1,1);
			model.transform.localScale = new Vector3(1,1,1);

			Vector3 newCameraPos = new Vector3(position.x + 250, 1000, position.z-350);
			Camera.main.transform.position = newCameraPos;

			interTransform.ForgetPreviousTransforms();

			gameOver = false;

			// Gives five automatic landings at normal speed; the count starts at 5, so the
			// slowdown never fires, and traps and obstacles are passed while the model blinks.
			fastJump = true;
			fastJumpCount = 5;
			canTurn = true;

			energy = maxEnergy;
			UpdateEnergyColor();

			// Every child after the first is destroyed, because the loop stops before index 0.
			if(transform.childCount > 1)
			{
				int numberOfCoins = transform.childCount;
				for(int i = numberOfCoins - 1; i > 0; i--)
				{
					Destroy(transform.GetChild(i).gameObject);
				}
			}

			StartCoroutine(JumpTransparency());
		}




		/// <summary>
		/// Drains 0.075 per update; for example, a maximum of 100 empties after about 1334 updates.
		/// The bar's x scale is the remaining fraction.
		/// </summary>
		void UpdateEnergy()
		{
			energy -= 0.075f;

			energyBarScale.x = energy / maxEnergy;
			energyBarRectTransform.localScale = energyBarScale;

			UpdateEnergyColor();
		}

		/// <summary>
		/// With gravity -speedFactor an arc lasts 32 / speedFactor − 1 updates, so 180 divided by
		/// that keeps each arc one tile long. Factor 2 gives 15 updates and a speed of 12; factor 1
		/// gives 31 updates.
		/// </summary>
		public void DecreaseSpeed()
		{
			speedFactor /= 2;
			speed = 180 / (32 / speedFactor - 1);
		}

		public void IncreaseSpeed()
		{
			speedFactor *= 2;
			speed = 180 / (32 / speedFactor - 1);
		}

		/// <summary>
		/// A fixed trampoline speed, matched to the half-gravity arc at speedFactor 1.
		/// </summary>
		public void SetJumpSpeed()
		{
			speed = 5.714285714285714f;
		}


		public void RestoreJumpSpeed()
		{
			speed = 180 / (32 / speedFactor - 1);
		}

		public float GetSpeedFactor()
		{
			return speedFactor;
		}

		public void SetSpeed(float _speed)
		{
			speed = _speed;
		}

		public void ResetSpeed()
		{
			// The same value the field starts with: 180 / 31 at factor 1.
			speed = 5.806451612903226f;
			speedFactor = 1;
		}


		/// <summary>
		/// The Animator is used only if the model has one, and it plays at 0.65 speed.
		/// </summary>
		public void StartAnimation()
		{
			if(model.GetComponent<Animator>() != null)
			{
				model.GetComponent<Animator>().enabled = true;
				model.GetComponent<Animator>().speed = 0.65f;
			}
		}

		public void StopAnimation()
		{
			if(model.GetComponent<Animator>() != null)
			{
				model.GetComponent<Animator>().enabled = false;
			}
		}

		/// <summary>
		/// Moves the runner back 54000 units, which is 300 tiles, and snaps the camera to its usual
		/// offset instead of easing it there.
		/// </summary>
		public void MoveRunnerToOrigin()
		{
			//	respawn at origin
			position.z -= 54000;
			transform.position = position;
			interTransform.ForgetPreviousTransforms();


			Vector3 newCameraPos = new Vector3(position.x + 250, 1000, position.z-350);
			camTrans.position = newCameraPos;
		}

		/// <summary>
		/// Moves at most one colour band per call and tweens the colour over 0.5 s only on a
		/// change, so going from red to full takes two calls. Example: level 0 with the bar at 0.5
		/// turns yellow.
		/// </summary>
		private void UpdateEnergyColor()
		{
			switch(energyLevel)
			{
				case 0:
					if(energyBarScale.x < 0.66f)
					{
						energyLevel = 1;
						energyBar.DOColor(new Color(1, 0.8f, 0, 1), 0.5f);
					}
					break;

				case 1:
					if(energyBarScale.x >= 0.66f)
					{
						energyLevel = 0;
						energyBar.DOColor(new Color(0, 1, 0, 1), 0.5f);
					}
					else if(energyBarScale.x < 0.33f)
					{
						energyLevel = 2;
						energyBar.DOColor(new Color(1, 0.078f, 0.078f, 1), 0.5f);
					}
					break;

				case 2:
					if(energyBarScale.x >= 0.33f)
					{
						energyLevel = 1;
						energyBar.DOColor(new Color(1, 0.8f, 0, 1), 0.5f);
					}
					break;
			}
		}
	}
}
