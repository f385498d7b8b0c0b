/*
 * Builds the running path from a fixed pool of 25 cubes plus 4 goal cubes. Each new cube is placed
 * one cubeSize past the last along the current heading, turning left or right at random after
 * straights of random length. Every step onto a new cube creates more cubes ahead, reusing pool
 * slots in rotation. After Defs.MAX_TURNS turns outside tutorial and demo modes, the path runs
 * straight as a finish line with goal cubes mixed in.
 */
using UnityEngine;
using System;
using System.Collections;

public class CubeManager : MonoBehaviour {
	private const int MAX_SIMULTANEOUS_CUBES = 8;
	/// <summary>
	/// 8 * 3 + 1 = 25 pool cubes, and the same count sizes the turn ring.
	/// </summary>
	private const int MAX_CUBES = MAX_SIMULTANEOUS_CUBES * 3 + 1;
	private const int MAX_GOAL_CUBES = 4;
	private const int TURNS_BEFORE_ALLOW_SHARP_CORNERS = 3; // Must be 1 more than number of turns you want before sharp turns allowed. 3 instead of 2 for accounting in CreateCube function
	private const int MIN_STRAIGHT_LEN = 2;
	private const int MAX_STRAIGHT_LEN = 7;
	private const int MAX_TURN_CUBES = MAX_CUBES;
	
	private Vector3 startPos;
	public RunnerMaster runnerMaster;
	public Material cubeMaterial;
	private int nextActivationIndex;
	private int nextCubeIndex;
	private float cubeSpawnSpeed;
	private float timeBeforeCreateDemoCube;
	private int turnCubesAdded;
	private bool finalTurnAdded;
	private bool lastAddedGoal;
	private int finishLinePartsAdded;
	private int nextGoalCube;
	private bool handledFirstStep;
	private	CreateDirection currentDirection;
	private GameEngineFixedRandom fixedRandom;
	public System.Collections.ArrayList cubes;
	int directionCount;
	Cube lastCube;
	public GameResetter gameResetter;
	public Cube lastTouchedCube;
	int nextTurnIndex;
	int lastTurnIndex;
	public GameObject cubePrefab;
	public GameObject goalPrefab;
	public System.Collections.ArrayList goalCubes;
	public float cubeSize = 1;
	private Cube[] turnCubes = new Cube[MAX_TURN_CUBES];
	
	/// <summary>
	/// The order matters. SetStartPos reads child 0, which the new cubes do not displace because
	/// SetParent appends them, and Reset needs the start position to place the first cube.
	/// </summary>
	void Awake () {
		cubes = new System.Collections.ArrayList(MAX_CUBES);
		goalCubes = new System.Collections.ArrayList(MAX_GOAL_CUBES);
		fixedRandom = GameEngineFixedRandom.Instance;
		InstantiateCubes();
		SetStartPos();
		Reset ();
	}
	
	void InstantiateCubes () {
		for(int i = 0; i < MAX_CUBES; i++) {
			GameObject go = (GameObject)Instantiate(cubePrefab);
			go.transform.SetParent(gameObject.transform);
			go.SetActive(false);
			go.name = "Cube_" + i;
			Cube cube = go.GetComponent<Cube>();
			cube.originalScale = cubeSize;
			cube.cubeManager = this;
			cubes.Add(cube);
		}
		

		for(int i = 0; i < MAX_GOAL_CUBES; i++) {
			GameObject go = (GameObject)Instantiate(goalPrefab);
			go.transform.SetParent(gameObject.transform);
			go.SetActive(false);
			go.name = "Goal_" + i;
			Cube cube = go.GetComponent<Cube>();
			cube.originalScale = cubeSize;
			cube.isGoal = true;
			goalCubes.Add(cube);
		}
	}	
	
	void DeactivateCubes() {
		for(int i = 0; i < MAX_CUBES; i++) {
			Cube cube = (Cube)cubes[i];
			cube.Deactivate();
		}
	}
	
	/// <summary>
	/// Returns the next slot in rotation, wrapping from 24 to 0, and reuses whatever cube is in
	/// that slot.
	/// </summary>
	private Cube GetFreeCube() {
		Cube cube = (Cube)cubes[nextActivationIndex];
		
		nextActivationIndex++;
		if(nextActivationIndex >= MAX_CUBES) {
			nextActivationIndex = 0;
		}
		
		return cube;
	}

	private void SetStartPos() {
		Transform startTransform = transform.GetChild(0);
		startPos = startTransform.localPosition;
		Destroy(startTransform.gameObject);
	}
	
	/// <summary>
	/// Only pool cubes get the shared material here; goal cubes are not recolored.
	/// </summary>
	private void UpdateColors() {
		cubeMaterial.color = ColorManager.Instance.GetCubeColor();
		for(int i = 0; i < cubes.Count; i++) {
			Cube cube = (Cube)cubes[i];
			MeshRenderer mr = cube.gameObject.GetComponent<MeshRenderer>();
			mr.material = cubeMaterial;
		}
	}
	
	public void Reset() {
		DeactivateCubes();
		lastCube = null;
		lastTouchedCube = null;
		handledFirstStep = false;
		currentDirection = CreateDirection.Right;
		directionCount = Defs.START_STRAIGTH_LEN;
		nextActivationIndex = 0;
		nextCubeIndex = 0;
		turnCubesAdded = 0;
		finalTurnAdded = false;
		lastAddedGoal = false;
		finishLinePartsAdded = 0;
		nextGoalCube = 0;
		// The start straight uses exactly START_STRAIGTH_LEN cubes, which brings directionCount to
		// 0 without a turn, so seeding afterwards still drives every random turn. The int cast
		// keeps the low 32 bits of the tick count.
		CreateStartCubes();
		fixedRandom.Seed((int)DateTime.Now.Ticks);
		nextTurnIndex = Defs.NO_INDEX;
		lastTurnIndex = Defs.NO_INDEX;
		for(int i = 0; i < MAX_TURN_CUBES; i++) {
			turnCubes[i] = null;
		}
		
		UpdateColors();
		
		for(int i = 0; i < MAX_GOAL_CUBES; i++) {
			Cube cube = (Cube)goalCubes[i];
			cube.gameObject.SetActive(false);
		}
	}
	
	private void CreateStartCubes () {
		for(int i = 0; i < Defs.START_STRAIGTH_LEN; i++) {
			Cube cube = CreateCube (false);
			cube.isStartStraight = true;
		}
	}
	
	/// <summary>
	/// When the current straight runs out, the heading changes and the last placed cube becomes the
	/// corner: it gets the turn direction and is stored in the turn ring.
	/// </summary>
	public Cube CreateCube (bool spawn) {
		TurnDirection turnDirection = TurnDirection.None;
		if(directionCount <= 0) {
			turnDirection = ChangeDirection();
			turnCubesAdded++;
			if(turnCubesAdded == Defs.MAX_TURNS && !gameResetter.isTutorial && !gameResetter.demoMode) {
				finalTurnAdded = true;
				// The final turn sets a length that is never used up in practice, so the path
				// stays straight from then on.
				directionCount = Int32.MaxValue;
			}else{
				int extraLength = 0;
				// The first three turns pass range bounds 3 and 8 instead of 2 and 7, which gives
				// longer straights before sharp corners are allowed.
				if(turnCubesAdded <= TURNS_BEFORE_ALLOW_SHARP_CORNERS) {
					extraLength = 1;
				}else {
					extraLength = 0;
				}
				directionCount = fixedRandom.Random(MIN_STRAIGHT_LEN + extraLength, MAX_STRAIGHT_LEN + extraLength);
			}
			
			lastCube.turnDirection = turnDirection;
			lastTurnIndex++;
			if(lastTurnIndex >= MAX_TURN_CUBES) {
				lastTurnIndex = 0;
			}
			if(nextTurnIndex == Defs.NO_INDEX) {
				nextTurnIndex = 0;
			}
			turnCubes[lastTurnIndex] = lastCube;
		}
		directionCount--;
		// finishLinePartsAdded counts the finish cubes already placed, including the one from the
		// final-turn call, so the 7th through 10th finish-line cubes become goals, one for each
		// goal cube.
		bool isGoal = finalTurnAdded && finishLinePartsAdded > 5 && finishLinePartsAdded < 10;
		
		Vector3 pos;
		if(lastCube == null) {
			pos = startPos;
		}else {
			pos = lastCube.transform.localPosition;
			switch(currentDirection) {
			case CreateDirection.Right:
				pos.x += cubeSize;
				break;
			case CreateDirection.Left:
				pos.x -= cubeSize;
				break;
			case CreateDirection.Up:
				pos.z += cubeSize;
				break;
			case CreateDirection.Down:
				pos.z -= cubeSize;
				break;
			}
		}
		// If all goal cubes are already in use, a normal pool cube is placed instead.
		if(isGoal && nextGoalCube >= goalCubes.Count) {
			isGoal = false;
		}
		Cube cube;
		if(isGoal) {
			cube = (Cube)goalCubes[nextGoalCube++];
		}else {
			cube = GetFreeCube();
		}
		
		cube.transform.localPosition = pos;
		// nextCubeIndex gives each placed cube a rising sequence number, which
		// GetNextTurnDirection uses to skip cubes placed before the runner's.
		cube.Activate(nextCubeIndex++, spawn);
		if(finalTurnAdded) {
			cube.isFinishLine = true;
			finishLinePartsAdded++;
		}
		cube.previousCube = lastCube;
		cube.createDirection = currentDirection;
		lastCube = cube;
		lastAddedGoal = isGoal;
		return cube;
	}
	
	/// <summary>
	/// Maps a heading change to a turn side, with Up as +z. For example, heading Right with the
	/// next segment Up gives Left, and the same or the opposite heading gives None.
	/// </summary>
	private TurnDirection GetTurnDirection(CreateDirection dirReference, CreateDirection dirTarget) {
		switch(dirReference) {
		case CreateDirection.Right:
			if(dirTarget == CreateDirection.Up) {
				return TurnDirection.Left;
			}else if(dirTarget == CreateDirection.Down) {
				return TurnDirection.Right;
			}
			break;
		case CreateDirection.Left:
			if(dirTarget == CreateDirection.Up) {
				return TurnDirection.Right;
			}else if(dirTarget == CreateDirection.Down) {
				return TurnDirection.Left;
			}
			break;
		case CreateDirection.Up:
			if(dirTarget == CreateDirection.Left) {
				return TurnDirection.Left;
			}else if(dirTarget == CreateDirection.Right) {
				return TurnDirection.Right;
			}
			break;
		case CreateDirection.Down:
			if(dirTarget == CreateDirection.Left) {
				return TurnDirection.Right;
			}else if(dirTarget == CreateDirection.Right) {
				return TurnDirection.Left;
			}
			break;
		}
		return TurnDirection.None;
	}
	
	/// <summary>
	/// Expects lastTouchedCube to be set. Returns None on a goal cube or when the touched cube is
	/// not in the pool.
	/// </summary>
	public TurnDirection GetNextTurnDirection(Vector3 moveDirection) {
		if(lastTouchedCube.isGoal) {
			return TurnDirection.None;
		}
		
		// The heading comes from the signs of the move vector, checked in the order x < 0, z > 0,
		// z < 0, with Right as the default.
		CreateDirection runnerDir = CreateDirection.Right;
		if(moveDirection.x < 0) {
			runnerDir = CreateDirection.Left;
		}else if(moveDirection.z > 0) {
			runnerDir = CreateDirection.Up;
		}else if(moveDirection.z < 0) {
			runnerDir = CreateDirection.Down;
		}
		
		int index = cubes.IndexOf(lastTouchedCube);
		if(index == -1) {
			return TurnDirection.None;
		}
		// Walks the pool ring once from the touched cube's slot. It returns the turn toward the
		// first cube, at or after the touched one in sequence, whose heading differs from the
		// runner's.
		for(int i = index; i < index+MAX_CUBES; i++) {
			int reIndex = i % MAX_CUBES;
			Cube cube = (Cube)cubes[reIndex];
			if(cube.index >= lastTouchedCube.index && cube.createDirection != runnerDir) {
				return GetTurnDirection(runnerDir, cube.createDirection);
			}
		}
		return TurnDirection.None;
	}
	
	private void IncreaseNextTurnIndex() {
		nextTurnIndex++;
		if(nextTurnIndex >= MAX_TURN_CUBES) {
			nextTurnIndex = 0;
		}
	}
	
	/// <summary>
	/// Moves the turn pointer on only when the corner it points at has already been stepped on.
	/// </summary>
	public void TurnInvoked () {
		if(nextTurnIndex != Defs.NO_INDEX && nextTurnIndex < turnCubes.Length) {
			Cube cube = turnCubes[nextTurnIndex];
			if(cube != null && cube.isTouched) {
				IncreaseNextTurnIndex();
			}
		}
	}
	
	private TurnDirection ChangeDirection () {
		TurnDirection dir = TurnDirection.None;
		if(fixedRandom.RandomBool()) {
			TurnLeft();
			dir = TurnDirection.Left;
		}else {
			TurnRight();
			dir = TurnDirection.Right;
		}
		
		return dir;
	}
	
	/// <summary>
	/// Repeated contact with the last touched cube is ignored. Touching a new cube adds one cube
	/// ahead; if the pool cube before it is active and untouched, it is touched too and adds
	/// another cube, so skipped cubes still extend the path.
	/// </summary>
	public void SteppedOnCube(GameObject goCube) {
		if(lastTouchedCube != null && goCube == lastTouchedCube.gameObject) {
			return;
		}
		
		Cube cube = goCube.GetComponent<Cube>();
		if(cube != null && !cube.isTouched) {
			cube.Touch();
			CreateCube(true);
			lastTouchedCube = cube;
			Cube prevCube = CheckPreviousCubeTouch(cube);
			// On the first step onto the start straight, this walks back through up to
			// START_STRAIGTH_LEN - 1 more earlier cubes, so the cubes behind the runner also
			// shrink and each one adds a cube ahead.
			if(!handledFirstStep && cube.isStartStraight) {
				for(int i = 0; i < Defs.START_STRAIGTH_LEN-1; i++) {
					if(prevCube != null) {
						prevCube = CheckPreviousCubeTouch(prevCube);
					}else {
						break;
					}
				}
				handledFirstStep = true;
			}
		}
	}

	
	/// <summary>
	/// Returns null for a goal cube, which ends the backward walk. Otherwise it returns the cube in
	/// the previous slot even if it was already touched, so the walk can go on.
	/// </summary>
	private Cube CheckPreviousCubeTouch (Cube cube) {
		Cube prevCube = null;
		if(!cube.isGoal) {
			int prevIndex = GetPreviousIndexToCube(cube);
			prevCube = (Cube)cubes[prevIndex];
			if(prevCube.gameObject.activeSelf && !prevCube.isTouched) {
				prevCube.Touch ();
				CreateCube(true);
			}
		}
		return prevCube;
	}
	
	private int GetPreviousIndexToCube(Cube cube) {
		int i = cubes.IndexOf(cube);
		i--;
		if(i < 0) {
			i = MAX_CUBES-1;
		}
		return i;
	}
	
	private void Update () {
	}
	
	/// <summary>
	/// Turning left moves the heading one step up the enum and turning right moves it one step
	/// down, both wrapping at Count.
	/// </summary>
	private void TurnLeft() {
		int newDir = (int)currentDirection + 1;
		if(newDir >= (int)CreateDirection.Count) {
			newDir = 0;
		}
		currentDirection = (CreateDirection)newDir;
	}
	
	private void TurnRight() {
		int newDir = (int)currentDirection - 1;
		if(newDir < 0) {
			newDir = (int)CreateDirection.Count-1;
		}
		currentDirection = (CreateDirection)newDir;
	}
	
	public void OnCubeCollided (Rigidbody body) {
		runnerMaster.OnCollisionWithCube(body); 
	}
}
