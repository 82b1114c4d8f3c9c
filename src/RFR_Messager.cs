/*
 * A static event hub: components subscribe to the named events, and other code fires them through
 * the matching Fire methods. Each Fire method checks for subscribers and then calls them
 * synchronously. The events are static and outlive scenes, so subscribers remove their handlers in
 * OnDestroy.
 */
using UnityEngine;

public static class RFR_Messager
{
	public delegate void EventSender();
	public static event EventSender EventGameStarted;
	/// <summary>
	/// Fired when the player enters the finish trigger; RFR_FatGuy starts panicking on it.
	/// </summary>
	public static event EventSender EventFinished;
	public static event EventSender EventPaused;
	public static event EventSender EventGottenByTiger;
	public static event EventSender EventCutsceneStarted;
	public static event EventSender EventTigerRoared; 
	public static event EventSender EventPanic;
	public static event EventSender EventKnockedByTiger;
	
	public static void FireEventKnockedByTiger()
	{
		if(EventKnockedByTiger != null)
			EventKnockedByTiger();
	}
	
	public static void FireEventGameStarted()
	{
		if(EventGameStarted != null)
			EventGameStarted();
	}
	
	public static void FireEventFinished()
	{
		if(EventFinished != null)
			EventFinished();
	}

	public static void FireEventPaused()
	{
		if(EventPaused != null)
			EventPaused();
	}
	
	public static void FireEventGottenByTiger()
	{
		if(EventGottenByTiger != null)
			EventGottenByTiger();
	}
	
	public static void FireEventCutsceneStarted()
	{
		if(EventCutsceneStarted != null)
			EventCutsceneStarted();
	}
	
	public static void FireEventTigerRoared()
	{
		if(EventTigerRoared != null)
			EventTigerRoared();
	}
	
	public static void FireEventPanic()
	{
		if(EventPanic != null)
			EventPanic();
	}
}
