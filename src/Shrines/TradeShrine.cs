/*
 * TradeShrine exchanges runes. SelectObject passes HoldRune to GrantStatRune, runs RemoveStatRune,
 * then runs AddRune, and sets the closing dialogue to the fourth conversation entry. SquaresTest
 * spawns coloured quads above itself and slides each one toward otherPost.
 */
using UnityEngine;
using System.Collections;

using PlayerItems;

namespace Shrines
{
    public class TradeShrine : ShrineBase
    {
        private StatBonus bonus;

        public override void SelectObject()
        {
            GrantStatRune(HoldRune);
            RemoveStatRune();
            AddRune();
            endConvo = conversation[3];
        }

        public void HoldRune(StatBonus b)
        {
            bonus = b;
            // The received bonus is stored and taken out of StatBonuses; AddRune later appends it
            // back at the end of the list, so its position in the list changes.
            StatBonuses.Remove(b);
        }

        private void AddRune()
        {
            StatBonuses.Add(bonus);
        }
    }
}

public class SquaresTest : MonoBehaviour
{
    public GameObject otherPost;
    public float minSpeed;
    public float maxSpeed;
    public float spawnRate;
    public Material[] squareMaterials;
    public bool isActive = true;

    private void Start()
    {
        StartCoroutine(CubeSpawner());
    }

    private void Update()
    {
    }

    IEnumerator MoveCube(GameObject sq, float speed)
    {
        while (Vector3.Distance(sq.transform.position, otherPost.transform.position) > .5f)
        {
            // MoveTowards steps speed units per frame with no deltaTime, so travel time depends on
            // frame rate. The y value is kept, so squares move only horizontally.
            Vector3 movePos = Vector3.MoveTowards(sq.transform.position, otherPost.transform.position, speed);

            sq.transform.position = new Vector3(movePos.x, sq.transform.position.y, movePos.z);

            yield return null;
        }

        Destroy(sq);
        yield return null;
    }

    IEnumerator CubeSpawner()
    {
        // isActive is read only at the top of the loop, so clearing it stops spawning only after
        // the current spawnRate wait.
        while (isActive)
        {
            var square = GameObject.CreatePrimitive(PrimitiveType.Quad);
            // Removing the collider keeps the quads from hitting other objects.
            Destroy(square.GetComponent<Collider>());
            square.GetComponent<Renderer>().material = squareMaterials[Random.Range(0, squareMaterials.Length)];
            square.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

            Vector3 randPos = new Vector3(transform.position.x, transform.position.y + Random.Range(.75f, 1.5f), transform.position.z);

            square.transform.position = randPos;

            Vector3 squareScale = new Vector3(Random.Range(.01f, .5f), Random.Range(.01f, .5f), .01f);

            square.transform.localScale = squareScale;

            StartCoroutine(MoveCube(square, Random.Range(minSpeed, maxSpeed)));
            yield return new WaitForSeconds(spawnRate);
        }
    }
}
