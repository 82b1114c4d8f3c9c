/*
 * Runs an enemy that stays hidden and inactive until its start trigger fires, then chases along
 * its facing, steers off obstacles, swings at the first shovable thing it bumps and falls over
 * when squashed. Each state may have enter, per-frame and exit delegates, kept in arrays indexed
 * by the state enum. Update ticks the current state, then applies the single change requested
 * through GotoState. The moving states switch the object off once the player's x is below hers and
 * she is not rendered.
 */
using UnityEngine;
using System;

public class RFR_OldLady : MonoBehaviour {

	public enum state { waiting, chasing, fallingOver, lyingDown, wacking }
	delegate void stateMethod();
	state currentState, desiredState;
	/// <summary>
	/// One slot per state value; a slot stays null when that state has no such hook.
	/// </summary>
	stateMethod[] stateMethods = new stateMethod[Enum.GetValues(typeof(state)).Length];
	stateMethod[] enterStateMethods = new stateMethod[Enum.GetValues(typeof(state)).Length];
	stateMethod[] exitStateMethods = new stateMethod[Enum.GetValues(typeof(state)).Length];
	
	public float rubberBand;
	public float speed = 9f;
	public float strength = 60f;
	public float turnSpeed = 45f;

	public float obstacleDetectionDistance = 3f;
	public float obstacleTurningStrength = 1f;

	const float shoveBiasAmount = 45f;
	/// <summary>
	/// Fall speed lost per second, e.g. a squash strength of 24 reaches zero in 2 seconds.
	/// </summary>
	const float fallDownDeceleration = 12f; 
	const float fallDownTurnSpeed = 360f; 

	public AnimationClip fallingAnimation;
	public AnimationClip chasingAnimation;
	public AnimationClip walkingAnimation;
	public AnimationClip wackingAnimation;
	public RFR_BertCollider bertCollider;

	public Rigidbody wackRigidBody; 
	
	public GameObject walkingAudioGameObject;
	AudioSource _walkingAudioSource;
	
	/// <summary>
	/// FallingOverEnter and CheckOffScreen also clear it; only its initializer sets it true.
	/// </summary>
	[HideInInspector] public bool isDangerous = true; //becomes false if hitting bert
	/// <summary>
	/// The desired direction is what she turns toward each frame; the navigation direction is the
	/// lasting heading, changed only by a wall bounce.
	/// </summary>
	Vector3 _desiredDirection;
	Vector3 _navigationDirection;
	Vector3 _shoveDirection;
	RFR_PlayerController _playerController;
	RFR_Squashable _squashable;
	SphereCollider[] _sphereColliders;
	CharacterController _controller;
	Renderer _renderer; 
	Animation _animation;
	Transform _transform;
	float _timer;

	/// <summary>
	/// Leaves the object disabled and unrendered, so Update does nothing until OnStartTrigger runs.
	/// </summary>
	void Start () {

		stateMethods[(int)state.waiting] += Waiting;

		enterStateMethods[(int)state.chasing] += ChasingEnter;
		stateMethods[(int)state.chasing] += Chasing;
		exitStateMethods[(int)state.chasing] += ChasingExit;

		enterStateMethods[(int)state.wacking] += WackingEnter;
		stateMethods[(int)state.wacking] += Wacking;
		exitStateMethods[(int)state.wacking] += WackingExit;

		enterStateMethods[(int)state.fallingOver] += FallingOverEnter;
		stateMethods[(int)state.fallingOver] += FallingOver;
		stateMethods[(int)state.lyingDown] += LyingDown;

		_controller = GetComponent<CharacterController>();
		_squashable = GetComponent<RFR_Squashable>();
		_playerController = (RFR_PlayerController)FindObjectOfType(typeof(RFR_PlayerController));
		_navigationDirection = transform.rotation * Vector3.forward;
		_desiredDirection = _navigationDirection; 
		_renderer = GetComponentInChildren<Renderer>();
		_animation = GetComponentInChildren<Animation>();
		_sphereColliders = GetComponentsInChildren<SphereCollider>();
		_transform = transform;
		
		_walkingAudioSource = walkingAudioGameObject.GetComponent<AudioSource>();
		SoundFX.RegisterAudioSource(_walkingAudioSource);

		wackRigidBody.isKinematic = true;
		this.enabled = false;
		_renderer.enabled = false;

		_squashable.Squashed += OnSquashed;
		bertCollider.HitBert += OnHitBert;
	}

	void Waiting () {

	}

	void ChasingEnter () { 
		_animation.CrossFade(walkingAnimation.name);
		_walkingAudioSource.Play();
	}

	void Chasing () {
		GetNavigation();
		FaceTowardsDesired();
		Move();
		CheckOffScreen();
	}

	void ChasingExit () { 
		_walkingAudioSource.Stop();
	}

	void WackingEnter () { 
		_animation.CrossFade(wackingAnimation.name);

		// Ends the swing 0.16 seconds before the clip does, e.g. a 1.0 second clip returns to
		// chasing after 0.84 seconds.
		_timer = _animation[wackingAnimation.name].length - 0.16f;
		wackRigidBody.isKinematic = false;
	}

	void Wacking () {
		_timer -= GameTime.ClampedDeltaTime;
		if (_timer < 0f)   {
			GotoState(state.chasing);
		}
	}

	void WackingExit () {
		wackRigidBody.isKinematic = true;
	}

	/// <summary>
	/// Overwrites turnSpeed with 360. With the controller disabled, Move skips its call, so the
	/// fall only turns her; disabling the sphere colliders stops further hits.
	/// </summary>
	void FallingOverEnter () {
		_desiredDirection = _shoveDirection;	
		turnSpeed = fallDownTurnSpeed;
		isDangerous = false;
		_animation.CrossFade(fallingAnimation.name);
		_controller.enabled = false;

		foreach(SphereCollider c in _sphereColliders) {
			c.enabled = false;		
		}
	}	

	void FallingOver () { 
		// Max clamps to exactly 0, so the equality test below can pass.
		speed -= fallDownDeceleration * GameTime.ClampedDeltaTime;
		speed = Mathf.Max(0f, speed);
		FaceTowardsDesired();
		Move();
		
		if (speed == 0f) { 
			GotoState(state.lyingDown);
		}
		CheckOffScreen();
	}	
	
	void LyingDown () { CheckOffScreen(); }

	/// <summary>
	/// Feels one unit above her position along her facing, on layer 0 only. A hit tagged Walls
	/// reflects the heading and keeps it, e.g. facing (1,0,0) into normal (-1,0,0) gives (-1,0,0).
	/// Other hits steer her along their normal only while the ray still hits, after which she
	/// resumes the kept heading.
	/// </summary>
	void GetNavigation () {

		Vector3 _rayDirection = _transform.rotation * Vector3.forward;
		Vector3 _feelerPosition = _transform.position + new Vector3(0, 1, 0);
		
		RaycastHit hitInfo;
		if (Physics.Raycast(_feelerPosition, _rayDirection, out hitInfo, obstacleDetectionDistance, 1)) { 
			if (hitInfo.transform.tag == "Walls") {
				_navigationDirection = Vector3.Reflect(_rayDirection.normalized, hitInfo.normal);
				_navigationDirection.y = 0f;
				_desiredDirection = _navigationDirection;
			}
			else { 
				_desiredDirection = hitInfo.normal;
				_desiredDirection.y = 0f;
			}
		}
		else { 
			_desiredDirection = _navigationDirection;
		}
	}

	/// <summary>
	/// Switches her off once the player's x is below hers and no camera draws her. The waiting
	/// request is applied only when Update runs again.
	/// </summary>
	void CheckOffScreen () { 
		if ((_playerController.transform.position.x - transform.position.x < 0f) && (_renderer.isVisible == false)) {
			isDangerous = false;
			_renderer.enabled = false;
			
			foreach(SphereCollider c in _sphereColliders) {
				c.enabled = false;
			}
			
			_controller.enabled = false;
			this.enabled = false;
			GotoState(state.waiting);
		}
	}

	void FaceTowardsDesired () {
		if (Time.deltaTime > 0f) {
			Quaternion lookRotation = Quaternion.LookRotation(_desiredDirection);
			_transform.rotation = Quaternion.RotateTowards(_transform.rotation, lookRotation, turnSpeed * GameTime.ClampedDeltaTime);
		}
	}

	/// <summary>
	/// Acts only when the x velocity exceeds 0.01; Vector3.RotateTowards takes this step in
	/// radians.
	/// </summary>
	void FaceTowardsVelocity () {
		if (Mathf.Abs(_controller.velocity.x) > 0.01) {
			Vector3 desiredVelocity = new Vector3(_controller.velocity.x, 0, _controller.velocity.z);
			Vector3 currentDirection = _transform.rotation * Vector3.forward;
			currentDirection = Vector3.RotateTowards(currentDirection, desiredVelocity, GameTime.ClampedDeltaTime * turnSpeed, Mathf.Infinity);
			_transform.rotation = Quaternion.LookRotation(currentDirection);
		}
	}

	/// <summary>
	/// The fixed -10 on y each frame keeps the controller pressed to the ground, e.g. speed 9 over
	/// a 0.02 second frame moves 0.18 units forward.
	/// </summary>
	void Move () {
		Vector3 direction = _transform.rotation * Vector3.forward;
		Vector3 velocity = direction * speed * GameTime.ClampedDeltaTime;
		velocity.y = -10f;

		if (_controller.enabled) {
			_controller.Move(velocity);
		}
	}

	void OnControllerColliderHit (ControllerColliderHit hit) {

		if (hit.gameObject.layer == 11) return;

		// The first shovable contact while dangerous starts a swing and spends the danger.
		if (isDangerous == true) {
			RFR_Shovable s = hit.transform.GetComponent<RFR_Shovable>();
			if (s != null && s.isShovable == true) {
				isDangerous = false;
				GotoState(state.wacking);
				return;
			}
		} 

		Rigidbody rigidBody = hit.collider.attachedRigidbody;
		if (rigidBody != null && rigidBody.isKinematic == false) {
			// Skips mostly downward contacts; others get a horizontal push of speed * 60, e.g. 540
			// at the default speed.
			if (hit.moveDirection.y > -0.3f) {
				Vector3 pushDirection = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
				rigidBody.AddForceAtPosition(pushDirection * speed * 60f, transform.position);
			}
		} 
	}

	public void OnStartTrigger () {
		this.enabled = true;
		_renderer.enabled = true;
		GotoState(state.chasing);
	}

	void OnSquashed (Transform enemyTransform, float squashStrength) {
		// E.g. a squasher at the origin facing (0,0,1) with her at (1,0,1): the dots with left
		// (-1,0,0) and right (1,0,0) are -0.71 and 0.71, so right wins and the bend gives (1,0,0).
		Vector3 forward = enemyTransform.rotation * Vector3.forward;
		Vector3 left = new Vector3(-forward.z, forward.y, forward.x);
		Vector3 right = new Vector3(forward.z, forward.y, -forward.x);
		
		Vector3 shoveDirection = Vector3.Normalize(transform.position - enemyTransform.position);
		float shoveFactorLeft = Vector3.Dot(shoveDirection, left);
		float shoveFactorRight = Vector3.Dot(shoveDirection, right);

		Vector3 shovedDirection;
		if (shoveFactorLeft > shoveFactorRight) { 
			shovedDirection = left;
		}
		else { 
			shovedDirection = right;
		}
		// The fall direction points away from the squasher, bent 45 degrees toward the side she is
		// already on. If she is dead ahead, the factors tie and right is chosen.
		_shoveDirection = Vector3.RotateTowards(shoveDirection, shovedDirection, shoveBiasAmount*Mathf.Deg2Rad, Mathf.Infinity);

		speed = squashStrength;
		GotoState(state.fallingOver);				
	}

	public void OnWackedBert () {
		GotoState(state.wacking);
	}

	/// <summary>
	/// Passes the shove on only mid-swing.
	/// </summary>
	public void OnHitBert (RFR_Shovable s, Transform t) {
		if (currentState == state.wacking) {
			s.OnShoved(t);
		}
	}

	/// <summary>
	/// The tick runs before the change, so a new state gets its first tick next frame.
	/// </summary>
	void Update () {
		if (stateMethods[(int)currentState] != null) {
			stateMethods[(int)currentState]();
		}
		if (currentState != desiredState) {
			ChangeState(desiredState);
		}
	}

	/// <summary>
	/// The first request since the last change wins; later ones are dropped until Update applies
	/// it.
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
		SoundFX.DeregisterAudioSource(_walkingAudioSource);
	}	
}
