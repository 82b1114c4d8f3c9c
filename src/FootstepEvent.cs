/*
 * Plays footstep sounds from the AudioSources on footstepGameObject. Each source is registered
 * with SoundFX at start and deregistered on destroy. Footstep picks one at random and scales its
 * pitch and volume with horizontal speed.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Sound/FootStepEvent")]
public class FootstepEvent : MonoBehaviour 
{
    private const float upperSpeed = 12;
    private const float lowerSpeed = 0;
    
    public GameObject footstepGameObject;
    public CharacterController characterController;
    
    public float upperPitch;
    public float lowerPitch;
    
    public float upperVolume;
    public float lowerVolume;
    
    AudioSource[] footSteps;
    
    void Start () 
    {
        footSteps = footstepGameObject.GetComponents<AudioSource>();
        
        foreach( AudioSource footstep in footSteps)
        {
            SoundFX.RegisterAudioSource(footstep);
        }
    }
    
    public void Footstep()
    {
        int index;
        float t;
        
        index = Random.Range(0, footSteps.Length);
        
        // Speed maps to 0..1 across 0 to 12 and clamps above that, so at 6 units per second t is
        // 0.5, giving the midpoint pitch and volume.
        t = Mathf.InverseLerp(lowerSpeed, upperSpeed, Mathf.Abs(characterController.velocity.x));
        
        footSteps[index].pitch = Mathf.Lerp(lowerPitch, upperPitch, t);
        footSteps[index].volume = Mathf.Lerp(lowerVolume, upperVolume, t);
        
        footSteps[index].PlayOneShot(footSteps[index].clip);
    }
    
    void OnDestroy()
    {
        foreach( AudioSource footstep in footSteps)
        {
            SoundFX.DeregisterAudioSource(footstep);
        }
    }
}
