// Replacement for the iTween plug-in (outside code that is not here): written from its callers in src/.
using UnityEngine;

public class iTween
{
	/// <summary>
	/// Shakes the target's rotation by up to amount degrees on each axis for time seconds, fading
	/// out, then puts the rotation back. A shake started while one runs restarts it.
	/// </summary>
	public static void ShakeRotation(GameObject target, Vector3 amount, float time)
	{
		iTweenShakeRotation shake = target.GetComponent<iTweenShakeRotation>();
		if (shake == null)
		{
			shake = target.AddComponent<iTweenShakeRotation>();
			shake.original = target.transform.localRotation;
		}
		shake.amount = amount;
		shake.time = time;
		shake.elapsed = 0f;
	}
}

/// <summary>Added to the shaken object by iTween.ShakeRotation; removes itself when done.</summary>
public class iTweenShakeRotation : MonoBehaviour
{
	public Quaternion original;
	public Vector3 amount;
	public float time;
	public float elapsed;

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed >= time)
		{
			transform.localRotation = original;
			Destroy(this);
			return;
		}
		float fade = 1f - elapsed / time;
		transform.localRotation = original * Quaternion.Euler(
			Random.Range(-1f, 1f) * amount.x * fade,
			Random.Range(-1f, 1f) * amount.y * fade,
			Random.Range(-1f, 1f) * amount.z * fade);
	}
}
