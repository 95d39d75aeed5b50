/*
 * Copies the FireRate of the body's PawnWeapon launcher into "ActionTime", so the behaviour tree
 * can read it as a working-memory value.
 */
using RAIN.Action;
using RAIN.Core;
using UnityEngine;

[RAINAction]
public class GetActionTime : RAINAction
{
    public GetActionTime()
    {
        actionName = "GetActionTime";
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
                // Needs a PawnWeapon with a WeaponLauncher on the body; the value is read afresh
                // on each run, so a changed FireRate appears the next time this action executes.
                ai.WorkingMemory.SetItem<float>("ActionTime", ai.Body.GetComponent<TorvaVia.PawnWeapon>().WeaponLauncher.FireRate);
                return RAINAction.ActionResult.SUCCESS;
            }
        }

        return RAINAction.ActionResult.ERROR;
    }

    public override void Stop(RAIN.Core.AI ai)
    {
        base.Stop(ai);
    }
}
