/*
 * Drives the willpower and greed particle and trail effects from combo and player events. Start
 * finds the level, subscribes to the combo button's gain and loss events, the player's BodySlammed
 * and Charged events, and two level-over events, then stops every effect and collapses both trails
 * to zero width. Gaining a power plays its "got" effect; using it stops that effect and plays the
 * "used" one, with the willpower trails growing, holding two seconds, shrinking and then being
 * hidden. OnDestroy removes the two level-over subscriptions.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Bert/Flame Controller")]
public class FlameController : MonoBehaviour 
{
	[HideInInspector]
	public RFR_ComboButton comboButton;

	public ParticleSystem gotWillPowerFX;
	public TrailRenderer usedWillPowerFX;
    public TrailRenderer fallbackUsedWillPowerFX;

    public ParticleSystem gotGreedFX;
	public ParticleSystem usedGreedFX;

	private RFR_GameLevel gameLevel;

    private float trailHeight;

    void Start()
	{
		gameLevel = FindObjectOfType(typeof(RFR_GameLevel)) as RFR_GameLevel;
		comboButton = gameLevel.PlayerController.GetComponent<RFR_ComboButton>();

		comboButton.GotWillpower += OnGotWillPower;
		comboButton.GotBodySlamPower += OnGotGreed;
		comboButton.LostCombo += OnLostCombo;
		
		gameLevel.PlayerController.BodySlammed += OnUsedGreed;
		gameLevel.PlayerController.Charged += OnUsedWillPower;
		RFR_Messager.EventKnockedByTiger += OnLevelOver;
		gameLevel.LevelSummary.LevelSummaryStarted += OnLevelOver;
		
		gotWillPowerFX.Stop();
		gotGreedFX.Stop();
        fallbackUsedWillPowerFX.renderer.enabled = false;
        usedWillPowerFX.renderer.enabled = false;
        // The Inspector width of the main trail is saved as the target before both trails are
        // zeroed, giving UsedWillPowerCoroutine a height to grow to.
        trailHeight = usedWillPowerFX.startWidth;
        usedWillPowerFX.startWidth = 0;
        fallbackUsedWillPowerFX.startWidth = 0;
        usedGreedFX.Stop();
	}
	
	void OnGotWillPower()
	{
		gotWillPowerFX.Play();
	}
	
	void OnUsedWillPower()
	{
		gotWillPowerFX.Stop();
        // The fallback trail is shown every time; the main trail is added only off low-power
        // devices, and both widths are animated together either way.
        fallbackUsedWillPowerFX.renderer.enabled = true;

        if( !RFR_GameManager.Instance.IsLowPowerDevice )
            usedWillPowerFX.renderer.enabled = true;

        StartCoroutine(UsedWillPowerCoroutine());
	}

    private IEnumerator UsedWillPowerCoroutine()
    {
        // Both loops test only the main trail's width; the fallback trail just copies it.
        while (usedWillPowerFX.startWidth < trailHeight)
        {
            // Width grows at 8 units per second up to trailHeight; with trailHeight 1 growth takes
            // about 0.125 s, and the 12-per-second shrink below takes about 0.083 s.
            var currentTrailHeight = Mathf.Min(trailHeight, usedWillPowerFX.startWidth + (GameTime.ClampedDeltaTime * 8.0f)); 
            usedWillPowerFX.startWidth = currentTrailHeight; 
            fallbackUsedWillPowerFX.startWidth = currentTrailHeight; 
            yield return null;
        }

        yield return new WaitForSeconds(2.0f);

        while (usedWillPowerFX.startWidth > 0.0f)
        { 
            var currentTrailHeight = Mathf.Max(0.0f, usedWillPowerFX.startWidth - (GameTime.ClampedDeltaTime * 12.0f)); 
            usedWillPowerFX.startWidth = currentTrailHeight; 
            fallbackUsedWillPowerFX.startWidth = currentTrailHeight;
            yield return null;         
        }
        
        usedWillPowerFX.renderer.enabled = false;
        fallbackUsedWillPowerFX.renderer.enabled = false;
    }
	
	void OnGotGreed()
	{
		gotGreedFX.Play();
	}
	
	void OnUsedGreed(Vector3 pos)
	{
		gotGreedFX.Stop();
		// The burst is moved to the slam position passed with BodySlammed before it plays.
		usedGreedFX.transform.position = pos;
		usedGreedFX.Play();
	}
	
	void OnLostCombo()
	{
		gotWillPowerFX.Stop();
		gotGreedFX.Stop();
	}
	
	/// <summary>
	/// Also runs from the global tiger event, so each effect is checked before use.
	/// </summary>
	void OnLevelOver()
	{
		if(gotWillPowerFX != null)
			gotWillPowerFX.Stop();
        if (usedWillPowerFX != null)
            usedWillPowerFX.renderer.enabled = false;
		if(gotGreedFX != null)
			gotGreedFX.Stop();
		if(usedGreedFX != null)
			usedGreedFX.Stop();
	}
	
	void OnDestroy()
	{
		gameLevel.LevelSummary.LevelSummaryStarted -= OnLevelOver;
		RFR_Messager.EventKnockedByTiger -= OnLevelOver;
	}
}
