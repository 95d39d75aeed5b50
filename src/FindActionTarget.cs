/*
 * Scans a sphere of radius "ActionRadius" around the AI for colliders whose tag equals
 * "ActionTargetTag", and stores the first match as "ActionTargetGO". FindActionTargetTag supplies
 * the tag, and MoveToTargetGO and PawnShoot read the stored target.
 */
using RAIN.Action;
using RAIN.Core;
using UnityEngine;

[RAINAction]
public class FindActionTarget : RAINAction
{
    public FindActionTarget()
    {
        actionName = "FindActionTarget";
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
                string targetTag = ai.WorkingMemory.GetItem<string>("ActionTargetTag");
                float radius = ai.WorkingMemory.GetItem<float>("ActionRadius");

                // The loop takes the first tagged collider in the returned array and never
                // compares distances, so the chosen target need not be the nearest one.
                Collider[] cols = Physics.OverlapSphere(ai.Kinematic.Position, radius);
                foreach (Collider col in cols)
                {
                    // Unity's bool conversion is false for destroyed colliders as well as null
                    // ones, so both are skipped.
                    if (!col)
                        continue;

                    if (targetTag == col.tag)
                    {
                        ai.WorkingMemory.SetItem<GameObject>("ActionTargetGO", col.gameObject);
                        return RAINAction.ActionResult.SUCCESS;
                    }
                }
                // When nothing in range carries the tag, the previous "ActionTargetGO" is left in
                // memory unchanged.
                return ActionResult.FAILURE;
            }
        }

        return RAINAction.ActionResult.ERROR;
    }

    public override void Stop(RAIN.Core.AI ai)
    {
        base.Stop(ai);
    }
}
