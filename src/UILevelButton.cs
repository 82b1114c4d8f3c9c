using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  Class for handling a level select button
/// </summary>
public class UILevelButton
{
    // How much we will loose for completing the level
    public float weightloss;

    UILevelSelect uiLevelSelect;
    int id;

    // UI elements
    UIButton uiButton;

    // Star rating for this level
    UISprite starSprite;
    UITextInstance idText;

    bool locked;

    // The amount of time to fade things in/out
    float fadeTime;

    // Level medal
    Medal medal;

    // For changed based on resolution
    float _uiScale;

    /// <summary>
    /// id is the index within the chapter. The earlier chapters' sizes turn it into a save index:
    /// with 12 levels in chapter 0, chapter 1 id 3 gives 15.
    /// </summary>
    public void Initialise(UILevelSelect uiLevelSelect, int id, int chapter, int x, int y)
    {
        this.uiLevelSelect = uiLevelSelect;

        // Store the id
        this.id = id;

        // Remember the fade time
        fadeTime = uiLevelSelect.fadeTime;

        _uiScale = UI.instance.scaleFactor;

        // Work out the global index for this level
        int globalId = 0;
        for (int s = 0; s < chapter; s++)
            globalId += uiLevelSelect.uiChapters[s].uiLevel.numberOfLevels;
        globalId += id;

        // Get the star count (-1 locked) (0 not got star) (other number earned > 0)
        LevelData levelData = RFR_GameManager.Instance.gameSaveData.levelDatas[globalId];
        weightloss = levelData.weightloss;

        medal = levelData.medal;

        // Create the ui button
        uiButton = UIButton.create(UIToolkitManager.instance.uiToolKitBackground, uiLevelSelect.smallButtonTexture, uiLevelSelect.smallButtonPressedTexture, 0, 0);
        uiButton.centerize();
        uiButton.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
        uiButton.localPosition = new Vector3(x, -y, 0);
        uiButton.onTouchUpInside += OnButtonPressed;
        uiButton.color = Color.white.Transparent();
        uiButton.hidden = true;
        // The button is disabled as well as hidden, so it cannot be pressed until Show enables it.
        uiButton.disabled = true;

        // Create the star
        switch (levelData.medal)
        {
            case Medal.none:
                starSprite = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite(uiLevelSelect.noStarTexture, 0, 0);
                break;
            case Medal.locked:
                starSprite = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite(uiLevelSelect.lockTextureSmall, 0, 0);
                break;
            case Medal.bronze:
                starSprite = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite(uiLevelSelect.bronzeStarTexture, 0, 0);
                break;
            case Medal.silver:
                starSprite = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite(uiLevelSelect.silverStarTexture, 0, 0);
                break;
            case Medal.gold:
                starSprite = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite(uiLevelSelect.goldStarTexture, 0, 0);
                break;
        }

        starSprite.centerize();
        starSprite.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
        starSprite.localPosition = new Vector3(x, -y, 0);
        starSprite.color = Color.white.Transparent();
        starSprite.hidden = true;

        // The number label sits levelSelectIdY scaled pixels from the button centre.
        int idY = y + Mathf.RoundToInt(_uiScale * uiLevelSelect.levelSelectIdY);

        // The label is 1-based, so id 0 shows "1".
        idText = uiLevelSelect.uiText.addTextInstance((id + 1).ToString(), x, idY, _uiScale);
        idText.setColorForAllLetters(Color.white.Transparent());
        idText.hidden = true;
    }

    // Control methods
    public void Hide()
    {
        // The button is disabled before the fade so it cannot be pressed while fading out.
        uiButton.disabled = true;

        uiButton.colorTo(fadeTime, Color.white.Transparent(), Easing.Circular.easeIn);

        starSprite.colorTo(fadeTime, Color.white.Transparent(), Easing.Circular.easeIn);

        idText.colorTo(fadeTime, Color.white.Transparent(), Easing.Circular.easeIn);

        // Wait for fade to complete, then turn off the buttons
        uiLevelSelect.frontEnd.StartCoroutine(HideCoroutine());
    }

    public void Disable()
    {
        uiButton.disabled = true;
    }

    IEnumerator HideCoroutine()
    {
        // Wait for the fade
        yield return new WaitForSeconds(fadeTime);

        // Hide the button
        uiButton.hidden = true;

        // Hide the star sprite
        starSprite.hidden = true;

        // Hide the text
        idText.hidden = true;
    }

    public void Show()
    {
        // A locked level still shows its button and padlock sprite. It stays disabled and shows no
        // number.
        if (medal != Medal.locked)
        {
            uiButton.disabled = false;

            // Show the message text
            idText.hidden = false;
            idText.colorTo(fadeTime, Color.white, Easing.Circular.easeIn);
        }

        // Show the star
        starSprite.hidden = false;
        starSprite.colorTo(fadeTime, Color.white, Easing.Circular.easeIn);

        // Show the button
        uiButton.hidden = false;
        uiButton.colorTo(fadeTime, Color.white, Easing.Circular.easeIn);
    }

    // Call back - for Press and hold version
    void OnButtonPressed(UIButton sender)
    {
        // This passes the index within the chapter, not the global index. Listeners must track the
        // chapter themselves.
        uiLevelSelect.OnLevelButtonPressed(id);
    }
}
