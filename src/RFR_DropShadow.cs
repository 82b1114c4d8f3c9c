/*
 * Gives an object ground shadows that follow caster transforms while a chosen renderer is on
 * screen. Start spawns one hidden shadow per DropShadowInfo from the shared cache's object. Update
 * watches the renderer's visibility and acts only when it changes. On becoming visible it shows
 * the shadows and starts the per-frame placement coroutine; on becoming hidden it hides them and
 * stops the coroutine.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DropShadowInfo{
	
	public Transform shadowCasterTransform;
	public float scale = 1.0f;
	
	[HideInInspector]
	public Transform shadowTransform;
	
}

public class RFR_DropShadow : MonoBehaviour {
	
	public Renderer shadowCasterRenderer;
	
	public DropShadowInfo[] dropShadowInfos;
	
	private Object _shadowObject;
	private CollisionPoint _collisionPoint;
	/// <summary>
	/// This edge flag lets Update act only on visibility changes, so one placement coroutine is
	/// started per appearance rather than one per frame.
	/// </summary>
	private bool _isVisible = false;
	
	void Start()
	{
		_shadowObject = RFR_DropShadowCache.instance.shadowObject;
		
		for(int i = 0; i < dropShadowInfos.Length; i++)
		{
			dropShadowInfos[i].shadowTransform = (Instantiate(_shadowObject, dropShadowInfos[i].shadowCasterTransform.position, Quaternion.identity) as GameObject).transform;
			dropShadowInfos[i].shadowTransform.localScale = new Vector3(dropShadowInfos[i].scale,dropShadowInfos[i].scale,dropShadowInfos[i].scale);
			dropShadowInfos[i].shadowTransform.gameObject.layer = LayerMask.NameToLayer("DropShadows");
			dropShadowInfos[i].shadowTransform.renderer.enabled = false;
		}
	}
	
	void Update()
	{	
		if(shadowCasterRenderer.isVisible)
		{
			if(!_isVisible)
			{
				_isVisible = true;
				StartUpdate();
			}	
		}
		else
		{
			if(_isVisible == true)
			{
				_isVisible = false;
				StopUpdate();
			}
		}
	}
	
	private IEnumerator UpdateShadowPosition()
	{
	    while(true)
		{
			foreach(DropShadowInfo shadowDetail in dropShadowInfos)
			{
				// The lookup uses the shadow's x from the previous frame. The shadow has no
				// parent, so its local position is its world position, and its height and tilt
				// come from the looked-up collision point.
				_collisionPoint = RFR_DropShadowCache.LookUpCollisionPoint(shadowDetail.shadowTransform.localPosition.x);
				shadowDetail.shadowTransform.localPosition = new Vector3(shadowDetail.shadowCasterTransform.position.x,_collisionPoint.height,shadowDetail.shadowCasterTransform.position.z);
				shadowDetail.shadowTransform.rotation = _collisionPoint.rotation;		
			}	
			yield return null;
		}
	}
	
	private void StartUpdate()
	{
		foreach(DropShadowInfo shadowDetail in dropShadowInfos)
			{
				shadowDetail.shadowTransform.renderer.enabled = true;		
			}	
		StartCoroutine(UpdateShadowPosition());
	}
	
	private void StopUpdate()
	{
		foreach(DropShadowInfo shadowDetail in dropShadowInfos)
			{
				shadowDetail.shadowTransform.renderer.enabled = false;		
			}			
		StopAllCoroutines();	
	}

}
