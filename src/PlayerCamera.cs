using UnityEngine;

/// <summary>
/// Follows the runner at the offset it had when the scene started.
/// </summary>
public class PlayerCamera : MonoBehaviour {
	public RunnerMaster runnerMaster;
	private Vector3 startPosition;
	private Vector3 offset;
	
	void Awake() {
		startPosition = transform.position;
		offset = startPosition - runnerMaster.transform.position;
	}
	
	void Update() {
		transform.position = runnerMaster.transform.position + offset;
	}
	
	public void Reset() {
		transform.position = startPosition;
		GetComponent<Camera>().backgroundColor = ColorManager.Instance.GetCameraBackgroundColor();
	}
}
