/*
 * Extension that spawns an effect at this object's position and rotation through VFXManager.
 */
using UnityEngine;

static public class VFXExtensions
{
	public static UnityEngine.Object InstantiateVFX(this GameObject original,GameObject Prefab)
	{
		return SingletonController<VFXManager>.Instance.CreateEffect(Prefab,original.transform.position,original.transform.rotation);
	}
}
