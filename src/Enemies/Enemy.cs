using System;

namespace Enemies
{
	/// <summary>
	/// The base data of an enemy: what it is, its rarity, modifier and passive, and its base health and damage.
	/// </summary>
	[Serializable]
	public class Enemy
	{
		//The first five are the base enemies (rooms, spawner boss and aberrant rooms roll them by index); Charger (1) is kept out of the first easy rooms
		public enum EnemyType { Slime, Charger, JellyFish, Nugz, Automaton, Totem, Skitterbot, Bomber, Stone, Swarm, Infected, MiniSlime, None }
		public enum EnemyRarity { Normal, Enhanced, Elite }
		public enum EnemyModifier { None, ExplosiveShot, Bullet, MiniBoss, Boss }
		//The first four are rolled by index (0 - 3)
		public enum EnemyPassive { None, Explosive, MiniSlime, Overcharge, FireBomb, Custom }

		public EnemyType Type;
		public EnemyRarity Rarity;
		public EnemyModifier Modifier;
		public EnemyPassive Passive;

		public float Health;
		public int Damage;

		public string Keycode;
		public int SoulWorth;
		//Boss health table to use (0 - 2)
		public int BossHealthMod;
		//Boss/charger variant number
		public int SpecialModNum;

		public Enemy(EnemyType type, EnemyRarity rarity, EnemyModifier modifier, EnemyPassive passive, float health, int damage)
		{
			Type = type;
			Rarity = rarity;
			Modifier = modifier;
			Passive = passive;
			Health = health;
			Damage = damage;
		}
	}
}
