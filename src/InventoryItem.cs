/*
 * Plain data pairing an item name with its prefab; the constructor leaves owner null.
 */
using UnityEngine;

public class InventoryItem {

    public string itemName;
    public string owner;
    public GameObject prefab;
    public InventoryItem(string pItemName, GameObject pPrefab) {
        itemName = pItemName;
        prefab = pPrefab;
    }
}
