/*
 * Drives one crowd member with a three-state machine run in Update. Waiting walks slowly along the
 * current heading, chasing runs at a randomised speed toward negative x, and fallingOver has no
 * per-frame method registered. The game-started message or OnStartTrigger requests chasing through
 * GotoState, and ChangeState applies it at the end of that Update by running ChasingEnter. Both
 * moving states steer with GetNavigation and FaceTowardsDesired before calling
 * CharacterController.Move. OnControllerColliderHit pushes non-kinematic rigidbodies the crowd
 * member walks into.
 */
using System;
using UnityEngine;

public class RFR_Crowd : MonoBehaviour 
{
	public enum state
	{
		waiting = 0,
		chasing = 1,
		fallingOver = 2,
	}
	
	private state currentState;	
	private state desiredState;
	public float rubberBand;
	
	public float walkSpeed = 3;
	public float speed = 9f;
	public float speedRange = 0.4f;
	public float turnSpeed = 2;
	public float agility = 0.1f;
	public float strength = 60.0f;
	public float obstacleDetectionDistance = 5.0f;

	public AnimationClip waitingStateAnimation;
	public AnimationClip chasingStateAnimation;
	
	private Vector3 _desiredDirection;
	private Vector3 _navigationDirection;
	
	private CharacterController _controller;
	private Animation _animation;
	private Transform _transform;
	
	private delegate void stateMethod();
	
    private stateMethod[] stateMethods = new stateMethod[Enum.GetValues(typeof(state)).Length];
	private stateMethod[] enterStateMethods = new stateMethod[Enum.GetValues(typeof(state)).Length];
	private stateMethod[] exitStateMethods = new stateMethod[Enum.GetValues(typeof(state)).Length];


    void Start ()
    {
		stateMethods[(int) state.waiting] = Waiting;
		enterStateMethods[(int) state.chasing] = ChasingEnter;
		stateMethods[(int) state.chasing] = Chasing;
		
		_controller = GetComponent<CharacterController>();
		_navigationDirection = transform.rotation*Vector3.forward;
		
		_animation = GetComponentInChildren<Animation>();
		_transform = transform;
		
		RFR_Messager.EventGameStarted += OnGameStarted;
		
		//randomise Characters a little
		float random = UnityEngine.Random.value * speedRange;
		// The roll lies in [0, speedRange]. With speed 9 and a range of 0.4, a roll of 0.25 gives
		// 9 + 2.25 = 11.25.
		speed += (speed * random);
		
		foreach(AnimationState state in _animation)
		{
			// Each clip's playback speed goes up by the same roll, added rather than multiplied,
			// so with the example roll a speed of 1 becomes 1.25.
			state.speed += random;	
		}
		
		
		_animation.CrossFade(waitingStateAnimation.name);
		_navigationDirection = _transform.rotation*Vector3.forward;
    }

    void OnDestroy()
    {
		RFR_Messager.EventGameStarted -= OnGameStarted;
    }

    void Waiting()
    {	
		GetNavigation();
		FaceTowardsDesired();
		
		Vector3 moveDirection = _transform.rotation*Vector3.forward;
		Vector3 moveVector = moveDirection*walkSpeed*GameTime.ClampedDeltaTime;
		// This downward component is not scaled by frame time. Move stops at the ground, so it
		// keeps the controller pressed onto the floor.
		moveVector.y = -10;
		_controller.Move(moveVector);
    }
	
	void ChasingEnter()
	{
		_animation.CrossFade(chasingStateAnimation.name);
		// Chasing drops the spawn heading and steers toward negative x from this point on.
		_navigationDirection = Vector3.left;
	}

    void Chasing()
    {	
        GetNavigation();
		FaceTowardsDesired();
		
		Vector3 moveDirection = _transform.rotation*Vector3.forward;
		Vector3 moveVector = moveDirection*speed*GameTime.ClampedDeltaTime;
		moveVector.y = -10;
 		_controller.Move(moveVector);
    }
	
	void GetNavigation()
	{
		RaycastHit hit;
		Vector3 direction = _transform.rotation*Vector3.forward;
		Vector3 origin = _transform.position + new Vector3(0,1,0);
		// The ray starts one unit above the transform's position and reaches
		// obstacleDetectionDistance ahead. Mask 1 tests only the Default layer.
		if(Physics.Raycast(origin, direction, out hit, obstacleDetectionDistance, 1))
		{
			_desiredDirection = hit.normal;
			_desiredDirection.y = 0;
		}
		else
		{
			_desiredDirection = _navigationDirection;
		}
		_desiredDirection = _navigationDirection;
	}
	
	void FaceTowardsDesired()
	{
		//to stop division by zero
		if(Time.deltaTime > 0)
		{
			Quaternion lookRotation = Quaternion.LookRotation(_desiredDirection);
			// The body turns by at most turnSpeed × ClampedDeltaTime degrees per call, so it
			// swings gradually toward the desired direction. The turn is skipped entirely while
			// Time.deltaTime is zero.
			_transform.rotation = Quaternion.RotateTowards(_transform.rotation, lookRotation, turnSpeed * GameTime.ClampedDeltaTime);
		}
	}
	
	void FaceTowardsVelocity()
	{
		//to stop division by zero
		if(Mathf.Abs(_controller.velocity.x) > 0.01)
		{
			Vector3 velocity = new Vector3( _controller.velocity.x, 0, _controller.velocity.z );
			Vector3 currentHeading =  _transform.rotation*Vector3.forward;
			currentHeading = Vector3.RotateTowards(currentHeading, velocity, GameTime.ClampedDeltaTime*turnSpeed, Mathf.Infinity);
			_transform.rotation = Quaternion.LookRotation(currentHeading);
		}
	}
	
	
	/// <summary>
    /// OnControllerColliderHit is called when the controller hits a
    /// collider while performing a Move.
 	
    /// </summary>
    /// <param name='hit'>
    /// Information about the collider hit
    /// </param>	
	void OnControllerColliderHit (ControllerColliderHit hit)
	{	
		Rigidbody body = hit.collider.attachedRigidbody;
		//dont want to move kinematic objects
		if (body != null && !body.isKinematic)
		{
			//only want to push forward as the player is behind
			if(hit.moveDirection.y > -0.3f)
			{
				Vector3 pushDirection = new Vector3( hit.moveDirection.x, 0, hit.moveDirection.z );
				// The force is the horizontal move direction scaled by speed × 10 and applied at
				// the crowd member's own position. With speed 11.25 and a unit direction, its size
				// is 112.5.
				body.AddForceAtPosition(pushDirection * speed * 10, _transform.position);
			}
		}
	}
	
	
    //-------------------
    //Signals
	private void OnGameStarted()
	{
		GotoState(state.chasing);
	}
	
	public void OnStartTrigger()
	{
		// Enabling the component is needed because Update, and with it the whole state machine,
		// runs only while the component is enabled.
		this.enabled = true;
		GotoState(state.chasing);
	}

    //--------------------
    void Update() 
    {
        if (stateMethods[(int)currentState] != null)
        {
            stateMethods[(int)currentState]();
        }

        if (currentState != desiredState)
        {
        	ChangeState(desiredState);
        }
    }

    //-------------------
    public void GotoState(state newState)
    {
        // While a change is pending, later requests are dropped until ChangeState applies the
        // first one.
        if (desiredState != currentState) {     
            return;   
        }
        desiredState = newState;
    }

    void ChangeState(state newState)
    {
        if ( exitStateMethods[(int)currentState] != null) {
            exitStateMethods[(int)currentState]();
        }

        currentState = newState;

        if(enterStateMethods[(int)currentState] != null) {
            enterStateMethods[(int)currentState]();
        }

    }
}
