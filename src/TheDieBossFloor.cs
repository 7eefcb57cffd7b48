/*
 * Runs the floor attacks of a spike-tile arena. StartPattern waits, then picks one of three
 * patterns from the dungeon's seed sequence and fires tiles through TheDieBossTile.TurnOn. Every
 * pattern finishes by sending FloorPatternEnded up the hierarchy. Nothing here starts another
 * pattern, so whatever receives that message must call StartPattern again.
 */
using UnityEngine;
using System.Collections;

public class TheDieBossFloor : MonoBehaviour
{
	/// <summary>
	/// The patterns index tiles 0 through 7, so this array needs at least eight entries.
	/// </summary>
	public TheDieBossTile[] tiles;


	private enum AttackPatterns {Checker, Clock, CounterClock, length}
	private AttackPatterns curPattern;
	private int gridSize = 3;

	void Awake()
	{

    }

	public void StartPattern(float delay)
	{
		StartCoroutine(NextPattern(delay));
	}

	private void PatternEnded()
	{
		SendMessageUpwards("FloorPatternEnded");
	}

	IEnumerator NextPattern(float delay)
	{
		yield return new WaitForSeconds(delay);

		// Seeds from the dungeon seed plus a post-incremented shared index, so each call draws
		// from the next seed in the sequence; Range(0, 3) yields 0, 1 or 2.
		Random.seed = DungeonData.SeedManager.seed + DungeonData.SeedManager.seedindex++;
		int rand = Random.Range(0, 3);
		switch (rand)
		{
			case 0:
				StartCoroutine(Checkerboard(2f, 1f, 1f));
				break;
			case 1:
				StartCoroutine(Clock(0.5f, 1f, 1f));
				break;
			case 2:
				StartCoroutine(CounterClock(0.5f, 1f, 1f));
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Fires tiles {1, 3, 4, 6} first, then {0, 2, 5, 7}, then the first set again, for three
	/// rounds. The wait after the last round means that with a 2 s gap, FloorPatternEnded is sent
	/// after 6 s.
	/// </summary>
	IEnumerator Checkerboard(float inBetweenSpeed, float warnTime, float onDuration)
	{
		int times = 3;
		int timesSoFar = 0;
		bool isOdd = false;
		while (timesSoFar < times)
		{
			if (isOdd)
			{
				tiles[0].TurnOn(warnTime, onDuration);
				tiles[2].TurnOn(warnTime, onDuration);
				tiles[5].TurnOn(warnTime, onDuration);
				tiles[7].TurnOn(warnTime, onDuration);
			}
			else
			{
				tiles[1].TurnOn(warnTime, onDuration);
				tiles[3].TurnOn(warnTime, onDuration);
				tiles[4].TurnOn(warnTime, onDuration);
				tiles[6].TurnOn(warnTime, onDuration);
			}
			isOdd = !isOdd;
			yield return new WaitForSeconds(inBetweenSpeed);
			timesSoFar++;
		}
		PatternEnded();
	}

	/// <summary>
	/// Fires all eight tiles one at a time in the order 1, 2, 4, 7, 6, 5, 3, 0; with a 0.5 s gap
	/// the pattern lasts 4 s.
	/// </summary>
	IEnumerator Clock(float inBetweenSpeed, float warnTime, float onDuration)
	{
		tiles[1].TurnOn(warnTime, onDuration);
		yield return new WaitForSeconds(inBetweenSpeed);
		tiles[2].TurnOn(warnTime, onDuration);
		yield return new WaitForSeconds(inBetweenSpeed);
		tiles[4].TurnOn(warnTime, onDuration);
		yield return new WaitForSeconds(inBetweenSpeed);
		tiles[7].TurnOn(warnTime, onDuration);
		yield return new WaitForSeconds(inBetweenSpeed);
		tiles[6].TurnOn(warnTime, onDuration);
		yield return new WaitForSeconds(inBetweenSpeed);
		tiles[5].TurnOn(warnTime, onDuration);
		yield return new WaitForSeconds(inBetweenSpeed);
		tiles[3].TurnOn(warnTime, onDuration);
		yield return new WaitForSeconds(inBetweenSpeed);
		tiles[0].TurnOn(warnTime, onDuration);
		yield return new WaitForSeconds(inBetweenSpeed);

		PatternEnded();
	}

	/// <summary>
	/// Starts on tile 1 like Clock, then visits Clock's remaining tiles in reverse order.
	/// </summary>
	IEnumerator CounterClock(float inBetweenSpeed, float warnTime, float onDuration)
	{
		tiles[1].TurnOn(warnTime, onDuration);
		yield return new WaitForSeconds(inBetweenSpeed);
		tiles[0].TurnOn(warnTime, onDuration);
		yield return new WaitForSeconds(inBetweenSpeed);
		tiles[3].TurnOn(warnTime, onDuration);
		yield return new WaitForSeconds(inBetweenSpeed);
		tiles[5].TurnOn(warnTime, onDuration);
		yield return new WaitForSeconds(inBetweenSpeed);
		tiles[6].TurnOn(warnTime, onDuration);
		yield return new WaitForSeconds(inBetweenSpeed);
		tiles[7].TurnOn(warnTime, onDuration);
		yield return new WaitForSeconds(inBetweenSpeed);
		tiles[4].TurnOn(warnTime, onDuration);
		yield return new WaitForSeconds(inBetweenSpeed);
		tiles[2].TurnOn(warnTime, onDuration);
		yield return new WaitForSeconds(inBetweenSpeed);

		PatternEnded();
	}
}
