/*
 * Drives the in-game menu found under the object named IGM. It reacts to state changes and pause,
 * and mirrors level and XP onto bars and labels. It hands out shuffled win and lose messages and
 * decides on ads after a level outcome. It stores the tutorial flag and volumes in PlayerPrefs.
 * Start must find IGM before Bind, because every handler uses m_controll_script.
 */
using UnityEngine;

public class UIController : SingletonController<UIController>
{
		
	public int LevelsUntilAdsAreShown;
	public string[] LevelCompleteStrings;
	public string[] DieStrings;

	GameObject m_igm;
	UpdateGUI m_controll_script;
	int m_xp_min, m_xp_max, m_xp;
	/// <summary>
	/// Counts level outcomes since the last ad check; it is reset when the threshold is reached,
	/// whether or not an ad plays.
	/// </summary>
	int m_ads_metrics;

	public int AdsProbabily = 100;
	public int AdsProbabilyWhenDead = 100;
	AudioController m_music_controller;
	/// <summary>
	/// Shuffle bags are refilled and shuffled when empty, then drained one string per call, so each
	/// message appears once per round.
	/// </summary>
	cVector<string> m_win_strings = new cVector<string>(); 
	cVector<string> m_loose_strings = new cVector<string>(); 
	
	public override void Awake()
	{
		base.Awake ();
	}
	
	public void EnterLooseState()
	{
		m_controll_script.SetHudVisible(false);
		m_controll_script.SetStoryAndStart(GetLooseString(),true);
	}
	
	void Start()
	{
		enabled = false;
		SingletonController<StateController>.Instance.OnStateChange+= OnStartGame;
		m_igm=null;
		// If several UI objects are named IGM, the last one found wins; if none is, Bind throws a
		// NullReferenceException on m_controll_script.
		GameObject [] all_gui = GameObject.FindGameObjectsWithTag("UI");
		foreach(GameObject g in all_gui)
		{
			if(g.name =="IGM")
			{
				m_igm=g;
				m_controll_script = m_igm.GetComponentInChildren<UpdateGUI>();
			}
		}

		Bind();
		SingletonController<StateController>.Instance.OnPauseState +=onPause;
		CustomUnitySingletonPersistent<AdManager>.Instance.OnClose += AdsComplete;
		m_ads_metrics = 0;
		GameObject m = GameObject.Find("ScrollerFollowCamera/AudioController");
		m_music_controller = m.GetComponent<AudioController>();
		OnMusicVolumeChanged(PlayerPrefs.GetFloat("mvolume",1.0f));
	}

	string GetWinString()
	{
		if(m_win_strings.size == 0)
		{
			if(LevelCompleteStrings != null && LevelCompleteStrings.Length > 0)
			{
				for(int i=0;i<LevelCompleteStrings.Length;++i)
				{
					m_win_strings.push_back(LevelCompleteStrings[i]);
				}

				// Makes twice as many random pair swaps as there are strings; three strings give
				// six swaps, and a swap may pick the same index twice.
				for(int i=0;i<LevelCompleteStrings.Length*2;++i)
				{
					int id0 = InputController.Instance.RandInt(0,m_win_strings.size);
					int id1 = InputController.Instance.RandInt(0,m_win_strings.size);
					m_win_strings.swap(id0,id1);
				}
			}
			else
			{
				m_win_strings.push_back("Level complete!");
			}
		}
		return m_win_strings.pop_back();

	}

	string GetLooseString()
	{
		if(m_loose_strings.size == 0)
		{
			if(DieStrings != null && DieStrings.Length > 0)
			{
				for(int i=0;i<DieStrings.Length;++i)
				{
					m_loose_strings.push_back(DieStrings[i]);
				}
				
				for(int i=0;i<DieStrings.Length*2;++i)
				{
					int id0 = InputController.Instance.RandInt(0,m_loose_strings.size);
					int id1 = InputController.Instance.RandInt(0,m_loose_strings.size);
					m_loose_strings.swap(id0,id1);
				}
			}
			else
			{
				m_loose_strings.push_back("Level failed!");
			}
		}
		return m_loose_strings.pop_back();
		
	}	
	
	void onPause(bool p)
	{
		if(p)
		{
			// A pause only sticks while the HUD is open; otherwise the game is unpaused at once.
			if(m_controll_script.IsHudOpen)
			{
				m_controll_script.SetIGMVisibleWithPause(true);
			}
			else
			{
				SingletonController<StateController>.Instance.SetGamePause(false);
			}
		}
	}
	
	void Bind()
	{
		SingletonController<PlayerStats>.Instance.Xp.OnValueChange += OnXpChanged;
		SingletonController<PlayerStats>.Instance.Level.OnValueChange += OnLevelChanged;
		m_controll_script.OnOutcome+= OutcomeComplete;
		m_controll_script.OnPlay+=  onPlay;
		m_controll_script.OnResetXp+= SingletonController<PlayerStats>.Instance.ResetStats;
		m_controll_script.OnResetXp+=onResetXp;
		m_controll_script.OnTutorialComplete+=OnTutorialComplete;
		m_controll_script.OnControllSchemeChanged+= OnControllSchemeChanged;
		m_controll_script.OnMusicVolumeChanged+= OnMusicVolumeChanged;
		m_controll_script.OnSFXVolumeChanged+= OnSFXVolumeChanged;

	}
	
	void PlayerDied()
	{

	}
	
	void OutcomeComplete(bool supress_ads)
	{
		m_ads_metrics++;
		bool ad_shown = false;
		// With LevelsUntilAdsAreShown at 3, the third outcome rolls for an ad and resets the
		// counter. A suppressed outcome still increments the counter without resetting it, so the
		// next unsuppressed one rolls.
		if(m_ads_metrics >= LevelsUntilAdsAreShown && !supress_ads)
		{
			m_ads_metrics = 0;
			bool do_ad = InputController.Instance.RollDice(AdsProbabily,100);
			if(do_ad)
			{
				ad_shown = CustomUnitySingletonPersistent<AdManager>.Instance.ShowInterstitialAd(false);
			}
		}

		// When an ad is shown, ending the level is left to AdsComplete, which runs from the ad
		// manager's OnClose.
		if(!ad_shown)
		{
			SingletonController<GameController>.Instance.TerminateLevel(false);
		}
	}
	
	void onPlay()
	{
		// A flag of 0, the default, sends the player through the tutorial first;
		// OnTutorialComplete sets it to 1 and onResetXp sets it to 0.
		int t = PlayerPrefs.GetInt("tutorial",0);
		
		if(t == 0)
		{
			SingletonController<StateController>.Instance.ChangeStateNext(GameStates.kTutorialState);
		}
		else
		{
			SingletonController<StateController>.Instance.ChangeStateNext(GameStates.kStateOutcomeLevel);
		}
	}
	
	void onResetXp()
	{
		AnalyticsManager.sendEventHit("player", "reset", "xp", -1);
		PlayerPrefs.SetInt("tutorial",0);
	}
	
	void AdsComplete()
	{
		SingletonController<GameController>.Instance.TerminateLevel(false);
	}
	
	void OnTutorialComplete()
	{
		PlayerPrefs.SetInt("tutorial",1);
		m_controll_script.SetTutorialActive(false);
		SingletonController<StateController>.Instance.ChangeStateNext(GameStates.kStateOutcomeLevel);
	}
	
	void OnStartGame(uint Session,GameStates old_state, GameStates new_state)
	{
		dbg.assert(m_igm !=null);
		// The last branch handles every other state by showing the HUD and passing whether control
		// scheme 1 is active.
		enabled = false;
		if(new_state == GameStates.kStateOutcomeLevel)
		{
			m_controll_script.SetHudVisible(false);
			m_controll_script.SetStoryAndStart(GetWinString(), false);
		}
		else if(new_state == GameStates.kStateNewGame)
		{
			m_controll_script.SetHudVisible(false);
			m_controll_script.setOpen(true);
		}
		else if(new_state == GameStates.kTutorialState)
		{
			m_controll_script.SetTutorialActive(true);
		}
		else if(new_state == GameStates.kStateEndGame)
		{
			SingletonController<PlayerStats>.Instance.ResetStats();
			m_controll_script.endGame();
		}
		else
		{
			m_controll_script.SetHudVisible(true);
			m_controll_script.SetControlScheme(SingletonController<InputController>.Instance.ControllScheme == ControllSchemes.kControllScheme1);
		}
	}
	
	
	void OnXpChanged(int old_value, int new_value)
	{
		// Bar fraction is progress within the current level: with min 100, max 200 and XP 150, t
		// is (150-100)/100 = 0.5. Equal bounds show a full bar rather than dividing by zero.
		int diff = m_xp_max - m_xp_min;
		if(diff == 0)
		{
			m_controll_script.BarXP.value = 1.0f;
			m_controll_script.MenuBarXP.value = 1.0f;
			m_controll_script.MenuCurrentXP.text = m_xp_max.ToString() + "/" + m_xp_max.ToString();
		}
		else
		{
			int new_xp = new_value - m_xp_min;
			float t = (float)new_xp/diff;
			m_controll_script.BarXP.value = t;
			m_controll_script.MenuBarXP.value = t;
			m_controll_script.MenuCurrentXP.text = new_value.ToString() + "/" + m_xp_max.ToString();
		}
		
		m_xp = new_value;
	}
	
	void OnLevelChanged(int old_value, int new_value)
	{
		m_controll_script.OSDCurrentLevel.text = new_value.ToString();
		m_controll_script.MenuCurrentLevel.text = new_value.ToString();
		
		// Bounds are the XP needed for this level and for the next; the bar is redrawn with the
		// stored m_xp because a level change can arrive without an XP change.
		m_xp_min = SingletonController<PlayerStats>.Instance.GetXpForLevel(new_value);
		m_xp_max = SingletonController<PlayerStats>.Instance.GetXpForLevel(new_value+1);
		OnXpChanged(m_xp,m_xp);
	}
	
	void OnControllSchemeChanged(bool sch)
	{
		if(sch)
		{
			SingletonController<InputController>.Instance.SetControllScheme(ControllSchemes.kControllScheme1);
		}
		else
		{
			SingletonController<InputController>.Instance.SetControllScheme(ControllSchemes.kControllScheme2);
		}
	}
	
	void OnMusicVolumeChanged(float v)
	{
		m_music_controller.Volume = v;
		PlayerPrefs.SetFloat("mvolume", v);
	}
	
	void OnSFXVolumeChanged(float v)
	{
		// Saving first lets AudioSourceVolumeController components created later read the value in
		// Awake; the loop updates components that already exist.
		PlayerPrefs.SetFloat("sfxvolume", v);
		AudioSourceVolumeController[] all_audio =  FindObjectsOfType<AudioSourceVolumeController>();
		foreach(AudioSourceVolumeController a in all_audio)
		{
			if(a.gameObject.audio != null)
			{
				a.gameObject.audio.volume = v;
			}
		}
	}
	
	
	
}
