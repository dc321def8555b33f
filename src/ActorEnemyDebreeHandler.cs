/*
 * Routes debris spawned for an enemy through the base handler, but treats pickups on the
 * collectables layer specially: they appear only when the difficulty settings yield a positive XP
 * drop, and each spawned pickup is tagged with this actor's player id and that amount.
 */
using UnityEngine;

public class ActorEnemyDebreeHandler : iDebreeHandler
{
    private DifficultyDescriptor m_difficulty;
    private ActorController m_controller;

    protected override void Awake()
    {
        base.Awake();
		m_difficulty = GetComponent<DifficultyDescriptor>();
        m_controller = GetComponent<ActorController>();
        dbg.assert(m_controller != null, "Component attached to random stuff!");
    }

    public override Object HandleNewDebree(GameObject o, Vector3 position, Quaternion rotation)
    {
		if (o.layer == GameScripts.CollectablesCollisionMask)
		{
            // Without a DifficultyDescriptor the drop is 0, so no collectable is created and null
            // is returned.
            int xp_drop = m_difficulty != null ? m_difficulty.GetXpDrop() : 0;
            if (xp_drop > 0)
            {
                Object ret = base.HandleNewDebree(o, position, rotation);

                ActorXpCollectable c = (ret as GameObject).GetComponent<ActorXpCollectable>();

                if (c != null && (m_difficulty!=null))
                {
                    c.Setup(m_controller.iPlayerId, xp_drop);
                }

                return ret;
            } else
				return null;
		} else
        return base.HandleNewDebree(o, position, rotation);
    }
}
