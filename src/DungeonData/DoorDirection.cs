namespace DungeonData
{
	// The side of a room a door opens on, in the order DoorObj and Rectangle.GetPlayerDoorDirection number them.
	public enum DoorDirection
	{
		North,	// +Z
		South,	// -Z
		East,	// +X
		West	// -X
	}
}
