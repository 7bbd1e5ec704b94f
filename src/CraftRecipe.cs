/*
 * Data for one recipe: ingredient buttons, result prefab and condition strings.
 */
using UnityEngine;

public class CraftRecipe : MonoBehaviour {
    
    public InventoryButton[] ingredients;
    
    public GameObject resultPrefab;
    
    public string[] conditions;

}
