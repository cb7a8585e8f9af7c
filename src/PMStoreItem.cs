/*
 * Shows one store entry with its price from Shop. A click starts a purchase through Shop and has
 * the store page show a spinner until the success or failure callback restores it and shows a
 * message. Non-consumable items that are already owned show "Sold" instead of the price and ignore
 * clicks.
 */
using UnityEngine;

public class PMStoreItem : MonoBehaviour
{
	public Shop.ShopItemType shopItemType;
	public UILabel Caption1;
	public UILabel Caption2;
	public UILabel Count;
	public UILabel Price;
	public ButtonHelper OwnButton;
	public GameObject Sold;
	private Shop.ShopItem _shopItem;
	private Inventory.InventoryItem _inventoryItem;
	public PMStoreContent StoreContent;

	private void Awake()
	{
		_shopItem = Shop.GetShopItem(shopItemType);
		// Only the shop item's first inventory item is tracked for ownership.
		_inventoryItem = _shopItem.GetFirstInventoryItem();

		Price.text = _shopItem.FormattedPrice;

		OwnButton.SetOnClickDelegate(OnPurchaseClick);
	}

	private void Start()
	{
	}

	private void Update()
	{
		// Consumables can be bought repeatedly, so the Sold state is never shown for them.
		if (_shopItem.IsConsumable)
			return;

		bool isHave = _inventoryItem.IsHave();
		Price.gameObject.SetActive(!isHave);
		Sold.SetActive(isHave);
	}

	private void OnPurchaseClick()
	{
		bool alreadyOwned = !_shopItem.IsConsumable && _inventoryItem.IsHave();
		if (alreadyOwned)
			return;

		StoreContent.SetSpin();
		Shop.TryToPurchaseItem(shopItemType, OnPurchaseSuccess, OnPurchaseFailed);
	}

	private void OnPurchaseSuccess()
	{
		StoreContent.SetStore();
		UIMessages.CreateSimpleMessage("Thank you\nfor purchase!", "Ok", ()=>{});
	}

	private void OnPurchaseFailed()
	{
		StoreContent.SetStore();
		UIMessages.CreateSimpleMessage("Purchase failed", "Ok", ()=>{});
	}
}
