/*
 * Writes a per-class range in world units under "ActionDistance". MoveToTargetGO reads it as the
 * distance at which it stops approaching its target: Warrior 0.5, Archer 3.0, Mage 2.0, Priest
 * 1.5.
 */
using RAIN.Action;
using RAIN.Core;
using UnityEngine;

[RAINAction]
public class GetActionDistance : RAINAction
{
    public GetActionDistance()
    {
        actionName = "GetActionDistance";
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
                TorvaVia.CharacterPawn charPawn = ai.Body.GetComponent<TorvaVia.CharacterPawn>();
                // Without a CharacterPawn the action returns ERROR and leaves the previous
                // "ActionDistance" in place.
                if (null != charPawn)
                {
                    // The 0.5 default also covers any class that the switch does not list, so such
                    // a pawn closes in as near as a Warrior.
                    float actionDis = 0.5f;
                    switch (charPawn.CharacterClassEnum)
                    {
                        case TorvaVia.CharacterSystemManager.ECharacterClass.Warrior: actionDis = 0.5f; break;
                        case TorvaVia.CharacterSystemManager.ECharacterClass.Archer: actionDis = 3.0f; break;
                        case TorvaVia.CharacterSystemManager.ECharacterClass.Mage: actionDis = 2.0f; break;
                        case TorvaVia.CharacterSystemManager.ECharacterClass.Priest: actionDis = 1.5f; break;
                    }
                    // For example, an Archer stores 3.0, so MoveToTargetGO returns SUCCESS once
                    // the target is 2.9 units away.
                    ai.WorkingMemory.SetItem<float>("ActionDistance", actionDis);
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
