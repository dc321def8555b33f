/*
 * Keeps player progress in PlayerPrefs and derives the level and four upgrade stats from it.
 * Experience only ever raises the level, through RecalculateLevel, which compares Xp with
 * thresholds taken from the Leveling curve. Each level beyond the first grants one upgrade point.
 * The add methods spend points, keep AssignedXpPoints equal to the sum of the stat levels plus
 * one, save, and push each stat's fraction of its cap into its IntScalableRange. Difficulty is a
 * clamped value that DifficultyCurve turns into a 0 to 100 score.
 */
using UnityEngine;

/// <summary>
/// The player statistics are responsible to save player progress to disk and to perform logic for player progress.
/// This is a singleton class.
/// </summary>
public class PlayerStats : SingletonController<PlayerStats>
{
	public float CurrentDifficulty = 0;
	public float MaxDifficulty;
	public AnimationCurve DifficultyCurve;

	public DelegateInt   Xp;
	public int 			 MaxXp;
	public AnimationCurve Leveling;	
	public DelegateInt   Level;
	public int 			 MaxLevel;

	[Tooltip("Player Armor Level")]
	public IntScalableRange ArmorLevel;

	[Tooltip("Player Agility Level")]
	public IntScalableRange AgilityLevel;

	[Tooltip("Player Firepower Level")]
	public IntScalableRange FirepowerLevel;

	[Tooltip("Player Speed Level")]
	public IntScalableRange SpeedLevel;
	int  m_armor_level = 0;
	int  m_agility_level = 0;
	int  m_firepower_level = 0;
	int  m_speed_level = 0;
	public int  AssignedXpPoints = 1;

	[Tooltip("Enemy Health Modifier ")]
	public DifficultyModifier HealthModifier;
	[Tooltip("Enemy Damage Modifier ")]
	public DifficultyModifier DamageModifier;
	[Tooltip("Enemy Population Modifier ")]
	public DifficultyModifier PopulationModifier;
	[Tooltip("Enemy Xp Modifier ")]
	public DifficultyModifier XpModifier;

	iActor m_player;

	public void Start()
	{
		SingletonController<StateController>.Instance.OnStateChange += StartGame;
		// Disabled from the start, so it gets no per-frame updates; its work happens through
		// direct calls and the state-change event.
		enabled = false;
		var player = GameObject.FindGameObjectWithTag("Player");
		dbg.assert (player != null);
		m_player = player.GetComponent<iActor>();
		dbg.assert (m_player!=null);
		LoadStats();
		RecalculateLevel ();
		RecalculateStats ();
	}

	public bool has_armor_level () {
		// Each stat is capped at a quarter of MaxLevel using integer division, so MaxLevel 20
		// allows 5 upgrades per stat.
		int maxlvl = MaxLevel / 4;
		return m_armor_level < maxlvl;
	}

	/// <summary>
	/// Adds the armor level.
	/// </summary>
	/// <returns><c>true</c>, if have the level for it, <c>false</c> otherwise.</returns>
	public bool add_armor_level () {

		// Spending is allowed while AssignedXpPoints is below the level. At level 3 with no
		// upgrades, points go from 1 to 2 to 3 and a third attempt fails, so level minus one
		// upgrades are available in total.
		if (AssignedXpPoints < Level.Value && has_armor_level()) {
			m_armor_level ++;
			// The count is recomputed from the stat levels rather than incremented, so it stays
			// consistent with the loaded values.
			AssignedXpPoints = m_armor_level + m_agility_level + m_firepower_level + m_speed_level + 1;
			SaveStats();
			RecalculateStats ();
			return true;
		}
		return false;
	}

	public bool has_agility_level () {
		int maxlvl = MaxLevel / 4;
		return m_agility_level < maxlvl;
	
	}

	/// <summary>
	/// Adds the agility level.
	/// </summary>
	/// <returns><c>true</c>, if have the level for it, <c>false</c> otherwise.</returns>
	public bool add_agility_level () {
		if (AssignedXpPoints < Level.Value && has_agility_level()) {
			m_agility_level ++;
			AssignedXpPoints = m_armor_level + m_agility_level + m_firepower_level + m_speed_level + 1;
			SaveStats();
			RecalculateStats ();
			return true;
		}
		return false;
	}

	public bool has_firepower_level () {
		int maxlvl = MaxLevel / 4;
		return m_firepower_level < maxlvl;
	}

	/// <summary>
	/// Adds the firepower level.
	/// </summary>
	/// <returns><c>true</c>, if have the level for it, <c>false</c> otherwise.</returns>
	public bool add_firepower_level () {
		if (AssignedXpPoints < Level.Value && has_firepower_level()) {
			m_firepower_level ++;
			AssignedXpPoints = m_armor_level + m_agility_level + m_firepower_level + m_speed_level + 1;
			SaveStats();
			RecalculateStats ();
			return true;
		}
		return false;
	}	

	public bool has_speed_level () {
		int maxlvl = MaxLevel / 4;
		return m_speed_level < maxlvl;
	}
	
	/// <summary>
	/// Adds the speed level.
	/// </summary>
	/// <returns><c>true</c>, if have the level for it, <c>false</c> otherwise.</returns>
	public bool add_speed_level () {
		if (AssignedXpPoints < Level.Value && has_speed_level()) {
			m_speed_level ++;
			AssignedXpPoints = m_armor_level + m_agility_level + m_firepower_level + m_speed_level + 1;
			SaveStats();
			RecalculateStats();
			return true;
		}
		return false;
	}	
	
	public float get_armor_level () {
		int maxlvl = MaxLevel / 4;
		// Returns the fraction of the cap reached, from 0 to 1; with a cap of 5 and armor 2 it is
		// 0.4.
		return m_armor_level / (float)maxlvl;
	}

	public float get_agility_level () {
		int maxlvl = MaxLevel / 4;
		return m_agility_level / (float)maxlvl;
	}

	public float get_firepower_level () {
		int maxlvl = MaxLevel / 4;
		return m_firepower_level / (float)maxlvl;
	}	

	public float get_speed_level () {
		int maxlvl = MaxLevel / 4;
		return m_speed_level / (float)maxlvl;
	}	

	public void RecalculateStats () {

		int maxlvl = MaxLevel / 4;
		// Values above the cap, including loaded ones, are clamped before they are converted to
		// fractions.
		if (m_armor_level > maxlvl )  m_armor_level = maxlvl;
		if (m_agility_level > maxlvl) m_agility_level = maxlvl;
		if(m_firepower_level > maxlvl) m_firepower_level = maxlvl;
		if(m_speed_level > maxlvl) m_speed_level = maxlvl;

		float a =m_armor_level / (float)maxlvl;
		float b =m_agility_level / (float)maxlvl;
		float c =m_firepower_level / (float)maxlvl;
		float d =m_speed_level / (float)maxlvl;

		ArmorLevel.Calculate ( a );
		AgilityLevel.Calculate ( b );
		FirepowerLevel.Calculate ( c );
		SpeedLevel.Calculate ( d );
	}

	public void LoadStats()
	{

		Xp.Value = PlayerPrefs.GetInt("Xp",0);

		CurrentDifficulty = PlayerPrefs.GetFloat("difficulty" ,0);

		// The defaults describe a new player: 1 assigned point and zero for every other value.
		AssignedXpPoints = PlayerPrefs.GetInt ("AssignedPoints",1);
		m_armor_level = PlayerPrefs.GetInt ("m_armor_level", 0);
		m_agility_level = PlayerPrefs.GetInt ("m_agility_level", 0);
		m_firepower_level = PlayerPrefs.GetInt ("m_firepower_level", 0);
		m_speed_level = PlayerPrefs.GetInt ("m_speed_level", 0);

	}

	public void ResetStats()
	{
		PlayerPrefs.SetInt("Xp", 0);
		PlayerPrefs.SetFloat("difficulty" ,0);
		PlayerPrefs.SetInt ("AssignedPoints", 1);
		PlayerPrefs.SetInt ("m_armor_level", 0);
		PlayerPrefs.SetInt ("m_agility_level", 0);
		PlayerPrefs.SetInt ("m_firepower_level", 0);
		PlayerPrefs.SetInt ("m_speed_level", 0);
		// A reset also returns the control scheme to scheme 1.
		SingletonController<InputController>.Instance.SetControllScheme(ControllSchemes.kControllScheme1);


		PlayerPrefs.Save();
		LoadStats();
		// Level is forced back to 1 here because RecalculateLevel can only raise it.
		Xp.Value = 0;
		Level.Value = 1;
		RecalculateLevel();
		RecalculateStats();	
	}

	public void SaveStats()
	{

		PlayerPrefs.SetInt("Xp", Xp.Value);
		PlayerPrefs.SetFloat("difficulty" , CurrentDifficulty);
		PlayerPrefs.SetInt ("AssignedPoints", AssignedXpPoints);
		PlayerPrefs.SetInt ("m_armor_level", m_armor_level);
		PlayerPrefs.SetInt ("m_agility_level", m_agility_level);
		PlayerPrefs.SetInt ("m_firepower_level", m_firepower_level);
		PlayerPrefs.SetInt ("m_speed_level", m_speed_level);

		PlayerPrefs.Save();
	}

	public void AddXp(int xpv)
	{
		// Xp is clamped to 0..MaxXp and written to PlayerPrefs without Save; the Save in StartGame
		// writes it to disk later.
		int newxpval = Mathf.Clamp( Xp.Value + xpv, 0, MaxXp);
		Xp.Value = newxpval;
		if(Level.Value<MaxLevel) { RecalculateLevel(); }	
		PlayerPrefs.SetInt("Xp", Xp.Value);
	}

	public void StartGame(uint Session, GameStates old_state, GameStates new_state) {
		Xp.Trigger();
		Level.Trigger();		
		PlayerPrefs.Save ();
	}
	
	public float ChangeDifficulty(float f)
	{
		CurrentDifficulty += f;
		CurrentDifficulty = Mathf.Clamp(CurrentDifficulty, 0, MaxDifficulty);
		PlayerPrefs.SetFloat("difficulty", CurrentDifficulty);		
		return GetDifficultyLevel();
	}

	public float GetDifficultyLevel() {
		// Example: difficulty 5 of a maximum 10 reads the curve at 0.5 and scales the result by
		// 100.
		return (DifficultyCurve.Evaluate( CurrentDifficulty / MaxDifficulty) * 100.0f);		
	}

	public int GetXpForLevel( int level ) {
		// The top level needs the full MaxXp. Other levels map (level-1)/(MaxLevel-1) onto the
		// curve: with MaxLevel 11, level 6 reads the curve at 0.5 and floors that value times
		// MaxXp.
		if( level == MaxLevel ) return Mathf.FloorToInt( MaxXp );
		float LevelThreshold = (float) (level - 1) / (MaxLevel - 1);
		float v = Leveling.Evaluate (LevelThreshold);
		return Mathf.FloorToInt (v * MaxXp);
	}

    bool RecalculateLevel() 
    {
    	//can only up the level here
    	if(Xp.Value == MaxXp) {
			// Full Xp jumps straight to MaxLevel, and the return value reports whether the level
			// changed.
			bool result = Level.Value != MaxLevel;
        	Level.Value = MaxLevel;
        	return result;
        } 

        int level = GetXpForLevel(Level.Value+1);

        // The comparison is strict, so Xp exactly at a threshold does not reach that level. One
        // large gain can climb several levels in the loop.
        if( Xp.Value > level ) {
	        do {
	        	Level.Value = Level.Value+1;
	        	level = GetXpForLevel(Level.Value+1);
	        } while(Xp.Value > level);

	        return true;
	    }

	    return false;
    }

 
}
