/*
 * Drives the level lifecycle from the shared StateController. Each fixed step reads the current
 * state, moves an empty state to a new game and, in the load-next-level state, adopts or creates a
 * level before switching to play. WinLevel, LooseLevel and TerminateLevel end or clear the current
 * level and request the next state. DestroyActor sends actor deaths either to the player-loss path
 * or to the enemy bookkeeping of the AI and the level. SetLevel binds a level object together with
 * its LevelDescription, and HasLevel reports whether one is bound.
 */
using UnityEngine;

public class GameController : SingletonController<GameController>
{
    PlayerStats m_player_stats = null;
    GameObject m_LevelObject = null;
    LevelDescription m_LevelDesc = null;
    LevelSelector m_LevelSelector = null;
    AIController m_ai_controller = null;
    CameraController m_camera_controller;

	private ActorController m_main_actor = null;

	public override void Awake()
	{
		base.Awake();

		m_player_stats = gameObject.GetComponent<PlayerStats>();
		m_LevelSelector = gameObject.GetComponent<LevelSelector>();
		m_ai_controller = gameObject.GetComponent<AIController>();
	}

	// Use this for initialization
	void Start()
	{
		SingletonController<StateController>.Instance.OnStateChange += StartGame;
	}

	void FixedUpdate()
	{
		PerformUpdate(TimeExtension.gameDelta);
	}
	
    /// <summary>
    /// Perform game logic. for delta time. 
    /// </summary>
    /// <param name="delta_time">Delta_time game time elapsed </param>
	void PerformUpdate(float delta_time)
	{
		// Only the empty and load-next-level states do work here; the other states take no action
		// in this method.
		GameStates current_state = SingletonController<StateController>.Instance.GetCurrentState();
		switch(current_state) 
		{
		case GameStates.kStateNone:
			SingletonController<StateController>.Instance.ChangeStateNow(GameStates.kStateNewGame);
			break;

		case GameStates.kTutorialState:
			break;

	    case GameStates.kStateNewGame:		
		    break;

	    case GameStates.kStatePlayLevel:
		    break;

		case GameStates.kStateOutcomeLevel:
			break;

	    case GameStates.kStateLoadNextLevel:			
            // The level is loaded before the switch to play, so a LevelDescription is bound when
            // the play state begins.
            LoadLevel();
            SingletonController<StateController>.Instance.ChangeStateNow(GameStates.kStatePlayLevel);
		    break;
		} 
	}

	public bool isLocalPlayer (ActorController ac) {
		return ac == m_main_actor;
	}

	public void WinLevel()
	{
		AnalyticsManager.sendEventHit ("player", "win", "level", SingletonController<PlayerStats>.Instance.Xp.Value);
		SetLevel( null );
		SingletonController<StateController>.Instance.ChangeStateNext(GameStates.kStateOutcomeLevel);
	}

	public LevelDescription GetLevel() {
		return m_LevelDesc;
	}

	public void LooseLevel()
	{
		SetLevel( null );
		SingletonController<StateController>.Instance.ChangeStateNext(GameStates.kStateNewGame);
	}

	void LoadLevel() 
	{
		//the level does not exists
		if(!HasLevel()) {
			//some levels are preloaded 
			var preloaded = GameObject.FindGameObjectWithTag("Level");
			// An active object tagged Level that is already in the scene is reused. Otherwise the
			// selector's next prefab is instantiated and bound.
			if(preloaded != null && preloaded.activeSelf) {
				SetLevel(preloaded);
			} else {
				SetLevel( Instantiate( m_LevelSelector.SelectNextLevel() ) as GameObject );
			}
		}
	}

	public void StartGame(uint Session, GameStates old_state, GameStates new_state) {
		// Runs on every state change and looks up the object tagged Player again, so m_main_actor
		// and the camera follow whatever exists after the change.
		GameObject object_to_find = GameObject.FindGameObjectWithTag("Player");		
		m_main_actor = object_to_find.GetComponent<ActorController>();		
		
		m_camera_controller = GameScripts.GetCamera();
	}

	public void TerminateLevel(bool new_game)
	{
		// Any bound level is ended first. Then player level 100 ends the game; otherwise new_game
		// chooses between a fresh game and the next level.
		if (m_LevelDesc != null) {
		    m_LevelDesc.EndLevel( false );
		}
		
		//if we won the game
		if(SingletonController<PlayerStats>.Instance.Level.Value == 100)
		    SingletonController<StateController>.Instance.ChangeStateNow(GameStates.kStateEndGame);
		else
		{
			if(new_game)
				SingletonController<StateController>.Instance.ChangeStateNow( GameStates.kStateNewGame );
			else
		    	SingletonController<StateController>.Instance.ChangeStateNow( GameStates.kStateLoadNextLevel );
		}
	}

	///<summary>
	///<b> Destroy the Actor and report back to the game if it's a player. </b>
	///</summary>
	///<param name="ac">Actor to be destroyed</param>
	///<returns>returns { false - if the actor was the player, true - otherwise} </returns>
	public bool DestroyActor(ActorController ac, bool is_killed) {

        if(ac == m_main_actor) {
	        if(is_killed) {
	        	AnalyticsManager.sendEventHit ("player", "death", "by_ai");
	        } else {
	        	AnalyticsManager.sendEventHit ("player", "death", "by_env");
	        }
	        
			// A player killed by AI enters ghost state with 0; any other death uses 3.0f.
			ac.SetGhostState( true, is_killed? 0 : 3.0f );            	
			SingletonController<UIController>.Instance.EnterLooseState();
			return false;
		}

		if(m_ai_controller!=null) {
			m_ai_controller.OnDestroyEnemy(ac);
		}

		if(m_LevelDesc != null) {
			m_LevelDesc.DestroyEnemy(ac);
		} 

		if (m_camera_controller != null ) {
			m_camera_controller.ShakeCamera ();
		}

		return true;
	}

	public PlayerStats GetPlayer () {
		return m_player_stats;
	}

	public bool HasLevel() {
		return m_LevelObject != null;
	}

	public void SetLevel(GameObject l) {
		if(l == null)
		{
			m_LevelObject = null;
			m_LevelDesc   = null;
		}
		else
		{
			AnalyticsManager.sendEventHit ("player", "start", "level", SingletonController<PlayerStats>.Instance.Level.Value);
			m_LevelObject = l;
			m_LevelDesc   =	l.GetComponent<LevelDescription>();
			// The wave is preloaded with the player's current difficulty score before the level is
			// started.
			m_LevelDesc.PreloadWave( m_player_stats.GetDifficultyLevel() );
			m_LevelDesc.OnStartLevel();
		}
	}
}
