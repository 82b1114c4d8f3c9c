using UnityEngine;
using System.Collections;

public class RFR_Food : MonoBehaviour
{
	//Workout the collider radius from this
	public float attractRadius = 8;
	public float attractStrength = 14;
	public float eatingTime = 2;
	public string foodName;
	public int calories;
	public bool isEnabled = true;
	public Vector3 positionOffset = Vector3.zero;
	public Vector3 rotationOffset = Vector3.zero;
	public Vector3 scaleWhileEating = new Vector3(0.5f, 0.5f, 0.5f);
	public ParticleSystem aromaParticle;
	public ParticleSystem desireParticle;
	public ParticleSystem eatingParticle;
	public AudioSource eatingSound;

	BoxCollider _boxCollider;
	const float trackWidth = 20f;
	const float playerHeight = 5f;
	RFR_PlayerController _player;
	
	void Start()
	{
		//Setup the collider
		_boxCollider = GetComponent<BoxCollider>();
		// Only the x size comes from attractRadius, so the radius is really a box width along the
		// track.
		_boxCollider.size = new Vector3(attractRadius, trackWidth, playerHeight);
		
		//Ignore player's collider
		_player = FindObjectOfType(typeof(RFR_PlayerController)) as RFR_PlayerController;
		SphereCollider playerSphereCollider = _player.GetComponent<SphereCollider>();
		// The player's sphere collider is excluded so that only its other collider can trigger the
		// pickup.
		Physics.IgnoreCollision(playerSphereCollider, _boxCollider);
		
		//Jaunty angles
		var cp = RFR_DropShadowCache.LookUpCollisionPoint(transform.position.x);
		
		aromaParticle.transform.rotation = cp.rotation;
		desireParticle.transform.rotation = Quaternion.Euler(new Vector3(-90f,0,0));

		
		SoundFX.RegisterAudioSource(eatingSound);
		RFR_Messager.EventGottenByTiger += OnGottenByTiger;
		RFR_Messager.EventKnockedByTiger += OnGottenByTiger;

	}
	
	void OnTriggerEnter(Collider other)
	{
		//If it's the player, perform calories added animation
		if(isEnabled)
		{
			var player = other.GetComponent<RFR_PlayerController>();
			if(player != null)
			{
				player.AddFood(this);
				StartCoroutine(OnExit());
			}
		}
	}
	
	IEnumerator OnExit()
	{
		var playerTransform = _player.transform;
		var thisX = this.transform.position.x;
		
		//Wait until far from food
		while(Mathf.Abs(playerTransform.position.x - thisX) < attractRadius * 2)
			yield return null;

		_player.RemoveFood(this);
	}
	
	public void PickupFood()
	{
		//Message box alert
		RFR_MessageBoxManager.Instance.ShowMessage(foodName + ":  " + calories + " calories", 3f);
		//Update visuals
		transform.parent = _player.attachFood;
		this.transform.localPosition = positionOffset;
		this.transform.localRotation = Quaternion.Euler(rotationOffset);
		//Scale (we don't want a parent that's scaled up)
		this.transform.localScale = scaleWhileEating;
		
		//Prevent tiger gathering the items
		collider.enabled = false;
		
		//Turn off particles
		if(aromaParticle != null)
		{
			aromaParticle.Stop();
			aromaParticle.renderer.enabled = false;
		}
		if(desireParticle != null)
		{
			desireParticle.Stop ();
			desireParticle.renderer.enabled = false;
		}
		if(eatingParticle)
			eatingParticle.Play();
		if(eatingSound)
			eatingSound.Play();
	}
	
	public void FinishedFood()
	{
		//invisible and gone
		Destroy(gameObject);
		if(eatingParticle)
			eatingParticle.Stop();
		if(eatingSound)
			eatingSound.Stop();
		renderer.enabled = false;
	}
	
	//Turn of particle - Bert's stopped eating
	void OnGottenByTiger()
	{
		if(eatingParticle)
			eatingParticle.Stop();
		if(eatingSound)
			eatingSound.Stop();
	}
	
	//Everything is static, so we must clean this up
	void OnDestroy()
	{
		RFR_Messager.EventGottenByTiger -= OnGottenByTiger;
		RFR_Messager.EventKnockedByTiger -= OnGottenByTiger;
		SoundFX.DeregisterAudioSource(eatingSound);
	}
}
