/*
 * Runs the tiger as a state machine of per-state delegates: Update ticks the current state, then
 * applies the one change requested through GotoState. A game-start event moves it from waiting to
 * idle. After playerHeadStart seconds it chases its target at base speed plus a sine surge and a
 * slope term, with a capped pull toward a point near the player. Hitting its target edible makes
 * it pounce; other calls and events send it to dragging, falling over or a cutscene. After the
 * finish event, coroutines keep choosing between the player and the fat guy and raise the speed.
 */
using UnityEngine;
using System;
using System.Collections;

public class RFR_Tiger : MonoBehaviour {

	/// <summary>
	/// Compared against a squared distance, so the tiger counts as caught up within about 18.7
	/// units.
	/// </summary>
	const float catchupDistance = 350f;
	const float catchupSpeed = 20f;
	const float turnSpeed = 180f; 
	/// <summary>
	/// Negative, so dragging moves the tiger backward along its facing at 5 units per second.
	/// </summary>
	const float draggingSpeed = -5f;
	
	public enum state { waiting, idle, chasing, pouncing, draggingOffVictim, fallingOver, gettingUp, cutscene }
	public delegate void stateMethod();

	public stateMethod[] stateMethods = new stateMethod[Enum.GetValues(typeof(state)).Length];
	public stateMethod[] enterStateMethods = new stateMethod[Enum.GetValues(typeof(state)).Length];
	public stateMethod[] exitStateMethods = new stateMethod[Enum.GetValues(typeof(state)).Length];

	public state currentState, desiredState;
	public float playerHeadStart;
	public float speed;
	public float rubberBand;
	public float rubberBandDistance;
	float waitTime;
	public float surgeStrength;
	public float surgeDuration;
	public float speedIncrease;
	public float pushStrength = 75f;
	public Transform bertAttachNode;

	public Vector3 _cutscenePosition;
	public Quaternion _cutsceneRotation;
	
	float _originalSpeed;
	float _originalRubberBand;
	float _surgeSpeed;
	float _shoveSpeed;
	Vector3 _velocity;
	Vector3 _shoveDirection;
	Vector3 _rubberBandPosition;
	float _rubberBandz;
	float _oldRubberBandz;
	Transform _transform;
	Vector3 targetDirection = Vector3.left;
	Vector3 rubberBandVector;
	Vector3 rubberBandVectorDebug;
	Vector3 groundSmoothVelocity;
	Vector3 groundNormal;
	Transform currentTarget;
	CharacterController _controller;
	RFR_PlayerController _playerController;
	Transform _defaultTarget;

	RFR_FatGuy _fatGuy;
	Transform _fatGuyTarget;
	
	RFR_BodySlammable _bodySlammable;

	/// <summary>
	/// Base speed and rubber band come from RFR_GameLevel.instance and are saved for later
	/// restores. ChooseTarget reads the fat guy's transform, so a level that fires the finish event
	/// needs one.
	/// </summary>
	void Start () {
		
		stateMethods[(int)state.waiting] += Waiting;

		stateMethods[(int)state.idle] += Idling;
		enterStateMethods[(int)state.idle] += IdlingEnter;
		exitStateMethods[(int)state.idle] += IdlingExit;

		stateMethods[(int)state.chasing] += Chasing;

		enterStateMethods[(int)state.pouncing] += PouncingEnter;
		stateMethods[(int)state.pouncing] += Pouncing;

		enterStateMethods[(int)state.draggingOffVictim] += DraggingOffVictimEnter;
		stateMethods[(int)state.draggingOffVictim] += DraggingOffVictim;

		enterStateMethods[(int)state.fallingOver] += FallingOverEnter;
		stateMethods[(int)state.fallingOver] += FallingOver;

		stateMethods[(int)state.gettingUp] += GettingUp;

		stateMethods[(int)state.cutscene] += Cutscene;
	
		_controller = GetComponent<CharacterController>();
		_bodySlammable = GetComponent<RFR_BodySlammable>();
		_playerController = (RFR_PlayerController)FindObjectOfType(typeof(RFR_PlayerController));
		
		_defaultTarget = _playerController.transform;
		currentTarget = _defaultTarget;

		_fatGuy = (RFR_FatGuy)FindObjectOfType(typeof(RFR_FatGuy));
		if (_fatGuy == null) {
			Debug.LogError("No fat guy at finish line placed for this level!");
		}
		else {
			_fatGuyTarget = _fatGuy.transform;
		}
		
		currentState = state.waiting;
		
		speed = RFR_GameLevel.instance.tigerSpeed;
		rubberBand = RFR_GameLevel.instance.tigerRubberBand;
		_originalSpeed = speed;
		_originalRubberBand = rubberBand; 
		
		_transform = transform;

		RFR_Messager.EventGameStarted += OnStarted;
		RFR_Messager.EventFinished += OnFinished;
		RFR_Messager.EventPaused += OnPaused;
		RFR_Messager.EventKnockedByTiger += OnKnockedByTiger;
		RFR_Messager.EventCutsceneStarted += OnCutsceneStart;
		
		_bodySlammable.BodySlammed += OnBodySlammed;
	}

	void Update () {
		if (stateMethods[(int)currentState] != null) {
			stateMethods[(int)currentState]();
		}
		
		if (currentState != desiredState) {
			ChangeState(desiredState);
		}
		
		// Refreshed after the state tick, so states use the normal found in the previous frame.
		groundNormal = RFR_DropShadowCache.LookUpCollisionPoint(transform.position.x).normal;
	}

	void Waiting () {
		
	}

	void IdlingEnter () { 
		waitTime = 0f; 
	}

	void Idling () {
		waitTime += GameTime.ClampedDeltaTime;
		if (waitTime >= playerHeadStart) {
			GotoState(state.chasing);
		}
	}

	void IdlingExit () { 
		
	}

	void Chasing () {

		if (currentTarget == null) {
			currentTarget = _defaultTarget;
		}

		targetDirection = Vector3.Normalize(currentTarget.position - transform.position);
		targetDirection.y = 0f;
		 
		// Only the positive half of the sine adds speed, e.g. surgeDuration 2 gives a cycle of
		// about 12.6 seconds, half of it surging up to surgeStrength.
		_surgeSpeed = Mathf.Sin(Time.time / surgeDuration) * surgeStrength;
		_surgeSpeed = Mathf.Max(0f, _surgeSpeed);
		
		// TurboSpeedMultiplier scales only this part, not the rubber-band pull added below.
		_velocity = (speed + _surgeSpeed + CalculateHillFactor()) * targetDirection * GameTime.ClampedDeltaTime * TurboSpeedMultiplier;

		// The pull point sits rubberBandDistance along x from the player and shifts against half
		// the player's z velocity, eased by at most one unit per second.
		_rubberBandPosition = _defaultTarget.position;
		_rubberBandPosition.x += rubberBandDistance;
				
		_rubberBandz = _playerController.Controller.velocity.z * 0.5f;
		
		_rubberBandz = Mathf.MoveTowards(_oldRubberBandz, _rubberBandz, GameTime.ClampedDeltaTime);
		
		_rubberBandPosition.z -= _rubberBandz;
		_oldRubberBandz = _rubberBandz; 

		if (currentTarget == _defaultTarget) {
			rubberBandVector = _rubberBandPosition - transform.position;
			// The pull is capped per frame, e.g. speed 10, a 0.02 second frame and rubberBand 2
			// allow 0.4 units.
			rubberBandVector = Vector3.ClampMagnitude(rubberBandVector, speed * GameTime.ClampedDeltaTime * rubberBand);
			_velocity += rubberBandVector;
		}
		
		_velocity.y = -10f;
		_controller.Move(_velocity);

		RotateTowards(targetDirection, turnSpeed, isAlignedToGround: true);
	}

	void PouncingEnter () {
		speed = _originalSpeed;
	}

	void Pouncing () {

		if (currentTarget == null) {
			currentTarget = _defaultTarget;
		}
		
		// Measured from the attach node, so that node closes on the target. The clamp includes the
		// -10 on y and caps the whole step at 100 units per second.
		Vector3 targetDirection = currentTarget.position - bertAttachNode.position;
		targetDirection.y = -10f;
		targetDirection = Vector3.ClampMagnitude(targetDirection, GameTime.ClampedDeltaTime * 100);
		
		_controller.Move(targetDirection);
		RotateTowards(targetDirection.SetY(0), turnSpeed, isAlignedToGround: true);
	}

	void DraggingOffVictimEnter () {

	}

	void DraggingOffVictim () {

		// A destroyed target compares equal to null in Unity, so the tiger falls back to the
		// player.
		if (currentTarget == null) {
			currentTarget = _defaultTarget;
			GotoState(state.chasing);
			return;
		}

		RotateTowards(Vector3.left, 45f, isAlignedToGround: true);	
		Vector3 forward = _transform.rotation * Vector3.forward; 
		_velocity = forward * draggingSpeed * GameTime.ClampedDeltaTime;
		_controller.Move(_velocity);

		// Calls GottenByTiger on each frame that the tiger is more than 20 units past the camera
		// in x while its target is the player.
		if (transform.position.x - Camera.main.transform.position.x > catchupSpeed && currentTarget == _defaultTarget) {
			RFR_GameManager.Instance.GottenByTiger();
		}
	}

	void FallingOverEnter () { 
		_shoveSpeed = 100f;
	}	

	void FallingOver () {

		// Starts at 100 and loses 65 per second, and the move uses a tenth of it: 0.2 units in a
		// 0.02 second frame. It drops below 2 after about 1.5 seconds.
		_shoveSpeed -= 65f * GameTime.ClampedDeltaTime;
		_shoveSpeed = Mathf.Max(0f, _shoveSpeed);
		_velocity = _shoveDirection * _shoveSpeed * GameTime.ClampedDeltaTime * 0.1f;
		_velocity.y = -10f;
		
		_controller.Move(_velocity);
		RotateTowards(_velocity.SetY(0), turnSpeed, isAlignedToGround: true);

		if (_shoveSpeed < 2f) {
			GotoState(state.gettingUp);
		}
	}	

	void GettingUp () {
		GotoState(state.chasing);
	}	

	void Cutscene () {
		// Closes the whole offset in one move and snaps the rotation every frame.
		Vector3 pos = _cutscenePosition - transform.position;
		pos.y = -10f;
		_controller.Move(pos);
		transform.rotation = _cutsceneRotation;
	}

	/// <summary>
	/// Uses the ground normal's x: one slope sign adds the full amount and the other 15%, e.g.
	/// normal x -0.2 adds 10 and 0.2 subtracts 1.5.
	/// </summary>
	float CalculateHillFactor () {
		float hillFactor = -groundNormal.x;
		
		if (hillFactor < 0f) {
			hillFactor *= 0.15f;
		}

		hillFactor *= 50f;
		return hillFactor;
	}

	/// <summary>
	/// The first loop runs every frame whatever the state, forcing speed 20 with no pull until the
	/// player is in reach. The second loop runs once a second while chasing, and each pass adds one
	/// frame's worth of speedIncrease, e.g. 5 at 0.02 seconds adds 0.1. Chasing the fat guy adds 15
	/// times that, with no pull.
	/// </summary>
	IEnumerator ChaseThemDown () {  
		
		//Keep going full bore until you've got Bert
		while (Vector3.SqrMagnitude(_defaultTarget.position - transform.position) > catchupDistance) { 
			rubberBand = 0f;
			speed = catchupSpeed;
			yield return null; 
		}
		
		speed = _originalSpeed;
		
		while (currentState == state.chasing) { 
			if (currentTarget == _defaultTarget) {
				rubberBand = _originalRubberBand;
				speed += speedIncrease * GameTime.ClampedDeltaTime;
			}
			
			if (currentTarget == _fatGuyTarget) {
				rubberBand = 0f;
				speed += (speedIncrease * 15) * GameTime.ClampedDeltaTime; 
			}			

			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Each frame, targets the fat guy unless his x is below the player's, replacing any target set
	/// by FatKidFellOver. It ends the first time the state is outside chasing, falling over and
	/// getting up.
	/// </summary>
	IEnumerator ChooseTarget () { 
	
		while (currentState == state.chasing || currentState == state.fallingOver || currentState == state.gettingUp) { 
			
			float distanceToFatGuy = _fatGuyTarget.position.x;
			float distanceToBert = _defaultTarget.position.x;
			if (distanceToFatGuy < distanceToBert) { 
				currentTarget = _defaultTarget;
			}
			else { 
				currentTarget = _fatGuyTarget;
			}
			
			yield return null;
		}
	}

	void RotateTowards (Vector3 targetDirection, float turnSpeed, bool isAlignedToGround) {
		
		// Turning needs a non-tiny direction and advancing game time, but ground alignment applies
		// on every call, tilting the tiger's up onto the normal while keeping its heading.
		if (targetDirection.sqrMagnitude > 0.1f && GameTime.DeltaTime > 0f) {
			Quaternion targetRotation = Quaternion.LookRotation(targetDirection);
			_transform.rotation = Quaternion.RotateTowards(_transform.rotation, targetRotation, turnSpeed * GameTime.ClampedDeltaTime);
		}
				
		if (isAlignedToGround) {
			transform.rotation = Quaternion.FromToRotation(transform.up, groundNormal) * transform.rotation;
		}
	}
	
	void OnControllerColliderHit (ControllerColliderHit hit) {
		
		if (hit.gameObject.layer == 11) return;

		if (currentState == state.chasing) {
			RFR_Edible edible = hit.transform.GetComponent<RFR_Edible>();
			if (edible != null && currentTarget == hit.transform) {
				edible.OnGottenByTiger();
				GotoState(state.pouncing);
				return;
			}
		}

		Rigidbody rigidBody = hit.collider.attachedRigidbody;
		if (rigidBody != null && rigidBody.isKinematic == false) {
			if (hit.moveDirection.y > -0.3f) {
				Vector3 pushDirection = new Vector3(hit.moveDirection.x, 1, hit.moveDirection.z);
				rigidBody.AddForceAtPosition(pushDirection * _controller.velocity.magnitude * pushStrength, transform.position);
			}
		} 
	}

	void OnStarted () {
		GotoState(state.idle);
	}

	public void Go () {
		GotoState(state.idle);
	}
	
	void OnPaused () {
		GotoState(state.waiting);
	}
	
	void OnFinished () { 
		StartCoroutine(ChooseTarget());
		StartCoroutine(ChaseThemDown());
	}

	public void OnKnockedByTiger () {
		GotoState(state.draggingOffVictim);
	} 

	public void FatKidFellOver (Transform fatKidtransform) {

		// Ignored while a drag is pending or under way, or when the fat guy is already the target;
		// otherwise the given transform becomes the target.
		if (desiredState == state.draggingOffVictim) return;
		if (currentTarget == _fatGuyTarget) return;
		if (currentTarget == _defaultTarget)  {
			currentTarget = fatKidtransform;
		}
		
		currentTarget = fatKidtransform;
	}

	public void OnBodySlammed () {
		if (currentState == state.chasing) { 
			_shoveDirection = Vector3.Normalize(transform.position - _defaultTarget.position);
			GotoState(state.fallingOver);
		}
	}

	public void OnShoved (Transform t) {
		if (currentState == state.chasing) {
			_shoveDirection = Vector3.Normalize(transform.position - t.position);
			GotoState(state.fallingOver);
		}	
	}	

	void OnCutsceneStart () { 
		if (currentState != state.cutscene) {
			GotoState(state.cutscene);
		}
	}

	/// <summary>
	/// The first request since the last change wins until Update applies it, e.g. of a shove and a
	/// knock arriving before the same Update, only the first is kept.
	/// </summary>
	public void GotoState (state newState) {
		if (desiredState != currentState) return;
		desiredState = newState;
	}

	void ChangeState (state newState) { 
		if (exitStateMethods[(int)currentState] != null) {
			exitStateMethods[(int)currentState]();
		}
		currentState = newState;
		if (enterStateMethods[(int)currentState] != null) {
			enterStateMethods[(int)currentState]();
		}
	}

	void OnDestroy () {
		RFR_Messager.EventGameStarted -= OnStarted;
		RFR_Messager.EventFinished -= OnFinished;
		RFR_Messager.EventPaused -= OnPaused;
		RFR_Messager.EventKnockedByTiger -= OnKnockedByTiger;
		RFR_Messager.EventCutsceneStarted -= OnCutsceneStart;
	}

	/// <summary>
	/// Auto-property defaulting to 0, which zeroes the chase term until other code sets it.
	/// </summary>
	public float TurboSpeedMultiplier { get; set; } 
}
