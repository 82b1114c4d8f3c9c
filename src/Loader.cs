/*
 * Startup step: if the device is held portrait or lies flat, it forces landscape left for half a
 * second and then hands back to auto-rotation. After one more frame it loads scene index 1.
 */
using System.Collections;
using UnityEngine;

public class Loader : MonoBehaviour {
    private IEnumerator Start()
    {
        switch (Input.deviceOrientation)
        {
            case DeviceOrientation.Portrait:
            case DeviceOrientation.PortraitUpsideDown:
            case DeviceOrientation.FaceUp:
            case DeviceOrientation.FaceDown:
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                yield return new WaitForSeconds(0.5f);
                Screen.orientation = ScreenOrientation.AutoRotation;
                break;
        }

        yield return null;
        Application.LoadLevel(1);
    }
}
