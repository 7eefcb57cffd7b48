/*
 * Marks one waypoint in a chain that an NPCPathFollow walks, where each node links to the next.
 * Visiting a node can fire an animator trigger and advance a cutscene controller, either at once
 * or through its delayed call with timeTillNextNode.
 */
using UnityEngine;

namespace NPC
{
    public class NpcNode : MonoBehaviour
    {
        public float timeTillNextNode;
        [SerializeField]private NpcNode nextNode;
        public bool stopHere;
        public string animToTrigger = string.Empty;
        public MoveSpeed moveSpeed = MoveSpeed.Still;
        public Cutscene.CutsceneController controllerToNotify = null;

        public Color nodeColor = Color.magenta;
        public float nodeSize = .5f;

        public NpcNode NextNode()
        {
            return nextNode;
        }

        public void Visit(NPCPathFollow follower)
        {
            // Both locomotion bools are cleared before the trigger fires, so the follower leaves
            // its walk or run state.
            if (animToTrigger.Length > 0)
            {
                follower.animator.SetBool("isRunning", false);
                follower.animator.SetBool("isWalking", false);
                follower.animator.SetTrigger(animToTrigger);
            }
            if (controllerToNotify)
            {
                // Only an exact zero takes the immediate path. Any other value, negative included,
                // goes to DelayedNextEvent.
                if (timeTillNextNode == 0)
                    controllerToNotify.NextEvent(0);
                else
                    controllerToNotify.DelayedNextEvent(timeTillNextNode);
            }
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = nodeColor;
            Gizmos.DrawSphere(transform.position, nodeSize);
            // The last node in a chain draws only its sphere.
            if (nextNode)
                Gizmos.DrawLine(transform.position, nextNode.transform.position);
        }
    }
}
