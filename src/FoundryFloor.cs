/*
 * Runs the floor hazard of a boss fight as a set of rows switched on in timed patterns. Start
 * shuffles the rows and then lays them out by their new array order, so the fixed indices each
 * pattern uses land on a random set of physical rows. Each call to NextPattern waits, draws one of
 * seven patterns from the dungeon seed and runs it as a coroutine. That coroutine switches its
 * rows on, waits, switches them off and then reports the end to the parent objects with a message.
 * Enrage and Die forward to every row, and Die also halts the running patterns.
 */
using UnityEngine;
using System.Collections;

public class FoundryFloor : MonoBehaviour 
{
	/// <summary>
	/// Every pattern addresses indices 0 to 4, so the array needs at least five rows.
	/// </summary>
	public FoundryFloorRow[] floorRows;
	
	FoundryFloor.AttackPatterns curPattern;

	/// <summary>
	/// Scales how long each pattern keeps its rows on: the base 7 seconds times this value, so 1.0
	/// gives 7 seconds and 0.5 gives 3.5.
	/// </summary>
	public float enragedMult = 1.0f;

	private enum AttackPatterns
	{
		Odds,
		Evens,
		Inside,
		Outside,
		Right,
		Left,
		All,
		Length
	}

	void Start()
	{
		//Perform a list shuffle before the fight so they all emit and retract in a random order instead of just left-right
		for(int i=0; i<floorRows.Length; i++)
		{
			FoundryFloorRow tempRow = floorRows[i];
			// Swaps slot i with a random slot from i to the end, so each row can land in any slot
			// with equal chance; the seed is whatever Unity's generator holds at this moment.
			int randomNum = Random.Range(i, floorRows.Length);
			floorRows[i] = floorRows[randomNum];
			floorRows[randomNum] = tempRow;
		}

		for(int i=0; i<floorRows.Length; i++)
		{
			Vector3 newPos = floorRows[i].transform.localPosition;
			// Rows sit 5 units apart starting at 2.5 in local x, so with five rows index 0 sits at
			// 2.5 and index 4 at 22.5.
			newPos.x = (float)(i*5) + 2.5f;
			floorRows[i].transform.localPosition = newPos;
		}
	}

	void Update()
	{
	
	}

	public void Enrage()
	{
		for(int i=0; i<floorRows.Length; i++)
		{
			floorRows[i].Enrage();
		}
	}

	public void Die()
	{
		this.StopAllCoroutines();
		StopCoroutine("Odds");
		StopCoroutine("Evens");
		StopCoroutine("Inside");
		StopCoroutine("Outside");
		StopCoroutine("Right");
		StopCoroutine("Left");
		StopCoroutine("All");

		for(int i=0; i<floorRows.Length; i++)
		{
			floorRows[i].Deactivate();
		}
	}

	void PatternEnded()
	{
		// SendMessageUpwards calls FloorPatternEnded on this object and its parents; it is the
		// only signal a pattern gives when it finishes.
		SendMessageUpwards("FloorPatternEnded");
		if(AudioHQ.instance)
			AudioHQ.instance.Stop_SX_Boss_Foundry_Belt_Movement(this.gameObject);
	}

	public IEnumerator NextPattern(float delay)
	{
		yield return new WaitForSeconds(delay);

		// Reseeding from the dungeon seed plus a post-incremented index makes the pattern sequence
		// repeat for the same seed and index while each draw still moves on.
		UnityEngine.Random.seed = DungeonData.SeedManager.seed + DungeonData.SeedManager.seedindex++;
		// Int Range excludes the upper bound, so the draw is 0 to 6, one per case below; the
		// Length entry is never chosen.
		int rand = UnityEngine.Random.Range(0, 7);
		if(AudioHQ.instance)
			AudioHQ.instance.Play_SX_Boss_Foundry_Belt_Movement(this.gameObject);
		switch(rand)
		{
			case 0:
				StartCoroutine(Odds(7.0f * enragedMult));
				curPattern = AttackPatterns.Odds;
				break;
			case 1:
				StartCoroutine(Evens(7.0f * enragedMult));
				curPattern = AttackPatterns.Evens;
				break;
			case 2:
				StartCoroutine(Inside(7.0f * enragedMult));
				curPattern = AttackPatterns.Inside;
				break;
			case 3:
				StartCoroutine(Outside(7.0f * enragedMult));
				curPattern = AttackPatterns.Outside;
				break;
			case 4:
				StartCoroutine(Right(7.0f * enragedMult));
				curPattern = AttackPatterns.Right;
				break;
			case 5:
				StartCoroutine(Left(7.0f * enragedMult));
				curPattern = AttackPatterns.Left;
				break;
			case 6:
				StartCoroutine(All(7.0f * enragedMult));
				curPattern = AttackPatterns.All;
				break;
		}
	}

	/// <summary>
	/// Switches indices 0, 2 and 4 on, holds them for onDuration seconds, then switches them off;
	/// the other pattern coroutines follow the same shape with their own index sets.
	/// </summary>
	IEnumerator Odds(float onDuration)
	{
		floorRows[0].Activate();
		floorRows[2].Activate();
		floorRows[4].Activate();

		yield return new WaitForSeconds(onDuration);

		floorRows[0].Deactivate();
		floorRows[2].Deactivate();
		floorRows[4].Deactivate();

		PatternEnded();
	}

	IEnumerator Evens(float onDuration)
	{
		floorRows[1].Activate();
		floorRows[3].Activate();

		yield return new WaitForSeconds(onDuration);

		floorRows[1].Deactivate();
		floorRows[3].Deactivate();

		PatternEnded();
	}

	IEnumerator Inside(float onDuration)
	{
		floorRows[1].Activate();
		floorRows[2].Activate();
		floorRows[3].Activate();

		yield return new WaitForSeconds(onDuration);

		floorRows[1].Deactivate();
		floorRows[2].Deactivate();
		floorRows[3].Deactivate();

		PatternEnded();
	}

	IEnumerator Outside(float onDuration)
	{
		floorRows[0].Activate();
		floorRows[1].Activate();
		floorRows[3].Activate();
		floorRows[4].Activate();

		yield return new WaitForSeconds(onDuration);

		floorRows[0].Deactivate();
		floorRows[1].Deactivate();
		floorRows[3].Deactivate();
		floorRows[4].Deactivate();

		PatternEnded();
	}

	IEnumerator Right(float onDuration)
	{
		floorRows[2].Activate();
		floorRows[3].Activate();
		floorRows[4].Activate();

		yield return new WaitForSeconds(onDuration);

		floorRows[2].Deactivate();
		floorRows[3].Deactivate();
		floorRows[4].Deactivate();

		PatternEnded();
	}

	IEnumerator Left(float onDuration)
	{
		floorRows[0].Activate();
		floorRows[1].Activate();
		floorRows[2].Activate();

		yield return new WaitForSeconds(onDuration);

		floorRows[0].Deactivate();
		floorRows[1].Deactivate();
		floorRows[2].Deactivate();

		PatternEnded();
	}

	IEnumerator All(float onDuration)
	{
		floorRows[0].Activate();
		floorRows[1].Activate();
		floorRows[2].Activate();
		floorRows[3].Activate();
		floorRows[4].Activate();

		yield return new WaitForSeconds(onDuration);

		floorRows[0].Deactivate();
		floorRows[1].Deactivate();
		floorRows[2].Deactivate();
		floorRows[3].Deactivate();
		floorRows[4].Deactivate();

		PatternEnded();
	}
}
