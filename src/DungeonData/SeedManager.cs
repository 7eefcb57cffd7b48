/*
 * Holds a global seed taken from the current clock ticks and resets its index.
 */
using UnityEngine;
using System;

namespace DungeonData
{
	public static class SeedManager
	{
		public static int seed;
		public static int seedindex;

		public static void SetSeed()
		{
			seed = Mathf.Abs((int)System.DateTime.Now.Ticks);
			seedindex = 0;
		}
	}
}
