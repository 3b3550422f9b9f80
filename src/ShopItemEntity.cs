using UnityEngine;

[System.Serializable]
public class ShopItemEntity
{
	[Header("Base Setting")]
	public string id;
	public string referenceId;//Mapping with skuProduct
	public string name;
	public int price;
	public bool isDefault;
	public Sprite sprite;
	public ShopItemType type;

	/// <summary>
	/// at this time, new default mode will used. We will adapt scenes when modified to NGUI framework
	/// </summary>
	[Header("NGUI")]
	public UIAtlas atlas;
	public string spriteName;
}
