/*
 * Plays the character's clips by adding handlers to RFR_FatGuy's per-state delegate arrays, so its
 * methods run from that component's Update rather than its own. Locomotion clips sit on layer 1
 * and are chosen from the controller's horizontal speed. The eating, panic, falling and
 * dragged-off clips sit on layer 2 and are cross-faded in on state entry, or each frame while
 * eating.
 */
using UnityEngine;

public class RFR_FatGuyAnimator : MonoBehaviour
{
	//Walking speed in track units / meter
	public float walkSpeed;
	public float jogSpeed;		
	public float runSpeed;
	public float sprintSpeed;
	public float toFallDownBlendTime = 10f;
	public float toDraggedOffBlendTime = 10f;

	public AnimationClip walkAnim;
	public AnimationClip jogAnim;
	public AnimationClip runAnim;
	public AnimationClip eatingAnim;
	public AnimationClip draggedOffAnim;
	public AnimationClip fallDownAnim;
	public AnimationClip panicAnim;

	CharacterController _characterController;
	float _speed;
	RFR_FatGuy _fatGuy;
	Animation _animation;

	/// <summary>
	/// Caches components in Awake so they exist before any handler is hooked in Start.
	/// </summary>
	void Awake()
	{
		_fatGuy = GetComponent<RFR_FatGuy>();
		_characterController = GetComponent<CharacterController>();
		_animation = GetComponentInChildren<Animation>();
	}

	void Start()
	{
		InitAnimLayers();
		HookUpStateEvents();
	}
	
	void Eating()
	{
		_animation.CrossFade(eatingAnim.name);
	}

	void BeingDraggedOffEnter()
	{
		// The blend time is divided by 30, so the default 10 gives a fade of about 0.33 s.
		_animation.CrossFade(draggedOffAnim.name, toDraggedOffBlendTime / 30f);
	}
	
	void FallingOverEnter()
	{
		_animation.CrossFade(fallDownAnim.name, toFallDownBlendTime / 30f);
	}
	
	void Running()
	{
		// Only horizontal speed counts; below 0.1 no branch matches and the current clips are left
		// as they are.
		_speed = Mathf.Abs(_characterController.velocity.x);
		
		//Select appropriate speed
		//Walking
		if(_speed >= 0.1f && _speed < walkSpeed)
		{
			//Slow the walk animation down in proportion to the speed
			float speedFactor = Mathf.InverseLerp(0, walkSpeed, _speed);
			// With walkSpeed 2 and speed 1, the walk clip plays at half rate.
			_animation[walkAnim.name].speed = speedFactor;
			_animation.CrossFade(walkAnim.name);
		}
		else if(_speed >= walkSpeed && _speed < jogSpeed)
		{
			// Weights the two clips by position in the band: walkSpeed 2, jogSpeed 4 and speed 3
			// give each a weight of 0.5, reached over 0.5 s.
			ProportionBlend(walkAnim.name, jogAnim.name, _speed, walkSpeed, jogSpeed);
			_animation[walkAnim.name].speed = 1f;
		}
		else if(_speed >= jogSpeed && _speed < runSpeed)
		{
			ProportionBlend(jogAnim.name, runAnim.name, _speed, jogSpeed, runSpeed);
			_animation[runAnim.name].speed = 1f;
		}
		else if(_speed >= runSpeed)
		{
			_animation.CrossFade(runAnim.name);
			// Above runSpeed the run clip speeds up by 0.2 per unit; runSpeed 6 and speed 8.5 give
			// 1.5.
			float speedFactor = ((_speed - runSpeed) / 5f) + 1f;
			_animation[runAnim.name].speed = speedFactor;
		}
	}
	
	void PanicEnter()
	{
		_animation.CrossFade(panicAnim.name);
	}
	
	//Blend between two animations by proportion depending on current velocity
	void ProportionBlend(string animationFrom, string animationTo, float speed, float lowerLimit, float upperLimit)
	{
		float t = Mathf.InverseLerp(lowerLimit, upperLimit, speed);
		_animation.Blend(animationFrom, 1- t, .5f);
		_animation.Blend(animationTo, t, .5f);
	}
	
	void HookUpStateEvents()
	{
		_fatGuy.enterStateMethods[(int)RFR_FatGuy.state.fallingOver] += FallingOverEnter;
		_fatGuy.enterStateMethods[(int)RFR_FatGuy.state.beingDraggedOff] += BeingDraggedOffEnter;
		_fatGuy.stateMethods[(int)RFR_FatGuy.state.eating] += Eating;
		_fatGuy.stateMethods[(int)RFR_FatGuy.state.running] += Running;
		_fatGuy.enterStateMethods[(int)RFR_FatGuy.state.panicing] += PanicEnter;
	}
	
	//Feel free to change
	void InitAnimLayers()
	{
		_animation[walkAnim.name].layer = 1;
		_animation[jogAnim.name].layer = 1;
		// SyncLayer below keeps the walk, jog and run clips in step while they are blended.
		_animation[runAnim.name].layer = 1;
		//Maintain crossfade
		_animation.SyncLayer(1);
		
		_animation[eatingAnim.name].layer = 2;
		_animation[draggedOffAnim.name].layer = 2;
		_animation[fallDownAnim.name].layer = 2;
		_animation[panicAnim.name].layer = 2;
	}
}
