namespace HoppyRunners {
	using UnityEngine;

	// A scene that the SceneManager runs: it steps the scene each fixed update and hands it the touch input.
	public abstract class BaseScene : MonoBehaviour {

		public abstract void UpdateScript();

		public abstract void CheckInput(ref SceneManager.INPUT_PHASE inputPhase, Vector2 beganVec, Vector2 stationaryVec, Vector2 movingVec, Vector2 endedVec, float timeDifference);
	}
}
