/*
 * Behaviour-tree action that measures the straight-line distance from the AI's kinematic position
 * to the GameObject stored under "PlayerGO" and writes it to "PlayerDis" in working memory. It
 * relies on an earlier action such as FindPlayer having filled "PlayerGO".
 */
using RAIN.Action;
using RAIN.Core;
using UnityEngine;


[RAINAction]
public class CalculatePlayerDis : RAINAction
{
    public CalculatePlayerDis()
    {
        actionName = "CalculatePlayerDis";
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
                GameObject PlayerGO = ai.WorkingMemory.GetItem<GameObject>("PlayerGO");
                // FAILURE here means the game is running but no player object is stored yet; ERROR
                // below covers a missing manager or a state other than Playing.
                if (null != PlayerGO)
                {
                    float distance = Vector3.Distance(ai.Kinematic.Position, PlayerGO.transform.position);
                    ai.WorkingMemory.SetItem<float>("PlayerDis", distance);
                    return RAINAction.ActionResult.SUCCESS;
                }
                return RAINAction.ActionResult.FAILURE;
            }
        }

        return RAINAction.ActionResult.ERROR;
    }

    public override void Stop(RAIN.Core.AI ai)
    {
        base.Stop(ai);
    }
}
