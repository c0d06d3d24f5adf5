/*
 * Spins a sky object slowly about y and, only while the game is in PLAY, eases it toward a fixed
 * offset from the runner; SetPositionToRunner jumps straight there.
 */
using UnityEngine;

public class RunnerSkyScript : MonoBehaviour 
{
	private Transform runnerTransform;
	private Transform thisTransform;
	private GameScene gameScene;

	private Vector3 rotAngle = new Vector3(0, 0, 0);

	public void Init(Transform _runnerTransform, GameScene gs)
	{
		runnerTransform = _runnerTransform;
		thisTransform = transform;

		gameScene = gs;
	}
	

	void LateUpdate()
	{
		thisTransform.rotation = Quaternion.Euler(rotAngle);
		// The spin runs in every game state, 0.1 degree per frame.
		rotAngle.y -= 0.1f;

		if(gameScene.gameState != GameScene.GAME_STATE.PLAY)
		{
			return;
		}



		float currZ = runnerTransform.localPosition.z;

		thisTransform.localPosition = Vector3.Lerp
			(thisTransform.localPosition, new Vector3(1700 + runnerTransform.localPosition.x, 2800, 1500 + currZ), Time.smoothDeltaTime * 15);
	}


	public void SetPositionToRunner()
	{
		float currZ = runnerTransform.localPosition.z;

		thisTransform.localPosition = new Vector3(1700 + runnerTransform.localPosition.x, 2800, 1500 + currZ);
	}
}
