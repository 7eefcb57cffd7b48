/*
 * Moves a hazard along its own forward axis, and turns it by a random yaw whenever it keeps
 * touching a layer 9 collider. The shared moving flag controls motion. Non-orb instances set it
 * themselves after waitTimer seconds. Orb instances sit still until the public coastal methods are
 * called from outside; those methods start and stop motion, restore the pose saved in Start, and
 * switch the particle effect. disspate shuts the particle effects and damage collider off and
 * zeroes Speed.
 */
using UnityEngine;
using ParticlePlayground;
using System.Collections;

public class dustDevil : MonoBehaviour {

    public float waitTimer;
    public float Speed;

    public bool isOrb;

    public GameObject mainEffect;

    public GameObject dustTrail;

    public GameObject damageZone;

    bool moving;

    Vector3 startingPos;

    Quaternion startingRot;



	void Start () {
        // The spawn pose is saved here so that coastalOrbPosRes can put the orb back later.
        startingPos = gameObject.transform.position;
        startingRot = gameObject.transform.rotation;

        // Orbs skip the timer and wait for coastalOrbMove instead.
        if (!isOrb)
        {
            StartCoroutine(waitTime());
        }
	}


	void Update () {

        if (moving)
        {
            // The factor 59 makes Speed work as a per-frame step at about 59 fps. For example,
            // Speed 0.1 with deltaTime 1/59 moves the object 0.1 units each frame.
            this.transform.position += Speed * this.transform.forward * Time.deltaTime * 59;
        }
	}



    void OnCollisionStay(Collision other)
    {

        if(other.gameObject.layer == 9)
        {
            // The integer Random.Range excludes its maximum, so 0 to 359 degrees are added to the
            // current yaw. This runs on every physics step while contact lasts.
            this.transform.Rotate(new Vector3(0, UnityEngine.Random.Range(0, 360), 0));
        }

    }



    IEnumerator waitTime()
    {
        yield return new WaitForSeconds(waitTimer);
        moving = true;
    }













    //COASTAL CABAL STUFF FROM HERE -----------------
    //FOR BOSS TWO ------------------------------

    public void coastalOrbMove()
    {
        moving = true;
    }

    public void coastalOrbReset()
    {
        moving = false;
        // Stops motion and the sphere sound but keeps the current position; coastalOrbPosRes does
        // the restoring.
        AudioHQ.instance.Stop_SX_Boss_Adjudicator_Sphere(gameObject);
    }

    public void coastalOrbPosRes()
    {
        gameObject.transform.position = startingPos;
        gameObject.transform.rotation = startingRot;
    }

	
    public void coastalOrbClean()
    {
        // coastalOrbRefresh turns both of these settings back on.
        mainEffect.GetComponent<PlaygroundParticlesC>().loop = false;
        mainEffect.GetComponent<PlaygroundParticlesC>().emit = false;
    }

    public void coastalOrbRefresh()
    {
        mainEffect.GetComponent<PlaygroundParticlesC>().loop = true;
        mainEffect.GetComponent<PlaygroundParticlesC>().emit = true;
    }







    //--------------BOSS THREE------------------

    public void disspate()
    {
        mainEffect.GetComponent<PlaygroundParticlesC>().clearParticlesOnEmissionStop = true;
        mainEffect.GetComponent<PlaygroundParticlesC>().loop = false;
        mainEffect.GetComponent<PlaygroundParticlesC>().emit = false;

        dustTrail.GetComponent<PlaygroundParticlesC>().clearParticlesOnEmissionStop = true;
        dustTrail.GetComponent<PlaygroundParticlesC>().loop = false;
        dustTrail.GetComponent<PlaygroundParticlesC>().emit = false;

        damageZone.GetComponent<CapsuleCollider>().enabled = false;

        // Zero speed stops the movement in Update even though moving stays true.
        Speed = 0f;
    }

}
