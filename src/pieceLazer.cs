using UnityEngine;

public class pieceLazer : MonoBehaviour {

    public GameObject nextTarget;

    public LineRenderer lazerLine;

    public CapsuleCollider lazerCollider;
	


    public void LazerCast()
    {
        //First sorting out the visual line of the lazer adapted with particles surrounding it
        Vector3 localNexTarget = nextTarget.transform.position - gameObject.transform.position;

        lazerLine.SetPosition(1, localNexTarget);

        lazerLine.enabled = true;



        //Now ranges the collider between the two end points
        //also sorts rotation
        lazerCollider.gameObject.transform.LookAt(nextTarget.transform);

        Vector3 colliderSize = nextTarget.transform.position - lazerCollider.gameObject.transform.position;

        lazerCollider.height = colliderSize.magnitude;

        lazerCollider.center = new Vector3(0, 0, lazerCollider.height / 2);

        lazerCollider.enabled = true;
    }


    public void LazerOff()
    {
        lazerLine.enabled = false;

        lazerCollider.enabled = false;
    }

}
