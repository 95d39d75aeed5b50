/*
 * Reuses MoveToTargetGO's path following, but walks toward "PlayerGO" and stops at a fixed 0.8
 * units instead of reading "ActionDistance".
 */
using RAIN.Action;
using RAIN.Core;
using UnityEngine;

using ProD;


[RAINAction]
public class MoveToPlayer : MoveToTargetGO
{
    public MoveToPlayer()
    {
        actionName = "MoveToPlayer";
        // Clears the inherited path cache so that the first UpdateMove searches at once, repeating
        // what the base constructor already set.
        fastestPath = null;
        LastFindPassTime = Time.time;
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
                float actionDis = 0.8f;
                GameObject targetGO = ai.WorkingMemory.GetItem<GameObject>("PlayerGO");
                return UpdateMove(ai, actionDis, targetGO);
            }
        }

        return RAINAction.ActionResult.ERROR;
    }

    public override void Stop(RAIN.Core.AI ai)
    {
        base.Stop(ai);
    }
}
