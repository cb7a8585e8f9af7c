/*
 * Describes the in-app store catalogue and links it to Google Play billing. Each ShopItem pairs a
 * store product id with one or more packs of Inventory items, and buying it adds every pack's
 * count to those shared inventory counters. The catalogue is built lazily on first access. Init
 * asks GoogleIABEventListener for product data once; on success the returned SKUs set prices and
 * mark items validated, and reported purchases are granted and consumed, after which only
 * validated items can be bought through TryToPurchaseItem.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public static class Shop {
    public enum ShopItemType {
        BlueCrystalsPack1,
        BlueCrystalsPack2,
        BlueCrystalsPack3,
        
        YellowCrystalsPack1,
        YellowCrystalsPack2,
        YellowCrystalsPack3,
        
        RedCrystalsPack1,
        RedCrystalsPack2,
        RedCrystalsPack3,
        
        ComboCrystalsPack,

		FullGameVersion
    }

    /// <summary>
    /// One grant line: a reference to the shared Inventory item and how many units a purchase adds.
    /// </summary>
    public class InventoryItemPack {
        public Inventory.InventoryItem _item;
        public int _count;

        public InventoryItemPack(Inventory.InventoryItem item, int count) {
            _item  = item;
            _count = count;
        }
    }

    /// <summary>
    /// A catalogue entry; its item getters read pack 0, and every entry in the catalogue is built
    /// with at least one pack.
    /// </summary>
    public class ShopItem {
        private string _storeId;
        private InventoryItemPack[] _inventoryItems;
        private ShopItemType _type;
        /// <summary>
        /// Starts false and is set only by OnValidte, which UpdateShopItemsInfo calls when the
        /// store reports the product.
        /// </summary>
        private bool _validated;

        public bool IsConsumable {get;private set;}

        public ShopItem(string storeId, ShopItemType itemType, bool isConsumable, params InventoryItemPack[] inventoryItems)
        {
            _storeId = storeId;
            _type = itemType;
            _inventoryItems = inventoryItems;
            IsConsumable = isConsumable;
            FormattedPrice = "no price";
        }

        public void OnValidte() {
            _validated = true;
        }

        public bool IsValidated(){
            return _validated;
        }

        public Inventory.InventoryItem GetFirstInventoryItem() {
            return _inventoryItems[0]._item;
        }

        public string GetStoreId() {
            return _storeId;
        }

        public string FormattedPrice {get; set;}
        public string ShopItemName {get;private set;}
        /// <summary>
        /// Both resolve through the first pack's InventoryItem, whose constructor fixes Name to
        /// "unknown" and Description to "no set".
        /// </summary>
        public string InventoryItemName {get{return _inventoryItems[0]._item.Name;}}
        public string InventoryItemDescriptionStr {get{return _inventoryItems[0]._item.Description;}}
        
        /// <summary>
        /// True when any pack's item count is above zero; for the kit this means owning any blue,
        /// yellow or red crystal at all.
        /// </summary>
        public bool IsHave() {
            for (int i = 0; i < _inventoryItems.Length; ++i) {
                if (_inventoryItems[i]._item.IsHave()) return true;
            }

            return false;
        }
        
        /// <summary>
        /// Adds each pack's count to its inventory item: the kit adds 60 blue, 35 yellow and 25
        /// red, and the full version adds 1, which Inventory caps at one.
        /// </summary>
        public void OnPurchase() {
            for (int i = 0; i < _inventoryItems.Length; ++i) {
                InventoryItemPack invItem = _inventoryItems[i];
                invItem._item.Add(invItem._count);
            }
        }
    }


    

    private static bool _inited = false;
    
    private static Dictionary<ShopItemType, ShopItem> _items = null;
    /// <summary>
    /// Built on first access and reused afterwards. Dictionary.Add throws on a repeated key, so
    /// each ShopItemType appears once; store ids are distinct too, since the lookup by id returns
    /// the first match.
    /// </summary>
    private static Dictionary<ShopItemType, ShopItem> Items {
        get {
            if (_items != null)
                return _items;

            _items = new Dictionary<ShopItemType, ShopItem>(); 
            
            
            {
                ShopItem item = new ShopItem("blue_25", ShopItemType.BlueCrystalsPack1, true,
                                             new InventoryItemPack(Inventory.GetInventoryItem(Inventory.InventoryItemType.BlueCrystal), 25));
                _items.Add(ShopItemType.BlueCrystalsPack1, item);
            }
            
            {
                ShopItem item = new ShopItem("blue_60", ShopItemType.BlueCrystalsPack2, true,
                                             new InventoryItemPack(Inventory.GetInventoryItem(Inventory.InventoryItemType.BlueCrystal), 60));
                _items.Add(ShopItemType.BlueCrystalsPack2, item);
            }
            
            {
                ShopItem item = new ShopItem("blue_100", ShopItemType.BlueCrystalsPack3, true,
                                             new InventoryItemPack(Inventory.GetInventoryItem(Inventory.InventoryItemType.BlueCrystal), 100));
                _items.Add(ShopItemType.BlueCrystalsPack3, item);
            }
            
            {
                ShopItem item = new ShopItem("yellow_15", ShopItemType.YellowCrystalsPack1, true,
                                             new InventoryItemPack(Inventory.GetInventoryItem(Inventory.InventoryItemType.YellowCrystal), 15));
                _items.Add(ShopItemType.YellowCrystalsPack1, item);
            }
            
            {
                ShopItem item = new ShopItem("yellow_35", ShopItemType.YellowCrystalsPack2, true,
                                             new InventoryItemPack(Inventory.GetInventoryItem(Inventory.InventoryItemType.YellowCrystal), 35));
                _items.Add(ShopItemType.YellowCrystalsPack2, item);
            }
            
            {
                ShopItem item = new ShopItem("yellow_60", ShopItemType.YellowCrystalsPack3, true,
                                             new InventoryItemPack(Inventory.GetInventoryItem(Inventory.InventoryItemType.YellowCrystal), 60));
                _items.Add(ShopItemType.YellowCrystalsPack3, item);
            }
            
            {
                ShopItem item = new ShopItem("red_10", ShopItemType.RedCrystalsPack1, true,
                                             new InventoryItemPack(Inventory.GetInventoryItem(Inventory.InventoryItemType.RedCrystal), 10));
                _items.Add(ShopItemType.RedCrystalsPack1, item);
            }
            
            {
                ShopItem item = new ShopItem("red_25", ShopItemType.RedCrystalsPack2, true,
                                             new InventoryItemPack(Inventory.GetInventoryItem(Inventory.InventoryItemType.RedCrystal), 25));
                _items.Add(ShopItemType.RedCrystalsPack2, item);
            }
            
            {
                ShopItem item = new ShopItem("red_40", ShopItemType.RedCrystalsPack3, true,
                                             new InventoryItemPack(Inventory.GetInventoryItem(Inventory.InventoryItemType.RedCrystal), 40));
                _items.Add(ShopItemType.RedCrystalsPack3, item);
            }

            {
                ShopItem item = new ShopItem("kit", ShopItemType.ComboCrystalsPack, true,
                                             new InventoryItemPack(Inventory.GetInventoryItem(Inventory.InventoryItemType.BlueCrystal), 60),
                                             new InventoryItemPack(Inventory.GetInventoryItem(Inventory.InventoryItemType.YellowCrystal), 35),
                                             new InventoryItemPack(Inventory.GetInventoryItem(Inventory.InventoryItemType.RedCrystal), 25));
                _items.Add(ShopItemType.ComboCrystalsPack, item);
            }

			{
				ShopItem item = new ShopItem("full_version2", ShopItemType.FullGameVersion, false,
				                             new InventoryItemPack(Inventory.GetInventoryItem(Inventory.InventoryItemType.FullGameVersion), 1));
				_items.Add(ShopItemType.FullGameVersion, item);
			}
            
            return _items;
        }
    }

    public static ShopItem GetShopItem(ShopItemType itemType) {
        return Items[itemType];
    }

    /// <summary>
    /// Linear search by store id over the catalogue; returns null when no item has that id.
    /// </summary>
    public static ShopItem GetShopItem(string itemId) {        
        foreach (ShopItem itm in Items.Values) {
            if (itm.GetStoreId() == itemId) return itm;
        }
        return null;
    }

    /// <summary>
    /// Store ids of every catalogue item, in the dictionary's enumeration order.
    /// </summary>
    public static string[] GetAllIAPIDs() {
        List<string> ids = new List<string>();
        foreach (ShopItem itm in Items.Values) {
            ids.Add(itm.GetStoreId());
        }
        return ids.ToArray();
    }

    
    
    /// <summary>
    /// Runs once product data is ready. Every reported SKU sets its item's displayed price and
    /// validates it; every reported purchase is granted to the inventory first and then consumed
    /// through GoogleIAB.
    /// </summary>
    private static void UpdateShopItemsInfo() {
        for (int i = 0; i < GoogleIABEventListener.Skus.Count; ++i) {
            GoogleSkuInfo sku = GoogleIABEventListener.Skus[i];
            string skuId = sku.productId;
            
            ShopItem itm = GetShopItem(skuId);
            itm.FormattedPrice = sku.price;
            
            itm.OnValidte();
            
            HUDManager.AddLog("  " + skuId);
            
        }
        
        
        for (int i = 0; i < GoogleIABEventListener.Purchases.Count; ++i) {
            GooglePurchase purchase = GoogleIABEventListener.Purchases[i];
            string itemid = purchase.productId;
            
            ShopItem itm = GetShopItem(itemid);
            itm.OnPurchase();

            GoogleIAB.consumeProduct(purchase.productId);
            
            HUDManager.AddLog("  " + itemid);
        }
    }

    /// <summary>
    /// After one successful product fetch, later calls succeed at once; a failed fetch leaves
    /// _inited false so the next call tries again. On success the catalogue is updated before
    /// onSuccess runs, and neither callback is null-checked, so both must be non-null.
    /// </summary>
    public static void Init(Action onSuccess, Action onFail) {
        HUDManager.AddLog("Try to Init()");
        if (_inited)
        {
            onSuccess();
            return;
        }

        GoogleIABEventListener.PrepareProductsList(() => {
            _inited = true;
            UpdateShopItemsInfo();
            onSuccess();
        },
        () => {
            _inited = false;
            onFail();
        });

    }


    /// <summary>
    /// Items the store has not reported, and so not validated, fail at once; otherwise the purchase
    /// request goes out with the item's store id and consumable flag, and the listener reports the
    /// outcome through the two callbacks.
    /// </summary>
    public static void TryToPurchaseItem(ShopItemType itemType, Action onSuccess, Action onFailed) {
        
        ShopItem itm = GetShopItem(itemType);
        if (!itm.IsValidated()) {
            onFailed();
            return;
        }
        
        string id = itm.GetStoreId();
        GoogleIABEventListener.TryToPurchase(itm.IsConsumable, itm.GetStoreId(), onSuccess, onFailed);
        
    }

}
