/*
 * Drives the game's lifetime from one MonoBehaviour: Awake sets up tweening and sounds, and Start
 * launches a staged loading coroutine and signs in to Play Games. Per-frame logic runs only once
 * loading sets loaded. Update turns mouse button state into an input phase plus positions, and
 * CheckInput forwards them to whichever scene script currentScene selects. ChangeScene and
 * ShowMenuScreen swap what baseScene, baseSceneScript, menuScreenScript and the video ad script's
 * back references point to, so those fields change together.
 */
namespace HoppyRunners {
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections;
	using System.Collections.Generic;
	using DG.Tweening;
	using GooglePlayGames;
	using GooglePlayGames.BasicApi;

	public class SceneManager : MonoBehaviour {
			
		public int selectedCharacter;
		public int cameraType;
		/// <summary>
		/// Selects which script CheckInput forwards input to; only GAME_SCENE and MENU_SCENE are
		/// dispatched.
		/// </summary>
		public SCENE currentScene;
		public BaseScene baseSceneScript;
		public GameObject baseScene;
		/// <summary>
		/// Screen positions of the current press for each phase; (-1,-1) means no press is active.
		/// </summary>
		private Vector2 beganVec, stationaryVec, movingVec, endedVec;
		/// <summary>
		/// Time.time at the last press and the last release; their difference is passed on as the
		/// press duration.
		/// </summary>
		private float pressTime, releaseTime;
		public INPUT_PHASE inputPhase;
		private MenuScreenScript menuScreenScript;
		private VideoAdScript videoAdScript;
		private AudioSource music;
		public GameObject loadingScreen;
		private int loadingCount=0;
		/// <summary>
		/// Set at the end of LoadScene; FixedUpdate and Update return early until then, so scene
		/// scripts are not called before LoadScene creates them.
		/// </summary>
		private bool loaded=false;

		/// <summary>
		/// Awake runs before Start, so the sounds are loaded before scripts that start later can
		/// play them; tweens are recycled by default.
		/// </summary>
		private void Awake() {

			DOTween.Init(true, true);
			DOTween.defaultRecyclable = true;

			GameObject.Find("SoundManager").GetComponent<SoundScript>().LoadSounds();
		}

		/// <summary>
		/// Loading runs as a coroutine while Play Games sign-in proceeds alongside; the sign-in
		/// callback only records success in GameManager.gplayLogged, which the score screen reads
		/// later.
		/// </summary>
		void Start() {
			StartCoroutine(LoadScene());
			
			// Create client configuration
			PlayGamesClientConfiguration config = new
				PlayGamesClientConfiguration.Builder()
					.Build();
 
			// Initialize and activate the platform
			PlayGamesPlatform.InitializeInstance(config);
			PlayGamesPlatform.Activate();
			Social.localUser.Authenticate ((bool success) => {
				GameManager.gplayLogged = success;
			});
		}

		/// <summary>
		/// Each stage is followed by IncreaseLoading and yield return null, so the loading screen
		/// can redraw between stages; five stages are counted before the one-second pause and
		/// LoadingComplete.
		/// </summary>
		IEnumerator LoadScene() {

			LoadingScreenScript lss = loadingScreen.GetComponent<LoadingScreenScript>();

			LoadResources();
			lss.IncreaseLoading();
			yield return null;

			CacheTweens();
			lss.IncreaseLoading();
			yield return null;

			GetComponent<PurchaseListener>().Init();
			lss.IncreaseLoading();
			yield return null;

			Application.targetFrameRate = 50;
			Application.runInBackground = true;
			cameraType = 0;
			Camera.main.fieldOfView = 60;
			inputPhase = INPUT_PHASE.NONE;
			GameManager.ReadUserInfo();

			// The first scene object is named MainMenuScene but carries a GameScene, and
			// currentScene is set to GAME_SCENE to match.
			baseScene = new GameObject("MainMenuScene");
			baseSceneScript = baseScene.AddComponent<GameScene>();
			((GameScene)baseSceneScript).Init(this, GetComponent<MissionScript>());
			currentScene = SCENE.GAME_SCENE;
			
			lss.IncreaseLoading();
			yield return null;

			// The ad script keeps the game scene so a finished ad can report back to it.
			videoAdScript = GetComponent<VideoAdScript>();
			videoAdScript.gameScene = (GameScene)baseSceneScript;
			
			lss.IncreaseLoading();
			yield return null;

			// The Music prefab is instantiated here, then started or stopped to follow the saved
			// music setting.
			music = ((GameObject)Instantiate(Resources.Load("Music"))).GetComponent<AudioSource>();
			if (!GameManager.IsMusicOn()) {
				music.Stop();
			} else {
				music.Play();
			}

			yield return new WaitForSeconds(1);

			loaded = true;
			lss.LoadingComplete();

		}

		/// <summary>
		/// Game scene logic runs on the fixed timestep once loading is done.
		/// </summary>
		private void FixedUpdate() {
			if (!loaded) {
				return;
			}
			baseSceneScript.UpdateScript();
		}

		/// <summary>
		/// Press sets STATIONARY and records start time and position, release sets ENDED, and while
		/// held any mouse axis movement switches between MOVING and STATIONARY.
		/// </summary>
		void Update () {

			if (!loaded) {
				return;
			}
			if (Input.GetMouseButtonDown(0)) {
				inputPhase = INPUT_PHASE.STATIONARY;
				pressTime = Time.time;
				beganVec = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
				stationaryVec = new Vector2(Input.mousePosition.x,Input.mousePosition.y);

			} else if (Input.GetMouseButtonUp(0)) {
				inputPhase = INPUT_PHASE.ENDED;
				releaseTime = Time.time;
				endedVec = new Vector2(Input.mousePosition.x,Input.mousePosition.y);				
			}

			// A release frame is already ENDED, so it skips this block and keeps its ended
			// position.
			if (inputPhase == INPUT_PHASE.MOVING || inputPhase == INPUT_PHASE.STATIONARY) {
				if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0) {
					inputPhase = INPUT_PHASE.MOVING;
					movingVec = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
				} else {
					inputPhase = INPUT_PHASE.STATIONARY;
				}				
			}

			// Resetting to (-1,-1) while idle gives scene scripts a sentinel for positions that
			// are not in use.
			if (inputPhase == INPUT_PHASE.NONE) {
				beganVec = new Vector2(-1,-1);
				movingVec = new Vector2(-1,-1);
				endedVec = new Vector2(-1,-1);
				stationaryVec = new Vector2(-1,-1);
			}
			
			// The time difference is the press duration only on the release frame, e.g. press at
			// 10.0 and release at 10.3 gives 0.3; while held it still uses the previous release
			// and can be negative.
			CheckInput(ref inputPhase, beganVec, stationaryVec, movingVec, endedVec, releaseTime-pressTime);			
		}

		/// <summary>
		/// Phases go NONE, then STATIONARY or MOVING while held, then ENDED for one frame, then
		/// back to NONE.
		/// </summary>
		public enum INPUT_PHASE {
			MOVING,
			ENDED,
			STATIONARY,
			NONE
		}
		
		public enum SCENE {
			MENU_SCENE,
			GAME_SCENE,
			TUTORIAL_SCENE,
			NONE
		}
				
		/// <summary>
		/// The phase is passed by ref so scene scripts can change it; after dispatch an ENDED phase
		/// becomes NONE, so each release is seen once. Other scenes get no input, but the reset
		/// still applies.
		/// </summary>
		public void CheckInput(ref INPUT_PHASE inputPhase, Vector2 beganVec, Vector2 stationaryVec, Vector2 movingVec, Vector2 endedVec, float timeDifference) {
			switch(currentScene) {
				case SCENE.GAME_SCENE:
					baseSceneScript.CheckInput(ref inputPhase, beganVec, stationaryVec, movingVec, endedVec, timeDifference);
					break;
				case SCENE.MENU_SCENE:
					menuScreenScript.CheckInput(ref inputPhase, beganVec, stationaryVec, movingVec, endedVec, timeDifference);
					break;
			}
			if (inputPhase == INPUT_PHASE.ENDED) {
				inputPhase = INPUT_PHASE.NONE;
			}
		}
	
		public void ChangeScene(SCENE scene) {

			// Ad back references are cleared first so an ad finishing during the change does not
			// call into scripts being destroyed.
			videoAdScript.gameScene = null;
			videoAdScript.menuScreenScript = null;

			GameObject canvas = GameObject.FindWithTag("Canvas");

			// Destroys every UI element under the tagged Canvas, working from the last child.
			for (int i = canvas.transform.childCount - 1; i >= 0; i-- ) {
				GameObject child = canvas.transform.GetChild(i).gameObject;
				Destroy(child);
			}

			Destroy(baseScene);

			baseScene = new GameObject("MainMenuScene");
			// Unlike the first scene built in LoadScene, this one is parented under the manager.
			baseScene.transform.parent = this.transform;
			Camera.main.orthographic = false;

			// Only GAME_SCENE has a branch: it rebuilds the GameScene and restores the ad script's
			// link to it.
			switch (scene) {
				case SCENE.GAME_SCENE:
					baseSceneScript = baseScene.AddComponent<GameScene>();
					((GameScene)baseSceneScript).Init(this, GetComponent<MissionScript>());
					currentScene = SCENE.GAME_SCENE;
					videoAdScript.gameScene = (GameScene)baseSceneScript;
					break;
			}
		}

		private void OnApplicationQuit() {
		}

		/// <summary>
		/// Index 0 renders the canvas through the main camera at plane distance 400, index 1 as an
		/// overlay; other values change nothing.
		/// </summary>
		private void CanvasRenderMode(int index) {
			Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
			switch (index) {
			case 0:
				canvas.renderMode =  RenderMode.ScreenSpaceCamera;
				canvas.worldCamera = Camera.main;
				canvas.planeDistance = 400;
				break;
			case 1:
				canvas.renderMode = RenderMode.ScreenSpaceOverlay;
				break;
			}
		}
		
		// Shows menu screen
		public void ShowMenuScreen(string cause, int score) {

			// Setting currentScene first routes input to the menu from the next CheckInput on.
			currentScene = SCENE.MENU_SCENE;
			GameObject obj = (GameObject)Instantiate(Resources.Load("MenuScreen"));
			menuScreenScript = obj.GetComponent<MenuScreenScript>();
			videoAdScript.menuScreenScript = menuScreenScript;
			menuScreenScript.sceneManager = this;
			menuScreenScript.SetDeathCauseText(cause, score, GameManager.GetCharacterSelectionString());

			obj.transform.SetParent(GameObject.FindWithTag("Canvas").transform);
			// A zero sizeDelta makes the panel's size come only from its anchors, which ShowScreen
			// animates.
			obj.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
			obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
			obj.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);

			StartCoroutine(ShowScreen(obj));
		}
				
		/// <summary>
		/// Slides the menu down from one screen height above: amount drops 0.05 per frame, moving
		/// the anchors from (0,1)-(1,2) to about (0,0)-(1,1) in about 20 frames. The old scene is
		/// destroyed only after the menu covers the screen.
		/// </summary>
		private IEnumerator ShowScreen(GameObject obj) {
			float amount = 1;
			while (amount > 0) {
				amount -= 0.05f;
				obj.GetComponent<RectTransform>().anchorMin = new Vector2(0, amount);
				obj.GetComponent<RectTransform>().anchorMax = new Vector2(1, amount+1);
				yield return null;
			}
			Destroy(baseScene);
		}

		// Show video ad
		public void ShowVideoAd() {
			videoAdScript.ShowAd();
		}

		/// <summary>
		/// Loads each listed asset once during loading and discards the returned objects.
		/// </summary>
		private void LoadResources() {
			string[] loadablesMain = {"Apple", "Bin", "Cactus", "Cage", "Coin", "DeadTree", "EnergyBar", "FakeCoin", "FastPowerup", "Hamburger", "Icecream", "IceTower", "PalmTree", "PinkTree", "PunchBox", "RecordRibbon", "SandTower", "Snowman", "StopSign", "StreetLamp", "Tile", "Trampoline", "Tree", "Water", "Buttons/MenuButton", "Buttons/ContinueCoinButton", "Buttons/ContinueAdButton"};
			for (var i=0; i<loadablesMain.Length; i++) {
				Resources.Load(loadablesMain[i]);
			}
		}

		// Reserve the first tween run on moments when it creates framedrop
		private void CacheTweens() {
			// A throwaway PunchBox at z -1000 runs the glove and punch-area tweens once; the glove
			// tween's completion destroys the whole box after 0.2 s. GetChild(2) and GetChild(1)
			// depend on the prefab's child order.
			GameObject boxCache = (GameObject)Instantiate(Resources.Load("PunchBox"));
			boxCache.transform.position = new Vector3(0, 0, -1000);
			Transform punchGloveCache = boxCache.transform.GetChild(2);
			punchGloveCache.DOScale(new Vector3(1, 1, 1), 0.2f).SetEase(Ease.Linear).OnComplete(() => {
				Destroy(boxCache);
			});
			Transform punchAreaCache = boxCache.transform.GetChild(1);
			punchAreaCache.GetComponent<BoxCollider>().enabled = true;
			punchAreaCache.DOScaleX(1, 0.05f).SetEase(Ease.OutBounce);

			// Each empty object runs one tween once at load time and is destroyed when it
			// completes.
			GameObject coinRotateCache = new GameObject();
			coinRotateCache.transform.DOLocalRotate(new Vector3(360, 0, 0), 1.25f, RotateMode.FastBeyond360).OnComplete (() => {
				Destroy(coinRotateCache);
			});

			GameObject coinFlipCache = new GameObject();
			coinFlipCache.transform.DOScaleY(0.1f, 0.25f).OnComplete (() => {
				Destroy(coinFlipCache);
			});

			GameObject coinMoveCache = new GameObject();
			coinMoveCache.transform.DOMoveX(1500, 1f).OnComplete (() => {
				Destroy(coinMoveCache);
			});

			GameObject coinJumpCache = new GameObject();
			coinJumpCache.transform.DOScaleZ(0.5f, 0.15f);
			// The jump chains a second move from the first tween's completion, and only the second
			// one destroys the object.
			coinJumpCache.transform.DOLocalMoveZ(290, 0.15f).OnComplete(() => {
				coinJumpCache.transform.DOLocalMove(new Vector3(0, -150, 290), 1f).SetEase(Ease.InCirc).OnComplete(() => {
					Destroy(coinJumpCache);
				});
			});

			GameObject lightRotateCache = new GameObject();
			// Of the two SetEase calls, the later one, OutBounce, is the one in effect.
			lightRotateCache.transform.DOLocalRotate(new Vector3(90, 0, 0), 1, RotateMode.Fast).SetEase(Ease.InExpo).SetEase(Ease.OutBounce).OnComplete (() => {
				Destroy(lightRotateCache);
			});
		}

		public void DestroyLoadingScreen() {
			Destroy(loadingScreen);
		}

	}
}
