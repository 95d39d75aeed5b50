// Stand-in for RAIN AI: the base class of custom behaviour-tree actions and its attribute.
using System;

namespace RAIN.Action
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RAINActionAttribute : Attribute
    {
    }

    public class RAINAction
    {
        public enum ActionResult
        {
            SUCCESS,
            FAILURE,
            RUNNING,
            ERROR
        }

        public string actionName;

        public virtual void Start(RAIN.Core.AI ai)
        {
        }

        public virtual ActionResult Execute(RAIN.Core.AI ai)
        {
            return ActionResult.SUCCESS;
        }

        public virtual void Stop(RAIN.Core.AI ai)
        {
        }
    }
}
