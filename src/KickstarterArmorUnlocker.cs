/*
 * Marks four fixed entries of the master armor piece list, indices 66 to 69, as unlocked when the
 * object starts, and logs each change. The room object equipper also calls the public method
 * before it equips a cape.
 */
using UnityEngine;

public class KickstarterArmorUnlocker : MonoBehaviour
{
	public GameData Data;
	
	private void Start()
	{
		unlockKickstarterItems();
		
		
	}
	private void Update()
	{
		
	}
	
	public void unlockKickstarterItems ()
	{	
		// Entry 66 is set without a check, so its log line always prints; the other three log only
		// when they were still locked.
		Data.MASTER_ARMORPIECES_LIST [66].IsUnlocked = true;		
		if (Data.MASTER_ARMORPIECES_LIST [66].IsUnlocked)
		{
			Debug.Log("defender helemt unlocked");
		}
		if (!Data.MASTER_ARMORPIECES_LIST [67].IsUnlocked)
		{
			Data.MASTER_ARMORPIECES_LIST[67].IsUnlocked = true;	
			Debug.Log("defender unlocked");
		}
		if (!Data.MASTER_ARMORPIECES_LIST [68].IsUnlocked)
		{
			Data.MASTER_ARMORPIECES_LIST [68].IsUnlocked = true;
			Debug.Log("backer unlocked");
		}
		if (!Data.MASTER_ARMORPIECES_LIST [69].IsUnlocked)
		{
			Data.MASTER_ARMORPIECES_LIST[69].IsUnlocked = true;
			Debug.Log("empty cape unlocked");
		}
		
		
	}
}
