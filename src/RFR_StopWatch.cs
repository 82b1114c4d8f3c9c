/*
 * Shows a run timer as text. Go starts it counting clamped game time; Stop turns it green and Die
 * turns it red, and each clears it after a few seconds.
 */
using UnityEngine;
using System.Collections;

public class RFR_StopWatch : MonoBehaviour {
	
	UISprite timerBackground;
	UIText timerText;
	UITextInstance timerTextInstance;
	float timerTime;
	public bool running;
	int minutes;
	
	public static RFR_StopWatch Create () {
		GameObject gameObject = new GameObject();
		RFR_StopWatch stopWatch = gameObject.AddComponent<RFR_StopWatch>();
		stopWatch.name = "Stopwatch";
		return stopWatch;
	}
	
	void Awake () {
		timerText = new UIText ("Hobo_24", "Hobo_24_0.png");
		// Integer division runs first, e.g. a width of 1030 gives 257 * 3 = 771.
		timerTextInstance = timerText.addTextInstance ("00:00:00", Screen.width / 4 * 3, 10.0f);
	}
	
	public void Go () {
		this.running = true;
	}
	
	public void Stop () {
		this.running = false;
		StartCoroutine(StopCo());
	}
	
	IEnumerator StopCo () {
		timerTextInstance.setColorForAllLetters(Color.green);
		yield return new WaitForSeconds(4);
		timerTextInstance.clear();
	}
	
	public void Reset () {
		// The text keeps its old value until Update runs while the timer is running.
		timerTime = 0f;
	}
	
	public void Update () {
		if (running == true) {
			timerTime += GameTime.ClampedDeltaTime;
			minutes = Mathf.FloorToInt(timerTime / 60f);
			// Whole minutes, then seconds within the minute, e.g. 75.456 shows 01:15.46.
			timerTextInstance.text = minutes.ToString("00") + ":" + (timerTime % 60f).ToString("00.00");
		}
	}	
	
	public void Die () {
		StartCoroutine(DieCo());
	}
	
	IEnumerator DieCo () {
		timerTextInstance.setColorForAllLetters(Color.red);
		this.running = false;
		yield return new WaitForSeconds(5);
		timerTextInstance.clear();
	}
}
