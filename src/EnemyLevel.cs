/// <summary>
/// Names of the beastiary's holders that give an enemy its rank.
/// </summary>
public static class EnemyLevel
{
	/// <summary>
	/// These are matched against holder names, so they must match the names exactly.
	/// </summary>
	public const string Gold = "Gold";
	public const string Blue = "Blue";
	public const string Red = "Red";
	public const string Silver = "Silver";
	public const string Golden = "Golden";
	public const string Unique = "Unique";
}
