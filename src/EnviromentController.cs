/*
 * Tracks a scrolling window around the camera's target x and drives every ScrollingController on
 * this object. Each fixed step, the left boundary ratchets forward behind the camera. Once the
 * view's right edge passes RightBoundary, enabled scrollers are asked to fill the gap, and
 * RightBoundary moves to the nearest edge they reached. StartGame runs on state changes; it
 * fetches the camera and player and resets this window on a new game.
 */
using UnityEngine;

public class EnviromentController : MonoBehaviour
{
    public static EnviromentController Instance { get; private set; }

    CameraController m_camera_controller;
    ScrollingController[] m_scrollers;
    ActorController m_main_actor;

    private float m_left_boundary;

    public float WorldHeight;
    public float iHeightRestoreDistance = 0.0f;
    public float LeftBoundary = 0.0f;
    public float RightBoundary;

    void Awake()
    {
        Instance = this;
    }
    
    void Start ()
    {
        // The inspector value is kept as a positive margin to the left of the view.
        m_left_boundary = Mathf.Abs(LeftBoundary);
        SingletonController<StateController>.Instance.OnStateChange += this.StartGame;
    }
    

    void FixedUpdate ()
    {
        PerformUpdate(TimeExtension.gameDelta);
    }

    void PerformUpdate(float delta_time)
    {
        if(m_main_actor != null)
        {
            ComputeScrolling(m_camera_controller.GetTargetPosition().x);
        }
    }

    void ComputeScrolling(float psx)
    {
        float orthoZoomPlayer = Camera.main.orthographicSize;
        // Orthographic size times aspect is half the view's width.
        float scaledRatioPlayer = Camera.main.aspect * orthoZoomPlayer;

        // Example: target x 10, half-width 8 and margin 5 give -3; LeftBoundary only ever
        // increases.
        float old_left_boundary = psx - scaledRatioPlayer - m_left_boundary;
        
        if(old_left_boundary > LeftBoundary)
        {
            LeftBoundary = old_left_boundary;
        }
        
        float old_right_boundary = psx + scaledRatioPlayer;
        if(old_right_boundary < RightBoundary || m_scrollers.Length == 0 )
        {
            foreach (ScrollingController sc in m_scrollers)
            {
                if(sc.enabled)
                    sc.ParalaxScrolling(psx);
            }
            return;
        }

        float lowest = float.PositiveInfinity;
        foreach (ScrollingController sc in m_scrollers)
        {
            if(sc.enabled)
            {
                float ret = sc.FillSpace(LeftBoundary, old_right_boundary);
                if (ret < lowest)
                {
                    lowest = ret;
                }
                sc.ParalaxScrolling(psx);
            }
        }
        // The smallest filled edge becomes the new limit, so the next fill starts when the view
        // passes the shortest scroller's edge.
        RightBoundary = lowest;
    }

    void LoadScrollers()
    {
        m_scrollers = this.gameObject.GetComponents<ScrollingController>();
    }

    public void StartGame(uint Session, GameStates old_state, GameStates new_state)
    {
        GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
        m_camera_controller = go.GetComponent<CameraController>();
        if (new_state == GameStates.kStateNewGame)
        {
            LeftBoundary = -m_left_boundary;
            // Equal boundaries make the first scroll pass fill the view.
            RightBoundary = LeftBoundary;
            LoadScrollers();
            foreach (ScrollingController sc in m_scrollers)
            {
                if(sc.enabled)
                    sc.StartGame(LeftBoundary - float.Epsilon, m_camera_controller.GetTargetPosition());
            }
        }

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        m_main_actor = player.GetComponent<ActorController>();
    }
}
