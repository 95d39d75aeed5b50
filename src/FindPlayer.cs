/*
 * Stores the first entry of the gameplay manager's PlayerTeam array as "PlayerGO", which
 * CalculatePlayerDis and MoveToPlayer read as the player to measure against and walk to.
 */
using RAIN.Action;
using RAIN.Core;
using UnityEngine;


[RAINAction]
public class FindPlayer : RAINAction
{
    public FindPlayer()
    {
        actionName = "Find Player";
    }

    public override void Start(RAIN.Core.AI ai)
    {
        base.Start(ai);
    }

    public override ActionResult Execute(RAIN.Core.AI ai)
    {
        if (null != TorvaVia.GameplayManager.instance)
        {
            if (TorvaVia.GameplayManager.instance.GameplayStateEnum == TorvaVia.GameplayManager.EGameplayeState.Playing)
            {
                // An empty team array falls through to ERROR, the same result as a missing manager
                // or a state other than Playing.
                if (0 < TorvaVia.GameplayManager.instance.PlayerTeam.Length)
                {
                    ai.WorkingMemory.SetItem<GameObject>("PlayerGO", TorvaVia.GameplayManager.instance.PlayerTeam[0]);
                    return RAINAction.ActionResult.SUCCESS;
                }
            }
        }

        return RAINAction.ActionResult.ERROR;
    }

    public override void Stop(RAIN.Core.AI ai)
    {
        base.Stop(ai);
    }
}
