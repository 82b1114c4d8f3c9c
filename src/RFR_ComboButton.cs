using UnityEngine;
using System.Collections;

/// <summary>
/// draws a button for any special combo's the player qualifies for
/// </summary>
public class RFR_ComboButton : MonoBehaviour
{
    // the textures used for the combo display
    private const string comboBackgroundTexture = "Combo_background.png";
    private const string comboAngel = "Combo_Angel.png";
    private const string comboDevil = "Combo_Devil.png";
    private const string comboAngelGlow = "Combo_Angel_glow.png";
    private const string comboDevilGlow = "Combo_Devil_glow.png";
    private const string comboBoxBorderTexture = "ComboBox.png";

    public ComboType currentComboType;
    public bool isActive;

    public float xPos;
    public float yPos;
    // this number is the amount of pixels the non centered buttons will
    // be offset from center
    public float pixelOffset;
    public ComboBox[] comboBoxes;

    // events
    public event System.Action GotWillpower;
    public event System.Action GotBodySlamPower;
    public event System.Action LostCombo;

    // private variables
    private UISprite comboBoxBorder;
    private RFR_GameLevel gameLevel;
    private float _uiScale;

    // init stuff

    void Start()
    {
        gameLevel = RFR_GameLevel.instance;

        _uiScale = UI.instance.scaleFactor;

        comboBoxBorder = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite(comboBoxBorderTexture, 0, 0);

        // calculate the whole combo positions
        int posX = Mathf.RoundToInt(xPos * Screen.width);
        // Screen fractions are turned into pixels. For example yPos 0.1 on a 640 high screen gives
        // 64, placed at y -64 because the layer's y axis is negative downward.
        int posY = Mathf.RoundToInt(yPos * Screen.height);

        comboBoxBorder.centerize();
        comboBoxBorder.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
        comboBoxBorder.localPosition = new Vector3(posX, -posY);
        comboBoxBorder.hidden = true;

        // set combo background and angel for everything
        foreach (ComboBox box in comboBoxes)
        {
            box.comboBackground = UIToolkitManager.instance.uiToolKitBackground.addSprite(comboBackgroundTexture, 0, 0);
            box.comboForeground = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite(comboAngel, 0, 0);
            box.comboGlow = UIToolkitManager.instance.uiToolKitMiddleGround.addSprite(comboAngelGlow, 0, 0);
            box.comboBackground.centerize();
            box.comboBackground.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
            box.comboForeground.centerize();
            box.comboForeground.localScale = new Vector3(_uiScale, _uiScale, _uiScale);
            box.comboGlow.centerize();
            box.comboGlow.localScale = new Vector3(_uiScale, _uiScale, _uiScale);

            box.comboBackground.hidden = true;
            box.comboForeground.hidden = true;
            box.comboGlow.hidden = true;
        }

        // set the position of everything
        comboBoxes[1].comboBackground.localPosition = new Vector3(posX, -posY);
        comboBoxes[1].comboForeground.localPosition = new Vector3(posX, -posY);
        comboBoxes[1].comboGlow.localPosition = new Vector3(posX, -posY);

        comboBoxes[0].comboBackground.localPosition = new Vector3(posX - (_uiScale * pixelOffset), -posY);
        comboBoxes[0].comboForeground.localPosition = new Vector3(posX - (_uiScale * pixelOffset), -posY);
        comboBoxes[0].comboGlow.localPosition = new Vector3(posX - (_uiScale * pixelOffset), -posY);

        comboBoxes[2].comboBackground.localPosition = new Vector3(posX + (_uiScale * pixelOffset), -posY);
        comboBoxes[2].comboForeground.localPosition = new Vector3(posX + (_uiScale * pixelOffset), -posY);
        comboBoxes[2].comboGlow.localPosition = new Vector3(posX + (_uiScale * pixelOffset), -posY);

        // Show and Hide are unsubscribed in OnDestroy, but the level summary and player controller
        // handlers are not.
        RFR_Messager.EventGameStarted += Show;
        RFR_Messager.EventKnockedByTiger += Hide;

        gameLevel.LevelSummary.LevelSummaryStarted += Hide;
        gameLevel.PlayerController.BodySlammed += ClearCombo;
        gameLevel.PlayerController.Charged += ClearCombo;
    }

    private void Show()
    {
        foreach (ComboBox box in comboBoxes)
            box.comboBackground.hidden = false;
        comboBoxBorder.hidden = false;
    }


    /// <summary>
    /// Pushes a devil into the combo and fires the body slam power when all boxes match
    /// </summary>
    public void AddFoodCombo()
    {
        if (enabled)
        {
            currentComboType = ComboType.food;

            // check if all the characters are the same
            bool sameContents = true;
            // set the images
            for (int i = comboBoxes.Length - 1; i > 0; i--)
            {
                // The loop walks from the last box down, so each box takes its left neighbour's
                // old contents before that neighbour is overwritten. sameContents tests the
                // pre-shift boxes 0..Length-2, which after the shift plus the new devil fill every
                // box.
                if (comboBoxes[i - 1].contents != ComboContents.devil)
                    sameContents = false;
                comboBoxes[i].contents = comboBoxes[i - 1].contents;
            }
            comboBoxes[0].contents = ComboContents.devil;

            // if we had a power on, invoke the event
            if (!sameContents && isActive)
            {
                isActive = false;
                if (LostCombo != null)
                    LostCombo();
            }

            RefreshBoxes();

            // send the event
            if (sameContents && !isActive)
            {
                isActive = true;
                StartCoroutine(ShowActiveCombo(ComboType.food));
                if (GotBodySlamPower != null)
                    GotBodySlamPower();
            }
        }
    }

    /// <summary>
    /// Pushes an angel into the combo and fires the willpower when all boxes match
    /// </summary>
    public void AddWillpowerCombo()
    {
        if (enabled)
        {
            currentComboType = ComboType.will;
            
            // check if all the characters are the same
            bool sameContents = true;
            // set the images
            for (int i = comboBoxes.Length - 1; i > 0; i--)
            {
                // Same shift as the food combo. With three boxes, two angels already in boxes 0
                // and 1 plus this one makes a full row.
                if (comboBoxes[i - 1].contents != ComboContents.angel)
                    sameContents = false;
                comboBoxes[i].contents = comboBoxes[i - 1].contents;
            }
            comboBoxes[0].contents = ComboContents.angel;

            // if we had a power on, invoke the event
            if (!sameContents && isActive)
            {
                isActive = false;
                if (LostCombo != null)
                    LostCombo();
            }

            RefreshBoxes();

            // send the event
            if (sameContents && !isActive)
            {
                // Setting isActive before starting the coroutine matters, because ShowActiveCombo
                // loops only while isActive stays true.
                isActive = true;
                StartCoroutine(ShowActiveCombo(ComboType.will));
                if (GotWillpower != null)
                    GotWillpower();
            }
        }
    }
    /// <summary>
    /// Clears all the combo boxes and refreshes them
    /// </summary>
    public void ClearCombo()
    {
        isActive = false;
        foreach (ComboBox box in comboBoxes)
        {
            box.contents = ComboContents.empty;
        }
        RefreshBoxes();
    }

    /// <summary>
    /// This overload matches the Vector3 signature of the BodySlammed and Charged events, which
    /// ignore the position.
    /// </summary>
    private void ClearCombo(Vector3 pos)
    {
        ClearCombo();
    }


    /// <summary>
    /// Updates the foreground image of each box to match its contents
    /// </summary>
    private void RefreshBoxes()
    {
        // After Hide disables the component this skips all sprite updates, so ClearCombo from Hide
        // leaves images to the explicit hiding that follows.
        if (enabled)
        {
            foreach (ComboBox box in comboBoxes)
            {
                switch (box.contents)
                {
                    case ComboContents.empty:
                        box.comboForeground.hidden = true;
                        box.comboGlow.hidden = true;
                        break;
                    case ComboContents.angel:
                        box.comboForeground.setSpriteImage(comboAngel);
                        box.comboForeground.hidden = false;
                        box.comboGlow.hidden = !isActive;
                        break;
                    case ComboContents.devil:
                        box.comboForeground.setSpriteImage(comboDevil);
                        box.comboForeground.hidden = false;
                        box.comboGlow.hidden = !isActive;
                        break;
                }
            }
        }
    }

    private IEnumerator ShowActiveCombo(ComboType combo)
    {
        string comboImage;
        if (combo == ComboType.food)
            comboImage = comboDevilGlow;
        else
            comboImage = comboAngelGlow;

        foreach (ComboBox box in comboBoxes)
        {
            box.comboGlow.setSpriteImage(comboImage);
            box.comboGlow.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            box.comboGlow.hidden = false;
        }

        // The glows pulse in and out every 0.25 s until isActive drops, then fade out once more
        // and hide. Pulses may run one more half-cycle after the flag changes.
        while (isActive)
        {
            foreach (ComboBox box in comboBoxes)
            {
                box.comboGlow.colorTo(0.25f, Color.white, Easing.Circular.easeIn);
            }

            yield return new WaitForSeconds(0.25f);

            foreach (ComboBox box in comboBoxes)
            {
                box.comboGlow.colorTo(0.25f, new Color(1.0f, 1.0f, 1.0f, 0.0f), Easing.Circular.easeIn);
            }

            yield return new WaitForSeconds(0.25f);
        }

        // hide all the glows when isActive is false
        foreach (ComboBox box in comboBoxes)
        {
            box.comboGlow.colorTo(0.25f, new Color(1.0f, 1.0f, 1.0f, 0.0f), Easing.Circular.easeIn);
        }

        yield return new WaitForSeconds(0.25f);

        foreach (ComboBox box in comboBoxes)
        {
            box.comboGlow.hidden = true;
        }
    }

    private void Hide()
    {
        // clear the combo before finishing so we don't get into some weird state
        isActive = false;
        ClearCombo();
        foreach (ComboBox box in comboBoxes)
        {
            box.comboForeground.hidden = true;
            box.comboGlow.hidden = true;
            box.comboBackground.hidden = true;
        }

        comboBoxBorder.hidden = true;
        // Disabling the component makes the Add methods and RefreshBoxes do nothing for the rest
        // of the level.
        enabled = false;
    }

    void OnDestroy()
    {
        RFR_Messager.EventGameStarted -= Show;
        RFR_Messager.EventKnockedByTiger -= Hide;
    }
}
