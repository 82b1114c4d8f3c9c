/*
 * Shows queued text messages one at a time in a centred banner. Start builds a hidden, transparent
 * background sprite and text instance. QueueMessage adds to a queue and starts a single draining
 * coroutine if none is running. Each message fades in with a sound, stays for messageDisplayTime,
 * then fades out over fadeTime and hides.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Scripts/UI/Queue Messager")]
public class QueueMessager : MonoBehaviour 
{
    public string backgroundTexture;
    public AudioSource audioSource;
    
    public float messageDisplayTime = 2.5f;
    public float fadeTime = 0.5f;
    
    /// <summary>
    /// Vertical position as a fraction of screen height, so 0.5 on a 1080-pixel screen gives y 540.
    /// </summary>
    public float MessageY = 0.5f;
    
    public int messageHeight = 50;
    
    /// <summary>
    /// True while UpdateCoroutine is draining the queue, so further QueueMessage calls only
    /// enqueue.
    /// </summary>
    private bool _enabled = false;
    
    private Queue<string> _messages = new Queue<string>();
    
    private UISprite _backgroundSprite;
    private UIText _uiText;
    private UITextInstance _uiTextInstance;
    
    private float _uiScale;
    
    void Start () 
    {
        SoundFX.RegisterAudioSource(audioSource);
        _uiScale = UI.instance.scaleFactor;
        
        int positionY = Mathf.RoundToInt(MessageY * Screen.height);
        // Integer division happens before rounding, so an odd width of 1921 gives 960.
        int middleXPos = Mathf.RoundToInt(Screen.width / 2);
        
        _backgroundSprite = UIToolkitManager.instance.uiToolKitBackground.addSprite(backgroundTexture, middleXPos, positionY, 0, true);
        _backgroundSprite.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
        _backgroundSprite.hidden = true;
        _backgroundSprite.color = Color.white.Transparent();
        
        _uiText = new UIText(UIToolkitManager.instance.uiToolKitMiddleGround, "Hobo_24", "Hobo_24_0.png");
        _uiText.alignMode = UITextAlignMode.Center;
        _uiText.verticalAlignMode = UITextVerticalAlignMode.Middle;
        _uiTextInstance = _uiText.addTextInstance("Test",middleXPos, positionY, _uiScale);
        _uiTextInstance.color = Color.white.Transparent();
        _uiTextInstance.hidden = true;
        
    }
    
    public void QueueMessage(string message)
    {
        _messages.Enqueue(message);
        
        if(!_enabled)
        {
            StartCoroutine(UpdateCoroutine());
        }
    }
    
    IEnumerator UpdateCoroutine()
    {
        _enabled = true;
        
        // Count is rechecked after each fade-out, so messages queued in the meantime are still
        // shown while _enabled blocks a second coroutine.
        while(_messages.Count > 0)
        {
            // Each message waits for its display and fade-out to finish before the next is
            // dequeued. With the defaults a message takes 3 s, because the fade-in overlaps the
            // display time.
            yield return StartCoroutine(DrawMessage(_messages.Dequeue()));
            yield return StartCoroutine(ClearMessage());
        }
        
        _enabled = false;
    }
    
    IEnumerator DrawMessage(string message)
    {
        audioSource.Play();
        _backgroundSprite.hidden = false;
        _backgroundSprite.colorTo(fadeTime, Color.white, Easing.Circular.easeIn);
        _uiTextInstance.clear();
        _uiTextInstance.text = message;
        _uiTextInstance.setColorForAllLetters(Color.white.Transparent());
        _uiTextInstance.hidden = false;
        _uiTextInstance.colorTo(fadeTime, Color.white, Easing.Circular.easeIn);
        
        yield return new WaitForSeconds(messageDisplayTime);        
    }
    
    IEnumerator ClearMessage()
    {
        _backgroundSprite.colorTo(fadeTime, Color.white.Transparent(), Easing.Circular.easeIn);    
        _uiTextInstance.colorTo(fadeTime, Color.white.Transparent(), Easing.Circular.easeIn);    
        yield return new WaitForSeconds(fadeTime);
        _backgroundSprite.hidden = true; 
        _uiTextInstance.hidden = true; 
    }
}
