/*
 * Plays a sound each time the player controller enters certain states. Start adds one handler per
 * state to the controller's enterStateMethods array, indexed by the state enum, and registers
 * every AudioSource with SoundFX; OnDestroy deregisters the same set. Each handler plays its
 * source only if one is assigned.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Bert/StateSound")]
public class PlayerSound : MonoBehaviour
{
    public AudioSource waitingSound;
    public AudioSource movingSound;
    public AudioSource rollingSound;
    public AudioSource fallingOverSound;
    public AudioSource beingDraggedOffSound;
    public AudioSource pantingSound;
	public AudioSource stumblingSound;
	public AudioSource bodyslamSound;
	public AudioSource bargingSound;
    public AudioSource beingShovedSound;
    public AudioSource chargingSound;

    private RFR_PlayerController _playerController;
 
    private void Start()
    {
        _playerController = RFR_GameLevel.instance.PlayerController;

        // Handlers are added with +=, so they run alongside other components' entry handlers for
        // the same state, such as RFR_PlayerAnimator's.
        _playerController.enterStateMethods[(int)RFR_PlayerController.state.running] += MovingStateEnter;
        _playerController.enterStateMethods[(int)RFR_PlayerController.state.rolling] += RollingEnter;
        // Only entry handlers are added, so this component never stops a sound when a state ends;
        // looping or long clips run until something else stops them.
        _playerController.enterStateMethods[(int)RFR_PlayerController.state.charging] += ChargingEnter;
        _playerController.enterStateMethods[(int)RFR_PlayerController.state.fallingOver] += FallingOverEnter;
        _playerController.enterStateMethods[(int)RFR_PlayerController.state.beingDraggedOff] += BeingDraggedOffEnter;
        _playerController.enterStateMethods[(int)RFR_PlayerController.state.panting] += PantingEnter;
        _playerController.enterStateMethods[(int)RFR_PlayerController.state.stumbling] += StumblingEnter;
        _playerController.enterStateMethods[(int)RFR_PlayerController.state.bodyslam] += BodySlamEnter;
        // Entering the smashing state plays bargingSound.
        _playerController.enterStateMethods[(int)RFR_PlayerController.state.smashing] += SmashingEnter;
        _playerController.enterStateMethods[(int)RFR_PlayerController.state.beingShoved] += BeingShovedEnter;


        // Every source field is registered whether or not a state handler uses it.
        SoundFX.RegisterAudioSource(waitingSound);
        SoundFX.RegisterAudioSource(movingSound);
        SoundFX.RegisterAudioSource(rollingSound);
        SoundFX.RegisterAudioSource(fallingOverSound);
        SoundFX.RegisterAudioSource(beingDraggedOffSound);
        SoundFX.RegisterAudioSource(pantingSound);
        SoundFX.RegisterAudioSource(stumblingSound);
        SoundFX.RegisterAudioSource(bodyslamSound);
        SoundFX.RegisterAudioSource(bargingSound);
        SoundFX.RegisterAudioSource(beingShovedSound);
        SoundFX.RegisterAudioSource(chargingSound);
    }

    private void MovingStateEnter()
    {
        // Unity's implicit bool test skips a source that is unassigned or destroyed.
        if (movingSound)
            movingSound.Play();
    }

    private void RollingEnter()
    {
        if (rollingSound)
            rollingSound.Play();
    }

    private void PantingEnter()
    {
        if (pantingSound)
            pantingSound.Play();
    }

    private void WaitingEnter()
    {
        if (waitingSound)
            waitingSound.Play();
    }

    private void FallingOverEnter()
    {
        if (fallingOverSound)
            fallingOverSound.Play();
    }

    private void BeingDraggedOffEnter()
    {
        if (beingDraggedOffSound)
            beingDraggedOffSound.Play();
    }

    private void BodySlamEnter()
    {
        if (bodyslamSound)
            bodyslamSound.Play();
    }
    
	private void SmashingEnter()
    {
        if (bargingSound)
            bargingSound.Play();
    }
    
	private void StumblingEnter()
    {
        if (stumblingSound)
            stumblingSound.Play();
    }

    private void BeingShovedEnter()
    {
        if (beingShovedSound)
            beingShovedSound.Play();
    }

    private void ChargingEnter()
    {
        if( chargingSound )
            chargingSound.Play();
    }

    /// <summary>
    /// Must list the same sources as Start; a source added there belongs here too.
    /// </summary>
    private void OnDestroy()
    {
        SoundFX.DeregisterAudioSource(waitingSound);
        SoundFX.DeregisterAudioSource(movingSound);
        SoundFX.DeregisterAudioSource(rollingSound);
        SoundFX.DeregisterAudioSource(fallingOverSound);
        SoundFX.DeregisterAudioSource(beingDraggedOffSound);
        SoundFX.DeregisterAudioSource(pantingSound);
        SoundFX.DeregisterAudioSource(stumblingSound);
        SoundFX.DeregisterAudioSource(bodyslamSound);
        SoundFX.DeregisterAudioSource(bargingSound);
        SoundFX.DeregisterAudioSource(beingShovedSound);
        SoundFX.DeregisterAudioSource(chargingSound);
    }
}
