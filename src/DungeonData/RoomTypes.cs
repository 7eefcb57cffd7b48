namespace DungeonData
{
	// What a room of the floor is for; the names also build the paths of the map overlays (UI/<type>Overlay).
	public enum RoomTypes
	{
		None,
		Starting,
		Enemy,
		Treasure,
		Abberant,
		Shrine,
		Shop,
		Boss
	}
}
