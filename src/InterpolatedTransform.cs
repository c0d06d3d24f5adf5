using UnityEngine;

// Smooths the object's movement between fixed steps: it keeps the positions of the last two fixed steps and, each
// frame, places the object between them by how far the frame is into the next fixed step.
public class InterpolatedTransform : MonoBehaviour {

	private Vector3 previousPosition;
	private Vector3 latestPosition;
	private Vector3 shownPosition;

	private void Awake() {
		ForgetPreviousTransforms();
	}

	private void FixedUpdate() {
		// Nothing moved the object since it was placed between the steps: it stands at the latest step.
		if (transform.position == shownPosition) {
			transform.position = latestPosition;
		}
		previousPosition = latestPosition;
		latestPosition = transform.position;
	}

	private void Update() {
		float progress = (Time.time - Time.fixedTime) / Time.fixedDeltaTime;
		shownPosition = Vector3.Lerp(previousPosition, latestPosition, progress);
		transform.position = shownPosition;
	}

	// Makes both kept positions the current one, after the object was moved at once.
	public void ForgetPreviousTransforms() {
		previousPosition = transform.position;
		latestPosition = transform.position;
		shownPosition = transform.position;
	}
}
