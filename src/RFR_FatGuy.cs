/*
 * Drives a character through a small state machine. He eats until the finish event, panics for a
 * set time, then runs left. Once caught by the tiger he falls over and is then dragged after it.
 * Each state indexes two delegate arrays, one called every Update and one called once on entry.
 * Other components such as RFR_FatGuyAnimator add their own handlers to the same slots. State
 * requests go through GotoState into desiredState and only take effect in Update, after the
 * current state's handlers have run. Movement uses the CharacterController with a large downward
 * component to keep him grounded.
 */
using UnityEngine;
using System.Collections;

public class RFR_FatGuy : MonoBehaviour
{	
	public enum state
	{
		eating,
		panicing,
		running,
		fallingOver,
		beingDraggedOff
	};
	
	public float runningSpeed;
	public float turnSpeed = 45f;
	//How strongly he pushes other rigidbodies
	public float pushStrength;
	
	public delegate void stateMethod();
	
	[HideInInspector]
	public stateMethod[] stateMethods = new stateMethod[System.Enum.GetValues(typeof (state)).Length];
	[HideInInspector]
	public stateMethod[] enterStateMethods = new stateMethod[System.Enum.GetValues(typeof (state)).Length];
	
	/// <summary>
	/// Both fields start at the first enum value, eating, so Eating runs from the first frame.
	/// </summary>
	state currentState;
	public state CurrentState {
		get { return currentState; }
	}
	state desiredState;
	SkinnedMeshRenderer _skinnedMeshRenderer;
	CharacterController _characterController;
	RFR_Tiger _tiger;
	Transform _attachTransform;
	Vector3 _groundNormal = Vector3.up;
	float _speed;
	float _hillFactor;
	float _hillVelocity;
	Vector3 _velocity;
	Vector3 _rotationVelocity;
	Vector3 _shoveDirection;
	bool _isGottenByTiger;
	RFR_PlayerController _playerController;
	Animation _animation;
	Transform _transform;
	RFR_Edible _edible;
	
	/// <summary>
	/// Registers his own handlers, subscribes to the finish and catch events and caches references.
	/// It dereferences an RFR_Edible on this object and an RFR_Tiger and RFR_PlayerController in
	/// the scene without checks.
	/// </summary>
	void Start()
	{
		//Panicing
		enterStateMethods[(int)state.panicing] += PanicEnter;
		stateMethods[(int)state.panicing] += Panicing;
		//Falling over
		enterStateMethods[(int)state.fallingOver] += FallingOverEnter;
		stateMethods[(int)state.fallingOver] += FallingOver;
		//Being dragged off
		enterStateMethods[(int)state.beingDraggedOff] += BeingDraggedOffEnter;
		stateMethods[(int)state.beingDraggedOff] += BeingDraggedOff;
		//Eating
		stateMethods[(int)state.eating] += Eating;
		//Running
		stateMethods[(int)state.running] += Running;
		
		RFR_Messager.EventFinished += OnFinished;

		_animation = GetComponentInChildren<Animation>();
		_skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
		_characterController = GetComponent<CharacterController>();
		_edible = GetComponent<RFR_Edible>();
		_edible.GottenByTiger += OnGottenByTiger;
		_tiger = FindObjectOfType(typeof(RFR_Tiger)) as RFR_Tiger;
		_playerController = FindObjectOfType(typeof(RFR_PlayerController)) as RFR_PlayerController;
		_transform = transform;

		_attachTransform = _tiger.transform.Find("r_attach");
		if(_attachTransform == null)
			Debug.LogError("Can't find attach ref point on Tiger");
		
		//Fetch speed
		runningSpeed = RFR_GameLevel.instance.fatguySpeed;
	}
	
	void Update()
	{
		// Runs the current state's per-frame handlers first and then applies any pending request,
		// so a new state's enter handlers fire this frame but its per-frame handlers start next
		// frame.
		if(stateMethods[(int)currentState] != null)
			stateMethods[(int)currentState]();

		if(currentState != desiredState)
			ChangeState(desiredState);
	}
	
	
	void Eating()
	{
		// Only pushes down one unit each frame to keep him on the ground while standing.
		_characterController.Move(new Vector3(0, -1f, 0));
	}
	
	void PanicEnter()
	{
		//Pass to RFR_FatguyAnimator
		
		//Fetch the animation length, and make sure it's slightly short
		float animLength = _animation["fatGuyPanic_copy"].length - 0.2f;
		// Schedules OnFinishPanic slightly before the clip ends; a 1.5 s clip gives a call after
		// 1.3 s.
		Invoke("OnFinishPanic", animLength);
	}
	
	void Panicing(){}
	
	void FallingOverEnter()
	{
		// Starting shove speed. FallingOver decays it by 100 per second, so it drops below 2 after
		// about 0.98 s and he moves on to being dragged off.
		_speed = 100f;	
	}
	
	void FallingOver()
	{
		_speed -= 100f * GameTime.ClampedDeltaTime;
		_speed = Mathf.Max(0, _speed);
		// At speed 100 and 1/30 s frames, the horizontal step is 100 * 1/30 * 0.1 ≈ 0.33 units
		// along the shove direction, shrinking as speed decays.
		_velocity = _speed * _shoveDirection * GameTime.ClampedDeltaTime * 0.1f;
		//reduces jitters on hills
		_velocity.y = -10f;
		_characterController.Move(_velocity);
	
		//Handle rotation
		if(GameTime.ClampedDeltaTime > 0)
		{
			//Face player
			Vector3 desired = _velocity;
			desired.y = 0;
			Quaternion targetRotation = Quaternion.LookRotation(desired);
			_transform.rotation = Quaternion.RotateTowards(_transform.rotation, targetRotation, GameTime.ClampedDeltaTime * turnSpeed);
	
			//Handle slope slanting
			_groundNormal = RFR_DropShadowCache.LookUpCollisionPoint(_transform.position.x).normal;
			
			// Tilts the already yawed rotation so its up axis matches the cached ground normal at
			// his x, leaning him with the slope.
			transform.rotation = Quaternion.FromToRotation(transform.up, _groundNormal) * transform.rotation;
		}
		//Check for end
		if(_speed < 2f)
			GotoState(state.beingDraggedOff);
	}
	
	void BeingDraggedOffEnter()
	{
		_tiger.OnKnockedByTiger();
	}

	void BeingDraggedOff()
	{
		//Handle rotation
		if(GameTime.ClampedDeltaTime > 0)
		{
			Vector3 desired = Vector3.left;
			Quaternion targetRotation = Quaternion.LookRotation(desired);
			_transform.rotation = Quaternion.RotateTowards(_transform.rotation, targetRotation, GameTime.ClampedDeltaTime * turnSpeed);
	
			//Handle slope slanting
			_groundNormal = RFR_DropShadowCache.LookUpCollisionPoint(_transform.position.x).normal;
			
			transform.rotation = Quaternion.FromToRotation(transform.up, _groundNormal) * transform.rotation;
		}
		
		// Moves the full offset to the tiger's attach point each frame, so he is pulled along with
		// it; y is replaced to keep him pressed down.
		Vector3 delta = _attachTransform.position - transform.position;
		delta.y = -10f;
		_characterController.Move(delta);
	}
	
	void Running()
	{
		//Move forward with constant speed
		//Move downwards to stick to the ground (insane amount to avoid bouncing down slopes)
		_velocity = new Vector3(-1 * runningSpeed * GameTime.ClampedDeltaTime * (_playerController.CamsSpeedMultiplier - 0.5f), -1, 0);
		_characterController.Move(_velocity);
 

		
		//Handle rotation
		if(GameTime.ClampedDeltaTime > 0)
		{
			//Look towards direction of travel
			Vector3 desired = Vector3.left;
			Quaternion targetRotation = Quaternion.LookRotation(desired);
			_transform.rotation = Quaternion.RotateTowards(_transform.rotation, targetRotation, GameTime.ClampedDeltaTime * turnSpeed);
		}
	}
	
	//******** Events
	public void OnGottenByTiger()
	{
		// Makes repeat catches do nothing, so the shove, the offscreen watcher and the player
		// notification happen once.
		if(_isGottenByTiger)
			return;
		
		_playerController.OnFinished();
		// Points from the tiger to him; it is normalized before y is zeroed, so its length can be
		// under one.
		_shoveDirection = Vector3.Normalize(transform.position - _tiger.transform.position);
		_shoveDirection.y = 0.0f;
		_isGottenByTiger = true;
		StartCoroutine(DetectOffscreen());
		
		GotoState(state.fallingOver);
	}
	
	void OnFinished()
	{
		GotoState(state.panicing);
	}
	
	/// <summary>
	/// Called by Invoke from PanicEnter; moves to running only if nothing replaced panicing in the
	/// meantime.
	/// </summary>
	void OnFinishPanic()
	{
		//Check for end of level
		if(currentState == state.panicing)
			GotoState(state.running);
	}
	
	/// <summary>
	/// Polls renderer visibility each frame after the catch, ends the level on the first frame he
	/// is not visible, then stops.
	/// </summary>
	IEnumerator DetectOffscreen()
	{	
		while(true)
		{
			if(_skinnedMeshRenderer.isVisible == false)
			{
				RFR_GameManager.Instance.EndLevel();
				break;
			}
			yield return null;
		}
	}
	
	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		//Ignore the ground layer
		if(hit.gameObject.layer == 11)
			return;

	    // Only non-kinematic rigidbodies are pushed. The force grows with his controller speed:
	    // speed 3 and pushStrength 10 scale the push vector by 40.
	    Rigidbody body = hit.collider.attachedRigidbody;
		//no rigidbody
		if (body == null || body.isKinematic)
			return;	
			
		//We dont want to push objects down
		if (hit.moveDirection.y < -0.3f)
			return;
	    
		// Calculate push direction from move direction,
		// we only push objects to the sides never up and down
		Vector3 pushStrengthVector = new Vector3(hit.moveDirection.x, 0.2f, hit.moveDirection.z);
		// Apply the push
		body.AddForceAtPosition(pushStrengthVector * (_characterController.velocity.magnitude + 1) * pushStrength, transform.position);
	}
	
	/// <summary>
	/// Records a request only when none is pending, so the first request before the next Update
	/// wins and later ones are dropped.
	/// </summary>
	void GotoState(state newState)
	{
		//Prevent overriding
		if(desiredState != currentState)
			return;
		desiredState = newState;
	}

	void ChangeState(state newState)
	{
		// The state is set before enter handlers run, so they already see the new CurrentState.
		currentState = newState;

		//Entering state
		if(enterStateMethods[(int)currentState] != null)
			enterStateMethods[(int)currentState]();
	}
	
	//Everything is static, so we must clean this up
	void OnDestroy()
	{
		// Removing the static subscription stops the event from calling handlers on a destroyed
		// object in later scenes.
		RFR_Messager.EventFinished -= OnFinished;
	}
}
