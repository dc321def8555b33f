/*
 * An actor that can be picked up; OnCollect receives the collecting actor and does nothing by
 * default.
 */
using UnityEngine;

public class iCollectable : iActor
{
    public virtual void OnCollect(ActorController by_actor)
    {

    }
}
