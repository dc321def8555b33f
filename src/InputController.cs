/*
 * Turns screen touches into up, down and shoot commands for one named player actor. It can also
 * record or replay those commands through a text file under the persistent data path. Every
 * command passes through HandleState or HandleValue. When recording, they append key and frame
 * lines; when replaying, they report a key once the fixed-frame counter reaches its next recorded
 * entry. Awake picks the mode from iRecordName and iRecord, then seeds both random sources from
 * the session id. In playback that id comes from the file's first line, so replays reproduce the
 * recorded randomness.
 */
using UnityEngine;
using System.IO;
using System;

/// <summary>
/// We need to elaborate here. Let's assume we have a tool that collects valid input from player and prepares it in a .input file.
/// Th input file is a textual representation of the player commands with appropriate time stamp in the game session. 
/// </summary>
public class InputController : SingletonController<InputController>
{


	[Tooltip("Set the frame for the editor to break at.")]
	public int 		iFrameBreak = -1;
	public string	iActorName;

	public bool		iIsActive  = false;

	[Tooltip("Custom settings file for input.")]
	public string	iPrefsRecord;

	[Tooltip("Custom log file for input.")]
	public string	iRecordName;

	[Tooltip("Set True for input recording.")]
	public bool		iRecord = false;

	/// <summary>
	/// Fixed-step counter that stamps recorded entries and is compared with m_active_fixed_frame
	/// during playback.
	/// </summary>
	public uint 	iFixedFrameCount = 0;

	bool 		    m_is_fixed_frame = false;
	/// <summary>
	/// Key of the next recorded entry while replaying. ReadNextKey sets it to -1 at end of file, so
	/// no key code matches it.
	/// </summary>
	int 			m_active_fixed_key = -1;
	StreamWriter 	m_write_file;
	StreamReader 	m_read_file;	
	bool 			m_end_of_stream_reached = false;
	uint 			m_active_fixed_frame = 0;
	int				m_id_counter = 0;
	uint   			m_random_seed = 123456;
	int 			m_session_seed = 654321;

	public ControllSchemes ControllScheme;

	PlayerActorController m_controlled_actor = null;
	public override void Awake () 
	{		
		base.Awake ();
		iFixedFrameCount = 0;

		string csessionId = dbg.GetSessionId();
		// Recording writes the live session id as the file's first line. Playback replaces
		// csessionId with the id read back, so the seeds below match the recorded run.
		if(iRecordName != null && iRecordName.Length > 0 ) {
			if(iRecord) {
				StartRecording( iRecordName + ".input", csessionId );
			} else {
				csessionId = StartPlayback( iRecordName + ".input");
			}
		}

		//have some fixed randomness depending on session		
		InitRandomNumbers( csessionId.GetHashCode() );
	}

	// Use this for initialization
	void Start () {
		SingletonController<StateController>.Instance.OnStateChangeBegin += StartGame;
		// The scheme is kept in the ctrlsch preference and defaults to 0.
		ControllScheme = (ControllSchemes) PlayerPrefs.GetInt("ctrlsch",0);
		InitInput();
	}

	public void SetControllScheme ( ControllSchemes s ) {
		if(ControllScheme != s ) {
			ControllScheme = s;
			PlayerPrefs.SetInt("ctrlsch",(int)s);
			PlayerPrefs.Save();
		}
	}

	public static StreamWriter CreateTextWriter (string f) {		
		string p = Application.persistentDataPath;
		string fpath = p + "/" + f;
		StreamWriter w = File.CreateText(fpath);
		if(w == null) {
			fpath = Application.persistentDataPath + "/" + f;
			w = File.CreateText(fpath);				
			if(w == null) {
				Debug.LogError("Failed to create file " + fpath);
				return null;
			}
		}

		return w;
	}

	public static StreamReader CreateTextReader (string f) {		
		string p = Application.persistentDataPath;
		string fpath = p + "/" + f;
		StreamReader w = File.OpenText(fpath);
		if(w == null) {
			fpath = Application.persistentDataPath + "/" + f;
			w = File.OpenText(fpath);
			if(w == null) {
				Debug.LogError("Failed to open file " + fpath);
				return null;
			}
		}
		return w;
	}

	void StartGame(uint Session, GameStates old_state, GameStates new_state) {
	}

	void InitInput () 
	{		
		m_controlled_actor = null;
		
		GameObject[] actors = GameObjectExtension.FindGameObjectsWithLayer( "Actor" );
		foreach( var go in  actors ) {
			ActorController actor = go.GetComponent<ActorController>();
			// The first actor on the Actor layer with a matching iName is taken, cast to
			// PlayerActorController; the result of dbg.assert on that check sets enabled.
			if(actor != null && actor.iName == iActorName && m_controlled_actor == null ) {
				m_controlled_actor = actor as PlayerActorController;
			}
		}

		enabled = !dbg.assert(m_controlled_actor != null, "Failed to find actor:", iActorName);
	}

	public void OnApplicationQuit (){
		if(m_write_file != null ) {			
			m_write_file.Close();
			m_write_file = null;
		}

		if(m_read_file != null ) {
			m_read_file.Close();
			m_read_file = null;
		}
	}

	public void InitRandomNumbers(int seed)
	{	
		m_id_counter = 0;
		// Each seed goes through HandleValue under its own key. A recording stores the seed, and a
		// replay substitutes the stored value. The session seed also reseeds UnityEngine.Random.
		m_session_seed = HandleValue("rand0".GetHashCode(),seed);
		m_random_seed  = HandleValue("rand1".GetHashCode(),(uint)seed);		
		UnityEngine.Random.seed = m_session_seed;
	}

	public void InitRandomNumbers()	{	
		// Restarts both generators from the stored session seed without writing to the recording,
		// so the same random sequence can be repeated.
		m_random_seed  = (uint)m_session_seed;
		UnityEngine.Random.seed = m_session_seed;
	}
	
   
    // Update is called once per frame
    void LateUpdate () 
	{
		if(m_is_fixed_frame) {
			m_is_fixed_frame = false;
		}
	}
	
	void FixedUpdate() {

		iFixedFrameCount++;
		m_is_fixed_frame = true;
		if (!iIsActive)
			return;

		if (m_controlled_actor != null ) {
			HandleTouchInputControlls();
		}

		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit();
		}

		iFixedFrameCount++;
	}

	private void HandleTouchInputControlls () 
	{
		var touches = Input.touches;

		int uc = 0, dc = 0, sc = 0;
		float w = Screen.width;
		float h = Screen.height;
		
		foreach(var t in touches ) 
		{
			Vector2 pos_on_screen = t.position;	
			if(ControllScheme == ControllSchemes.kControllScheme2) {
				pos_on_screen.x = w - pos_on_screen.x ;
			}			

			// The right half of the screen shoots, the upper left moves up and the lower left
			// moves down. Scheme 2 mirrors x first: on a 1080-wide screen a touch at x=900 becomes
			// 180 and moves instead of shooting.
			if( pos_on_screen.x > w * 0.5f ) 
				sc++;
			else if( pos_on_screen.y > h * 0.5f ) 
				uc++;
			else 
				dc++;
		}

		// Only the presence of a touch in a zone matters; several touches in one zone act as one.
		HandleGenericInput( uc > 0, dc > 0, sc > 0 );
	}

	private void HandleWin32InputControlls () 
	{
		int uc = 0, dc = 0, sc = 0;

			if (Input.GetMouseButton (0) ) {
			float w = Screen.width;
			float h = Screen.height;

			Vector2 pos_on_screen = Input.mousePosition;
			if (ControllScheme == ControllSchemes.kControllScheme2) {
				pos_on_screen.x = w - pos_on_screen.x;
			}

			if (pos_on_screen.x > w * 0.5f)
				sc++;
			else if (pos_on_screen.y > h * 0.5f)
				uc++;
			else
				dc++;
		}
		HandleGenericInput( Input.GetKey(KeyCode.UpArrow) || uc > 0,
			Input.GetKey(KeyCode.DownArrow) || dc > 0,
			Input.GetKey(KeyCode.LeftControl) || sc > 0 
		);
	}

	/// <summary>
	/// Handles the generic input.
	/// </summary>
	/// <param name="_move_up">true if move up.</param>
	/// <param name="_move_down">true if move down.</param>
	/// <param name="shoot">true on shoot.</param>
	void HandleGenericInput( bool _move_up, 
                             bool _move_down, 
	                         bool shoot ) {
		// The keys are passed as character codes, so recorded files hold the numeric codes of U, D
		// and S.
		bool move_up = HandleState('U', _move_up );
		bool move_down = HandleState('D', _move_down );		
		bool shooting = HandleState('S', shoot );
		
		// Pressing both up and down, or neither, stops vertical movement.
		if(move_up != move_down ) {
			if(move_up) m_controlled_actor.MoveUp(false);
			else if(move_down) m_controlled_actor.MoveDown(false);
		} else
			m_controlled_actor.MoveNone(false);
		
		m_controlled_actor.WeaponsActive = shooting;
		if(shooting) m_controlled_actor.ShootWeapons(false);
	}

	/// <summary>
	/// Gets the random value on the interval from min to max
	/// </summary>
	/// <returns>The float between min to max.</returns>
	public float RandFloat(float min, float max)
	{
		return UnityEngine.Random.Range(min, max);
	}

	/// <summary>
	/// Gets the random value on the interval from -1 to 1
	/// </summary>
	/// <returns>The float between 1, -1.</returns>
	public float RandFloat()
	{
		return UnityEngine.Random.Range(-1.0f, 1.0f);
	}

	/// <summary>
	/// Generates the identifier. 
	/// </summary>
	/// <returns>The identifier.</returns>
	public int GenerateId()
	{
		return m_id_counter++;
	}
	
	public int RandInt() {
		// Multiplies by 16807 with uint wraparound, then XORs in the value shifted right by 2,
		// then masks the sign bit so the result is never negative. Example: a seed of 1 becomes
		// 16807, then 16807 ^ 4201 = 20942.
		m_random_seed *= 16807;
		m_random_seed ^= (m_random_seed>>2);
		return (int)m_random_seed & 0x7FFFFFFF;
	}

	public int RandInt(int min, int max ) {
		// Yields min up to max-1. With min 0 and max 100, a raw value of 20942 gives 42.
		return min + RandInt() % (max - min);
	}

	/// <summary>
	/// Rolls the dice.
	/// </summary>
	/// <returns>true if rolled</returns>
	/// <param name="chance_prob">Chance in percent an event occure</param>	
	public bool RollDice( int chance_prob, int max_chance = 100)
	{
		// With the default max of 100, chance_prob 30 is true for rolls 0 to 29, which is 30 of
		// the 100 possible values.
		int v = RandInt(0, max_chance);
		return v < chance_prob;
	}

	void StartRecording(string sfile, string first_line) {
		if(m_write_file != null ) {
			m_write_file.Flush();
			m_write_file.Close();
		}
		
		// File.CreateText recreates the file, so an earlier recording with the same name is
		// overwritten.
		m_write_file = CreateTextWriter(sfile);
		
		//write the session
		m_write_file.WriteLine( first_line );
		m_write_file.Flush();
		dbg.log("Input recording in file:" + sfile);
	}

	string StartPlayback(string ifile) {
		if(m_read_file != null )
			m_read_file.Close();

		m_read_file = CreateTextReader(ifile);			
		// The first line is the session id. The first key and frame are read only if the file has
		// more lines.
		string session = m_read_file.ReadLine();		
		
		if( !m_read_file.EndOfStream ) {				
			dbg.log("Input playback from file:" + ifile);			
			m_active_fixed_key = Int32.Parse( m_read_file.ReadLine() );
			m_active_fixed_frame = UInt32.Parse( m_read_file.ReadLine() )	;
		}

		m_end_of_stream_reached = false;

		return session;
	}

	/// <summary>
	/// Reads the next recorded key and frame; at the end of the file the key becomes -1.
	/// </summary>
	void ReadNextKey() {
		m_end_of_stream_reached = m_read_file.EndOfStream;
		// Each entry is a key line followed by a frame line, the layout HandleState writes.
		m_active_fixed_key = m_end_of_stream_reached ? -1 : Int32.Parse( m_read_file.ReadLine() );
		m_active_fixed_frame = m_end_of_stream_reached ? 0 : UInt32.Parse( m_read_file.ReadLine() );
	}

	public bool HandleState( int key_name, bool state) {
		if(m_write_file != null) {
			// Only pressed states are written, so during a replay any frame without an entry
			// counts as released.
			if(state) {	
				m_write_file.WriteLine( key_name.ToString() );
				m_write_file.WriteLine( iFixedFrameCount.ToString() );
				m_write_file.Flush();
			}
			return state;
		} else if(m_read_file != null ) {

			// An entry fires once its frame is at or before the current frame, so a key checked
			// late still fires. Calls that don't match return the live state unchanged.
			if(m_active_fixed_frame <= iFixedFrameCount && key_name == m_active_fixed_key) {
				ReadNextKey();
				return true;
			} else if( m_read_file.EndOfStream ) {
				// The warning and editor pause happen only once, because the flag is cleared right
				// after.
				if( m_end_of_stream_reached ) {
					m_end_of_stream_reached = false;
					Debug.LogWarning("End Of Input stream at frame:" + iFixedFrameCount);
					UnityEngine.Debug.Break();
				}
			}

			return state;
		}
		return state;
	}

	public T HandleValue <T> (int key_name, T value) where T : struct, IComparable, IConvertible {
		if(m_write_file != null) {
			m_write_file.WriteLine( key_name.ToString() );
			m_write_file.WriteLine( iFixedFrameCount.ToString() );
			m_write_file.WriteLine( value.ToString() );
			m_write_file.Flush();
		} else if(m_read_file != null ) {
			if( m_read_file.EndOfStream ) {
				if( m_end_of_stream_reached ) {
					m_end_of_stream_reached = false;					
					Debug.LogWarning("End Of Input stream at frame:" + iFixedFrameCount);
					UnityEngine.Debug.Break();
				}
			} else {

				if(m_active_fixed_frame <= iFixedFrameCount && key_name == m_active_fixed_key) {
					// A value entry has a third line after the key and frame; it is read here
					// before moving on to the next entry.
					string input_value = m_read_file.ReadLine();
					ReadNextKey();
			
					return input_value.Parse<T>();
				} else if(m_end_of_stream_reached) {					
					//check if value if bad
					m_end_of_stream_reached = false;
					Debug.LogError("Incorrect Value Logged at frame: " + iFixedFrameCount);
				}
			}

			return value;
		}
		
		return value;
	}
}
