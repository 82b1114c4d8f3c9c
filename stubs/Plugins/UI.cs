// Replacement for the UI plug-in (outside code that is not here): written from its callers in src/.
using UnityEngine;

/// <summary>
/// The UI root: scale factor, the button click clip and the audio source the UI plays through.
/// </summary>
public class UI : MonoBehaviour
{
	public static UI instance;

	public float scaleFactor = 1f;
	public AudioClip buttonClick;

	void Awake()
	{
		instance = this;
		if (GetComponent<AudioSource>() == null)
			gameObject.AddComponent<AudioSource>();
	}

	public void playSound(AudioClip clip)
	{
		audio.PlayOneShot(clip);
	}
}
