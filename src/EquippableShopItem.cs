/*
 * Points the item's Object field at this GameObject on Start.
 */
using PlayerItems;
using LannoDor;
using UI;
using UnityEngine;

public class EquippableShopItem : MonoBehaviour 
{
	public PlayerItem _Item;

	void Start()
	{
		_Item.Object = gameObject;
	}
}
