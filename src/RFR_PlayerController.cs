/*
 * Drives the player character as a frame-by-frame state machine that moves a CharacterController
 * along a course while a tiger chases it. Update runs the handler for the current state, then
 * applies any pending transition through ChangeState, which runs the old state's exit handler and
 * the new state's enter handler. Most moving states turn _buttonMashForce plus a slope term from
 * CalculateHillFactor into a leftward (negative x) velocity. Food attraction and eating go through
 * FoodUpdate. Swipes, taps, messager broadcasts, collisions and the tiger request state changes
 * through GotoState, which accepts one request at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Bert/Controller")]
public class RFR_PlayerController : MonoBehaviour
{
	#region Public Enumerators
	/// <summary>
	/// The values run from 0 with no gaps, so each one casts straight to an index into the three
	/// handler arrays. Because waiting is 0, it is also the default value of currentState.
	/// </summary>
	public enum state
	{
		waiting,
		running,
		rolling,
		fallingOver,
		lyingDown,
		gettingUp,
		finishing,
		panting,
		beingDraggedOff,
		charging,
		smashing,
		stumbling,
		bodyslam,
		beingShoved,
		cutscene
	}

	public delegate void stateMethod();
	#endregion
	
	#region Events
	public event Action Stumbled;

	/// <summary>
	/// The int passed is the calories of the food just picked up.
	/// </summary>
	public event Action<int> AteFood;
	public event Action BurntCalory;
	public event Action<Vector3> BodySlammed;
	public event Action Charged;
	/// <summary>
	/// The float passed is the tiger's x minus the player's x, minus 3, measured at the moment of
	/// finishing.
	/// </summary>
	public event Action<float> EscapedTiger;
	public event Action GotUpAutomatically;
	#endregion		
	
	#region Public Variables
	public state DesiredState
	{
		get
		{
			return desiredState;
		}
	}
	public state CurrentState
	{
		get
		{
			return currentState;
		}
	}
	
	public Vector3 Foodforces
	{
		get
		{
			return _foodForces;
		}
	}
	
	public Vector3 PlayerVelocity
	{
		get
		{
			return _playerVelocity;
		}
	}
	public float ButtonMashForce
	{
		get
		{
			return _buttonMashForce;
		}
	}
	public bool IsEating
	{
		get
		{
			return _isEating;
		}
	}
	public CharacterController Controller
	{
		get
		{
			return _controller;
		}
	}
	
	public Vector3 CutscenePosition
	{
		get
		{
			return _cutscenePosition;
		}
		set
		{
			_cutscenePosition = value;
		}
	}
	public Quaternion CutsceneRotation
	{
		get
		{
			return _cutsceneRotation;
		}
		set
		{
			_cutsceneRotation = value;
		}
	}
	
	/// <summary>
	/// Multiplies the per-frame x and z movement in Running, Charging, Smashing and Stumbling.
	/// </summary>
	public float CamsSpeedMultiplier = 1.0f;
	public float pushStrength = 50f;

	/// <summary>
	/// Per-state handler tables, each indexed by (int)state and sized to the number of enum values.
	/// A slot stays null when its state has no handler, so every call site checks for null first.
	/// </summary>
	public stateMethod[] stateMethods =
		new stateMethod[Enum.GetValues(typeof(state)).Length];
	public stateMethod[] enterStateMethods =
		new stateMethod[Enum.GetValues(typeof(state)).Length];
	public stateMethod[] exitStateMethods =
		new stateMethod[Enum.GetValues(typeof(state)).Length];

	public float turnSpeed = 100;
	/// <summary>
	/// The body slam overlap sphere uses this times minMultiplier, so the default of 100 gives a
	/// radius of 1000.
	/// </summary>
	public float bodySlamRadius = 100f;
	public float bodySlamDuration = .5f;

	public Transform bodySlamTransform;
	#endregion

	#region Private and Protected Variables
	private Vector3 _playerVelocity = Vector3.zero;
	private Vector3 _foodForces = Vector3.zero;
	private Vector3 _groundNormal = Vector3.up;
	private BertsStomache _bertsStomache = new BertsStomache();
	private List<RFR_Food> _FoodList = new List<RFR_Food>(8);
	/// <summary>
	/// Starting this at cutscene while currentState defaults to waiting means the first Update runs
	/// Waiting and then switches to cutscene. That first switch runs WaitingExit, which sets the
	/// force to 50.
	/// </summary>
	private state desiredState = state.cutscene;
	private state currentState;
	private float bottom;
	public float debugButtonMashForce;
	/// <summary>
	/// Main speed value, roughly 0 to a little over 100 when mashing. Many states overwrite it with
	/// their own fixed values, and several states read it as a decaying push strength.
	/// </summary>
	private float _buttonMashForce;
	private bool _hasPressedLeft;
	/// <summary>
	/// The world z the player steers toward in Running. Mouse or touch raycasts set it, and it
	/// starts at the spawn z.
	/// </summary>
	private float _zTarget;
	private const float maxMultiplier = 60;
	private const float minMultiplier = 10;
	private const float minimumRollSpeed = 3f;
	private const float buttonMashDecay = 25f;
	private const float chargeTime = 3f;
	private const float chargeSpeed = 125f;
	private const float rollingFriction = 25f;
	private const float walkingFriction = 25f;
	private const float walkingInertia = 3.5f;
	private const float rollingInertia = .5f;
	private const float shoveBiasAmount = 45f;
	private Vector3 _playerRotation;
	private Vector3 _targetRotation;
	private bool _hasSlammed;
	[HideInInspector]
	public RFR_ComboButton _comboButton;
	private SphereCollider _spherecollider;
	private bool _isEating;
	private float _eatingProgress;
	private float _eatingTime;
	private RFR_Food _myFood;
	private int _willpower;
	/// <summary>
	/// Shared timer for charging, smashing and stumbling; each of those enter handlers resets it.
	/// </summary>
	private float _chargingTimer;
	public Transform attachFood;
	private CharacterController _controller;
	private Transform _transform;
	private RFR_Tiger _tiger;
	private Transform _attachTransform;
	private Vector3 _cutscenePosition;
	private Quaternion _cutsceneRotation;
	private RFR_Edible _edible;
	private RFR_Shovable _shovable;
	/// <summary>
	/// Shared timer for the body slam and lying-down states; each enter handler resets it.
	/// </summary>
	private float _scratchTime;
	private Vector3 _shoveDirection;
	/// <summary>
	/// OnCollisionStay sets this on touching any non-kinematic rigidbody. Smashing reads it to
	/// choose between running and stumbling.
	/// </summary>
	private bool _hasSmashedSomething;
	#endregion

	#region Monobehaviour Methods
	/// <summary>
	/// Registers the per-state handlers, caches sibling components and finds the tiger. It then
	/// subscribes to game, input and component events and picks the initial facing from the loaded
	/// level index.
	/// </summary>
	void Start()
	{
		//Set State Methods
		stateMethods[(int)state.waiting] += Waiting;

		exitStateMethods[(int)state.waiting] += WaitingExit;

		enterStateMethods[(int)state.running] += RunningEnter;
		stateMethods[(int)state.running] += Running;

		enterStateMethods[(int)state.rolling] += RollingEnter;
		stateMethods[(int)state.rolling] += Rolling;
		exitStateMethods[(int)state.rolling] += RollingExit;

		enterStateMethods[(int)state.charging] += ChargingEnter;
		stateMethods[(int)state.charging] += Charging;
		exitStateMethods[(int)state.charging] += ChargingExit;
		
		enterStateMethods[(int)state.fallingOver] += FallingOverEnter;
		stateMethods[(int)state.fallingOver] += FallingOver;
		
		enterStateMethods[(int)state.beingDraggedOff] += BeingDraggedOffEnter;
		stateMethods[(int)state.beingDraggedOff] += BeingDraggedOff;
		
		stateMethods[(int)state.lyingDown] += LyingDown;
		enterStateMethods[(int)state.lyingDown] += LyingDownEnter;
		
		stateMethods[(int)state.gettingUp] += GettingUp;
		exitStateMethods[(int)state.gettingUp] += GettingUpExit;

		enterStateMethods[(int)state.finishing] += FinishingEnter;
		stateMethods[(int)state.finishing] += Finishing;
		
		enterStateMethods[(int)state.panting] += PantingEnter;
		stateMethods[(int)state.panting] += Panting;
		
		stateMethods[(int)state.cutscene] += Cutscene;
		
		enterStateMethods[(int)state.smashing] += SmashingEnter;
		stateMethods[(int)state.smashing] += Smashing;
		exitStateMethods[(int)state.smashing] += SmashingExit;

		enterStateMethods[(int)state.stumbling] += StumblingEnter;
		stateMethods[(int)state.stumbling] += Stumbling;
		exitStateMethods[(int)state.stumbling] += StumblingExit;

		enterStateMethods[(int)state.bodyslam] += BodySlamEnter;
		stateMethods[(int)state.bodyslam] += BodySlam;
		exitStateMethods[(int)state.bodyslam] += BodySlamExit;

		enterStateMethods[(int)state.beingShoved] += BeingShovedEnter;
		stateMethods[(int)state.beingShoved] += BeingShoved;
		
		_controller = GetComponent<CharacterController>();
		_transform = transform;
		_edible = GetComponent<RFR_Edible>();
		_shovable = GetComponent<RFR_Shovable>();
		_spherecollider = GetComponent<SphereCollider>();
		_comboButton = GetComponent<RFR_ComboButton>();
		
		// Used to grab refererence to tiger for Bert.
		_tiger = FindObjectOfType(typeof(RFR_Tiger)) as RFR_Tiger;

		// A missing tiger only logs here. OnFinished, OnGottenByTiger and BeingDraggedOff still
		// read the tiger or its attach point later.
		if (_tiger == null)
		{
			Debug.LogError("No Tiger in scene.  This is going to be a very easy level.");
		}
		
		// The child named r_attach is the point the player is pulled toward while being dragged
		// off.
		_attachTransform = (_tiger == null) ? null : _tiger.transform.Find ("r_attach");

		if (_attachTransform == null)
		{
			Debug.LogError ("Can't find attach ref point on Tiger");
		}
		
		_zTarget = transform.position.z;
		
		// Get Events
		RFR_Messager.EventGameStarted += OnStarted;
		RFR_Messager.EventPaused += OnPaused;
		RFR_Messager.EventCutsceneStarted += OnCutsceneStart;

		// These subscriptions assume RFR_Edible and RFR_Shovable sit on the same object as this
		// component.
		_edible.GottenByTiger += OnGottenByTiger;
		
		_shovable.Shoved += OnShoved;
		
		RFR_TouchInput.Instance.SwipedDown += OnSwipeDown;
		RFR_TouchInput.Instance.SwipedRight += OnSwipeRight;
		RFR_TouchInput.Instance.SwipedUp += OnSwipeUp;
		RFR_TouchInput.Instance.TappedBert += OnTappedBert;

		RFR_GameManager.Instance.bertFallen = false;
		
		// Level index 1 starts the player facing +x; every other level starts it facing -x.
		if (Application.loadedLevel == 1)
		{
			_playerRotation = Vector3.right;
		}
		else
		{
			_playerRotation = Vector3.left;
		}
		
	}
	/// <summary>
	/// The current state's handler runs before any pending transition is applied. This means a
	/// GotoState call made inside a handler takes effect at the end of the same frame: the exit and
	/// enter handlers run then, and the new state's per-frame handler first runs on the next frame.
	/// </summary>
	void Update()
	{
		_bertsStomache.Update();
		if (stateMethods[(int)currentState] != null) 
		{
			stateMethods[(int)currentState]();
		}

		if (currentState != desiredState) 
		{
			ChangeState(desiredState);
		}
		// The ground normal is sampled after the state logic, so state handlers always see the
		// previous frame's normal.
		_groundNormal = RFR_DropShadowCache.LookUpCollisionPoint(_transform.position.x).normal;
	}
	void Waiting()
	{
		// Pushes straight down each frame so the controller stays settled on the ground while
		// idle.
		_controller.Move(new Vector3(0,-10,0));
	}
	void WaitingExit()
	{
		// Gives the player a starting force of 50 whenever it leaves waiting, including on the
		// initial switch to cutscene.
		_buttonMashForce = 50;
	}
	/// <summary>
	/// Running state enter
	/// </summary>
	void RunningEnter()
	{
	}
	/// <summary>
	/// Runnings the state.
	/// </summary>
	void Running()
	{
		GetInput();
		
		FoodUpdate();
		
		if (debugButtonMashForce > _buttonMashForce)
		{
			_buttonMashForce = debugButtonMashForce;
		}
		
		Vector3 velocity = Vector3.zero;
		
		velocity.y = -1f;
		
		// The force is scaled down and made negative, and Min(0, ...) stops the player from moving
		// backwards on steep slopes. For example, a ground normal x of 0.5 gives a hill factor of
		// -0.5 × 0.75 × 150 = -56.25. Added to a force of 50 that is -6.25, which would produce a
		// positive x, so Min clamps it to 0.
		velocity.x = Mathf.Min(0,((_buttonMashForce + CalculateHillFactor())* GameTime.ClampedDeltaTime*-0.1f)*CamsSpeedMultiplier);
		
		float direction = 0f;
		
		// The direction is the sign of the offset toward _zTarget. An exact match gives 0, which
		// avoids a sign of zero turning into +1.
		if (transform.position.z - _zTarget == 0f)
		{
			direction = 0f;
		}
		else
		{
			direction  = Mathf.Sign(_zTarget - transform.position.z);
		}
		
		// Steering speed ramps from 0 to 1 over the first half unit of z error. For example, 0.25
		// units off gives 0.5, and anything 0.5 or more away gives full speed.
		float speed = Mathf.InverseLerp(0f,0.5f,Mathf.Abs(transform.position.z - _zTarget));
		
		velocity.z = (_buttonMashForce*GameTime.ClampedDeltaTime*0.1f) * direction * speed * CamsSpeedMultiplier;
		
		// Food attraction only affects movement in this state; the other moving states zero
		// _foodForces after calling FoodUpdate.
		velocity += _foodForces*GameTime.ClampedDeltaTime;
		
		// The velocity eases toward the target rather than snapping to it. At 3.5 × 0.02 s, each
		// frame closes 7% of the gap.
		_playerVelocity = Vector3.Lerp(_playerVelocity,velocity,walkingInertia*GameTime.ClampedDeltaTime);
		
		// Skips the move while time is stopped, so the controller is not pushed by a stale
		// velocity.
		if (Time.deltaTime > 0f)
		{	
			_controller.Move( _playerVelocity );
		}
		
		// The model turns only when moving faster than the square root of 2. It yaws toward the
		// horizontal travel direction at no more than turnSpeed degrees per second.
		if (_controller.velocity.sqrMagnitude > 2.0f && Time.deltaTime > 0.0f)
		{
			_targetRotation = _controller.velocity.normalized;
			_targetRotation.y = 0f;
			
			Quaternion quaTarget = Quaternion.LookRotation (_targetRotation);
			
			_transform.rotation = Quaternion.RotateTowards (_transform.rotation, quaTarget, GameTime.ClampedDeltaTime * turnSpeed);
		}
	}
	/// <summary>
	/// Starting a charge resets the timer and clears the willpower count, then notifies listeners.
	/// </summary>
	void ChargingEnter()
	{
		_chargingTimer = 0;
		_willpower = 0;
		
		if (Charged != null)
		{
			Charged();
		}
	}
	void Charging()
	{
		_buttonMashForce = chargeSpeed;
				
		FoodUpdate();
		
		_playerVelocity.y = -10;
		_playerVelocity.z = 0;
		// Same leftward formula as Running but at a fixed force of 125, with no z steering and no
		// inertia blend.
		_playerVelocity.x = ((_buttonMashForce + CalculateHillFactor())* GameTime.ClampedDeltaTime*-1f*0.1f) * CamsSpeedMultiplier;

		_controller.Move( _playerVelocity );
		
		if (Vector3.Magnitude(_controller.velocity) > 0.01 )
		{
			_playerRotation = Vector3.RotateTowards(_playerRotation,Vector3.left,Mathf.Deg2Rad*5f* GameTime.ClampedDeltaTime*2f,1000f);
			
			transform.rotation = Quaternion.LookRotation(_playerRotation);
		}
		
		// Cleared so the food pull gathered by FoodUpdate has no effect while charging.
		_foodForces = Vector3.zero;
		
		_chargingTimer += GameTime.ClampedDeltaTime;
		
		// After 3 seconds the charge ends and the player returns to running.
		if (_chargingTimer > chargeTime)
		{
			GotoState(state.running);
		}
	}
	/// <summary>
	/// Leaving a charge drops the force back to the standard 50.
	/// </summary>
	void ChargingExit()
	{
		_buttonMashForce = 50;
	}
	void SmashingEnter()
	{
		_hasSmashedSomething = false;
		_chargingTimer = 0;
	}
	void Smashing()
	{
		// A fixed force of about 71.4 (50 × 5/3.5). Unlike Charging, this formula adds no hill
		// factor.
		_buttonMashForce = 50*(5.0f/3.5f);
				
		FoodUpdate();
		
		_playerVelocity.y = -10;
		_playerVelocity.z = 0;
		_playerVelocity.x = (_buttonMashForce*GameTime.ClampedDeltaTime*-1f*0.1f) * CamsSpeedMultiplier;
		
		_controller.Move( _playerVelocity );
		
		if (Vector3.Magnitude(_controller.velocity) > 0.01 )
		{
			_playerRotation = Vector3.RotateTowards(_playerRotation,Vector3.left,Mathf.Deg2Rad*5f* GameTime.ClampedDeltaTime*2f,1000f);
			
			_playerRotation.y = 0;
			
			transform.rotation = Quaternion.LookRotation(_playerRotation);
		}
		
		_foodForces = Vector3.zero;
		
		_chargingTimer += GameTime.ClampedDeltaTime;
		
		// After 0.6 s the smash counts as a hit if any non-kinematic rigidbody was touched during
		// it; otherwise the player stumbles.
		if (_chargingTimer > 0.6f)
		{
			if (_hasSmashedSomething)
			{
				GotoState(state.running);
			}
			else
			{
				GotoState(state.stumbling);
			}
		}
	}
	void SmashingExit()
	{
	}
	void StumblingEnter()
	{
		if (Stumbled != null)
		{
			Stumbled();
		}
		
		_chargingTimer = 0;
	}
	void Stumbling()
	{
		// The force drains at 50 per second and never goes below 0, so the player slows to a stop
		// while stumbling.
		_buttonMashForce = Mathf.Max(0,_buttonMashForce - 50*GameTime.ClampedDeltaTime);
				
		FoodUpdate();
		
		_playerVelocity.y = -10;
		_playerVelocity.z = 0;
		_playerVelocity.x = ((_buttonMashForce + CalculateHillFactor())* GameTime.ClampedDeltaTime*-1f*0.1f) * CamsSpeedMultiplier;
		
		_controller.Move( _playerVelocity );
		
		if (Vector3.Magnitude(_controller.velocity) > 0.01 )
		{
			_playerRotation = Vector3.RotateTowards(_playerRotation,new Vector3(_controller.velocity.x,0,_controller.velocity.z),Mathf.Deg2Rad*5f* GameTime.ClampedDeltaTime*2f,1000f);
			
			transform.rotation = Quaternion.LookRotation(_playerRotation);
		}
		
		_foodForces = Vector3.zero;
		
		_chargingTimer += GameTime.ClampedDeltaTime;
		
		// The stumble lasts 0.6/0.7 s, about 0.857 s, and then the player returns to running.
		if (_chargingTimer > 0.6f/0.7f)
		{
			GotoState(state.running);
		}
	}
	void StumblingExit()
	{
	}
	void BodySlamEnter()
	{
		_hasSlammed = false;
		_scratchTime = 0;
	}
	void BodySlam()
	{	
		
		_scratchTime += GameTime.ClampedDeltaTime;

		// The slam effect fires exactly once, 0.34 s into the state; _hasSlammed stops it
		// repeating on later frames.
		if (_scratchTime > 0.34f && !_hasSlammed)
		{
			_hasSlammed = true;
			
			_willpower = 0;	
			
			// Hits every collider within bodySlamRadius × minMultiplier. Slammable components are
			// notified, and non-kinematic rigidbodies get an explosion force of 20000 within a
			// 20-unit radius.
			Collider[] cols = Physics.OverlapSphere(transform.position, bodySlamRadius * minMultiplier);
			foreach (Collider col in cols)
			{
				RFR_BodySlammable slammable = col.GetComponent<RFR_BodySlammable>();
				if (slammable != null)
				{
					slammable.OnSlammed();
				}

				Rigidbody rb = col.rigidbody;
				if (rb != null && !rb.isKinematic)
				{
					rb.AddExplosionForce(20000, _transform.position, 20f);
				}
			}
			
			if (BodySlammed != null)
			{
				BodySlammed(bodySlamTransform.position);
			}
		}
		
		
		// The state lasts 1.1 s. The player does not move during it.
		if (_scratchTime > 110f/100f)
		{
			GotoState(state.running);
		}
	}
	void BodySlamExit()
	{
		
		// Leaving a slam sets the force to 125, the same value charging uses.
		_buttonMashForce = chargeSpeed;
	}
	void RollingEnter()
	{
		// The radius doubles here and RollingExit halves it, so the two must stay paired. Shoves
		// are ignored while rolling.
		_spherecollider.radius *= 2f;
		_shovable.isShovable = false;
	}
	void Rolling()
	{
		// Rolling ends once leftward speed drops below 3. The rest of this frame still runs, and
		// the switch to running happens after this handler returns.
		if ((- _controller.velocity.x) < minimumRollSpeed)
		{
			if (GotUpAutomatically != null)
			{
				GotUpAutomatically();
			}
			GotoState(state.running);
		}
		
		Vector3 velocity = Vector3.zero;
	
		FoodUpdate();

		velocity.y = -1f;
		
		// Only the slope drives a roll, scaled ×2000 by CalculateHillFactor. The low
		// rollingInertia (0.5) makes speed change slowly.
		velocity.x = CalculateHillFactor() * GameTime.ClampedDeltaTime * -.1f;

		_playerVelocity = Vector3.Lerp(_playerVelocity,velocity,rollingInertia*GameTime.ClampedDeltaTime);
		
		_playerVelocity.z = 0;
		
		if (Time.deltaTime > 0f)
		{
			_controller.Move( _playerVelocity );
		}
		
		if (Vector3.Magnitude(_controller.velocity) > 0.01 )
		{
			_playerRotation = Vector3.RotateTowards(_playerRotation,Vector3.left,GameTime.ClampedDeltaTime*2,20);
			
			transform.rotation = Quaternion.LookRotation(_playerRotation);
		}
	}
	
	void RollingExit()
	{
		_shovable.isShovable = true;
		_spherecollider.radius /= 2f;
		// Converts the remaining leftward speed into force. For example, an x velocity of -4 gives
		// a force of 20.
		_buttonMashForce = _controller.velocity.x * -5f;
	}
	
	void FallingOverEnter()
	{
		// The force starts at 100 and here serves as the strength of the push away from the tiger.
		_buttonMashForce = 100;
		_spherecollider.enabled = false;
	}
	
	void FallingOver()
	{
		// The force drains at 100 per second, so it falls below 2 after about 0.98 s, which
		// triggers being dragged off.
		_buttonMashForce -= 100f*GameTime.ClampedDeltaTime;
		_buttonMashForce = Mathf.Max(0f,_buttonMashForce);
		
		_playerVelocity = _buttonMashForce*_shoveDirection*GameTime.ClampedDeltaTime*.1f;
		_playerVelocity.y = -10;
		
		_controller.Move(_playerVelocity);

		_targetRotation = _shoveDirection;
		_targetRotation.y = 0f;
		// Turns the facing toward the shove direction at 2.5 × turnSpeed, in degrees per second
		// converted to radians.
		_playerRotation = Vector3.RotateTowards(_playerRotation,_targetRotation,turnSpeed * Mathf.Deg2Rad*GameTime.ClampedDeltaTime*2.5f,1000f);
		_playerRotation.y = 0;
		
		transform.rotation = Quaternion.LookRotation(_playerRotation, Vector3.up);
		// Tilts the horizontal facing so the model's up vector matches the sampled ground normal.
		transform.rotation = Quaternion.FromToRotation(transform.up, _groundNormal) * transform.rotation;

		if (_buttonMashForce < 2)
		{
			GotoState(state.beingDraggedOff);
		}
	}
	
	
	void BeingShovedEnter()
	{
		// The force starts at 200 and drains at 2000 per second, so a shove lasts about 0.1 s
		// before running resumes.
		_buttonMashForce = 200;
	}
	
	void BeingShoved()
	{
		_buttonMashForce -= 2000f * GameTime.ClampedDeltaTime;
		_buttonMashForce = Mathf.Max(0f, _buttonMashForce);

		_playerVelocity = _buttonMashForce * _shoveDirection * GameTime.ClampedDeltaTime * .1f;
		_playerVelocity.y = -10;

		_controller.Move(_playerVelocity);

		_targetRotation = _shoveDirection;
		_targetRotation.y = 0f;
		_playerRotation = Vector3.RotateTowards(_playerRotation, _targetRotation, turnSpeed * Mathf.Deg2Rad * GameTime.ClampedDeltaTime, 1000f);
		_playerRotation.y = 0;

		transform.rotation = Quaternion.LookRotation(_playerRotation, Vector3.up);
		transform.rotation = Quaternion.FromToRotation(transform.up, _groundNormal) * transform.rotation;

		if (_buttonMashForce < 2)
		{
			GotoState(state.running);
		}
	}

	void LyingDownEnter()
	{
		_scratchTime = 0;

	}

	void LyingDown()
	{
		_scratchTime += GameTime.ClampedDeltaTime;
		// The player lies down for 0.25 s and then moves to gettingUp.
		if (_scratchTime > .25)
		{
			GotoState(state.gettingUp);
		}
	}

	void GettingUp()
	{
		_buttonMashForce = 50 * (5f/4f);
		
		GotoState(state.running);
	}
	void GettingUpExit()
	{
		_buttonMashForce = 0;
	}
	void FinishingEnter()
	{
		
	}
	
	void Finishing()
	{
		// The force drains at 40 per second and is clamped at 0. Because of the clamp, the exact
		// equality check below is eventually reached.
		_buttonMashForce -= 40f*GameTime.ClampedDeltaTime;
		_buttonMashForce = Mathf.Max(0f,_buttonMashForce);
		
		_playerVelocity = _buttonMashForce*Vector3.left*GameTime.ClampedDeltaTime*.1f;
		_playerVelocity.y = -10;
		
		_controller.Move(_playerVelocity);
		
		transform.rotation = Quaternion.LookRotation(Vector3.left);
		
		if (_buttonMashForce == 0)
		{
			GotoState(state.panting);
		}
	}
	
	
	void PantingEnter()
	{
	}
	
	void Panting()
	{
	}

	void Cutscene()
	{
		// Moves by the full remaining offset to the cutscene position in one step, with y forced
		// to -10 to keep the controller grounded.
		Vector3 scratch = _cutscenePosition - transform.position;
		scratch.y = -10;
		
		_controller.Move(scratch);
		
		transform.rotation = _cutsceneRotation;
	}

	void BeingDraggedOffEnter()
	{
		RFR_Messager.FireEventKnockedByTiger();
	}
	
	void BeingDraggedOff()
	{
		// The large maximum angle per frame makes the facing swing to -x almost at once.
		_playerRotation = Vector3.RotateTowards(_playerRotation, Vector3.left, turnSpeed*GameTime.ClampedDeltaTime*4f, float.PositiveInfinity);

		transform.rotation = Quaternion.LookRotation(_playerRotation);
		transform.rotation = Quaternion.FromToRotation(transform.up, _groundNormal) * transform.rotation;

		// Each frame moves the player by the full offset to the tiger's attach point, so it
		// follows that point.
		Vector3 scratch = _attachTransform.position - transform.position;
		scratch.y = -10;
		
		_controller.Move(scratch);
	}

	#endregion

	#region Public Methods

	void GetMouseTarget()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		// The ray is capped at 300 units and only hits layer 8. A miss leaves _zTarget unchanged.
		if( Physics.Raycast(ray, out hit, 300,1<<8) )
		{
			_zTarget = hit.point.z;
		}
	}
	
	void GetInput()
	{
		// mash button to increase speed
		if (Input.GetButtonDown("Fire1") && !_hasPressedLeft)
		{
			_hasPressedLeft = true;
			_hasPressedLeft = false;
			AddSpeed();
			GetMouseTarget();
		}
		if (Input.GetButtonDown("Fire2") && _hasPressedLeft)
		{
			_hasPressedLeft = false;
			AddSpeed();
			GetMouseTarget();
		}
		
		// The force decays at 25 per second below 100 and at 75 per second at or above 100, which
		// keeps high values short-lived.
		if (_buttonMashForce < 100)
		{
			_buttonMashForce = Mathf.Max(0,_buttonMashForce - buttonMashDecay*GameTime.ClampedDeltaTime);
		}
		else
		{
			_buttonMashForce = Mathf.Max(0,_buttonMashForce - buttonMashDecay*GameTime.ClampedDeltaTime * 3);
		}
	}
	
	void AddSpeed()
	{
		// The interpolation parameter is 1 at zero force and 0 at a force of 100 or more. It feeds
		// Mathfx.Sinerp between the two multiplier constants.
		float marginalDecline = Mathfx.Sinerp(minMultiplier, maxMultiplier, 1.0f - Mathf.InverseLerp(0.0f, 100.0f, _buttonMashForce));
		
		if(RFR_GameManager.Instance.gameSaveData.isEasyModeOn)
			marginalDecline *= 2.0f;
		
		// Once the force is above 100, a press adds nothing, but it still raises BurntCalory.
		if (_buttonMashForce > 100.0f)
			marginalDecline = 0.0f;
		
		// Adds a tenth of the computed amount, and adds nothing while game time is stopped.
		if (GameTime.ClampedDeltaTime > 0)
			_buttonMashForce += marginalDecline * 0.1f;
		
		if (BurntCalory != null)
		{
			BurntCalory();
		}
	}
	
	float CalculateHillFactor()
	{
		float velocity = 0;
		
		// Uses the ground normal's negated x. Negative values are scaled by 0.75, so that slope
		// direction counts for less than the other.
		velocity = _groundNormal.x * -1.0f;
		
		if (velocity < 0)
		{
			velocity *= 0.75f;
		}
		
		switch (currentState)
		{
		case state.charging:
		case state.smashing:
		case state.stumbling:
		case state.running:
			velocity *= 150;
			break;
		case state.rolling:
			velocity *= 2000;
			break;
		default:
			// Any other state logs an error and gets the unscaled value back.
			Debug.LogError("Unsupported state " + currentState + " trying to calculate hill factor.");
			break;
		}
		
		return velocity;
	}
	
	#endregion
	
	#region Event Handlers
	void OnPaused ()
	{
		GotoState(state.waiting);
	}
	
	void OnChargeButtonPress(ComboType c)
	{
		if (currentState == state.running)
		{
			// Only acts from running: a will combo starts a charge, and any other combo type
			// starts a body slam.
			if (c == ComboType.will)
			{
				GotoState(state.charging);
			}
			else
			{
				GotoState(state.bodyslam);
			}
		}
	}
	
	void OnSwipeRight()
	{
		// Barging and rolling each depend on a per-level switch. Rolling is also refused while
		// eating.
		if (currentState == state.running && RFR_GameLevel.instance.isBargingEnabled)
		{
			GotoState(state.smashing);
		}
	}
	
	void OnSwipeDown()
	{
		if (currentState == state.running && IsEating == false && RFR_GameLevel.instance.isRollingEnabled)
		{
			GotoState(state.rolling);
		}
	}
	
	void OnSwipeUp()
	{
		if (currentState == state.rolling)
		{
			GotoState(state.running);
		}
	}

	void OnBodySlamEnded()
	{
		if (currentState == state.bodyslam)
		{
			GotoState(state.running);
		}
	}
	
	public void Pause()
	{
		GotoState(state.waiting);
	}
	
	public void OnFinished()
	{
		if (currentState == state.finishing || currentState == state.panting)
		{
			return;
		}
		
		// The 3-unit offset is subtracted before the distance is reported to EscapedTiger.
		float distanceBetweenTigerAndBert = _tiger.transform.position.x - _transform.position.x - 3f;
		
		if (EscapedTiger != null)
		{
			EscapedTiger(distanceBetweenTigerAndBert);
		}
		
		GotoState(state.finishing);
	}
	
	void OnStarted()
	{
		GotoState(state.running);
	}
	
	public void OnGottenByTiger()
	{
		// The shared bertFallen flag lets only the first catch take effect.
		if (RFR_GameManager.Instance.bertFallen) return;

		RFR_GameManager.Instance.bertFallen = true;

		// The direction points away from the tiger and is flattened afterwards, so it may be
		// shorter than one unit.
		_shoveDirection = Vector3.Normalize(transform.position - _tiger.transform.position);
		_shoveDirection.y = 0;
		GotoState(state.fallingOver);
	}
	
	public void OnShoved(Transform enemyTransform)
	{
		if (currentState == state.running)
		{
			// Builds the two horizontal perpendiculars of the enemy's forward vector, one on each
			// side. For forward (1,0,0), left is (0,0,1) and right is (0,0,-1).
			Vector3 facingTowardsTiger = enemyTransform.rotation * Vector3.forward;
			Vector3 facingTowardsTigerLeft = new Vector3(-facingTowardsTiger.z, facingTowardsTiger.y, facingTowardsTiger.x);
			Vector3 facingTowardsTigerRight = new Vector3(facingTowardsTiger.z, facingTowardsTiger.y, -facingTowardsTiger.x);

			Vector3 normalInBertTigerSpace = Vector3.Normalize(transform.position - enemyTransform.position);
			float left = Vector3.Dot(normalInBertTigerSpace, facingTowardsTigerLeft);
			float right = Vector3.Dot(normalInBertTigerSpace, facingTowardsTigerRight);

			Vector3 shoveDirection;
			if (left > right)
			{
				shoveDirection = facingTowardsTigerLeft;
			}
			else
			{
				shoveDirection = facingTowardsTigerRight;
			}
			// Starts from the direction away from the enemy and bends it up to 45° toward
			// whichever perpendicular side the player is on. A tie picks the right side.
			_shoveDirection = Vector3.RotateTowards(normalInBertTigerSpace,shoveDirection,shoveBiasAmount*Mathf.Deg2Rad,float.PositiveInfinity);

			// Once the player has been caught, a shove knocks them over instead of just pushing
			// them.
			if (RFR_GameManager.Instance.bertFallen)
			{
				GotoState(state.fallingOver);
			}
			else
			{
				GotoState(state.beingShoved);
			}
		}
	}

	void OnCutsceneStart()
	{
		if (currentState != state.cutscene)
		{
			GotoState(state.cutscene);
		}
	}
	
	void OnTappedBert()
	{
		if (_comboButton.isActive)
		{
			OnChargeButtonPress(_comboButton.currentComboType);
		}
	}
	

	void OnCollisionStay(Collision collision)
	{
		// Contacts with layer-11 objects are ignored entirely.
		if (collision.gameObject.layer == 11)
			return;
		
		Transform origin = collision.transform;
		
		RFR_OldLady oldLady = origin.GetComponent<RFR_OldLady>();

		// Clearing isDangerous first means each old lady triggers OnWackedBert only once. No hit
		// registers while rolling, because isShovable is false then.
		if( oldLady != null && oldLady.isDangerous && _shovable.isShovable )
		{
			oldLady.isDangerous = false;
			oldLady.OnWackedBert();
		}

		if (currentState == state.rolling)
		{
			RFR_Squashable squashable = origin.GetComponent<RFR_Squashable>();
			if (squashable != null)
			{
				squashable.OnSquashed(_transform, -_controller.velocity.x);
			}
		}

		Rigidbody rb = collision.rigidbody;
		
		if (rb == null || rb.isKinematic)
		{
			return;
		}
		
		// Any non-kinematic rigidbody contact counts, whatever the current state; only Smashing
		// reads this flag.
		_hasSmashedSomething = true;

		// The push is the current velocity plus an upward kick of 5.
		Vector3 force = _controller.velocity + Vector3.up * 5;
		
		if (currentState == state.smashing || currentState == state.charging|| currentState == state.rolling)
		{
			RFR_Fraggable fragment = origin.GetComponent<RFR_Fraggable>();
			
			if (fragment != null)
			{
				// Fragment strength grows with leftward speed. For example, an x velocity of -5
				// with pushStrength 50 gives 5 × 50 × 4 = 1000.
				fragment.Frag(_controller.velocity.x * pushStrength * -4,_transform.position);
				
				RFR_GameLevel.instance.CameraShaker.Shake(0.3f, 0.5f);
			}
			else
			{
				rb.AddForceAtPosition(force * pushStrength * 2.0f, _transform.position + Vector3.up);
			}
		}
		else
		{
			// Outside the three ramming states, each contact callback cuts the velocity by about
			// 5%.
			_playerVelocity /= 1.05f;
		}
	}
	#endregion
	#region food and willpower
	public void AddFood(RFR_Food food)
	{
		_FoodList.Add(food);
	}
	
	public void RemoveFood(RFR_Food food)
	{
		_FoodList.Remove(food);
		
		// A food leaving the list without being eaten, and not right after a meal, counts as
		// resisted: it adds willpower and a willpower combo.
		if (!_isEating && !_bertsStomache.HasJustEaten)
		{
			_willpower++;
			_comboButton.AddWillpowerCombo();
		}
	}
	
	private void FoodUpdate()
	{
		// Rebuilt from scratch on every call, so the attraction reflects only foods currently in
		// the list.
		_foodForces = Vector3.zero;
		if (_isEating)
		{
			// Eating drains the force at 20 per second. After eatingTime it adds a one-frame burst
			// of 1000 × delta time (20 at 0.02 s) and releases the food to it and the stomach.
			_buttonMashForce -= 20*GameTime.ClampedDeltaTime;
			
			_eatingProgress += GameTime.ClampedDeltaTime;
			if (_eatingProgress > _eatingTime)
			{
				// Add a burst of force to bert.
				_buttonMashForce += 1000*GameTime.ClampedDeltaTime;
				
				_isEating = false;
				_myFood.FinishedFood();
				_myFood = null;
	
				_bertsStomache.JustEaten();
			}
			else
			{
				// No attraction or new pickups while still chewing.
				return;
			}
		}

		foreach (RFR_Food food in _FoodList)
		{
			// Pickups happen within 2 units, and only in the running state.
			if (Vector3.Magnitude(food.transform.position - transform.position) < 2.0f && currentState == state.running)
			{
				// Returning right after the removal means the enumerator is never advanced over
				// the changed list.
				_FoodList.Remove(food);

				food.PickupFood();
				_isEating = true;
				_willpower = 0;
				_comboButton.AddFoodCombo();
				
				if (AteFood != null)
				{
					AteFood(food.calories);
				}
				
				_eatingProgress = 0;
				_eatingTime = food.eatingTime;
				_myFood = food;
				return;
			}
			
			
			// The pull is 1 at the food's position and falls to 0 at attractRadius and beyond. For
			// example, a radius of 10 at a distance of 5 gives 0.5 × attractStrength.
			float strength = Mathf.InverseLerp(food.attractRadius,0,Vector3.Magnitude(food.transform.position - transform.position));
			
			float foodForceMagnitude = strength * food.attractStrength;
			Vector3 foodForces = foodForceMagnitude*Vector3.Normalize(food.transform.position - transform.position);
			_foodForces += foodForces;
			
		}
	}
	#endregion
	#region state machine
	
	private void GotoState(state newState)
	{
		// While a change is pending, further requests are dropped, so the first request in a frame
		// wins.
		if (desiredState != currentState)
		{
			return;
		}
		
		desiredState = newState;
	}
	private void ChangeState(state newState)
	{
		// The exit handler runs while currentState still names the old state, and the enter
		// handler runs after it is updated.
		if (exitStateMethods[(int)currentState] != null) 
		{
			exitStateMethods[(int)currentState]();
		}
		
		currentState = newState;

		if (enterStateMethods[(int)currentState] != null) 
		{
			enterStateMethods[(int)currentState]();
		}
	}
	#endregion
	#region cleanup
	void OnDestroy()
	{
		// Removes the static messager subscriptions made in Start.
		RFR_Messager.EventGameStarted -= OnStarted;
		RFR_Messager.EventPaused -= OnPaused;
		RFR_Messager.EventCutsceneStarted -= OnCutsceneStart;
	}
	#endregion

}
