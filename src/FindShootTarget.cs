/*
 * Chooses an action target by class and stores it as "ActionTargetGO". A Priest gets the first
 * PlayerTeam member, and every other class gets an object found by the "Enemy" tag. Unlike
 * FindActionTarget, distance plays no part in the choice.
 */
using UnityEngine;

using RAIN.Action;
using RAIN.Core;

[RAINAction]
public class FindShootTarget : RAINAction
{
    public FindShootTarget()
    {
        actionName = "FindShootTarget";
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
                GameObject actTarGO = null;
                TorvaVia.CharacterSystemManager.ECharacterClass charClass = ai.Body.GetComponent<TorvaVia.CharacterPawn>().CharacterClassEnum;
                switch (charClass)
                {
                    case TorvaVia.CharacterSystemManager.ECharacterClass.Priest:
                        {
                            // Priests aim at the same object that FindPlayer stores as "PlayerGO".
                            actTarGO = TorvaVia.GameplayManager.instance.PlayerTeam[0];
                            break;
                        }
                    default:
                        {
                            // FindGameObjectWithTag returns one active object with that tag, or
                            // null when none exists, which leads to FAILURE below; nothing here
                            // picks which enemy that object is.
                            actTarGO = GameObject.FindGameObjectWithTag("Enemy");
                            break;
                        }
                }

                if (null != actTarGO)
                {
                    ai.WorkingMemory.SetItem<GameObject>("ActionTargetGO", actTarGO);
                    return RAINAction.ActionResult.SUCCESS;
                }
                // On FAILURE, any earlier "ActionTargetGO" remains in working memory.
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
