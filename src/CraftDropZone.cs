using UnityEngine;

/// <summary>
/// One slot of the craft panel (an ingredient or the result). CraftManager sets the flags when it
/// checks the recipe; showFeedBack shakes a wrong ingredient, and the result slot of a failed
/// recipe shakes then closes the panel.
/// </summary>
public class CraftDropZone : UIDragDropContainer
{
	public CraftManager craftManager;
	public bool isResultZone = false;
	public bool isEmpty = true;
	public bool isIncorrect = false;
	
	public void reset() {
		isEmpty = true;
		isIncorrect = false;
	}
	
	public void showFeedBack() {
		ShakeUIWidget shaker = GetComponent<ShakeUIWidget>();
		if(shaker == null) {
			return;
		}
		if(isResultZone) {
			// recette ratée : la case résultat tremble puis le panneau se ferme
			if(!craftManager.recipeValidated) {
				shaker.shake(true);
			}
		}
		else if(!isEmpty && isIncorrect) {
			shaker.shake(false);
		}
	}
	
	public void addToRecipe(InventoryButton button) {
		craftManager.onButtonAddedToZone(button, this);
	}
}
