using UnityEngine;
using System;

//Turns the pointer into taps and swipes
public class RFR_TouchInput : MonoBehaviour
{
	// A press that moves less than this share of the screen height is a tap, and one that moves
	// further is a swipe.
	const float swipeThreshold = 0.05f;
	const float maxTapTime = 0.5f;
	const float rayDistance = 1000f;

	public event Action Tapped;
	public event Action TappedBert;
	public event Action SwipedUp;
	public event Action SwipedDown;
	public event Action SwipedRight;

	Vector3 _pressPosition;
	float _pressTime;
	bool _isPressing;

	// One per scene: it is not kept across loads, so the handlers of the old scene go with it.
	static RFR_TouchInput instance = null;
	public static RFR_TouchInput Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject go = new GameObject();
				instance = go.AddComponent(typeof(RFR_TouchInput)) as RFR_TouchInput;
				go.name = "Touch Input";
			}

			return instance;
		}
	}

	void Update()
	{
		// Real time, so taps still count while the game is paused.
		if(Input.GetMouseButtonDown(0))
		{
			_pressPosition = Input.mousePosition;
			_pressTime = Time.realtimeSinceStartup;
			_isPressing = true;
		}

		// The release frame counts too, for a quick flick.
		if((Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)) && _isPressing)
		{
			Vector3 drag = Input.mousePosition - _pressPosition;
			if(drag.magnitude > swipeThreshold * Screen.height)
			{
				_isPressing = false;
				Swipe(drag);
			}
		}

		if(Input.GetMouseButtonUp(0) && _isPressing)
		{
			_isPressing = false;
			if(Time.realtimeSinceStartup - _pressTime < maxTapTime)
			{
				if(Tapped != null)
					Tapped();
				if(TappedBert != null && IsOnPlayer(_pressPosition))
					TappedBert();
			}
		}
	}

	// The main direction of the drag decides the swipe; a drag to the left is no swipe.
	void Swipe(Vector3 drag)
	{
		if(Mathf.Abs(drag.y) > Mathf.Abs(drag.x))
		{
			if(drag.y > 0 && SwipedUp != null)
				SwipedUp();
			else if(drag.y < 0 && SwipedDown != null)
				SwipedDown();
		}
		else if(drag.x > 0 && SwipedRight != null)
		{
			SwipedRight();
		}
	}

	bool IsOnPlayer(Vector3 screenPosition)
	{
		RFR_PlayerController player = (RFR_PlayerController)FindObjectOfType(typeof(RFR_PlayerController));
		if(player == null)
			return false;

		Ray ray = Camera.main.ScreenPointToRay(screenPosition);
		RaycastHit hit;
		return player.collider.Raycast(ray, out hit, rayDistance);
	}
}
