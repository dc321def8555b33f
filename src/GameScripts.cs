/*
 * Holds scene-wide lookups: Awake stores the instance and resolves layer indices by name, and
 * GetCamera caches the main camera's CameraController, looking it up again lazily while it is
 * null.
 */
using UnityEngine;

public class GameScripts : MonoBehaviour {

	public static GameScripts Instance { get; private set; }

	public static CameraController gCamera = null;

	public static CameraController GetCamera()
	{
		if(gCamera ==null )
		{
			gCamera =Instance.FindCamera();
		}
		return gCamera;
	}
	
	/// <summary>
	/// These hold layer indices that are compared with GameObject.layer, not bit masks; NameToLayer
	/// gives -1 for an unknown name.
	/// </summary>
	public static int EnvCollisionMask;
	public static int ActorCollisionMask;
	public static int ProjectileCollisionMask;
	public static int CollectablesCollisionMask;
	
	void Awake()
	{
		Instance = this;
		EnvCollisionMask = LayerMask.NameToLayer("EnvCollision");
		ActorCollisionMask = LayerMask.NameToLayer("Actor");
		ProjectileCollisionMask = LayerMask.NameToLayer("Projectile");
		CollectablesCollisionMask = LayerMask.NameToLayer("Collectable");
	}
	
	// Use this for initialization
	void Start () 
	{
		gCamera =FindCamera();			
	}
	
	public CameraController FindCamera()
	{
		GameObject cam = GameObject.FindGameObjectWithTag("MainCamera");
		if(cam != null)
		{
			return cam.GetComponent<CameraController>();
		}
		return null;
	}
}
