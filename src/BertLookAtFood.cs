using UnityEngine;

[AddComponentMenu("Scripts/Bert/Look at Food")]
public class BertLookAtFood : MonoBehaviour
{
    private const float blendFactor = 6.0f;
    private const float turnSpeed = 360.0f;
                       
    public Transform BertsHead;
    public Transform BertsChest;
    
    public AudioSource MmmmSound;
    public AudioClip[] MmmmSounds;
    
    private RFR_PlayerController _player;

    private Quaternion _oldHeadRotation;

    private void Start()
    {
        _player = RFR_GameLevel.instance.PlayerController;

        SoundFX.RegisterAudioSource(MmmmSound);
    }


    private void LateUpdate()
    {
        if (_player.CurrentState == RFR_PlayerController.state.running)
        {
            var originalHeadRotation = BertsHead.rotation; 
            var originalChestRotation = BertsChest.rotation;

            Vector3 forces = _player.Foodforces;

            // default to head's forward vector if food force is 'zero'
            if ( forces == Vector3.zero )
                forces = originalHeadRotation * Vector3.forward;


            // and also ignore up/down forces in case food is a little above/below Bort
            forces.y = 0.0f;
            // The force is flipped so the look rotation faces the food rather than away from it.
            forces *= -1.0f;

            // Up is passed as the forward axis and the flattened force as the up hint, so the
            // head's up axis ends up pointing along the force.
            var lookDirection = Quaternion.LookRotation( Vector3.up, forces );

            // fade in and out based on speed of food   
            var lookRot = Quaternion.Slerp( originalHeadRotation, lookDirection, forces.magnitude / blendFactor );


            // limit rotation speed
            lookRot = Quaternion.RotateTowards( originalHeadRotation, lookRot, 60.0f );


            // smooth back to normal look direction
            lookRot = Quaternion.Slerp( _oldHeadRotation, lookRot, GameTime.ClampedDeltaTime * 5.0f );
            
            // do some kind of dampening on the rotation           
            BertsChest.rotation = Quaternion.Lerp( originalChestRotation, lookRot, 0.5f );
            // The head takes the full turn and the chest takes half of it, which spreads the twist
            // over both bones.
            BertsHead.rotation = lookRot;
            
            // This is kept as the next frame's starting point, because the animation rewrites the
            // bone rotations every frame before LateUpdate.
            _oldHeadRotation = BertsHead.rotation;
            
            
            // There is a dead zone at a squared magnitude of exactly 1, where a playing sound is
            // neither stopped nor started again.
            if( forces.sqrMagnitude < 1.0f && MmmmSound && MmmmSound.isPlaying)
            {
                MmmmSound.Stop();
            }
            
            if( forces.sqrMagnitude > 1.0f && MmmmSound && !MmmmSound.isPlaying )
            {
                PlayRandomMmmmmSound();
            }
        }
    }


   
    private void PlayRandomMmmmmSound()
    {
        // The exclusive upper bound keeps the index in range, but an empty array throws here.
        AudioClip clip = MmmmSounds[Random.Range(0, MmmmSounds.Length)];
        
        MmmmSound.clip = clip;
        MmmmSound.Play();
    }
}
