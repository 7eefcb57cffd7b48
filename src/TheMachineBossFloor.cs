/*
 * Builds a gridSize × gridSize floor of TheMachineBossTile objects under this transform and runs
 * timed attack patterns over it. NextPattern waits, picks one of four patterns from the dungeon
 * seed sequence, and scales all timings by enragedMult. Each pattern turns tiles on with a warning
 * time and an on duration, and finishes by sending FloorPatternEnded up the hierarchy. Die stops
 * every pattern and turns every tile off.
 */
using UnityEngine;
using System.Collections;

public class TheMachineBossFloor : MonoBehaviour
{
	public Material warnMat;
	public Material damageMat;

	public int gridSize = 3;
	/// <summary>
	/// World width of the whole floor; each tile is roomSize / gridSize wide, so the defaults give
	/// about 8.33.
	/// </summary>
	public float roomSize = 25;

	float tileSize;

	TheMachineBossTile[,] tiles;
	enum AttackPatterns {Checker, SweepRight, SweepDown, SweepLeft, length}
	AttackPatterns curPattern;

	public bool onStart = true;

	/// <summary>
	/// Multiplies every gap, warning time and on duration in NextPattern; set externally to speed
	/// the patterns up.
	/// </summary>
	[HideInInspector]
	public float enragedMult = 1;

	void Awake()
	{
		tiles = new TheMachineBossTile[gridSize,gridSize];


		tileSize = roomSize / gridSize;

		for (int i = 0; i < gridSize; i++)
		{
			for (int j = 0; j < gridSize; j++)
			{
				GameObject objTile = new GameObject("Tile " + i.ToString() + "-" + j.ToString());
				objTile.transform.parent = transform;
				objTile.transform.localEulerAngles = Vector3.zero;

				objTile.transform.localScale = new Vector3(tileSize, 1, tileSize);
                // Places each tile at the centre of its cell: j steps along the floor's right axis
                // and i along its forward axis, each offset by half a tile.
                objTile.transform.position = transform.position +
					transform.right * tileSize * j + transform.right * tileSize / 2 +
					transform.forward * tileSize * i + transform.forward * tileSize / 2;

				TheMachineBossTile tileTmp = objTile.AddComponent<TheMachineBossTile>();

				tileTmp.SetStats(1, warnMat, damageMat);

				// Flips rows on storage, so array row 0 holds the farthest-forward row; with a
				// grid size of 3, the nearest row i = 0 lands in row 2.
				tiles[gridSize - i - 1, j] = tileTmp;
			}
		}
	}


	/// <summary>
	/// Stops this floor's coroutines, then stops every tile's coroutines and turns each tile off.
	/// </summary>
	public void Die()
	{
		StopAllCoroutines();
		StopCoroutine("NextPattern");
		StopCoroutine("Snake");
		StopCoroutine("Checkerboard");
		StopCoroutine("SweepRight");
		StopCoroutine("SweepDown");
		StopCoroutine("SweepDiag");

		for (int i = 0; i < gridSize; i++)
		{
			for (int j = 0; j < gridSize; j++)
			{
				tiles[i, j].StopAllCoroutines();
				tiles[i, j].TurnOff();
			}
		}
	}

	/// <summary>
	/// Reaches TheMachineBoss.FloorPatternEnded, which waits for the gun to finish as well.
	/// </summary>
	private void PatternEnded()
	{
		SendMessageUpwards("FloorPatternEnded");
	}

	public IEnumerator NextPattern(float delay)
	{
		yield return new WaitForSeconds(delay);

		// Seeds from the dungeon seed plus a post-incremented shared index; Range(0, 4) yields 0
		// to 3.
		Random.seed = DungeonData.SeedManager.seed + DungeonData.SeedManager.seedindex++;
		int rand = Random.Range(0, 4);
		switch (rand)
		{
			case 0:
				StartCoroutine(Checkerboard(2f * enragedMult, 1f * enragedMult, 1f * enragedMult));
				break;
			case 1:
				StartCoroutine(SweepRight(1f * enragedMult, 1f * enragedMult, 0.5f * enragedMult));
				break;
			case 2:
				StartCoroutine(SweepDown(1f * enragedMult, 1f * enragedMult, 0.5f * enragedMult));
				break;
			case 3:
				StartCoroutine(SweepLeft(1f * enragedMult, 1f * enragedMult, 0.5f * enragedMult));
				break;
		}
	}

	/// <summary>
	/// Fires every tile one at a time, walking across each array row before moving to the next.
	/// </summary>
	IEnumerator Snake(float inBetweenSpeed, float warnTime, float onDuration)
	{
		for (int i = 0; i < gridSize; i++)
		{
			for (int j = 0; j < gridSize; j++)
			{
				tiles[i, j].TurnOn(warnTime, onDuration);

				yield return new WaitForSeconds(inBetweenSpeed);
			}
		}

		PatternEnded();
	}

	/// <summary>
	/// Fires tiles where (i + j) is even, then odd, then even again; on a 3 × 3 grid that is the
	/// corners and centre, then the four edges.
	/// </summary>
	IEnumerator Checkerboard(float inBetweenSpeed, float warnTime, float onDuration)
	{
		int times = 3;
		int timesSoFar = 0;
		bool isOdd = false;
		while (timesSoFar < times)
		{

			for (int i = 0; i < gridSize; i++)
			{
				for (int j = 0; j < gridSize; j++)
				{
					if (isOdd)
					{
						if ((i + j) % 2 == 1)
						{
							tiles[i, j].TurnOn(warnTime, onDuration);
						}
					}
					else
					{
						if ((i + j) % 2 == 0)
						{
							tiles[i, j].TurnOn(warnTime, onDuration);
						}
					}
				}
			}
			isOdd = !isOdd;
			yield return new WaitForSeconds(inBetweenSpeed);
			timesSoFar++;
		}
		PatternEnded();
	}

	/// <summary>
	/// Fires one whole column per step, from column 0 upward; times is 1, so the sweep runs once.
	/// </summary>
	IEnumerator SweepRight(float inBetweenSpeed, float warnTime, float onDuration)
	{
		int times = 1;
		int timesSoFar = 0;
		while (timesSoFar < times)
		{
			for (int curCol = 0; curCol < gridSize; curCol++)
			{

				for (int i = 0; i < gridSize; i++)
				{
					for (int j = 0; j < gridSize; j++)
					{
						if (j == curCol)
						{
							tiles[i, j].TurnOn(warnTime, onDuration);
						}
					}
				}
				yield return new WaitForSeconds(inBetweenSpeed);
			}
			timesSoFar++;
		}
		PatternEnded();
	}

	IEnumerator SweepLeft(float inBetweenSpeed, float warnTime, float onDuration)
	{
		int times = 1;
		int timesSoFar = 0;
		while (timesSoFar < times)
		{
			// The same sweep run from the last column back to column 0.
			for (int curCol = gridSize - 1; curCol >= 0; curCol--)
			{

				for (int i = 0; i < gridSize; i++)
				{
					for (int j = 0; j < gridSize; j++)
					{
						if (j == curCol)
						{
							tiles[i, j].TurnOn(warnTime, onDuration);
						}
					}
				}
				yield return new WaitForSeconds(inBetweenSpeed);
			}
			timesSoFar++;
		}
		PatternEnded();
	}

	/// <summary>
	/// Fires one array row per step starting at row 0, which because of the flip in Awake is the
	/// farthest-forward row.
	/// </summary>
	IEnumerator SweepDown(float inBetweenSpeed, float warnTime, float onDuration)
	{
		int times = 1;
		int timesSoFar = 0;
		while (timesSoFar < times)
		{
			for (int curRow = 0; curRow < gridSize; curRow++)
			{

				for (int i = 0; i < gridSize; i++)
				{
					for (int j = 0; j < gridSize; j++)
					{
						if (i == curRow)
						{
							tiles[i, j].TurnOn(warnTime, onDuration);
						}
					}
				}
				yield return new WaitForSeconds(inBetweenSpeed);
			}
			timesSoFar++;
		}
		PatternEnded();
	}

	/// <summary>
	/// Fires only tiles where i and j both equal the step, so one tile per step along the main
	/// diagonal.
	/// </summary>
	IEnumerator SweepDiag(float inBetweenSpeed, float warnTime, float onDuration)
	{
		int times = 1;
		int timesSoFar = 0;
		while (timesSoFar < times)
		{
			for (int curRow = 0; curRow < gridSize; curRow++)
			{

				for (int i = 0; i < gridSize; i++)
				{
					for (int j = 0; j < gridSize; j++)
					{
						if (i == curRow && j == curRow)
						{
							tiles[i, j].TurnOn(warnTime, onDuration);
						}
					}
				}
				yield return new WaitForSeconds(inBetweenSpeed);
			}
			timesSoFar++;
		}
		PatternEnded();
	}
}
