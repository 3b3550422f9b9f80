/*
 * Asset, creatable from the Assets menu, holding the list of shop item definitions.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "ShopItemCollection")]
public class ShopItemCollection : ScriptableObject {
	public List< ShopItemEntity> shopItems;
}
