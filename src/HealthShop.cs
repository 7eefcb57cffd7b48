/// <summary>
/// Runs a shop whose purchase heals the interacting player, with a use limit scaled by difficulty
/// and a price that rises with each sale. Setup sets Stock, and Awake writes the opening dialogue
/// line from Cost and Stock. SelectObject runs the base purchase, raises Cost, refreshes that line
/// and applies the heal. CheckAble refuses any player already at maximum health.
/// </summary>
public class HealthShop : ShopBase {

	#region Unity Methods
	protected override void Awake ()
	{
		base.Awake();

		// Only the wording differs: more than one remaining use reads "times", and one or zero
		// reads "time".
		if (Stock > 1)
		{
			conversation[0].Dialogue = "For " + Cost + " Cores, I'll patch up your injuries. I have the supplies to do this " + Stock + " times.";
		}
		else{
			conversation[0].Dialogue = "For " + Cost + " Cores, I'll patch up your injuries. I have the supplies to do this " + Stock + " time.";

		}

	}
	#endregion

	#region Public Methods

	public override void Setup ()
	{
		// Integer division of the difficulty value: 0 to 2 gives 2 uses, 3 to 5 gives 3, and 6
		// gives 4.
		Stock = ((int)PlayerData.PlayerDataManager._CurrentDifficulty / 3 + 2);
	}

	public override void SelectObject ()
	{
		base.SelectObject ();

		//Update Cost
		if (Stock > 0)
			Cost += addCost ;

		//Update Conversations
		if (Stock > 1)
		{
			// The line is rebuilt here so the next visitor sees the raised Cost and current Stock.
			conversation[0].Dialogue = "For " + Cost + " Cores, I'll patch up your injuries. I have the supplies to do this " + Stock + " times.";
		}
		else{
			conversation[0].Dialogue = "For " + Cost + " Cores, I'll patch up your injuries. I have the supplies to do this " + Stock + " time.";
		}

		PlayersManagementSystem.instance.GetPlayerManager (playerInteracting.playerNum).HealthPickup ();
		// The heal is paired with lowering m_TempHealth by 2, the same pairing PickupObj uses for
		// health pickups.
		PlayersManagementSystem.instance.GetPlayerManager (playerInteracting.playerNum).m_TempHealth -= 2;
		AudioHQ.instance.Play_SX_Player_Pickup_Health ();
	}

	public override bool CheckAble ()
	{
		if (!base.CheckAble ())
			return false;

		// The base checks must pass, and the player must also be below HealthMax.
		if(PlayersManagementSystem.instance.GetPlayerManager (playerInteracting.playerNum).Health < PlayersManagementSystem.instance.GetPlayerManager (playerInteracting.playerNum).HealthMax)
			return true;

		return false;
	}
	#endregion
}
