using UnityEngine;

public class ActorEnemyDebreeHandler : iDebreeHandler
{
    private DifficultyDescriptor m_difficulty;
    private ActorController m_controller;
    private DifficultyDescriptor m_diff;

    protected override void Awake()
    {
        base.Awake();
		m_difficulty = GetComponent<DifficultyDescriptor>();
        m_controller = GetComponent<ActorController>();
        m_diff = GetComponent<DifficultyDescriptor>();
        dbg.assert(m_controller != null, "Component attached to random stuff!");
    }

    public override Object HandleNewDebree(GameObject o, Vector3 position, Quaternion rotation)
    {
		if (o.layer == GameScripts.CollectablesCollisionMask)
		{
            int xp_drop = m_diff != null ? m_diff.GetXpDrop() : 0;
            if (xp_drop > 0)
            {
                Object ret = base.HandleNewDebree(o, position, rotation);

                GameObject TempObj = ret as GameObject;
                ActorXpCollectable c = TempObj.GetComponent<ActorXpCollectable>();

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
