// Stand-in for RAIN AI: the AI an AIRig drives, with its working memory, kinematic and motor.
using System.Collections.Generic;
using UnityEngine;

namespace RAIN.Core
{
    public class AI
    {
        public GameObject Body;
        public WorkingMemory WorkingMemory = new WorkingMemory();
        public Kinematic Kinematic;
        public Motor Motor;

        public AI(GameObject theBody)
        {
            Body = theBody;
            Kinematic = new Kinematic(theBody);
            Motor = new Motor(theBody);
        }
    }

    public class WorkingMemory
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();

        public T GetItem<T>(string theName)
        {
            object value;
            if (items.TryGetValue(theName, out value) && value is T)
            {
                return (T)value;
            }
            return default(T);
        }

        public void SetItem<T>(string theName, T theValue)
        {
            items[theName] = theValue;
        }
    }

    public class Kinematic
    {
        private readonly GameObject body;

        public Kinematic(GameObject theBody)
        {
            body = theBody;
        }

        public Vector3 Position
        {
            get { return body.transform.position; }
        }

        /// <summary>
        /// Euler angles in degrees.
        /// </summary>
        public Vector3 Orientation
        {
            set { body.transform.eulerAngles = value; }
        }
    }

    public class MoveLookTarget
    {
        public Vector3 VectorTarget;
    }

    public class Motor
    {
        private readonly GameObject body;

        public MoveLookTarget MoveTarget = new MoveLookTarget();
        public MoveLookTarget FaceTarget = new MoveLookTarget();
        /// <summary>
        /// Units per second.
        /// </summary>
        public float Speed = 2f;

        public Motor(GameObject theBody)
        {
            body = theBody;
        }

        /// <summary>
        /// Steps the body toward MoveTarget by Speed * deltaTime, stopping on it rather than past it.
        /// </summary>
        public void Move()
        {
            Vector3 offset = MoveTarget.VectorTarget - body.transform.position;
            float step = Speed * Time.deltaTime;
            if (offset.magnitude > step)
            {
                offset = offset.normalized * step;
            }

            CharacterController controller = body.GetComponent<CharacterController>();
            if (null != controller)
            {
                controller.Move(offset);
            }
            else
            {
                body.transform.position += offset;
            }
        }

        /// <summary>
        /// Turns the body about Y so its forward points at FaceTarget.
        /// </summary>
        public void Face()
        {
            Vector3 offset = FaceTarget.VectorTarget - body.transform.position;
            if (0f == offset.x && 0f == offset.z)
            {
                return;
            }
            Vector3 euler = body.transform.eulerAngles;
            euler.y = Mathf.Atan2(offset.x, offset.z) * Mathf.Rad2Deg;
            body.transform.eulerAngles = euler;
        }
    }
}
