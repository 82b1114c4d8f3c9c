/*
 * Places the camera each LateUpdate from a three-state machine. Gameplay follows the player at a
 * distance and sideways offset that depend on speed, cutscene holds CutscenePosition, and levelEnd
 * leaves the camera where it is. OnCutsceneStarted and the game-started and knocked-by-tiger
 * messages request states through GotoState. A request takes effect at the end of the next
 * LateUpdate, after that frame's state method has run. Every state that moves the camera composes
 * a fixed tilt with the cameraShaker's rotation.
 */
using System;
using UnityEngine;

public class RFR_CameraController : MonoBehaviour
{
    public enum state
    {
        gameplay = 0,
        cutscene = 1,
        levelEnd = 2,
    }

    private state currentState;
    private state desiredState;

    private Transform playerTransform;
    private RFR_PlayerController playerController;
    private CharacterController playerCharacterController;
	public Transform cameraShaker;

    public float cameraXRotation;
    public float cameraYRotation;
    private Vector3 cameraVectorRotation;
    private Vector3 oldCameraTargetOffset;

    private Vector3 playerTarget;
    private Quaternion cameraRotation;
    private Vector3 cameraTargetOffsetVelocity;
    
    [HideInInspector]
    public float cameraDistance = 15.5f;
    
    public float cameraZRotation = -37;

    public float cameraMinDistance = 30;
    public float cameraMaxDistance = 35;
    public float playerXOffsetMinimum = -2;
    public float playerMovementEffectStrength = 0.6f;

    private Vector3 cutscenePosition = new Vector3();
    private Quaternion cutsceneRotation = new Quaternion();

    private Quaternion animateRotation;
    private Vector3 cameraTargetOffset = Vector3.zero;

    public state CurrentState
    {
        get { return currentState; }
    }

    public Vector3 CutscenePosition
    {
        get{ return cutscenePosition;}
        set{ cutscenePosition = value;}
    }

    public Quaternion CutsceneRotation
    {
        get{ return cutsceneRotation;}
        set{ cutsceneRotation = value;}
    }
    
    private delegate void stateMethod();
    /// <summary>
    /// These arrays are indexed by the integer value of the state enum and sized from its member
    /// count, so each state has a slot. A slot left null is skipped by the null checks in
    /// LateUpdate and ChangeState.
    /// </summary>
    private stateMethod[] stateMethods = new stateMethod[Enum.GetValues(typeof(state)).Length];
    private stateMethod[] enterStateMethods = new stateMethod[Enum.GetValues(typeof (state)).Length];
    private stateMethod[] exitStateMethods = new stateMethod[Enum.GetValues(typeof (state)).Length];

    private void Start()
    {
        stateMethods[(int) state.cutscene] = Cutscene;
        stateMethods[(int) state.gameplay] = Gameplay;
        stateMethods[(int) state.levelEnd] = LevelEnd;

        playerController = (RFR_PlayerController) FindObjectOfType(typeof (RFR_PlayerController));
        playerCharacterController = playerController.GetComponent<CharacterController>();
        playerTransform = playerController.transform;

        RFR_Messager.EventGameStarted += OnStarted;
        RFR_Messager.EventKnockedByTiger += OnKnockedByTiger;

        // Starting at the minimum distance and computing the offset once, then calling Gameplay,
        // puts the camera on the player before the first LateUpdate.
        cameraDistance = cameraMinDistance;

        cameraTargetOffset.x = Mathf.Clamp(playerCharacterController.velocity.x * -playerMovementEffectStrength - 5,
                                           playerXOffsetMinimum, 5.5f);
        oldCameraTargetOffset = cameraTargetOffset;
        Gameplay();
    }

    private void LateUpdate()
    {
        if (stateMethods[(int) currentState] != null)
        {
            stateMethods[(int) currentState]();
        }

        // The change is applied after the current state's method has run, so a newly requested
        // state takes over on the following frame.
        if (currentState != desiredState)
        {
            ChangeState(desiredState);
        }
    }

    private void Cutscene()
    {
        transform.position = cutscenePosition;
        transform.rotation = Quaternion.Euler(25, 180, 0)*cameraShaker.rotation;
    }


    private void Gameplay()
    {
        // The target distance grows with leftward speed. A -velocity.x of 2 or less gives
        // cameraMinDistance, and 12 or more gives cameraMaxDistance; at 7 it is halfway, 32.5 with
        // the defaults. The current distance then moves a fraction ClampedDeltaTime × 2 of the way
        // there each frame.
        cameraDistance = Mathf.Lerp(cameraDistance,
                                    Mathf.Lerp(cameraMinDistance, cameraMaxDistance,
                                               Mathf.InverseLerp(2, 12, -1 * playerCharacterController.velocity.x)),
                                    GameTime.ClampedDeltaTime*2);

        // With the defaults the offset x is -0.6 × velocity.x - 5, clamped to [-2, 5.5]. Standing
        // still gives -5, clamped to -2; a velocity.x of -10 gives 1; -20 gives 7, clamped to 5.5.
        cameraTargetOffset.x = Mathf.Clamp(playerCharacterController.velocity.x * -playerMovementEffectStrength - 5,
                                           playerXOffsetMinimum, 5.5f);
        // The offset is smoothed from the previous frame's value with smooth time 1 and max speed
        // 10, then stored, so it drifts toward its target instead of jumping with every change in
        // velocity.
        cameraTargetOffset = Vector3.SmoothDamp(oldCameraTargetOffset, cameraTargetOffset,
                                                ref cameraTargetOffsetVelocity, 1, 10, GameTime.ClampedDeltaTime);
        oldCameraTargetOffset = cameraTargetOffset;
		
		playerTarget = playerTransform.position;
		// Only 35% of the player's z position reaches the target, so movement along z shifts the
		// camera less than movement along x or y.
		playerTarget.z *= 0.35f;

        transform.position = playerTarget + Quaternion.Euler(cameraZRotation,
                                                    cameraXRotation,
                                                    cameraYRotation)*Vector3.forward*cameraDistance + cameraTargetOffset;

        transform.rotation = Quaternion.Euler(25, 180, 0)*cameraShaker.rotation;
    }


    private void LevelEnd()
    {
    }

    //-------------------
    //signals
    public void OnCutsceneStarted()
    {
        if (currentState != state.cutscene)
            GotoState(state.cutscene);
    }


    //Events
    public void OnStarted()
    {
        if (currentState != state.gameplay)
        {
            // Zeroing the stored x offset makes the smoothing restart from no sideways offset when
            // gameplay begins.
            oldCameraTargetOffset.x = 0;
            GotoState(state.gameplay);
        }
    }

    private void OnKnockedByTiger()
    {
        GotoState(state.levelEnd);
    }

    //-------------------
    private void GotoState(state newState)
    {
        // A request is dropped while another is still pending, so the first request made in a
        // frame wins.
        if (desiredState != currentState)
        {
            return;   
        }
        desiredState = newState;
    }

    private void ChangeState(state newState)
    {
        if (exitStateMethods[(int) currentState] != null)
        {
            exitStateMethods[(int) currentState]();
        }

        currentState = newState;

        if (enterStateMethods[(int) currentState] != null)
        {
            enterStateMethods[(int) currentState]();
        }
    }

    private void OnDestroy()
    {
        RFR_Messager.EventGameStarted -= OnStarted;
        RFR_Messager.EventKnockedByTiger -= OnKnockedByTiger;
    }
}
