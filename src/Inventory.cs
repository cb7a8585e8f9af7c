/*
 * Keeps a fixed set of player items, each with a count held in a SettingsValue keyed by the item
 * type's name. The static methods look items up by enum and forward to the per-item object, which
 * caps non-consumable items at one and ignores using them. Shop holds references to these same
 * item objects, so purchases and gameplay change one shared counter.
 */
using UnityEngine;
using System.Collections.Generic;


public static class Inventory {
	static Dictionary<InventoryItemType, InventoryItem> _items;

	static Inventory() {
		// Every enum value is registered here with its starting count (1, 3, 5 and 0), so lookups
		// by type always find an entry.
		_items = new Dictionary<InventoryItemType, InventoryItem>();
		_items.Add(InventoryItemType.RedCrystal,     new InventoryItem(InventoryItemType.RedCrystal,     1, true));
		_items.Add(InventoryItemType.YellowCrystal,  new InventoryItem(InventoryItemType.YellowCrystal,  3, true));
		_items.Add(InventoryItemType.BlueCrystal,    new InventoryItem(InventoryItemType.BlueCrystal,    5, true));
		_items.Add(InventoryItemType.FullGameVersion,new InventoryItem(InventoryItemType.FullGameVersion,    0, false));
	}

	public class InventoryItem {
        SettingsValue<int> _count;
		private bool _isConsumable = true;
        
        public InventoryItem(InventoryItemType ownType, int defCount, bool isConsumable) {
            ItemType = ownType;
            _count = new SettingsValue<int>("InventoryItem_" + ownType.ToString(), defCount);
			_isConsumable = isConsumable;
			Name = "unknown";
			Description = "no set";
        }

        public string Name {get; private set;}
        public string Description {get; private set;}
	    public InventoryItemType ItemType {get; private set;}
        
	    public void Add(int addCount) {
            int newCount = _count.Value + addCount;
            // A non-consumable is clamped to one: adding 1 to FullGameVersion gives 1, and adding
            // 1 again still gives 1.
            if (!_isConsumable && newCount > 1)
                newCount = 1;

            _count.Value = newCount;
            PlayerPrefs.Save();
        }
        
        public void OnUse(int decCount) {
            // Non-consumable counts never change through use; others drop by exactly decCount.
            if (!_isConsumable) return;

            _count.Value = _count.Value - decCount;
        }

        public bool IsHave() {
            return _count.Value > 0;
        }

        public int GetHaveCount() {
            return _count.Value;
        }
	}

	public enum InventoryItemType {
		RedCrystal,
		YellowCrystal,
		BlueCrystal,
		FullGameVersion
	} 

    ///////////////////////

	public static InventoryItem GetInventoryItem(InventoryItemType itemType) { 
		return _items[itemType];
	}

	public static void AddItem(InventoryItemType itemType, int addCount) {
		GetInventoryItem(itemType).Add(addCount);
	}

	public static void OnUseItem(InventoryItemType itemType, int decCount) {
		GetInventoryItem(itemType).OnUse(decCount);
	}

	public static bool isHaveItem(InventoryItemType itemType) {
		return GetInventoryItem(itemType).IsHave();
	}

	public static int GetHaveItemCount(InventoryItemType itemType) {
		return GetInventoryItem(itemType).GetHaveCount();
	}

}
