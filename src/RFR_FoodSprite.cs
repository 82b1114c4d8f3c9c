/*
 * Fades in a food icon and its background at the right edge of the screen the first time a
 * collider with an RFR_PlayerController enters this object's trigger. A coroutine then tracks the
 * object's height on screen each frame and fades both sprites out once the player's x is no longer
 * more than fadeOutRange past the object's x. Start has to create the sprites before any trigger
 * can fire.
 */
using UnityEngine;
using System.Collections;

public class RFR_FoodSprite : MonoBehaviour
{
    public string foodIcon;
    private UISprite _background;
    private UISprite _sprite;

    /// <summary>
    /// Set on the first player contact so that later trigger entries never start a second tracking
    /// coroutine.
    /// </summary>
    private bool _isTriggered;
    private const float fadeOutRange = 17.0f;

    private const float lowerScreenLimit = 0.2f;
    private const float upperScreenLimit = 0.8f;
    private const string foodIconBackgroundTexture = "FoodIconBackground.png";
    private const int foodIconPixelOffset = -10;

    private float _uiScale = 1.0f;
    private Transform _transform;
    private Transform _playerTransform;

    void Start()
    {
        _uiScale = UI.instance.scaleFactor;
        _background = UIToolkitManager.instance.uiToolKitBackground.addSprite(foodIconBackgroundTexture, 0, 0, 0, true);
        _background.color = Color.white.Transparent();
        _background.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
        _sprite = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite(foodIcon, 0, 0, 0, true);
        _sprite.color = Color.white.Transparent();
        _sprite.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
        _sprite.hidden = true;
        _transform = transform;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!_isTriggered)
        {
            RFR_PlayerController controller = other.GetComponent<RFR_PlayerController>();

            if (controller != null)
            {
                _isTriggered = true;
                _playerTransform = controller.transform;
                StartCoroutine(DrawSprite());
            }
        }
    }

    private IEnumerator DrawSprite()
    {
        _sprite.hidden = false;
        _sprite.colorTo(0.5f, Color.white, Easing.Circular.easeOut);
        _background.colorTo(0.5f, Color.white, Easing.Circular.easeOut);
        // Runs while the player's x exceeds this object's x by more than 17: a gap of 20 keeps
        // drawing, and 17 or less ends the loop. If the gap is already 17 or less when the trigger
        // fires, the body never runs and the fade-out starts straight away.
        while ((_playerTransform.position.x - _transform.position.x) > fadeOutRange)
        {
            Vector3 screenPos = Camera.mainCamera.WorldToScreenPoint(_transform.position);
            // Keeps the icon in the middle band of the screen: on a 1000-pixel-high screen, y
            // stays between 200 and 800.
            screenPos.y = Mathf.Clamp(screenPos.y, Screen.height * lowerScreenLimit, Screen.height * upperScreenLimit);

            int x = Mathf.RoundToInt(Screen.width - _sprite.width);
            // Screen y counts up from the bottom, and local positions here count down from the top
            // as negative values, so a screen y of 800 on a 1000-pixel screen becomes -200.
            int y = Mathf.RoundToInt(screenPos.y - Screen.height);

            _background.localPosition = new Vector3(x, y, 0);
            // The icon is shifted 10 scaled pixels left of its background.
            _sprite.localPosition = new Vector3(x + (foodIconPixelOffset * _uiScale), y, 0);
            yield return null;
        }

        // quit
        _sprite.colorTo(0.5f, Color.white.Transparent(), Easing.Circular.easeOut);
        _background.colorTo(0.5f, Color.white.Transparent(), Easing.Circular.easeOut);
    }
}
