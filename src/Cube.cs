/*
 * Drives one pooled path cube. Activation resets it and can grow it from zero scale, and once
 * touched it waits 0.2 seconds, then shrinks until it hides itself. Collisions are passed on to
 * the owning CubeManager.
 */
using UnityEngine;

public class Cube : MonoBehaviour {
	private const float SCALE_SPEED = 1.75f;
	private Vector3 scale;
	public float originalScale;
	public bool	isTouched;
	private bool isSpawning;
	private float timeBeforeScaleDown;
	public TurnDirection turnDirection;
	public Cube previousCube;
	public CreateDirection createDirection;
	public bool isDemoTurned;
	public bool isFinishLine;
	public bool isGoal;
	public CubeManager cubeManager;
	public bool isStartStraight;
	public int index;
	
	void Awake() {
		
	}
	
	void Start() {
		
	}
	
	public void Deactivate() {
		gameObject.SetActive(false);
	}
	
	public void Activate(int index, bool spawn) {
		Reset();
		gameObject.SetActive(true);
		this.index = index;
		if(spawn) {
			Spawn();
		}
	}

	void Update () {
		if(isTouched) {
			if(!isFinishLine) {
				// Finish-line cubes never shrink. The timer counts down until it goes negative;
				// from scale 1, shrinking at 1.75 per second then takes about 0.57 seconds before
				// the scale drops below 0.005 and the cube is deactivated.
				if(timeBeforeScaleDown >= 0) {
					timeBeforeScaleDown -= Time.deltaTime;
				}else {
					float scaleXYZ = scale.x - SCALE_SPEED * Time.deltaTime;
					if(scaleXYZ < 0.005f) {
						gameObject.SetActive(false);
					}else {
						scale.x = scaleXYZ;
						scale.y = scaleXYZ;
						scale.z = scaleXYZ;
						gameObject.transform.localScale = scale;
					}
				}
			}
		}else if(isSpawning) {
			// Growth gets faster as the game speed rises, and the scale snaps to exactly 1, not to
			// originalScale.
			float scaleXYZ = scale.x + (SCALE_SPEED + GameResetter.gameSpeed * 0.15f) * Time.deltaTime;
			if(scaleXYZ >= 1) {
				scale.x = 1;
				scale.y = 1;
				scale.z = 1;
				isSpawning = false;
			}else {
				scale.x = scaleXYZ;
				scale.y = scaleXYZ;
				scale.z = scaleXYZ;
			}
			gameObject.transform.localScale = scale;
		}
	}
	
	private void Spawn() {
		scale.x = 0;
		scale.y = 0;
		scale.z = 0;
		transform.localScale = scale;
		isSpawning = true;
	}
	
	public void Touch() {
		// Clearing isSpawning lets a cube touched while still growing start shrinking from its
		// current scale.
		isTouched = true;
		isSpawning = false;
	}
	
	public void Reset() {
		timeBeforeScaleDown = 0.2f;
		isTouched = false;
		isDemoTurned = false;
		isFinishLine = false;
		isStartStraight = false;
		previousCube = null;
		scale.x = originalScale;
		scale.y = originalScale;
		scale.z = originalScale;
		gameObject.transform.localScale = scale;
		turnDirection = TurnDirection.None;
		isSpawning = false;
	}
	
	void OnCollisionEnter(Collision collision) {
		cubeManager.OnCubeCollided(collision.collider.attachedRigidbody); 
	}
}
