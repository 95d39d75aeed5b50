/*
 * Walks the AI toward "ActionTargetGO" over the ProD tile grid until it is within
 * "ActionDistance". UpdateMove converts world positions to cell addresses, gets a cell path from
 * the gameplay manager, pops the cells the AI has reached and steers the motor at the next one. It
 * returns RUNNING on each tick until the AI is in range. The path stack and the time of the last
 * search persist in fields, so one instance follows a path across many Execute calls.
 */
using RAIN.Action;
using RAIN.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ProD;

[RAINAction]
public class MoveToTargetGO : RAINAction
{
    /// <summary>
    /// Together with FindPathDelay, this limits path searches to about one per second while a
    /// cached path exists.
    /// </summary>
    protected float LastFindPassTime;
    protected float FindPathDelay = 1f;
    /// <summary>
    /// The top of the stack is the next waypoint; the stack is null until the first search.
    /// </summary>
    protected Stack<Cell> fastestPath;

    public MoveToTargetGO()
    {
        actionName = "MoveToTargetGO";
        fastestPath = null;
        LastFindPassTime = Time.time;
    }

    public override void Start(RAIN.Core.AI ai)
    {
        base.Start(ai);
    }

    /// <summary>
    /// Divides world x and z by the tile spacing and rounds; for example, with tileSpacingX 2, x =
    /// 5.2 gives 2.6, which rounds to 3. Grid y maps to world z.
    /// </summary>
    public Address GetAddress(Vector3 thePos)
    {
        return new Address(Mathf.RoundToInt(thePos.x / Singleton<ProDManager>.Instance.tileSpacingX),Mathf.RoundToInt(thePos.z / Singleton<ProDManager>.Instance.tileSpacingY));
    }

    public ActionResult UpdateMove(RAIN.Core.AI ai, float actionDis, GameObject targetGO)
    {               
        if(null != targetGO)
        {
            float targetDis = Vector3.Distance(ai.Kinematic.Position, targetGO.transform.position);
            if (actionDis < targetDis)
            {
                // Replanning on a timer tracks a moving target, with up to FindPathDelay seconds
                // of lag.
                if (Time.time > LastFindPassTime + FindPathDelay || null == fastestPath)
                {
                    LastFindPassTime = Time.time;
                    Address startAddress = GetAddress(ai.Kinematic.Position);
                    Address endAddress = GetAddress(targetGO.transform.position);
                    Cell startCell = TorvaVia.GameplayManager.instance.GetCurrentMap().GetCell(startAddress.x, startAddress.y);
                    Cell endCell = TorvaVia.GameplayManager.instance.GetCurrentMap().GetCell(endAddress.x, endAddress.y);

                    fastestPath = TorvaVia.GameplayManager.instance.GetPath(startCell, endCell);
                }

                Cell nextCell = null;
                Vector3 pm = Vector3.zero;
                // Pops waypoints closer than 0.1 units and stops at the first farther one, keeping
                // its offset in pm. If every cell is popped, nextCell still holds the last one, so
                // the target fallback below runs only when the path was empty from the start.
                while (fastestPath.Count > 0)
                {
                    nextCell = fastestPath.Peek();
                    // Converts the cell back to world units by scaling the world-map address by
                    // the tile spacing; y is the AI's own height, so only horizontal distance
                    // counts.
                    Address nextCellPos = TorvaVia.GameplayManager.instance.GetWorldMap().GetAddressWorldPosition(TorvaVia.GameplayManager.instance.GetCurrentMap(), new Address(nextCell.x, nextCell.y));
                    float px = Singleton<ProDManager>.Instance.tileSpacingX * nextCellPos.x;
                    float pz = Singleton<ProDManager>.Instance.tileSpacingY * nextCellPos.y;
                    Vector3 nextCellWorldPos = new Vector3(px, ai.Kinematic.Position.y, pz);
                    pm = nextCellWorldPos - ai.Kinematic.Position;
                    if(0.1f > pm.magnitude)
                    {
                        fastestPath.Pop();
                    }
                    else
                    {
                        break;
                    }
                }

                // When "CrashWithTeamMate" is set, the AI sidesteps one unit to the body's right
                // for this tick and clears the flag.
                if(ai.WorkingMemory.GetItem<bool>("CrashWithTeamMate"))
                {
                    ai.Motor.MoveTarget.VectorTarget = ai.Kinematic.Position + ai.Body.transform.right;
                    ai.Motor.FaceTarget.VectorTarget = ai.Kinematic.Position + ai.Body.transform.right;
                    ai.WorkingMemory.SetItem<bool>("CrashWithTeamMate", false);
                }
                else if (null != nextCell)
                {
                    ai.Motor.MoveTarget.VectorTarget = ai.Kinematic.Position + pm;
                    ai.Motor.FaceTarget.VectorTarget = ai.Kinematic.Position + pm;
                }
                else
                {
                    // With no waypoint, the AI heads straight for the target's position.
                    ai.Motor.MoveTarget.VectorTarget = targetGO.transform.position;
                    ai.Motor.FaceTarget.VectorTarget = targetGO.transform.position;
                }

                ai.Motor.Move();
                ai.Motor.Face();

                // RUNNING keeps the tree calling this action, so each tick re-checks the distance
                // and updates steering.
                return ActionResult.RUNNING;
            }
            // The 3D distance, height included, is within actionDis, so the action succeeds
            // without moving.
            return ActionResult.SUCCESS;
        }

        return RAINAction.ActionResult.ERROR;
    }

    public override ActionResult Execute(RAIN.Core.AI ai)
    {
        if (null != TorvaVia.GameplayManager.instance)
        {
            if (TorvaVia.GameplayManager.instance.GameplayStateEnum == TorvaVia.GameplayManager.EGameplayeState.Playing)
            {
                // For example, with "ActionDistance" 3.0 a target 4 units away yields RUNNING, and
                // one 2.9 units away yields SUCCESS.
                float actionDis = ai.WorkingMemory.GetItem<float>("ActionDistance");
                GameObject targetGO = ai.WorkingMemory.GetItem<GameObject>("ActionTargetGO");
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
