/*
 * Turns the AI toward "ActionTargetGO" on the horizontal plane, then triggers the body's
 * PawnWeapon, returning FAILURE when no target is stored.
 */
using RAIN.Action;
using RAIN.Core;
using UnityEngine;


[RAINAction]
public class PawnShoot : RAINAction
{
    public PawnShoot ()
    {
        actionName = "PawnShoot";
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
                GameObject actionTargetGO = ai.WorkingMemory.GetItem<GameObject>("ActionTargetGO");
                if (null != actionTargetGO)
                {
                    // Atan2(dx, dz) gives the yaw from world +Z toward +X, which matches Unity's Y
                    // rotation; for example, a target directly along +X gives atan2(1, 0) = 90
                    // degrees.
                    float rotY = Mathf.Atan2(actionTargetGO.transform.position.x - ai.Body.transform.position.x, actionTargetGO.transform.position.z - ai.Body.transform.position.z);
                    ai.Kinematic.Orientation = new Vector3(0, Mathf.Rad2Deg * rotY, 0);

                    // SUCCESS follows directly after calling Action in the same tick, so the
                    // result does not depend on what the weapon does with the call.
                    ai.Body.GetComponent<TorvaVia.PawnWeapon>().Action();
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
