/*
 * A shop with a single stock item. Buying it runs the base selection and then reveals the local
 * dungeon map.
 */
using DungeonData;
using PlayerData;
using UnityEngine;

public class MapShop : ShopBase
{
		protected override void Awake ()
		{
			base.Awake ();
			// The price text is built once here, so it shows Cost as it stands at Awake.
			conversation[0].Dialogue = "I've went ahead and explored this area, I can fill out your map for you for " + Cost + " Cores.";
		}

		public override void Setup ()
	{
			Stock = 1;
	}

	public override void SelectObject ()
	{
		base.SelectObject ();
		DungeonData.LocalDungeonData.instance.RevealMap();

	}
}
