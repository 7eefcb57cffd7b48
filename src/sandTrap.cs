/*
 * Keeps the object at full size for LifeTime seconds, shrinks it to near zero over ShrinkTime,
 * then destroys it.
 */
using UnityEngine;
using System.Collections;

public class sandTrap : MonoBehaviour {

    public float LifeTime;
    public float ShrinkTime;

    Vector3 oldScale;

    void Start()
    {
        oldScale = gameObject.transform.localScale;

        StartCoroutine(sandShrink());
    }


    IEnumerator sandShrink()
    {
        float timeSoFar = 0;

        yield return new WaitForSeconds(LifeTime);

        while(timeSoFar < ShrinkTime)
        {
            gameObject.transform.localScale = Vector3.Lerp(oldScale, new Vector3(0.01f, 0.01f, 0.01f), timeSoFar / ShrinkTime);
            yield return null;
            // The time advances after the yield, so the first frame uses t=0 and t never reaches 1
            // before Destroy.
            timeSoFar += Time.deltaTime;
        }

        Destroy(gameObject);
    }

}
