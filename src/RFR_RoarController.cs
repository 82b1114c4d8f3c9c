/*
 * Shows a GUITexture for one second each time the tiger-roar event fires, sized and placed as
 * fractions of the screen.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Level Components/Tiger Roar")]
public class RFR_RoarController : MonoBehaviour {
	
	public float width;
	public Vector2 position;
	
	GUITexture _guiTexture;

	void Start () {

		RFR_Messager.EventTigerRoared += OnTigerRoared;

		_guiTexture = guiTexture;
		_guiTexture.enabled = false;

		int width = _guiTexture.texture.width;
		int height = _guiTexture.texture.height;
		float ratio = (float)width / height;

		// Height follows the texture's aspect, e.g. a 256x128 texture at width 0.25 on a 1024
		// pixel screen gets a 256x128 inset.
		int desiredWidth = Mathf.RoundToInt(this.width * Screen.width);
		int desiredHeight = Mathf.RoundToInt(desiredWidth / ratio);

		int desiredWorldX = Mathf.RoundToInt(position.x * Screen.width);
		int desiredWorldY = Mathf.RoundToInt(position.y * Screen.height);

		_guiTexture.pixelInset = new Rect(
			desiredWorldX,
			desiredWorldY, 
			desiredWidth,
			desiredHeight
		);
	}

	void OnTigerRoared () {
		_guiTexture.enabled = true;
		// Each roar starts its own timer, so a roar within a second of another is hidden by the
		// earlier timer.
		StartCoroutine(HideRoar());
	}

	IEnumerator HideRoar () {
		yield return new WaitForSeconds(1);
		_guiTexture.enabled = false;
	}

	void OnDestroy () {
		RFR_Messager.EventTigerRoared -= OnTigerRoared;
	}
}
