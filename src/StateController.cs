/*
 * Holds the game state and tells the game of each change: OnStateChangeBegin, then OnStateChange,
 * with the session (the number of changes made before) and the old and new states. A change asked
 * with ChangeStateNext happens on the next FixedUpdate, unless ChangeStateNow comes first. Also
 * pauses the game, and creates and purges objects for the game's code.
 */
using UnityEngine;

public class StateController : SingletonController<StateController>
{
	public tcOnResetDelegate OnStateChangeBegin;
	public tcOnResetDelegate OnStateChange;
	public tdVoidBool OnPauseState;
	public GameObjectDelegate OnDestroyGameObject = new GameObjectDelegate();

	GameStates m_state = GameStates.kStateNone;
	GameStates m_next_state;
	bool m_has_next_state = false;
	uint m_session = 0;

	protected override void CustomAwake()
	{
		dli.init(ref OnStateChangeBegin);
		dli.init(ref OnStateChange);
		dli.init(ref OnPauseState);
	}

	void FixedUpdate()
	{
		if(m_has_next_state)
		{
			ChangeStateNow(m_next_state);
		}
	}

	public GameStates GetCurrentState()
	{
		return m_state;
	}

	public void ChangeStateNow(GameStates new_state)
	{
		m_has_next_state = false;
		GameStates old_state = m_state;
		m_state = new_state;
		uint session = m_session++;

		OnStateChangeBegin(session, old_state, new_state);
		OnStateChange(session, old_state, new_state);
	}

	public void ChangeStateNext(GameStates new_state)
	{
		m_next_state = new_state;
		m_has_next_state = true;
	}

	public void SetGamePause(bool pause)
	{
		TimeExtension.isPaused = pause;
		Time.timeScale = pause ? 0.0f : TimeExtension.gameSpeed;
		OnPauseState(pause);
	}

	/// <summary>
	/// Runs the object's registered cleanups, then destroys it at the end of the frame.
	/// </summary>
	public static void Purge(GameObject o)
	{
		if(Instance != null)
		{
			Instance.OnDestroyGameObject.Clean(o);
		}
		Destroy(o);
	}

	public static Object Create(Object prefab)
	{
		return Instantiate(prefab);
	}

	public static Object CreateNoOffset(Object prefab, Vector3 position, Quaternion rotation)
	{
		return Instantiate(prefab, position, rotation);
	}
}
