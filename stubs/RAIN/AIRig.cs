// Stand-in for RAIN AI: the AIRig component, holding a behaviour tree of action sequences and the design-time working memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using RAIN.Action;

namespace RAIN.Core
{
    public class AIRig : MonoBehaviour
    {
        [Serializable]
        public class Sequence
        {
            public string[] Actions;
        }

        [Serializable]
        public class MemoryItem
        {
            public string Name;
            public object Value;
        }

        /// <summary>
        /// The tree as designed: sequences tried in order, each a list of action class names.
        /// </summary>
        public List<Sequence> Sequences = new List<Sequence>();
        /// <summary>
        /// Working-memory items the AI starts with.
        /// </summary>
        public List<MemoryItem> Memory = new List<MemoryItem>();

        private AI ai;

        private List<RAINAction[]> tree;
        // Where the last tick stopped on RUNNING; -1 when no action is running.
        private int runningSequence = -1;
        private int runningAction;

        public void AddSequence(params string[] theActionClassNames)
        {
            Sequences.Add(new Sequence { Actions = theActionClassNames });
        }

        public void SetMemory<T>(string theName, T theValue)
        {
            Memory.Add(new MemoryItem { Name = theName, Value = theValue });
        }

        /// <summary>
        /// Made on first use, so a rig that was never woken (an inactive one) has its AI too.
        /// </summary>
        public AI AI
        {
            get
            {
                if (null == ai)
                {
                    ai = new AI(transform.parent.gameObject);
                    foreach (MemoryItem item in Memory)
                    {
                        ai.WorkingMemory.SetItem<object>(item.Name, item.Value);
                    }
                }
                return ai;
            }
        }

        void Awake()
        {
            tree = new List<RAINAction[]>();
            foreach (Sequence sequence in Sequences)
            {
                RAINAction[] actions = new RAINAction[sequence.Actions.Length];
                for (int i = 0; i < actions.Length; i++)
                {
                    actions[i] = (RAINAction)Activator.CreateInstance(FindActionType(sequence.Actions[i]));
                }
                tree.Add(actions);
            }
        }

        private static Type FindActionType(string theClassName)
        {
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(theClassName);
                if (null != type)
                {
                    return type;
                }
            }
            throw new ArgumentException("No RAIN action class named " + theClassName);
        }

        void Update()
        {
            int s = 0;
            int a = 0;
            bool resuming = runningSequence >= 0;
            if (resuming)
            {
                s = runningSequence;
                a = runningAction;
                runningSequence = -1;
            }

            for (; s < tree.Count; s++, a = 0)
            {
                RAINAction[] actions = tree[s];
                RAINAction.ActionResult result = RAINAction.ActionResult.SUCCESS;
                for (; a < actions.Length; a++)
                {
                    // An action resumed from RUNNING is still in its run, so it is not started again.
                    if (!resuming)
                    {
                        actions[a].Start(AI);
                    }
                    resuming = false;

                    result = actions[a].Execute(AI);
                    if (RAINAction.ActionResult.RUNNING == result)
                    {
                        runningSequence = s;
                        runningAction = a;
                        return;
                    }
                    actions[a].Stop(AI);
                    if (RAINAction.ActionResult.SUCCESS != result)
                    {
                        break;
                    }
                }

                if (RAINAction.ActionResult.SUCCESS == result)
                {
                    return;
                }
            }
        }
    }
}
