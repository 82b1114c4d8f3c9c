using UnityEngine;

/// <summary>
/// Plays the tiger's clips from RFR_Tiger's state methods, as RFR_FatGuyAnimator does for the fat guy.
/// </summary>
public class RFR_TigerAnimator : MonoBehaviour
{
	public string idleAnimation = "Tiger_idle";
	public string runAnimation = "Tiger_run";
	public string pounceAnimation = "Tiger_pounce";
	public string dragAnimation = "Tiger_drag";
	public string fallOverAnimation = "Tiger_fallOver";
	// The level intro leaves it idle; the intro cutscene sets it while the state runs, so it is
	// faded to every frame.
	public string cutsceneAnimation = "Tiger_idle";

	RFR_Tiger _tiger;
	Animation _animation;

	void Awake()
	{
		_tiger = GetComponent<RFR_Tiger>();
		_animation = GetComponentInChildren<Animation>();
	}

	void Start()
	{
		HookUpStateEvents();
	}

	void Idling()
	{
		_animation.CrossFade(idleAnimation);
	}

	void Chasing()
	{
		_animation.CrossFade(runAnimation);
	}

	void PouncingEnter()
	{
		_animation.CrossFade(pounceAnimation);
	}

	void DraggingOffVictimEnter()
	{
		_animation.CrossFade(dragAnimation);
	}

	void FallingOverEnter()
	{
		_animation.CrossFade(fallOverAnimation);
	}

	void Cutscene()
	{
		_animation.CrossFade(cutsceneAnimation);
	}

	void HookUpStateEvents()
	{
		_tiger.stateMethods[(int)RFR_Tiger.state.waiting] += Idling;
		_tiger.stateMethods[(int)RFR_Tiger.state.idle] += Idling;
		_tiger.stateMethods[(int)RFR_Tiger.state.chasing] += Chasing;
		_tiger.enterStateMethods[(int)RFR_Tiger.state.pouncing] += PouncingEnter;
		_tiger.enterStateMethods[(int)RFR_Tiger.state.draggingOffVictim] += DraggingOffVictimEnter;
		_tiger.enterStateMethods[(int)RFR_Tiger.state.fallingOver] += FallingOverEnter;
		_tiger.stateMethods[(int)RFR_Tiger.state.cutscene] += Cutscene;
	}
}
