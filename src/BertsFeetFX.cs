/*
 * Switches the feet's smoke and spark particle emission on and off from the player's button-mash
 * force. Start turns all four emitters off, then Update compares ButtonMashForce with smokeSpeed
 * and sparksSpeed each frame and changes emission only when the wanted state differs, switching
 * left and right together.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Bert/FeetFX")]
public class BertsFeetFX : MonoBehaviour
{
	public Animation animation;
	public ParticleSystem leftFootSmoke;
	public ParticleSystem rightFootSmoke;
	public ParticleSystem leftFootSparks;
	public ParticleSystem rightFootSparks;
	public RFR_PlayerController player;
	public float sparksSpeed;
	public float smokeSpeed;
	CharacterController _controller;
	
	void Start()
	{
		_controller = GetComponent<CharacterController>();
		leftFootSmoke.enableEmission = false;
		rightFootSmoke.enableEmission = false;
		leftFootSparks.enableEmission = false;
		rightFootSparks.enableEmission = false;
	}
	
	void Update()
	{
		// Nothing runs unless both smoke emitters are assigned.
		if(leftFootSmoke && rightFootSmoke)
		{
			// The two thresholds are separate and strict, so with smokeSpeed 3 and sparksSpeed 5 a
			// force of 4 gives smoke without sparks.
			bool shouldBeSmoking = player.ButtonMashForce > smokeSpeed;
			bool shouldBeSparking = player.ButtonMashForce > sparksSpeed;
			
			// Only the left emitter's state is read; the right one is assumed to match.
			if(shouldBeSmoking && !leftFootSmoke.enableEmission)
			{
				leftFootSmoke.enableEmission = true;
				rightFootSmoke.enableEmission = true;	
				
			}
			else if(!shouldBeSmoking && leftFootSmoke.isPlaying)
			{
				leftFootSmoke.enableEmission = false;
				rightFootSmoke.enableEmission = false;
			}
			
			if(shouldBeSparking && !leftFootSparks.enableEmission)
			{
				leftFootSparks.enableEmission = true;
				rightFootSparks.enableEmission = true;	
			}
			else if(!shouldBeSparking)
			{
				if(leftFootSparks.enableEmission)
				{
					leftFootSparks.enableEmission = false;
					rightFootSparks.enableEmission = false;
				}
			}
		}
	}
	
}
