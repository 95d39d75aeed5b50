/*
 * Picks the tag that this AI's actions aim at and stores it under "ActionTargetTag" for
 * FindActionTarget. A Priest targets its own tag, a body tagged "Enemy" targets "PlayerTeam", and
 * any other body targets "Enemy".
 */
using UnityEngine;

using RAIN.Action;
using RAIN.Core;

[RAINAction]
public class FindActionTargetTag : RAINAction
{
    public FindActionTargetTag()
    {
        actionName = "FindActionTargetTag";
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
                string selfTag = ai.Body.gameObject.tag;
                // Needs a CharacterPawn on the body, because the class is checked before the tag.
                TorvaVia.CharacterSystemManager.ECharacterClass charClass = ai.Body.GetComponent<TorvaVia.CharacterPawn>().CharacterClassEnum;
                switch (charClass)
                {
                    case TorvaVia.CharacterSystemManager.ECharacterClass.Priest:
                        {
                            // For example, a Priest tagged "Enemy" stores "Enemy", so it seeks
                            // allies on its own side rather than opponents.
                            ai.WorkingMemory.SetItem<string>("ActionTargetTag", selfTag);
                            return RAINAction.ActionResult.SUCCESS;
                        }
                }

                // Any tag other than "Enemy" falls to the else branch and targets "Enemy",
                // including "PlayerTeam" and an untagged body.
                if ("Enemy" == selfTag)
                {
                    ai.WorkingMemory.SetItem<string>("ActionTargetTag", "PlayerTeam");
                    return RAINAction.ActionResult.SUCCESS;
                }
                else
                {
                    ai.WorkingMemory.SetItem<string>("ActionTargetTag", "Enemy");
                    return RAINAction.ActionResult.SUCCESS;
                }
            }
        }

        // Only a missing manager or a state other than Playing reaches this point; every other
        // path returns SUCCESS.
        return RAINAction.ActionResult.ERROR;
    }

    public override void Stop(RAIN.Core.AI ai)
    {
        base.Stop(ai);
    }
}
