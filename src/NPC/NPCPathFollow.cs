using System.Collections;
using UnityEngine;

namespace NPC
{
    //Walks a hub NPC along its chain of NpcNodes: at each node it visits it, then waits and goes on at the node's speed
    //(a node's moveSpeed is the pace to the next node; Still or stopHere ends the walk, as does talking, which sets Still).
    public class NPCPathFollow : MonoBehaviour
    {
        public Animator animator;
        public NpcNode startNode;
        public float walkSpeed = 2f;
        public float runSpeed = 5f;
        public float arriveDistance = 0.1f;

        [HideInInspector]
        public MoveSpeed curMoveSpeed = MoveSpeed.Still;

        private NpcNode targetNode;
        private bool waiting;

        private void Start()
        {
            if (animator == null)
                animator = GetComponentInChildren<Animator>();
            SetAnim();
            //The NPC stands on its start node: it leaves it as the node says
            if (startNode != null)
            {
                targetNode = startNode.NextNode();
                if (!startNode.stopHere && targetNode != null)
                    StartCoroutine(GoOn(startNode.timeTillNextNode, startNode.moveSpeed));
            }
        }

        private void Update()
        {
            if (targetNode == null || curMoveSpeed == MoveSpeed.Still || waiting)
                return;

            Vector3 target = targetNode.transform.position;
            target.y = transform.position.y;
            float speed = curMoveSpeed == MoveSpeed.Run ? runSpeed : walkSpeed;
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            if (target - transform.position != Vector3.zero)
                transform.rotation = Quaternion.LookRotation(target - transform.position);

            if (Vector3.Distance(transform.position, target) <= arriveDistance)
                Arrive(targetNode);
        }

        private void Arrive(NpcNode node)
        {
            curMoveSpeed = MoveSpeed.Still;
            SetAnim();
            node.Visit(this);

            targetNode = node.NextNode();
            if (!node.stopHere && targetNode != null)
                StartCoroutine(GoOn(node.timeTillNextNode, node.moveSpeed));
        }

        //The NPC holds the pace it goes on at while it waits, so talking in the meantime (which sets Still) still ends the walk
        private IEnumerator GoOn(float wait, MoveSpeed speed)
        {
            curMoveSpeed = speed;
            waiting = true;
            yield return new WaitForSeconds(wait);
            waiting = false;
            SetAnim();
        }

        private void SetAnim()
        {
            if (animator == null)
                return;
            animator.SetBool("isWalking", curMoveSpeed == MoveSpeed.Walk);
            animator.SetBool("isRunning", curMoveSpeed == MoveSpeed.Run);
        }
    }
}
