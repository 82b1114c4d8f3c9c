/*
 * Maps the player controller's state machine onto legacy Animation clips. Start sets layers (idle,
 * barge and stumbling on 0; walk, jog and run on synced layer 1; roll and eating on 2), limits
 * eating to one bone branch, and adds handlers to the controller's enter, per-frame and exit
 * delegate arrays indexed by state. Running and charging share MovingState's speed-based
 * locomotion blend, and most other states cross-fade to one clip with StopAll. Blend times held in
 * frames are divided by 30 to give seconds.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Bert/Animator")]
public class RFR_PlayerAnimator : MonoBehaviour
{
	public Animation animation;
	public float walkSpeed;
	public float jogSpeed;
	public float runSpeed;
	public float sprintSpeed;
	public Transform animIsolateTransformEating;

	RFR_PlayerController _playerController;
	CharacterController _characterController;

	float _playerSpeed;

	public float toIdleBlendTime = 10;
	public float toPantingBlendTime = 10;
	public float toFallDownBlendTime = 10;
	public float toDraggedOffBlendTime = 10;
	public float toBodySlamBlendTime = 10;

	void Start()
	{
		// The Inspector-assigned animation field is replaced by the first Animation found on this
		// object or its children.
		animation = GetComponentInChildren<Animation>();

		animation["roll_copy"].layer = 2;
		animation["idle_copy"].layer = 0;
		animation["walk_copy"].layer = 1;
		animation["jog_copy"].layer = 1;
		animation["run_copy"].layer = 1;
		// SyncLayer(1) keeps walk, jog and run at the same normalized time, so shifting weight
		// between them keeps the stride phase aligned.
		animation.SyncLayer(1);
		animation["eating_copy"].layer = 2;
		animation["barge_copy"].layer = 0;
		animation["stumbling_copy"].layer = 0;
		
		// With the mixing transform, eating_copy drives only animIsolateTransformEating and its
		// children, so on layer 2 it overrides that part while the lower layers animate the rest.
		animation["eating_copy"].AddMixingTransform(animIsolateTransformEating);
		
		
		_playerController = gameObject.GetComponent<RFR_PlayerController>();
		// A missing component is only logged; Start carries on.
		if (_playerController == null)
			Debug.LogError("No RFR_PlayerController component found");
		
		_characterController = gameObject.GetComponent<CharacterController>();
		if (_characterController == null)
			Debug.LogError("No CharacterController component found");

		
		// Each slot is indexed by the state enum cast to int, and += adds to handlers other
		// components such as PlayerSound may already hold.
		_playerController.stateMethods[(int)RFR_PlayerController.state.waiting] += Waiting;

		_playerController.enterStateMethods[(int)RFR_PlayerController.state.running] += MovingStateEnter;
		_playerController.stateMethods[(int)RFR_PlayerController.state.running] += MovingState;

		_playerController.enterStateMethods[(int)RFR_PlayerController.state.rolling] += RollingEnter;
		_playerController.stateMethods[(int)RFR_PlayerController.state.rolling] += Rolling;
		_playerController.exitStateMethods[(int)RFR_PlayerController.state.rolling] += RollingExit;

		// Charging reuses the running handlers, so it animates with the same speed blend.
		_playerController.enterStateMethods[(int)RFR_PlayerController.state.charging] += MovingStateEnter;
		_playerController.stateMethods[(int)RFR_PlayerController.state.charging] += MovingState;
		_playerController.exitStateMethods[(int)RFR_PlayerController.state.charging] += MovingStateExit;

		_playerController.enterStateMethods[(int)RFR_PlayerController.state.fallingOver] += FallingOverEnter;
		_playerController.stateMethods[(int)RFR_PlayerController.state.fallingOver] += FallingOver;
		
		_playerController.enterStateMethods[(int)RFR_PlayerController.state.beingDraggedOff] += BeingDraggedOffEnter;
		_playerController.stateMethods[(int)RFR_PlayerController.state.beingDraggedOff] += BeingDraggedOff;

		_playerController.stateMethods[(int)RFR_PlayerController.state.lyingDown] += LyingDown;
		_playerController.enterStateMethods[(int)RFR_PlayerController.state.lyingDown] += LyingDownEnter;

		_playerController.stateMethods[(int)RFR_PlayerController.state.gettingUp] += GettingUp;
		_playerController.exitStateMethods[(int)RFR_PlayerController.state.gettingUp] += GettingUpExit;

		_playerController.enterStateMethods[(int)RFR_PlayerController.state.panting] += PantingEnter;
		_playerController.stateMethods[(int)RFR_PlayerController.state.panting] += Panting;

		_playerController.stateMethods[(int)RFR_PlayerController.state.cutscene] += Cutscene;

		_playerController.enterStateMethods[(int)RFR_PlayerController.state.stumbling] += StumblingEnter;
		_playerController.stateMethods[(int)RFR_PlayerController.state.stumbling] += Stumbling;
		_playerController.exitStateMethods[(int)RFR_PlayerController.state.stumbling] += StumblingExit;

		_playerController.enterStateMethods[(int)RFR_PlayerController.state.bodyslam] += BodySlamEnter;
		_playerController.stateMethods[(int)RFR_PlayerController.state.bodyslam] += BodySlam;
		_playerController.exitStateMethods[(int)RFR_PlayerController.state.bodyslam] += BodySlamExit;

		_playerController.enterStateMethods[(int)RFR_PlayerController.state.smashing] += SmashingEnter;
		// Smashing is added to the smashing state's enter list, not its per-frame list.
		_playerController.enterStateMethods[(int)RFR_PlayerController.state.smashing] += Smashing;
		_playerController.exitStateMethods[(int)RFR_PlayerController.state.smashing] += SmashingExit;

		_playerController.enterStateMethods[(int)RFR_PlayerController.state.beingShoved] += BeingShovedEnter;
		
		
		// disable roll
		animation["roll_copy"].speed = 0f;
	}
	
	void MovingStateEnter()
	{
	}
	
	void MovingState()
	{
		// A later Blend or CrossFade in the same frame replaces these targets, so roll and run
		// fade out only when no speed band below asks for them.
		animation.Blend("roll_copy", 0f);
		animation.Blend("run_copy", 0f);
		
		// Absolute x velocity, so direction of travel does not matter.
		_playerSpeed = Mathf.Abs(_characterController.velocity.x);
		
		// Speeds from 0.01 up to 0.1 match no band and leave the current clips as they are.
		if (_playerSpeed < 0.01f)
		{
			// toIdleBlendTime is in frames at 30 per second: the default 10 gives a fade of about
			// 0.33 s.
			animation.CrossFade("idle_copy", toIdleBlendTime/30f, PlayMode.StopAll);
		}
		else if (_playerSpeed >= 0.1f && _playerSpeed < walkSpeed)
		{
			// Below walkSpeed the walk clip slows in proportion: with walkSpeed 2 and speed 1 it
			// plays at half speed.
			float speedProportion = Mathf.InverseLerp(0, walkSpeed, _playerSpeed);
			animation["walk_copy"].speed = speedProportion;
			animation.CrossFade("walk_copy", 0.35f);
		}
		else if (_playerSpeed >= walkSpeed && _playerSpeed < jogSpeed)
		{
			// With walkSpeed 2 and jogSpeed 4, speed 3 gives walk and jog a target weight of 0.5
			// each.
			ProportionBlend("walk_copy", "jog_copy", _playerSpeed, walkSpeed, jogSpeed);
			animation["run_copy"].speed = 1f;  // stop running at full speed unless user sprints
		}
		else if (_playerSpeed >= jogSpeed && _playerSpeed < runSpeed)
		{
			ProportionBlend("jog_copy", "run_copy", _playerSpeed, jogSpeed, runSpeed);
			animation["run_copy"].speed = 1f; // same as above
		}
		else if (_playerSpeed >= runSpeed)
		{
			animation.CrossFade("run_copy");
			// Run speeds up by 0.2 per unit above runSpeed: with runSpeed 6 and speed 8.5 it plays
			// at 1.5.
			float speedProportion = (_playerSpeed - runSpeed) / 5f + 1;
			animation["run_copy"].speed = speedProportion;
		}
		
		// Eating sits on layer 2, limited to its mixing transform, so its weight moves to 1 or 0
		// while locomotion keeps playing beneath.
		if (_playerController.IsEating)
			animation.Blend("eating_copy", 1f);
		else
			animation.Blend("eating_copy", 0);
	}
	
	void MovingStateExit()
	{
	}
	
	void RollingEnter()
	{
		animation.CrossFade("roll_copy", 0.1f, PlayMode.StopAll);
	}
	
	void Rolling()
	{
		// Roll playback follows leftward speed: velocity.x of -7 plays at normal speed, -3.5 at
		// half, and a positive x velocity gives a negative speed.
		float speedProportion = (_characterController.velocity.x / -7f);
		animation["roll_copy"].speed = speedProportion;
	}
	
	void RollingExit()
	{
		// Speed 0 freezes the roll clip outside the rolling state, matching the setting made in
		// Start.
		animation["roll_copy"].speed = 0f;
	}
	
	void PantingEnter()
	{
	}
	
	void Panting()
	{
		// Runs every frame while panting, so the cross-fade target is set again each frame rather
		// than once on entry; Waiting and BeingDraggedOff work the same way.
		animation.CrossFade("pant_copy", toPantingBlendTime/30f, PlayMode.StopAll);
	}
	
	void PantingExit()
	{
		
	}
	
	void WaitingEnter()
	{
		
	}
	
	void Waiting()
	{
		animation.CrossFade("idle_copy", toIdleBlendTime/30f, PlayMode.StopAll);
	}
	
	void WaitingExit()
	{
		
	}
	
	void FallingOverEnter()
	{
		animation.CrossFade("fallDown_copy", toFallDownBlendTime/30f, PlayMode.StopAll);
	}
	
	void FallingOver()
	{
		
	}
	
	void FallingOverExit()
	{
		
	}
	
	void LyingDownEnter()
	{
		
	}
	
	void LyingDown()
	{
		
	}
	
	void LyingDownExit()
	{
		
	}

	void GettingUpEnter()
	{
	}
	
	void GettingUp()
	{
	}
	
	void GettingUpExit()
	{
	}

	void BeingDraggedOffEnter()
	{
		
	}
	
	void BeingDraggedOff()
	{
		animation.CrossFade("draggedOff_copy", toDraggedOffBlendTime/30f, PlayMode.StopAll);
	}
	
	void BeingDraggedOffExit()
	{
		
	}

	void BodySlamEnter()
	{
		// Unlike panting or waiting, body slam fades in once, on entry.
		animation.CrossFade("bodySlam_copy", toBodySlamBlendTime/30f, PlayMode.StopAll);
	}
	
	void BodySlam()
	{
	}
	
	void BodySlamExit()
	{
	}
	
	void SmashingEnter()
	{
		animation.CrossFade("barge_copy", 0.1f, PlayMode.StopAll);
	}
	
	void Smashing()
	{
	}
	
	void SmashingExit()
	{
		
	}
	
	void StumblingEnter()
	{
		animation.CrossFade("stumbling_copy", 0.1f, PlayMode.StopAll);
	}
	
	void Stumbling()
	{
	}
	
	void StumblingExit()
	{
	}

	void BeingShovedEnter()
	{
		// A 0.03 s fade is close to a cut.
		animation.CrossFade("beingShoved_copy", 0.03f, PlayMode.StopAll);
	}
	
	void CutsceneEnter()
	{
	}
	
	void Cutscene()
	{
	}
	
	void CutsceneExit()
	{
	}

	/// <summary>
	/// Plays any named clip with a fade given in seconds and stops all others; the cutscene state's
	/// own handlers do nothing.
	/// </summary>
	public void OnCutsceneAnimation(string cutSceneAnim, float fadeTime)
	{
		animation.CrossFade(cutSceneAnim, fadeTime, PlayMode.StopAll);
	}
	
	/// <summary>
	/// Splits weight by where speed lies between the limits: InverseLerp gives 0 at lowerLimit and
	/// 1 at upperLimit, clamped, and each clip moves to its target weight over 0.5 s.
	/// </summary>
	void ProportionBlend(string animationFrom, string animationTo, float speed, float lowerLimit, float upperLimit)
	{
		float speedProportion = Mathf.InverseLerp(lowerLimit, upperLimit, speed);
		animation.Blend(animationFrom, 1-speedProportion, 0.5f);
		animation.Blend(animationTo, speedProportion, 0.5f);
	}
}
