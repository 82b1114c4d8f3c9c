using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  Class for handling a chapter select button
/// </summary>
[Serializable]
public class UIChapterTurboButton
{
    /// <summary>
    /// Exactly this many consecutive save entries are read for every chapter, starting at the
    /// chapter's first level. levelDatas must hold at least firstLevelIndex + 12 entries. It is a
    /// float, so the text below prints as "n/12".
    /// </summary>
    const float maxNumberOfTurbos = 12f;
    [HideInInspector] public int id;

    // UI elements
    UIButton uiButton;
    UITextInstance turbosTextInstance;

    // Reference to level select instance
    UILevelSelect uiLevelSelect;

    // The lightning sprite we use to indicate completed with lightning mode
    UISprite turbo;

    // How many turbos we've obtained for this chapter
    float numberOfTurbos = 0;

    // The amount of time to fade things in/out
    float fadeTime;

    // If we're locked
    bool locked;

    // UI scaling
    float _uiScale;

    /// <summary>
    /// x and y are screen pixels with y measured downward. id is the chapter index, and chapters
    /// 0..id-1 must already have numberOfLevels set.
    /// </summary>
    public void Initialise(int x, int y, UILevelSelect uiLevelSelect, int id)
    {
        _uiScale = UI.instance.scaleFactor;

        // Store the reference to level select protocol
        this.uiLevelSelect = uiLevelSelect;

        // Store the id
        this.id = id;

        // Get a reference to the data
        LevelData[] levelDatas = RFR_GameManager.Instance.gameSaveData.levelDatas;

        // Index of the first level in this chapter
        int firstLevelIndex = 0;

        // Work out the index of the first level of the chapter
        for (int i = 0; i < id; i++)
            firstLevelIndex += uiLevelSelect.uiChapters[i].uiLevel.numberOfLevels;

        // Count how many lightning bolts we've got
        int numLocked = 0;
        for (int i = firstLevelIndex; i < firstLevelIndex + maxNumberOfTurbos; i++)
        {
            if (levelDatas[i].isCompletedInTurboMode)
                numberOfTurbos++;

            // A level is locked for turbo until it has earned a medal.
            if (levelDatas[i].medal >= Medal.none)
                numLocked++;
        }

        // Determine if we're locked or not
        locked = (numLocked < maxNumberOfTurbos) ? false : true;

        // Store fade time
        fadeTime = uiLevelSelect.fadeTime;

        // Create the background ui button
        uiButton = UIButton.create(UIToolkitManager.instance.uiToolKitBackground, uiLevelSelect.turboButtonTexture, uiLevelSelect.turboButtonPressedTexture, 0, 0);
        uiButton.centerize();
        uiButton.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
        // The toolkit's local y axis points up, so the downward screen y is negated.
        uiButton.localPosition = new Vector3(x, -y, 0);
        uiButton.onTouchUpInside += OnButtonPressed;
        // The button starts transparent and hidden so that Show can fade it in from zero alpha.
        uiButton.color = Color.white.Transparent();
        uiButton.hidden = true;

        // Create the lightning bolt sprite
        int boltX = x + Mathf.RoundToInt(uiLevelSelect.lightningX*_uiScale);
        turbo = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite(uiLevelSelect.lightningTexture, boltX, y, 0, true);
        turbo.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
        turbo.color = Color.white.Transparent();
        turbo.hidden = true;

        // Create the text instances for turbo
        string turboString = numberOfTurbos.ToString() + "/" + maxNumberOfTurbos.ToString();

        boltX = x + Mathf.RoundToInt(uiLevelSelect.lightningTextX*_uiScale);
        int boltY = y + Mathf.RoundToInt(uiLevelSelect.lightningTextY*_uiScale);

        // uiText is shared by every level select element, so its alignment is set right before
        // each add.
        uiLevelSelect.uiText.alignMode = UITextAlignMode.Center;
        turbosTextInstance = uiLevelSelect.uiText.addTextInstance(turboString, boltX, boltY, _uiScale);
        turbosTextInstance.setColorForAllLetters(Color.white.Transparent());
    }

    // Control methods
    public void Hide()
    {
        // While locked, Hide and Show do nothing, so the button keeps the hidden, transparent
        // state from Initialise.
        if (!locked)
        {
            uiButton.colorTo(fadeTime, Color.white.Transparent(), Easing.Circular.easeIn);
            // The button is disabled at once so it cannot be pressed during the fade-out.
            uiButton.disabled = true;

            turbo.colorTo(fadeTime, Color.white.Transparent(), Easing.Circular.easeIn);
            turbosTextInstance.colorTo(fadeTime, Color.white.Transparent(), Easing.Circular.easeIn);

            // Wait for fade to complete, then turn off the buttons
            uiLevelSelect.frontEnd.StartCoroutine(HideCo());
        }
    }

    /// <summary>
    /// Elements are hidden only after the fade ends. Hiding them at once would cut the fade short.
    /// </summary>
    IEnumerator HideCo()
    {
        // Wait for the fade to complete
        yield return new WaitForSeconds(fadeTime);

        // Hide the button
        uiButton.hidden = true;

        // Hide the turbo lock
        turbo.hidden = true;

        // Hide the turbos text
        turbosTextInstance.hidden = true;
    }

    public void Show()
    {
        if (!locked)
        {
            // Elements are unhidden before the fade starts, or nothing would be seen as the alpha
            // rises.
            uiButton.hidden = false;
            uiButton.disabled = false;

            uiButton.colorTo(fadeTime, Color.white, Easing.Circular.easeIn);

            turbo.colorTo(fadeTime, Color.white, Easing.Circular.easeIn);

            turbo.hidden = false;

            turbosTextInstance.colorTo(fadeTime, Color.white, Easing.Circular.easeIn);

            turbosTextInstance.hidden = false;
        }
    }

    // Call back - for Press and hold version
    void OnButtonPressed(UIButton sender)
    {
        uiLevelSelect.OnChapterTurboButtonPressed(id);
    }
}
