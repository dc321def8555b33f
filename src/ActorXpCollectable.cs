/*
 * XP pickup that, when collected by an actor whose player id differs from the one set by Setup,
 * adds its XP to the current level if any and to the player, and shows a "+xp" text and halo. It
 * then purges itself or just disables itself, depending on whether EnableAllAnimations returns 0.
 */
using UnityEngine;

public class ActorXpCollectable : iCollectable
{
	private int m_xp_drop;
	private int m_player_id = int.MinValue;

	protected override void Awake()
	{

	}

	public override void OnCollect(ActorController by_actor)
	{
		base.OnCollect(by_actor);
		if (m_player_id != by_actor.iPlayerId)
			Collect();

	}

	public void Collect() {
        CollectXp();
        bool success = this.EnableAllAnimations() == 0;
        if (success)
            StateController.Purge(gameObject);
        else
            enabled = false;
	}

	public void Setup(int player_id, int xp) {
		m_player_id = player_id;
		m_xp_drop = xp;
	}

	public void OnSessionDestroy() {

	}

    public void CollectXp()
    {
		if (m_xp_drop == 0)
            return;

        DisplayVisuals();
        LevelDescription level = SingletonController<GameController>.Instance.GetLevel();
        if (level != null)
            level.AddXp(m_xp_drop);
        SingletonController<GameController>.Instance.GetPlayer().AddXp(m_xp_drop);
    }

    public void OnSessionAbort()
    {
        // Zeroing the amount makes a later CollectXp return before showing visuals or adding XP.
        m_xp_drop = 0;
    }

    private void DisplayVisuals()
    {
        SingletonController<VFXManager>.Instance.CreateSceneText("+" + m_xp_drop.ToString(), gameObject.transform.position);
        SingletonController<VFXManager>.Instance.CreateHalo(gameObject.transform.position);
    }
}
