using UnityEngine;

public class PlayerAutoAI : AIInterface
{
	//serialized variables
    public float Distance;//Distance camera has to keep player infront of is
    public float Height;//height camera follows at
    public float TutorialHeightDifference;

    //hidden variables
    private CameraController m_camera_controller;
    private float m_camera_forward_distance;
    private bool m_is_tutorial_state;

    /// <summary>
    /// This function is called when the script is loaded
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        //by default we disable enemy AI
        enabled = false;
    }

    void FixedUpdate()
    {
        if (enabled)
            PerformUpdate(TimeExtension.gameDelta);
    }

	void StupidTimerCallback()
	{}

	void PerformUpdate(float delta_time)
	{
        Vector3 pos = m_controller.GetPosition();

        float TutorialHeight = 0.0f;
        if (m_is_tutorial_state)
            return;

        pos.x+=1;
        pos.y = Height + TutorialHeight;
        m_controller.MoveToTarget(pos);
    }

    public override void StartGame(uint Session, GameStates old_state, GameStates new_state)
    {
        base.StartGame(Session, old_state, new_state);
        m_camera_controller = Camera.main.gameObject.GetComponent<CameraController>();
        if (new_state == GameStates.kStateNewGame || new_state==GameStates.kStateEndGame)
            TakeControll(false);
        else if (new_state == GameStates.kStateOutcomeLevel)
            TakeControll(false);
        else if (new_state == GameStates.kTutorialState)
            TakeControll(true);
        else
            StopAi();
    }

    void TakeControll(bool is_tutorial)
    {
        bool show_off = m_is_tutorial_state != is_tutorial;
        m_is_tutorial_state = is_tutorial;
        if (!enabled || show_off)
        {
            enabled = true;
            OnStart();
        }
    }

    void StopAi()
    {
        if (enabled)
        {
            m_controller.SpeedBoost = 0.0f;
            enabled = false;
            OnEnd();
        }
    }

	// Use this for initialization
    void OnStart()
    {
        m_controller.IsControllable = m_is_tutorial_state;
        if (!m_is_tutorial_state)
        {
            m_controller.SpeedBoost = 2.0f;
            m_camera_forward_distance = m_camera_controller.ForwardDistance; //store value

            //when moving automatically, player will be in predefined position on screen
            //this calculates how much forward offset we should have from player
            float distance_to_camera_vert = Camera.main.orthographicSize;
            float distance_to_camera_hor = Camera.main.aspect * distance_to_camera_vert;
            float forward_distance = distance_to_camera_hor * Distance;
            m_camera_controller.ForwardDistance = distance_to_camera_hor - forward_distance;
        }
        else//tutorial state
            m_camera_controller.ForwardDistance = m_camera_forward_distance;//set prev value

        BoxCollider2D bx2 = GetComponent<BoxCollider2D>();
        dbg.assert(bx2 != null);
        bx2.enabled = false;
	}

    void OnEnd()
    {
        m_controller.IsControllable = true;
        m_camera_controller.ForwardDistance = m_camera_forward_distance;//set prev value

        BoxCollider2D bx2 = GetComponent<BoxCollider2D>();
        dbg.assert(bx2 != null);
        bx2.enabled = true;
    }
}
