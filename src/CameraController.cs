using UnityEngine;

/**

 * <summary>
 * Класс описывает управление движением камеры
 * Камера следует за персонажем.
 * </summary>
 */
public class CameraController : MonoBehaviour
{
	// дистанция до персонажа
	public float CameraDistance;
	// дистанция до точки куда смотрит персонаж
	public float ForwardDistance;
	// насколько тормозить движение камеры
	public float SpeedToDistance;
	// насколько ускорить движение если растстояние до цели растет
	public float ForwardDistanceCurve;
	// смещение камеры для позади расположения персонажа
	private Vector3 m_current_offset;
	// трансформ персонажа
	private Transform m_PlayerTransform;
	// финальная позиция камеры
	private Vector3 m_camera_final_position;
	// фиксированная позиция камеры в FixedUpdate
	private Vector3 m_fixed_position;
	// камера для тряски
	private CameraShakeAnim m_shake_controller;
	// интерполятор для сдвига камеры
	private PositionInterpolator m_interpolator;

	public tcOnView OnEnterView;
	public tcOnView OnExitView;


	public static CameraController Instance
	{
		get;
		private set;
	}

	/*
	 * Возвращает абсолютные координаты, ту куда смотрит камера
	 */
	public Vector3 GetTargetPosition()
	{
		return m_camera_final_position;
	}

	/*
	 * Заставляет камеру трясти. 
	 * После окончания возвращается в нормальное состояние
	 */
	public void ShakeCamera()
	{
		if (m_shake_controller != null && m_shake_controller.enabled == false)
		{
			m_shake_controller.enabled = true;
		}
	}

	void Awake()
	{
		Instance = this;
		
		DontDestroyOnLoad(this);
		CameraDistance = Mathf.Abs(CameraDistance);

		m_current_offset = new Vector3(0, 0, 0);

		m_interpolator = new PositionInterpolator(gameObject.transform);

		float vert_extent = Camera.main.orthographicSize;
		float horz_extent = Camera.main.aspect * vert_extent;
		
		BoxCollider2D view_collider = gameObject.GetComponent<BoxCollider2D>();		
		if(view_collider != null)
		{
			view_collider.size = new Vector2(horz_extent, vert_extent) * 2;
		}

		dli.init(ref OnEnterView);
		dli.init(ref OnExitView);

		m_shake_controller = GetComponent<CameraShakeAnim>();
	}

	void Start ()
	{
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		m_PlayerTransform = player.transform;

		float world_height = EnviromentController.Instance.WorldHeight * 0.5f;

		// выставляем камеру по максимальной высоте
		if(Camera.main.orthographicSize > world_height)
		{
			Camera.main.orthographicSize = world_height;
		}

		m_fixed_position = m_PlayerTransform.position;
		PerformUpdate(0);
	}

	void FixedUpdate ()
	{
		PerformUpdate(TimeExtension.gameDelta);

		// изменяем позицию камеры
		m_interpolator.setFixed(MoveCameraToPosition(m_PlayerTransform.position, false, 0));
	}

	void Update()
	{
		if(m_shake_controller != null && m_shake_controller.enabled == true)
		{
			m_interpolator.update(m_shake_controller.GetOffset());
		}
		else
		{	
			m_interpolator.update();
		}
	}

	private void PerformUpdate(float delta_time)
	{
		m_fixed_position = m_PlayerTransform.position;
		m_camera_final_position = MoveCameraToPosition(m_fixed_position, true, delta_time);
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.gameObject.layer == GameScripts.ActorCollisionMask)
		{
			ActorController actor = col.gameObject.GetComponent<ActorController>();
			if(actor != null)
			{
				OnEnterView(actor);
			}
		}
	}

	void OnTriggerExit2D(Collider2D col)
	{
		if(col.gameObject.layer == GameScripts.ActorCollisionMask)
		{
			ActorController actor = col.gameObject.GetComponent<ActorController>();
			if(actor != null)
			{
				OnExitView(actor);
			}
		}
	}

	/*
	 * Функция которая отвечает за позицию камеры
	 */
	private Vector3 MoveCameraToPosition(Vector3 pos, bool with_offset, float time)
	{
		float vert_extent = Camera.main.orthographicSize;
		float horz_extent = Camera.main.aspect * vert_extent;


		float world_height = EnviromentController.Instance.WorldHeight * 0.5f;
		float 	left_boundary = EnviromentController.Instance.LeftBoundary;

		Vector3 offset;

		if(with_offset == true)
		{
			offset = m_PlayerTransform.transform.rotation*Vector3.right;
			offset = offset * Mathf.Pow(Mathf.Abs(offset.x), ForwardDistanceCurve) * ForwardDistance;
			offset = ComputeOffset(offset, time);
			m_current_offset = offset;
		}
		else
		{
			offset = m_current_offset;
		}
	
		// определяем общее смещение
		pos.x += offset.x;

		// проверяем верхнюю границу
		if(pos.y + vert_extent > world_height)
			pos.y = world_height - vert_extent;

		// проверяем нижную границу
		if(pos.y - vert_extent < - world_height)
			pos.y = vert_extent - world_height;

		
		// проверяем левую границу		
		if(pos.x - horz_extent < left_boundary)
			pos.x = left_boundary + horz_extent;
			
		// изменяем позицию с учетом дистанции
		pos.z -= CameraDistance;

		return pos;
	}

	/*
	 * Вычисляет смещение камеры не дальше чем нужно
	 */
	private Vector3 ComputeOffset(Vector3 v, float time)
	{
		return Vector3.MoveTowards(m_current_offset, v, SpeedToDistance * time);
	}

	void StartGame()
	{
	}
}
