/*
 * Plays the AudioSource found on impactSoundGameObject each time GroundImpact is called; Start
 * must run first to cache that source.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Sound/GroundImpactEvent")]
public class GroundImpactEvent : MonoBehaviour
{
    public GameObject impactSoundGameObject;

    private AudioSource _audioSource;
	
    private void Start()
    {
        _audioSource = impactSoundGameObject.GetComponent<AudioSource>();
    }

	public void GroundImpact()
	{
        _audioSource.Play();
	}
}
