using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
/// <summary>
///  Main level select class
/// </summary>
[Serializable]
public class UILevelSelect
{
    // Array of level objects
    public UIChapter[] uiChapters;

    // UI text
    public UIText uiText;

    // Button Y
    public float buttonY;

    // ui stuff
    public int titleY;

    // Level select star X
    public int starX;
    public int starY;

    // Level select star count
    public int starTextX;
    public int starTextY;

    // Level select lightning pos
    public int lightningX;
    public int lightningTextX;
    public int lightningTextY;

    // Screenshot
    public int screenShotY;

    // The weightloss for the level
    public float levelSelectWeightlossY;

    // The level id
    public int levelSelectIdY;

    // Message text position as a ratio of the screen width and height
    public float messageTextX;
    public float messageTextY;

    // Fade time
    public float fadeTime;

    // Offset of turbo chapter buttons
    public int turboChapterButtonOffset;

    public string goldStarTexture;
    public string silverStarTexture;
    public string bronzeStarTexture;
    public string noStarTexture;

    public string lightningTexture;
    public string noLightningTexture;
    public string buttonTexture;
    public string buttonPressedTexture;
    public string turboButtonTexture;
    public string turboButtonPressedTexture;
    public string smallButtonTexture;
    public string smallButtonPressedTexture;
    public string padlockTexture;
    public string lockTexture;
    public string lockTextureSmall;

    public string lostString;
    public string gainedString;

    public RFR_FrontEnd frontEnd;

    // The current weightloss amount
    float weightloss = 0;

    // events
    public event Action<int> ChapterButtonPressed;
    public event Action<int> ChapterTurboButtonPressed;
    public event Action<int> LevelButtonPressed;
    public event Action<int> LevelTurboButtonPressed;

    /// <summary>
    /// None of these classes is a MonoBehaviour, so frontEnd hosts all their coroutines.
    /// </summary>
    public void Initialise(RFR_FrontEnd frontEnd)
    {
        this.frontEnd = frontEnd;

        // This one UIText holds all level select text. Callers set alignMode before each
        // addTextInstance.
        uiText = new UIText(UIToolkitManager.instance.uiToolKitMiddleGround, "Hobo_24", "Hobo_24_0.png");

        for (int i = 0; i < uiChapters.Length; i++)
        {
            // Put them at a centralised point based on the number of chapters
            int x = Mathf.RoundToInt((Screen.width / (uiChapters.Length + 1)) * (i + 1));

            // and a fixed y after being converted from a ratio to units
            int y = Mathf.RoundToInt(buttonY * Screen.height);

            // Initialise
            uiChapters[i].Initialise(x, y, this, i);
        }
    }

    void LayoutLevelSelectButtons()
    {
    }

    // Control methods
    public void ShowChapterButtons()
    {
        // 	Show the chapter select icons
        foreach (UIChapter uiChapter in uiChapters)
        {
            uiChapter.uiChapterButton.Show();

            // show if we're not in easy mode
            if (!RFR_GameManager.Instance.gameSaveData.isEasyModeOn)
            {
                uiChapter.uiChapterTurboButton.Show();
            }
        }
    }

    public void HideChapterButtons()
    {
        // Fade them all out, using a controller (the level select)
        foreach (UIChapter uiChapter in uiChapters)
        {
            uiChapter.uiChapterButton.Hide();
            uiChapter.uiChapterTurboButton.Hide();
        }

        frontEnd.StartCoroutine(HideChapterButtonsCoroutine());
    }

    IEnumerator HideChapterButtonsCoroutine()
    {
        // Wait the fade time
        yield return new WaitForSeconds(fadeTime);
    }

    /// <summary>
    /// id is a chapter index into uiChapters.
    /// </summary>
    public void ShowLevelButtons(int id)
    {
        uiChapters[id].uiLevel.ShowButtons();
    }

    public void HideLevelButtons(int id)
    {
        uiChapters[id].uiLevel.HideButton();
    }

    public void ShowLevelTurboButtons(int id)
    {
        uiChapters[id].uiLevel.ShowTurboButtons();
    }

    public void DisableLevelButtons(int id)
    {
        uiChapters[id].uiLevel.DisableButtons();
    }

    public void DisableLevelTurboButtons(int id)
    {
        uiChapters[id].uiLevel.DisableTurboButtons();
    }

    public void HideTurboLevelButtons(int id)
    {
        uiChapters[id].uiLevel.HideTurboButtons();
    }

    // Call back
    public void OnChapterButtonPressed(int id)
    {
        // An event with no subscribers is null, and invoking it would throw.
        if (ChapterButtonPressed != null)
            ChapterButtonPressed(id);
    }

    public void OnChapterTurboButtonPressed(int id)
    {
        if (ChapterTurboButtonPressed != null)
            ChapterTurboButtonPressed(id);
    }

    public void OnLevelButtonPressed(int id)
    {
        if (LevelButtonPressed != null)
            LevelButtonPressed(id);
    }

    public void OnLevelTurboButtonPressed(int id)
    {
        if (LevelTurboButtonPressed != null)
            LevelTurboButtonPressed(id);
    }
}
