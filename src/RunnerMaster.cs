/*
 * Drives an endless-runner character. Start caches components and the spawn point. Reset spawns
 * the selected character and restores audio, flags, trails and rotation; Update returns early
 * until Reset has run, because it needs the character. Each frame Update eases the character's yaw
 * toward a target, reads tap-to-turn input and moves the CharacterController along moveDirection.
 * Controller hits record a live height, count finish-line stones and report each cube to the cube
 * manager, and CheckDeath kills the runner when its height drifts from that live height. After Die
 * turns the character into a ragdoll, Update only fades the foot trails and plays a fall sound.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RunnerMaster: MonoBehaviour, IGameEngineAnimatedCharacter
{
	const float allowedPreJumpTime = 0.2f;
	
	/// <summary>
	/// Start sets this to zero and Reset sets it to (gameSpeed, -5, 0); Turn moves the run speed
	/// between x and z, and y keeps pressing the controller down.
	/// </summary>
	public Vector3 moveDirection = new Vector3(0f, -10f, 0f); // Make sure the character is falling fast
	
	public MenuTutorial menuTutorial;
	public GameEngineAnimatedCharacter prefabCharacter;
	/// <summary>
	/// Created by Reset, so it is null before the first Reset, and both Update and
	/// GetRunnerPositionX bail out on null.
	/// </summary>
	private GameEngineAnimatedCharacter character;
	public CharacterManager characterManager;
	public PhysicMaterial physicMaterial;
	public PhysicMaterial physicMaterialFlight;
	public CubeManager cubeManager;
		
	private CharacterController controller;
	private Animator animator;
	
	/// <summary>
	/// The flag and height are captured on the first controller hit after each Reset; CheckDeath
	/// and CheckPlayFallSound measure against this height.
	/// </summary>
	private bool liveHeightSet;
	private float liveHeight;
	
	public GameResetter gameResetter;
	
	public bool isDead;
	
	public AudioSource auHit;
	public AudioSource auJump;
	public AudioSource auSteps;
	public AudioSource auFall;
	private bool hasPlayedFallSound;

	/// <summary>
	/// While true, Update shortens both trails a step every frame until their time reaches zero.
	/// </summary>
	private bool reduceTrailTime;
	/// <summary>
	/// Set by Die and required by CheckStopTrails.
	/// </summary>
	private bool hasUnfrozenBodies;
	
	// Sound stuff
	private float originalTurnSoundPitch;
	private float originalStepsPitch;
	
	// Check the turning point restriction
	private Vector3 lastTurnPosition;
	
	// Logic to secure the end
	int touchStonesAfterFinish = 0;
	
	/// <summary>
	/// Selects exact-name or substring matching in FindChildByNameRecursive.
	/// </summary>
	private enum CompareMode
	{
		Same,
		Contain
	};
	
	/// <summary>
	/// Counts consecutive frames after death in which the left trail moved less than 0.05 units
	/// from the position stored alongside it.
	/// </summary>
	private int timesLeftTrailHasNotMovedAfterCrash;
	private Vector3 lastLeftTrailPositionAfterCrash;
	
	// Trails stuff
	public GameObject prefabTrail;
	private TrailRenderer trailLeft;
	private TrailRenderer trailRight;
	
	// Pre jump logic
	private float preJumpTime = 0f;
	private bool preJumpTriggered = false;
	
	private bool allowFootsteps;
	
	private float initialStepsVolume;
	
	/// <summary>
	/// Seconds alive since Reset outside demo mode; once past 0.05 Update allows diamond
	/// collection.
	/// </summary>
	private float runningTime;
	
	/// <summary>
	/// Set by ReduceTrailTime whenever a left trail exists; CheckStopTrails stops running once it
	/// is true.
	/// </summary>
	private bool hasReducedTrailTimeOnce;
	
	private bool playedHitSound;
	
	/// <summary>
	/// Ragdoll parts picked by name in EnableRagdollForBody; the hips drive the fall sound and the
	/// head drives the hit sound.
	/// </summary>
	private Rigidbody bodyHips;
	private Rigidbody bodyHead;

	/// <summary>
	/// startPosition is stored here because Reset teleports back to it, so Start must run before
	/// Reset; the original volume and pitches are the bases that Reset and the score-based pitch
	/// scaling return to.
	/// </summary>
	void Start()
	{
		animator = GetComponent<Animator>();
		controller = GetComponent<CharacterController>();
		
		moveDirection = Vector3.zero;
		isDead = false;
		
		startPosition = gameObject.transform.position;
		
		initialStepsVolume = auSteps.volume;
		
		originalTurnSoundPitch = auJump.pitch;
		originalStepsPitch = auSteps.pitch;
	}

	/// <summary>
	/// Character x right after Reset.
	/// </summary>
	public float startPositionX;
	private Vector3 startPosition;
	
	/// <summary>
	/// Returns Defs.UNDEFINED_POS_X until Reset has spawned a character.
	/// </summary>
	public float GetRunnerPositionX()
	{
		if(character == null)
		{
			return Defs.UNDEFINED_POS_X;
		}
		else
		{
			return character.gameObject.transform.position.x;
		}		
	}
	
	/// <summary>
	/// Toggles every skinned mesh under this transform; hiding also switches the trails to fading,
	/// and showing restores them to 0.25 s.
	/// </summary>
	public void ShowCharacter(bool show)
	{
		Component[] components = transform.GetComponentsInChildren(typeof(SkinnedMeshRenderer));
		SkinnedMeshRenderer skinnedMeshRenderer;
		foreach(Component c in components)
		{
			skinnedMeshRenderer = (SkinnedMeshRenderer)c;
			skinnedMeshRenderer.enabled = show;
		}
		
		EnableTrails(show);
	}

	// IGameEngineAnimatedCharacter implementation	
	public void EnableRagdollForBody(Rigidbody body, GameEngineAnimatedCharacter character)
	{	
		// Launches each ragdoll part at 1.1 times the run velocity horizontally, e.g.
		// moveDirection (8, -5, 0) gives (8.8, -2.5, 0), with a random integer spin from -20 to 19
		// on each axis.
		body.velocity = new Vector3(moveDirection.x * 1.1f, -2.5f, moveDirection.z * 1.1f);
		body.angularVelocity = new Vector3(UnityEngine.Random.Range(-20, 20), UnityEngine.Random.Range(-20, 20), UnityEngine.Random.Range(-20, 20));
		
		var collider = body.gameObject.GetComponent<Collider>();
		if(collider != null)
		{
			collider.material = physicMaterialFlight;
		}
		
		// The first hips-named body is kept and the method returns, so that body can't also become
		// bodyHead.
		if(bodyHips == null)
		{
			if(body.gameObject.name.Contains("Hips") || body.gameObject.name.Contains("hips"))
			{
				bodyHips = body;
				return;
			}
		}
		if(bodyHead == null)
		{
			if(body.gameObject.name.Contains("Head") || body.gameObject.name.Contains("head"))
			{
				bodyHead = body;
				return;
			}
		}
	}

	public void FootDown()
	{

	}
	
	private void Jump()
	{
	}
    
	/// <summary>
	/// Enabling cancels fading and resets both trails to 0.25 s; disabling only sets the fade flag,
	/// and Update then shrinks the trails.
	/// </summary>
	private void EnableTrails(bool enable)
	{
		reduceTrailTime = !enable;
		
		if(enable)
		{
			if(trailLeft != null)
			{
				trailLeft.time = 0.25f;
			}
			
			if(trailRight != null)
			{
				trailRight.time = 0.25f;
			}
		}
	}
	
	/// <summary>
	/// Subtracts 0.025 per call and clamps at zero, so a 0.25 s trail is gone after 10 calls.
	/// </summary>
	private void ReduceTrailTime()
	{
		if(trailLeft != null)
		{
			hasReducedTrailTimeOnce = true;
			float current = trailLeft.time;
			current -= 0.025f;
			if(current < 0f)
			{
				current = 0f;
			}
			trailLeft.time = current;
		}
		
		if(trailRight != null)
		{
			float current = trailRight.time;
			current -= 0.025f;
			if(current < 0f)
			{
				current = 0f;
			}
			trailRight.time = current;
		}
	}
		
	/// <summary>
	/// Plays the hit sound at most once per run, and only when the body that collided is the stored
	/// head.
	/// </summary>
	public void OnCollisionWithCube(Rigidbody body)
	{
		if(bodyHead != null && body == bodyHead)
		{
			if(!playedHitSound)
			{
                auHit.Play();
				playedHitSound = true;
			}
		}
	}

	/// <summary>
	/// The goal trigger completes the stage once; the stageCompleted check keeps repeated entries
	/// from logging or replaying the effects.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag("Goal"))
		{
			if(!gameResetter.stageCompleted)
			{
				GameEngineSingleton<GameEngineAnalytics>.Instance.LogEvent("100 Turns");
				
				gameResetter.stageCompleted = true;
				gameResetter.PlayStageClear();	
				
				gameResetter.ShowGlitter(true);
				
				gameResetter.timeBeforeSummary = Defs.TIME_BEFORE_SUMMARY_FINISH;
			}
		}
	}
					
	/// <summary>
	/// Kills the runner when the character's y differs from liveHeight by more than 0.55 in either
	/// direction, e.g. liveHeight 1.0 and y 0.4 gives 0.6. No check runs before the first ground
	/// contact.
	/// </summary>
	private void CheckDeath()
	{
		if(!isDead)
		{	
			if(liveHeightSet)
			{
				if(Mathf.Abs(liveHeight - character.transform.position.y) > 0.55f)
				{
					Die();
				}
			}
		}
	}
	
	/// <summary>
	/// Collisions are switched off and the runner is assigned as the character's delegate before
	/// EnableRagdoll, so the ragdoll callbacks arrive here.
	/// </summary>
	private void Die()
	{
		controller.detectCollisions = false;
		
		isDead = true;
		
		gameResetter.gameOver = true;
		gameResetter.timeBeforeSummary = Defs.TIME_BEFORE_SUMMARY;
		
		character.characterDelegate = this;
		character.EnableRagdoll();
		hasUnfrozenBodies = true;
		
		auSteps.Stop();
		
		allowFootsteps = false;
		
		// The score is logged as a string.
		GameEngineSingleton<GameEngineAnalytics>.Instance.LogEvent("Died", new Dictionary<string, object>(){{"Turns", string.Empty + GameResetter.score}});
	}
		
	void OnControllerColliderHit(ControllerColliderHit hit)
	{	
		// Runs even when dead, but only the first hit after Reset sets the height.
		if(!liveHeightSet)
		{
			liveHeight = character.transform.position.y;
			liveHeightSet = true;
		}
		
		if(!isDead)
		{
			GameObject obj = hit.gameObject;
			Cube cube = obj.GetComponent< Cube >();
			if(cube != null)
			{			
				if(!cube.isTouched)
				{	
					if(cube.turnDirection != TurnDirection.None)
					{
						menuTutorial.OnTurnInvoked();
					}												
				}
				
				// After a normal stage completion, hits on finish-line cubes not yet marked
				// touched are counted, and the fourth one stops movement and triggers the jump
				// animation.
				if(!cube.isTouched && !cube.isGoal && cube.isFinishLine)
				{
					if(gameResetter.stageCompleted && !gameResetter.isTutorial && !gameResetter.demoMode)
					{
						touchStonesAfterFinish++;
						if(touchStonesAfterFinish > 3)
						{
							moveDirection = Vector3.zero;
							
							animator.SetTrigger("Jump");
							
							auSteps.Stop();
							allowFootsteps = false;
						}
					}
				}
				
				// Every cube hit while alive is reported, whether or not it was already touched.
				cubeManager.SteppedOnCube(hit.gameObject);
			}
		}
	}

	/// <summary>
	/// In demo or tutorial mode, turns automatically once the runner has passed the last touched
	/// cube's position along its heading, e.g. moving +x at x 5.1 past a cube at 5.0. isDemoTurned
	/// limits this to one turn per cube.
	/// </summary>
	private void CheckDemoTurn()
	{
		if(!isDead)
		{
			Cube lastTouchedCube = cubeManager.lastTouchedCube;
			if(lastTouchedCube != null && !lastTouchedCube.isDemoTurned && lastTouchedCube.turnDirection != TurnDirection.None)
			{
				Vector3 cubePosition = lastTouchedCube.transform.position;
				Vector3 myPosition = gameObject.transform.position;
				
				bool shouldTurn = false;
				if(moveDirection.x > 0f && myPosition.x >= cubePosition.x)
				{
					shouldTurn = true;
				}
				else if(moveDirection.x < 0f && myPosition.x <= cubePosition.x)
				{
					shouldTurn = true;
				}
				else if(moveDirection.z > 0f && myPosition.z >= cubePosition.z)
				{
					shouldTurn = true;
				}
				else if(moveDirection.z < 0f && myPosition.z <= cubePosition.z)
				{
					shouldTurn = true;
				}				
				
				if(shouldTurn)
				{
					Turn(lastTouchedCube.turnDirection);
					
					lastTouchedCube.isDemoTurned = true;
				}
			}
		}
	}
	
	private void UpdateAnimationSpeed()
	{
		// Passes the source range START_RUN_SPEED to ten times that, and the target animator speed
		// range 0.45 to 5.75, to the scaling helper.
		animator.speed = GameEngineMath.ScaleValueWithSourceClamped(GameResetter.gameSpeed, Defs.START_RUN_SPEED, Defs.START_RUN_SPEED * 10f, 0.45f, 5.75f);
	}
	
    /// <summary>
    /// The old character is destroyed before the new one is made, and the rotation state is read
    /// from the new character at the end so Update doesn't spin it toward a stale target.
    /// </summary>
    public void Reset()
    {
		GameEngineSingleton<GameEngineAnalytics>.Instance.LogEvent("Play");
		
		auJump.pitch = originalTurnSoundPitch;
		auSteps.pitch = originalStepsPitch;
		
		timesLeftTrailHasNotMovedAfterCrash = 0;
		lastLeftTrailPositionAfterCrash = Vector3.zero;
		
		hasUnfrozenBodies = false;
		hasReducedTrailTimeOnce = false;
		
		liveHeightSet = false;
		
		allowFootsteps = true;
		
		hasPlayedFallSound = false;
		
		playedHitSound = false;
		bodyHips = null;
		
		touchStonesAfterFinish = 0;
		
		reduceTrailTime = false;
		
		runningTime = 0f;
		
		if(character != null)
		{
			Destroy(character.gameObject);	
		}
		
		if(gameResetter.demoMode)
		{
			auSteps.Stop();
			
			allowFootsteps = false;			
		}
		
		// Every run starts heading along +x at the current game speed.
		moveDirection = new Vector3(GameResetter.gameSpeed, -5f, 0f);
		
		isDead = false;
				
		preJumpTime = 0f;
		preJumpTriggered = false;
				
		auSteps.volume = initialStepsVolume;
		
		// Character selector integration
		GameEngineAnimatedCharacter selectedCharacter = characterManager.GetSelectedAnimatedCharacter();
		// Falls back to the inspector prefab when the character manager has no selection.
		if(selectedCharacter == null)
		{
			selectedCharacter = prefabCharacter;
		}
		this.character = selectedCharacter.InstantiateCharacter(transform, this, transform.position, Quaternion.identity, animator);
		
        // Character default rotation
        character.transform.Rotate(Vector3.down, -90);   
		character.EnableAnimation();
		character.enabled = true;
		
		// Returns the runner root to the spawn point recorded in Start.
		transform.position = startPosition;
		
		controller.detectCollisions = true;
		
		EnsureTrails();
					
		if(!gameResetter.demoMode)
		{
			EnableTrails(true);		
		}
		
		startPositionX = character.gameObject.transform.position.x;
		
		auSteps.Play();
	
		UpdateAnimationSpeed();
		
		// Stored as the previous turn point so the first tap is measured against it in
		// IsFarEnoughFromLastTurn.
		lastTurnPosition = new Vector3(-1f, -1f, -1f);
		
		targetRotate = character.transform.rotation.eulerAngles.y;
		currentRotate = targetRotate;
    }
    
    /// <summary>
    /// Depth-first search that checks the node before its children in index order and returns the
    /// first match or null.
    /// </summary>
    Transform FindChildByNameRecursive(string name, Transform trParent, CompareMode compareMode)
    {
    	switch(compareMode)
    	{
    		case CompareMode.Same:
    		if(trParent.name == name)
    		{
    			return trParent;
    		}
    		break;
    		
    		case CompareMode.Contain:
    		if(trParent.name.Contains(name))
    		{
    			return trParent;
    		}
    		break;
    	}
    	
    	// Try to find on all the children of this node
    	int numChildren = trParent.childCount;
    	for(int i = 0; i < numChildren; i++)
    	{
    		var trChild = trParent.GetChild(i);
    		var tr = FindChildByNameRecursive(name, trChild, compareMode);
    		if(tr != null)
    		{
    			return tr;
    		}
    	}
    	
    	// If it's not found it, we're over
    	return null;
    }
    
    /// <summary>
    /// Uses the given part, or else searches the character by exact name and then by substring; it
    /// reuses a TrailRenderer already on that part, or else parents a new prefab instance to it at
    /// zero offset.
    /// </summary>
    private TrailRenderer AddTrailToCharacterPart(Transform trPart, string name)
    {
    	var partTransform = trPart;
    	if(partTransform == null)
    	{
	    	partTransform = FindChildByNameRecursive(name, character.gameObject.transform, CompareMode.Same);
    	}
    	if(partTransform == null)
    	{
    		partTransform = FindChildByNameRecursive(name, character.gameObject.transform, CompareMode.Contain);	
    	}
    	if(partTransform != null)
    	{
        	var trailRenderer = partTransform.gameObject.GetComponent< TrailRenderer >();
    		if(trailRenderer == null)
    		{    			
    			GameObject goTrail = (GameObject)Instantiate(prefabTrail);
    			if(goTrail != null)
    			{
    				goTrail.transform.SetParent(partTransform);
    				goTrail.transform.localPosition = Vector3.zero;
    				goTrail.transform.localRotation = Quaternion.identity;
    				
    				trailRenderer = goTrail.GetComponent< TrailRenderer >();
    			}
    		}    		
    		return trailRenderer;
    	}
    	
    	return null;
    }
    
    private void EnsureTrails()
    {
    	trailLeft = AddTrailToCharacterPart(character.transformLeftFoot, "LeftFoot");
    	trailRight = AddTrailToCharacterPart(character.transformRightFoot, "RightFoot");
    }
        
    /// <summary>
    /// Any touch that began this frame counts; the x &lt;= Screen.width test accepts taps across
    /// the whole screen width.
    /// </summary>
    bool TouchedTurn()
    {
    	int count = Input.touchCount;
    	for(int i = 0; i < count; i++)
    	{
    		Touch touch = Input.GetTouch(i);
    		if(touch.phase == TouchPhase.Began)
    		{
    			if(touch.position.x <= Screen.width)
    			{
    				return true;
    			}
    		}
    	}
    	return false;
    }
    
    /// <summary>
    /// In the tutorial, consumes the one-shot mustResetFootSteps request by restoring the footstep
    /// volume and the trails.
    /// </summary>
    void CheckStopFootSteps()
    {
		if(gameResetter.isTutorial && gameResetter.mustResetFootSteps)
		{
			auSteps.volume = initialStepsVolume;
			
			gameResetter.mustResetFootSteps = false;
			
			allowFootsteps = true;
			
			EnableTrails(true);
		}
    }
    
    /// <summary>
    /// After death, outside the tutorial, once the left foot trail has stayed within 0.05 units for
    /// more than 20 frames in a row, the trail is shortened. That call sets
    /// hasReducedTrailTimeOnce, which ends this check.
    /// </summary>
    void CheckStopTrails()
    {
    	if(hasUnfrozenBodies && !hasPlayedFallSound && !gameResetter.isTutorial && trailLeft != null && !hasReducedTrailTimeOnce)
    	{
    		Vector3 currentLeftTrailPosition = trailLeft.transform.position;
    		float distance = Vector3.Distance(currentLeftTrailPosition, lastLeftTrailPositionAfterCrash);
    		if(distance < 0.05f)
    		{
    			timesLeftTrailHasNotMovedAfterCrash++;
    		}    		
    		else
    		{
    			timesLeftTrailHasNotMovedAfterCrash = 0;    			
    		}
    		
    		if(timesLeftTrailHasNotMovedAfterCrash > 20)
    		{
    			ReduceTrailTime();
    		}
    		
    		lastLeftTrailPositionAfterCrash = currentLeftTrailPosition;
    	}
    }
    
	void CheckPlayFallSound()
	{
		if(!hasPlayedFallSound && !gameResetter.demoMode && !gameResetter.isTutorial && bodyHips != null)
		{
			// Plays the fall sound once, when the hips are more than 0.75 from liveHeight and
			// falling faster than 1 unit/s, e.g. liveHeight 1.0, hips at 0.2 and velocity y -3.
			if(Mathf.Abs(liveHeight - bodyHips.transform.position.y) > 0.75)
			{
				if(bodyHips.velocity.y < -1f)
				{
					auFall.Play();
					hasPlayedFallSound = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Rotates the heading 90 degrees at the current game speed, so speed changes take effect at
	/// turns. Moving +x, Left gives +z; moving +z, Left gives -x. Right does the opposite, and
	/// targetRotate changes by 90 to match.
	/// </summary>
	private void Turn(TurnDirection turnDirection)
	{
		float speed = GameResetter.gameSpeed;

        switch (turnDirection)
        {
            case TurnDirection.Left:
	                if (moveDirection.x != 0f)
	                {
	                    float turn = moveDirection.x > 0f ? 1 : -1;
	                    moveDirection.x = 0f;
	                    moveDirection.z = speed * turn;
	                }
	                else if (moveDirection.z != 0f)
	                {
	                    float turn = moveDirection.z < 0f ? 1 : -1;
	                    moveDirection.x = speed * turn;
	                    moveDirection.z = 0f;
	                }
	            	
	            	targetRotate -= 90f;
	                break;
            case TurnDirection.Right:
	                if (moveDirection.x != 0f)
	                {
	                    float turn = moveDirection.x > 0f ? -1 : 1;
	                    moveDirection.x = 0f;
	                    moveDirection.z = speed * turn;
	                }
	                else if (moveDirection.z != 0f)
	                {
	                    float turn = moveDirection.z < 0f ? -1 : 1;
	                    moveDirection.x = speed * turn;
	                    moveDirection.z = 0f;
	                }

            		targetRotate += 90f;
	                break;
        }		
		
		cubeManager.TurnInvoked();
		
		lastTurnPosition = gameObject.transform.position;
	}
	
	float targetRotate;
	float currentRotate;
	
	void Update()
	{
		if(character == null)
		{
			return;
		}
		
		// The step is 10 degrees per 60 Hz frame, scaled by frame time and speed ratio; e.g.
		// deltaTime 1/30 at twice START_RUN_SPEED gives vfps 4 and a 40-degree step. Snapping when
		// within one step keeps the yaw from overshooting back and forth.
		float vfps = (Time.deltaTime / 0.0166666675f);
		vfps *= GameResetter.gameSpeed / Defs.START_RUN_SPEED;
    	
    	if(Mathf.Abs(currentRotate - targetRotate) <= (10f * vfps)) 
    	{
    		currentRotate = targetRotate;
    	}
    	else if(currentRotate < targetRotate)
    	{
    		currentRotate += 10f * vfps;
    	}
    	else if(currentRotate > targetRotate)
    	{
    		currentRotate -= 10f * vfps;
    	}
    	
    	character.transform.rotation = Quaternion.Euler(0f, currentRotate, 0f);
    	
    	if(gameResetter.demoMode || gameResetter.isTutorial) 
		{
			CheckDemoTurn();
		}
		
    	if(!gameResetter.demoMode && !isDead)
    	{
    		runningTime += Time.deltaTime;
    		if(!gameResetter.allowDiamondCollect && runningTime > 0.05f)
    		{
    			gameResetter.allowDiamondCollect = true;
    		}
    	}
    	
    	if(reduceTrailTime)
    	{
    		ReduceTrailTime();
    	}
    	
    	if(gameResetter.needPitchUpdate)
    	{
			// Recomputed only when GameResetter flags it. The score over 0 to MAX_TURNS is scaled
			// between each original pitch and 2.125 or 1.875 times it.
			auJump.pitch = GameEngineMath.ScaleValueInvertedWithSourceClamped(GameResetter.score, 0, Defs.MAX_TURNS, originalTurnSoundPitch, originalTurnSoundPitch * 2.125f);
			auSteps.pitch = GameEngineMath.ScaleValueInvertedWithSourceClamped(GameResetter.score, 0, Defs.MAX_TURNS, originalStepsPitch, originalStepsPitch * 1.875f);
			
			gameResetter.needPitchUpdate = false;
		}
		    	
		CheckDeath();
		
		if(!isDead)
		{		
			CheckStopFootSteps();
			
			if(preJumpTriggered)
			{
				preJumpTime -= Time.deltaTime;
			}
						
 			// Player turns need a new touch, more than 1 unit from the last turn, a grounded
 			// controller and a goal not yet reached. The score rises only if the cube manager
 			// returns a direction.
 			if(!gameResetter.isTutorial && !gameResetter.demoMode && TouchedTurn() && IsFarEnoughFromLastTurn() && controller != null && controller.isGrounded && !gameResetter.hasReachedGoal)
 			{
    			TurnDirection turnDirection = cubeManager.GetNextTurnDirection(moveDirection);
    			if(turnDirection != TurnDirection.None)
    			{
					gameResetter.IncreaseScore();
					
					Turn(turnDirection);
					
					auJump.Play();
					
					UpdateAnimationSpeed();
    			}
    		}
						
			// Movement is applied only while alive; after death the ragdoll's physics move the
			// body.
			controller.Move(moveDirection * Time.deltaTime);
		}
		else
		{
			CheckStopTrails();
			
			CheckPlayFallSound();
		}
	}
	
	/// <summary>
	/// True when the runner is more than 1 unit from where it last turned.
	/// </summary>
	private bool IsFarEnoughFromLastTurn()
	{
		float distance = Vector3.Distance(lastTurnPosition, gameObject.transform.position);		
		return distance > 1f;
	}
}
