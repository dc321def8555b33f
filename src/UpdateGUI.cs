/*
 * Drives the NGUI screens. Every frame it polls PlayerStats to fill the stat sliders and to flag
 * the pause button when points are unspent. It shows and hides the title, HUD, storyboard,
 * tutorial, in-game menu and end screen. It turns button, toggle and slider events into calls on
 * its public delegates, which are passed to dli.init in Awake, or on PlayerStats, StateController
 * and PlayerPrefs. IsIGMOpen must be updated before ResetButtonStates, which refreshes the menu's
 * upgrade buttons, volumes and control toggles only while that flag is true.
 */
using UnityEngine;


public class UpdateGUI : MonoBehaviour {
	public UIProgressBar BarXP;
	public UIProgressBar MenuBarXP;
	public UISlider BarArmor;
	public UISlider BarFirepower;
	public UISlider BarSpeed;
	public UISlider BarAgility;
	
	public UILabel OSDCurrentLevel;
	public UILabel MenuCurrentLevel;
	public UILabel MenuCurrentXP;
	
	public UISprite PauseButton;
	
	public UISprite 		   Storyboard;
	public UILabel 			   StoryboardText;
	public UIWidgetContainer   HUD;
	public TweenPosition 	   IGM;
	public UIWidgetContainer   Tutorial;
	public UIWidgetContainer   Title;
	public UIWidget			   End;
	
	public UIButton UpgradeArmor;
	public UIButton UpgradeFirepower;
	public UIButton UpgradeSpeed;
	public UIButton UpgradeAgility; 

	public UIToggle ControlDefault;
	public UIToggle ControlReverse;
	
	public UISlider VolumeSFX;
	public UISlider VolumeBGM;
	
	public bool IsIGMOpen;
	public bool IsHudOpen;

	/// <summary>
	/// Last level-up state pushed to the pause button, so the sprite is swapped only when the state
	/// changes.
	/// </summary>
	bool pause_button_status = false;
		
	public tdVoidBool    OnOutcome;
    public tdVoidVoid    OnPlay;
    public tdVoidVoid    OnResetXp;
    public tdVoidVoid    OnTutorialComplete;
    public tdVoidBool    OnControllSchemeChanged;
    public tdVoidFloat	 OnMusicVolumeChanged;
    public tdVoidFloat	 OnSFXVolumeChanged;
    
    void Awake()
    {
    	dli.init(ref OnOutcome);
    	dli.init(ref OnPlay);
    	dli.init(ref OnResetXp);
    	dli.init(ref OnTutorialComplete);
    	dli.init(ref OnControllSchemeChanged);
        dli.init(ref OnMusicVolumeChanged);
        dli.init(ref OnSFXVolumeChanged);
    }
    
    void Update()
    {
        // Slider values come straight from the PlayerStats level getters each frame.
        BarArmor.value = SingletonController<PlayerStats>.Instance.get_armor_level();
        BarAgility.value = SingletonController<PlayerStats>.Instance.get_agility_level();
        BarFirepower.value = SingletonController<PlayerStats>.Instance.get_firepower_level();
        BarSpeed.value = SingletonController<PlayerStats>.Instance.get_speed_level();
        
        // True while fewer points are assigned than Level.Value, for example Level 3 with 2
        // assigned. While the HUD is hidden, pause_button_status is left untouched, so the change
        // is applied once the HUD reopens.
        bool level_status = SingletonController<PlayerStats>.Instance.AssignedXpPoints < SingletonController<PlayerStats>.Instance.Level.Value;
        
        if(level_status != pause_button_status && IsHudOpen)
        {
        	pause_button_status = level_status;
        	LevelUp(level_status);
        }
    }
    
    public void SetControlScheme(bool isDefault)
    {
    	// Both toggles are set explicitly so that exactly one shows as chosen.
    	if(isDefault)
    	{
    		ControlDefault.value = true;
    		ControlReverse.value = false;	
    	} else
    	{
    		ControlDefault.value = false;
    		ControlReverse.value = true;
    	}
    }
    
    void LevelUp(bool b)
	{
		if(b)
		{
			PauseButton.GetComponent<PressedPause>().SetSpriteLevelUp();
		} else
		{
			PauseButton.GetComponent<PressedPause>().SetSpritePause();
		}
	}
	
	public void SetVolumeSFX(float newValue)
	{
		VolumeSFX.value = newValue;
	}
	
	public void SetVolumeBGM(float newValue)
	{
		VolumeBGM.value = newValue;
	}
	
	public void GetControlScheme()
	{
		// UIToggle.current is the toggle whose event is being handled, so this works only as a
		// toggle callback.
		OnControllSchemeChanged( UIToggle.current.value );
	}
	
	public void GetVolumeSFX()
	{
		// UISlider derives from UIProgressBar, so current here is the slider that raised the
		// event.
		float value = UIProgressBar.current.value;
		OnSFXVolumeChanged(value);
	}
	
	public void GetVolumeBGM()
	{
		float value = UIProgressBar.current.value;
		OnMusicVolumeChanged(value);
	}
    
    /// <summary>
    /// Flag held from SetStoryAndStart until StoryboardOut hands it to OnOutcome.
    /// </summary>
    bool m_supress_ads;

	public void SetStoryAndStart(string story, bool supress_ads = false)
	{
        // Rewinding both tweens first lets a repeated storyboard start from its initial alpha and
        // text position.
        Storyboard.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
        StoryboardText.gameObject.GetComponent<TweenPosition>().ResetToBeginning();

        Storyboard.gameObject.GetComponent<TweenAlpha>().Play();
		StoryboardText.text = story;
		Storyboard.gameObject.SetActive(true);

        m_supress_ads = supress_ads;
	}
	
	public void StoryboardOut()
	{
		OnOutcome(m_supress_ads);
        // Cleared after use so that a later story started without the argument reports false.
        m_supress_ads = false;
	}
	
	public void SetHudVisible(bool vs)
	{
		HUD.gameObject.SetActive(vs);
		IsHudOpen = vs;
	}
	
	public void SetIGMVisible(bool vs)
	{
		if(vs)
        {
			IGM.PlayForward();
        } else 
        {
			IGM.PlayReverse();
        }
		// Set before ResetButtonStates, which does nothing unless the menu is open;
		// PlayerPrefs.Save then writes pending preference changes to disk.
		IsIGMOpen = vs;
		ResetButtonStates();
		PlayerPrefs.Save();
	}	
	
	private void ResetButtonStates()
	{
		if(IsIGMOpen)
        {
			// Each upgrade button is active only when its stat can still level and points are
			// unspent.
			bool level_status = SingletonController<PlayerStats>.Instance.AssignedXpPoints < SingletonController<PlayerStats>.Instance.Level.Value;
			SetUpgradeButtonState("Armor",   SingletonController<PlayerStats>.Instance.has_armor_level  () && level_status);
			SetUpgradeButtonState("Firepower", SingletonController<PlayerStats>.Instance.has_firepower_level() && level_status);
			SetUpgradeButtonState("Speed", SingletonController<PlayerStats>.Instance.has_speed_level() && level_status);
			SetUpgradeButtonState("Agility", SingletonController<PlayerStats>.Instance.has_agility_level() && level_status);
			
			// Missing preferences default to full volume, 1.
			SetVolumeBGM(PlayerPrefs.GetFloat("mvolume", 1f));
			SetVolumeSFX(PlayerPrefs.GetFloat("sfxvolume", 1f));
            SetControlScheme( SingletonController<InputController>.Instance.ControllScheme == ControllSchemes.kControllScheme1 );
		}
	}
	
	public void SetTutorialActive(bool tf)
	{
		Tutorial.gameObject.SetActive(tf);
	}
	
	public void onPause()
	{
		// Flips the menu flag and the pause state together, but does not play the IGM tween.
		IsIGMOpen =! IsIGMOpen;
        SingletonController<StateController>.Instance.SetGamePause(IsIGMOpen);
		ResetButtonStates();
	}
	
	public void SetIGMVisibleWithPause(bool l)
	{
		// Acts only on a real change, so the tween and the pause call are not repeated.
		if(l != IsIGMOpen)
		{
			SetIGMVisible(l);
			SingletonController<StateController>.Instance.SetGamePause(l);
		}
	}

	public void SetUpgradeButtonState(string name, bool active)
	{
		// Disabling the BoxCollider as well keeps a disabled button from receiving clicks; names
		// outside the four cases are ignored.
		switch(name)
		{
			case "Armor":
            if (!active)
            {
                UpgradeArmor.SetState(UIButtonColor.State.Disabled, true);
                UpgradeArmor.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                UpgradeArmor.SetState(UIButtonColor.State.Normal, true);
                UpgradeArmor.GetComponent<BoxCollider>().enabled = true;
            }
			break;
			
			case "Firepower":
            if (!active)
            {
                UpgradeFirepower.SetState(UIButtonColor.State.Disabled, true);
                UpgradeFirepower.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                UpgradeFirepower.SetState(UIButtonColor.State.Normal, true);
                UpgradeFirepower.GetComponent<BoxCollider>().enabled = true;
            }
			break;
			
			case "Speed":
            if (!active)
            {
                UpgradeSpeed.SetState(UIButtonColor.State.Disabled, true);
                UpgradeSpeed.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                UpgradeSpeed.SetState(UIButtonColor.State.Normal, true);
                UpgradeSpeed.GetComponent<BoxCollider>().enabled = true;
            }
			break;
			
			case "Agility":
            if (!active)
            {
                UpgradeAgility.SetState(UIButtonColor.State.Disabled, true);
                UpgradeAgility.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                UpgradeAgility.SetState(UIButtonColor.State.Normal, true);
                UpgradeAgility.GetComponent<BoxCollider>().enabled = true;
            }
			break;
		}
	}
	
	public void onUpgrade()
	{
		bool upgrade_done=false;
		// Dispatches on the clicked button's GameObject name, which must match one of the four
		// strings exactly; any other name changes nothing but still refreshes the buttons.
		switch(UIButton.current.name)
		{
			case "Upgrade Armor":
			Debug.Log("button pressed: " + UIButton.current.name);
			upgrade_done = SingletonController<PlayerStats>.Instance.add_armor_level();
			break;
			
			case "Upgrade Agility":
			Debug.Log("button pressed: " + UIButton.current.name);
			upgrade_done = SingletonController<PlayerStats>.Instance.add_agility_level();
			break;
			
			case "Upgrade Firepower":
			Debug.Log("button pressed: " + UIButton.current.name);
			upgrade_done = SingletonController<PlayerStats>.Instance.add_firepower_level();
			break;
			
			case "Upgrade Speed":
			Debug.Log("button pressed: " + UIButton.current.name);
			upgrade_done = SingletonController<PlayerStats>.Instance.add_speed_level();
			break;
		}
		
		// Refreshing after the upgrade disables buttons whose stat can no longer level, or all of
		// them when no points remain.
		ResetButtonStates();
	}
	

	
	public void setOpen(bool vs)
	{
		Title.gameObject.SetActive(vs);
		// Alpha is restored because onPlay fades the title to 0 without deactivating it.
		Title.gameObject.GetComponent<UIWidget>().alpha = 1f;
	}
	
	public void onPlay()
	{	
		// Fades the title to alpha 0 over half a second and invokes OnPlay at once, without
		// waiting for the fade.
		TweenAlpha.Begin(Title.gameObject, 0.5f, 0f);
		OnPlay();
	}
    
    public void onReset()
    {
        OnResetXp();
    }
    
    public void onTutorialFinished()
    {
    	OnTutorialComplete();
    }
    
    public void endGame()
    {
    	End.gameObject.SetActive(true);
    }
}
