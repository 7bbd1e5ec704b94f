/*
 * Runs the crafting panel. When one inventory button is dropped on another, initiateCraft picks a
 * recipe that contains either item, builds a row of drop zones joined by plus and equal signs and
 * ending in a result zone, and places both buttons. Every later change (a drop, swap or removal)
 * only sets a dirty flag, and Update then runs checkIfValid once, marking each zone correct, wrong
 * or empty. ValidationAnimation shows each zone's feedback and, on success, spawns the result.
 * close then either gives the result to the player or sends the placed buttons back, and
 * onCloseComplete destroys everything spawned and resets the panel state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CraftManager : MonoBehaviour {
	
    /// <summary>
    /// Parent object whose CraftRecipe children are the recipes searched by findStartingRecipe;
    /// taken from the inventory manager in Start.
    /// </summary>
    private GameObject recipesContainer;
	
	private string prefabDropZonePath = "Prefabs/NGUI/craft/CraftDropZone";
	private string prefabPlusPath = "Prefabs/NGUI/craft/plusSign";
	private string prefabEgalPath = "Prefabs/NGUI/craft/egalSign";
	
	
	/// <summary>
	/// grid lays out the spawned zones and signs; the widget's alpha hides or shows the whole
	/// panel.
	/// </summary>
	private UIGrid grid;
	private UIWidget widget;
	private InventoryManager inventoryManager;
	private InGameGuiHelper GUIHelper;
	private Transform inventoryContainer;
	
	// LES ENFANTS CONTIENNENT TOUT LE CONTENU DE CraftManager :
	// LES DROPZONES, LES PLUS, LE EGAL
	private GameObject[] _children;
	/// <summary>
	/// Next free index in _children. It is reset to 0 on close, so spawn order alone decides where
	/// each piece is stored.
	/// </summary>
	private int childrenNumber;
	
	private CraftDropZone zoneResult;
	
	/// <summary>
	/// Dirty flag set by invalidateCraft and consumed by Update, so several changes in one frame
	/// cause a single check.
	/// </summary>
	private bool craftInvalid;
	/// <summary>
	/// Once true, Update stops revalidating until onCloseComplete clears it.
	/// </summary>
	private bool _recipeValidated;
	
	public bool recipeValidated 
	{
	    get { return _recipeValidated; }
	}
	
	/// <summary>
	/// When both the result object and its button are set, close hands the result to the player
	/// instead of returning the ingredients.
	/// </summary>
	private GameObject craftResult;
	private InventoryButton craftResultButton;
	
	/// <summary>
	/// Seconds between the feedback of successive zones; only used when the validation animation
	/// runs.
	/// </summary>
	public float delayBetweenItemValidations = .25f;
	/// <summary>
	/// Only waited for two-ingredient recipes, which skip the auto-close delay.
	/// </summary>
	public float delayBeforeAddingCraftResultToPlayerInventory = .7f;
	/// <summary>
	/// Seconds the panel stays open after an animated success before closing itself.
	/// </summary>
	public float delayBeforeAutoCloseCraftPanel = 1.5f;
	
	private bool closing;

	private AudioManager audioManager;
	
	// le crafting est ouvert
	private bool _isOpened;
	public bool isOpened 
	{
		get { return _isOpened; }
	}
	
	
	/// <summary>
	/// Null while idle. initiateCraft compares against it to refuse reopening the same recipe.
	/// </summary>
	private CraftRecipe currentRecipe;
	
	
	// Use this for initialization
	void Start () {
		// These singletons must already exist; initiateCraft and checkIfValid depend on every
		// reference gathered here.
		inventoryManager = InventoryManager.GetInstance();
        recipesContainer = inventoryManager.recipesContainer;
		GUIHelper = InGameGuiHelper.GetInstance();
		inventoryContainer = GUIHelper.inventoryGrid.transform;
		audioManager = AudioManager.GetInstance();

		grid = this.GetComponent<UIGrid>();
		widget = this.GetComponent<UIWidget>();

	}
	
	void Update () {
		// Runs at most one check per frame and none after a success, so the result cannot be
		// spawned twice.
		if(craftInvalid && !recipeValidated) {
			craftInvalid = false;
			checkIfValid();
		}
	}


	/// <summary>
	/// Ends the craft. With a spawned result it finishes asynchronously through a coroutine;
	/// otherwise it finishes immediately.
	/// </summary>
	public void close () {
		
		if(craftResult != null && craftResultButton != null) {
			closing = true;
			// The result button leaves the panel first, so it survives the destruction of the
			// panel's children in onCloseComplete.
			craftResultButton.setParent(GUIHelper.inventoryGrid.transform);
			StartCoroutine("waitBeforeAddingToPlayerInventory",delayBeforeAddingCraftResultToPlayerInventory);
		} else {
			sendItemsBackToInventory ();
		}
	}
	
	IEnumerator waitBeforeAddingToPlayerInventory(float delay) {
		// A two-ingredient success calls close straight away without the auto-close delay, so the
		// pause happens here; longer recipes already waited in autoCloseAfterValidRecipe.
		if(currentRecipe.ingredients.Length == 2) {
			yield return new WaitForSeconds(delay);
		}
        // The name is read before the button is destroyed two lines later.
        string resultItemName = craftResultButton.itemName;
		removeIngredientsFromPlayerInventory();
		NGUITools.Destroy(craftResultButton.gameObject);
		inventoryManager.addToCurrentPlayerInventory(resultItemName, currentRecipe.resultPrefab);
        this.onCloseComplete();
	}
	
	/// <summary>
	/// Takes each placed ingredient out of its owner's inventory. It reads a button in every
	/// non-result zone, which holds after a success because every slot was counted correct.
	/// </summary>
	public void removeIngredientsFromPlayerInventory () {
		CraftDropZone[] zones = this.transform.GetComponentsInChildren<CraftDropZone>();
		
		foreach(CraftDropZone zone in zones) {
			if (zone.isResultZone == false) {
                InventoryButton button = zone.GetComponentInChildren<InventoryButton>();
                inventoryManager.removeFromInventory(button.item, button.item.owner);			
			}
		}
	}
	
	/// <summary>
	/// Reparents every button still in the panel, including any result, back to the inventory grid
	/// before the panel is torn down.
	/// </summary>
	public void sendItemsBackToInventory() {
		InventoryButton[] buttons = this.transform.GetComponentsInChildren<InventoryButton>();
		foreach(InventoryButton button in buttons) {
			Debug.Log("sending Back : "+button.itemName);
			button.setParent(inventoryContainer);
		}
        this.onCloseComplete();
	}


    /// <summary>
    /// Destroys every sign and zone recorded in _children and clears all fields, so the next
    /// initiateCraft starts from index 0 with no recipe.
    /// </summary>
    private void onCloseComplete() {
        hideGridContainer();
		if(_children != null) {
			foreach(GameObject child in _children) {
				NGUITools.Destroy(child);
			}
			zoneResult = null;
			_children = null;
		}
		closing = false;
		craftResult = null;
		craftResultButton = null;

		currentRecipe = null;
		
		childrenNumber = 0;
		_isOpened = false;
		_recipeValidated = false;
    }

    private CraftRecipe[] getAviableRecipes () {
        return recipesContainer.GetComponentsInChildren<CraftRecipe>();
    }


    /// <summary>
    /// Returns false when no recipe contains either item or when the found recipe is the one
    /// already open; otherwise builds the panel and returns true.
    /// </summary>
    public bool initiateCraft (InventoryButton dropSourceItem, InventoryButton dropTargetItem) {
        hideGridContainer();
        CraftRecipe startingRecipe = findStartingRecipe(dropSourceItem, dropTargetItem);
       
        bool newRecipe = false;
        if(currentRecipe != startingRecipe && startingRecipe != null) {
            Debug.Log("new recipe : "+startingRecipe.name);
            currentRecipe = startingRecipe;
            newRecipe = true;
        } else {
            return false;
        }
        
		if (newRecipe) {
			// The previous recipe's panel is torn down first, so its buttons go back to the
			// inventory and _children is cleared before being reallocated; closing forgets the
			// recipe, so the new one is set again.
			if(isOpened) {
				close();
				currentRecipe = startingRecipe;
			}
			
			int zoneNumber = startingRecipe.ingredients.Length;
			
			// One slot per zone, one plus or equal per gap, plus the result zone: with 3
			// ingredients, 3 zones, 2 pluses, 1 equal and 1 result make 7 = 3*2+1.
			_children = new GameObject[(zoneNumber*2)+1];

			CraftDropZone dropZoneA = instanciateDropZones();
            
            addPlusSign();

			CraftDropZone dropZoneB = instanciateDropZones();
			
			// The source goes in the first zone through its own drop handling; the target is moved
			// directly into the second.
			dropSourceItem.dropInCraft(dropZoneA.gameObject);
			addButtonToDropZone(dropTargetItem, dropZoneB);
            
            // Adds a plus and a zone for each ingredient beyond two: with a length of 7, i=3 runs
            // once (3 < 5), giving A + B + C; with 5 it does not run.
            for(int i = 3; i < _children.Length-2; i+=2) {
                addPlusSign();
                instanciateDropZones ();
            }
						
			addEgalSign ();
			
			zoneResult = instanciateDropZones();
		    zoneResult.isResultZone = true;

            grid.Reposition();
		
			_isOpened = true;
            
			// The first validation runs 0.1 s later through the dirty flag rather than
			// immediately.
			invalidateCraftAfter(0.1f);
			return true;
		}
		return false;
	}

    private void hideGridContainer() {
        widget.alpha = 0f;
    }
    private void showGridContainer() {
        widget.alpha = 1f;
    }

	
	/// <summary>
	/// Any recipe containing at least one of the two items matches, and the last match in hierarchy
	/// order wins: if recipes X then Y both contain the source item, Y is chosen.
	/// </summary>
	private CraftRecipe findStartingRecipe (InventoryButton dropSourceItem, InventoryButton dropTargetItem) {
		CraftRecipe startingRecipe = null;
		CraftRecipe[] craftRecipes = this.getAviableRecipes();
		InventoryButton[] itemsToTest = new InventoryButton[]{dropSourceItem, dropTargetItem};

		bool ingredientsFind = false;
		foreach(CraftRecipe recipe in craftRecipes) {
				ingredientsFind = ingredientsAreInReciepe(recipe, itemsToTest);
			if(ingredientsFind == true) {
				startingRecipe = recipe;
			}
		}
		return startingRecipe;
	}
	
	private bool ingredientsAreInReciepe(CraftRecipe recipe, InventoryButton[] itemsToTest) {
		foreach(InventoryButton item in itemsToTest) {
			if(ingredientIsInReciepe(item, recipe)) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Matching is by item name only, so two different buttons with the same name count as the same
	/// ingredient.
	/// </summary>
	public bool ingredientIsInReciepe (InventoryButton ingredient, CraftRecipe recipe) {
		foreach(InventoryButton o in recipe.ingredients) {
			
			if(o.itemName == ingredient.itemName) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// True when no InventoryButton is left anywhere under the panel.
	/// </summary>
	private bool checkIfEmpty () {
		InventoryButton[] buttons = this.transform.GetComponentsInChildren<InventoryButton>();
		if(buttons.Length > 0) {
			return false;
		} else {
			return true;
		}
	}
	
	/// <summary>
	/// Marks each ingredient zone and decides success. An empty panel closes the craft, and success
	/// requires the number of correct zones to equal the number of ingredients.
	/// </summary>
	public bool checkIfValid() {
		if(checkIfEmpty()) {
			close();
			return false;
		}
		
		int correctCount = 0;
		int buttonCount = 0;
		List<string> placedItems = new List<string>();
		CraftDropZone[] zones = this.transform.GetComponentsInChildren<CraftDropZone>();
		foreach(CraftDropZone zone in zones) {
			// Clears the previous feedback before the zone is marked again.
			zone.reset();
			InventoryButton button = zone.GetComponentInChildren<InventoryButton>();
			
			if(!zone.isResultZone) {
				if(button != null) {
                    buttonCount++;
					zone.isEmpty = false;
					// A zone is wrong if its item is not in the recipe or its name was already
					// placed: for recipe {Rope, Stick} with Rope, Rope, the second Rope is wrong.
					// The name is recorded even when the zone is wrong.
					zone.isIncorrect = !ingredientIsInReciepe(button, currentRecipe) || placedItems.Contains(button.itemName);
					placedItems.Add(button.itemName);
					if(!zone.isIncorrect) {
						correctCount++;
					}
				} else {
					zone.isEmpty = true;
					zone.isIncorrect = true;
				}
			}
		}
        
		// Only correctly placed ingredients count, so success needs every ingredient slot filled
		// with a recipe item; a repeated ingredient counts in its first slot only.
		if(correctCount == currentRecipe.ingredients.Length) {
			_recipeValidated = true;
            
            // A two-ingredient panel stays hidden on success, since that case closes straight
            // away.
            if(correctCount > 2) {
                showGridContainer();
            }
			
			StartCoroutine("ValidationAnimation", zones);
			return true;
		} else {
            showGridContainer();
			// When every slot is filled but the combination is wrong, the animation plays the
			// failure; a partly filled panel only shows its current marks.
			if(buttonCount == currentRecipe.ingredients.Length) {
				StartCoroutine("ValidationAnimation", zones);
			}
		}
		return false;
	}
	
	private IEnumerator ValidationAnimation (CraftDropZone[] Containers) {
		// The step-by-step animation runs for recipes of three or more ingredients and for every
		// failure; a two-ingredient success plays instantly.
		bool anim = (currentRecipe.ingredients.Length > 2);
		
		if(!_recipeValidated) {
			anim = true;
		}

		if(anim) {
			yield return new WaitForSeconds(delayBetweenItemValidations);
		}
		
		foreach(CraftDropZone container in Containers) {
			if(!container.isResultZone) {
				container.showFeedBack();
				if(anim) {
					yield return new WaitForSeconds(delayBetweenItemValidations);
				}
			} else {
				
				// Success spawns the result; failure only plays the failure sound before the
				// result zone shows its feedback.
				if(_recipeValidated == true) {
					instanciateCraftResult(anim);
				} else {
					audioManager.playGUISound(audioManager.onCraftFailure);
				}
				
				container.showFeedBack();
			}
		}
		
		if(anim) {
		    // Stops every running instance started under this name.
		    StopCoroutine("ValidationAnimation");
		}
	}
	
	/// <summary>
	/// Spawns the recipe's result in the result zone and marks that zone correct. Then it either
	/// schedules the auto-close or closes at once when there is no animation.
	/// </summary>
	private void instanciateCraftResult(bool anim) {
		audioManager.playGUISound(audioManager.onCraftSuccess);
		InventoryButton[] buttons = this.transform.GetComponentsInChildren<InventoryButton>();
		foreach(InventoryButton button in buttons) {
			// Ingredient buttons are disabled before the result is added, so the result's own
			// button stays enabled.
			button.enabled = false;
		}
		craftResult = NGUITools.AddChild(zoneResult.gameObject, currentRecipe.resultPrefab);
        craftResultButton = craftResult.GetComponent<InventoryButton>();
		
		zoneResult.isEmpty = false;
		zoneResult.isIncorrect = false;
		zoneResult.showFeedBack();
		
		// si l'animation de validation de la recette est acive on attend quelques 
		// secondes avant de fermer le dialogue
		if(anim) {
			StartCoroutine("autoCloseAfterValidRecipe", delayBeforeAutoCloseCraftPanel);
		} else {
			close();
		}
	}
	
	private IEnumerator autoCloseAfterValidRecipe(float delay) {
		yield return new WaitForSeconds(delay);
		close();
		// Also cancels any delayed invalidation still pending.
		this.StopCoroutine("waitForCraftInvalidation");
	}
	

	/// <summary>
	/// The argument is not used; removing any button just triggers a new check.
	/// </summary>
	public void removeFromRecipe(InventoryButton buttonToRemove) {
		this.invalidateCraft();
	}
	
	/// <summary>
	/// Moves a button under a zone and restores its NGUI interaction components.
	/// </summary>
	private void addButtonToDropZone (InventoryButton dropItem, CraftDropZone zone) {
		GameObject buttonObject        = dropItem.gameObject;
		UIDragDropItem dragDrop        = buttonObject.GetComponent<UIDragDropItem>();
		UIButton   button              = buttonObject.GetComponent<UIButton>();
		BoxCollider collider           = buttonObject.GetComponent<BoxCollider>();
		UIDragScrollView dragScrollView= buttonObject.GetComponent<UIDragScrollView>();
		SpringPosition springPosition  = buttonObject.GetComponent<SpringPosition>();
		
		buttonObject.transform.parent = zone.transform;
        
        Vector3 pos = buttonObject.transform.localPosition;
        // Flattens depth so the button sits on the zone's plane.
        pos.z = 0;
        buttonObject.transform.localPosition = pos;
		
		// The UIButton is re-enabled when present; otherwise the collider is re-enabled.
		if(button != null) {
			button.isEnabled = true;
		} else if(collider != null) {
			collider.enabled = true;
		}
		if(dragScrollView != null) {
		    dragScrollView.enabled = true;
		}
		
		// Tells NGUI the widget's parent changed so it is attached to the right panel.
		NGUITools.MarkParentAsChanged(buttonObject);
		
		if(springPosition != null) {
			// Springs the button to the zone's local origin, so it slides into the zone's centre.
			springPosition.target = Vector3.zero;
			springPosition.enabled = true;
		}
	}
	
	/// <summary>
	/// Buttons coming from outside the panel go through their own drop handling; buttons already in
	/// the panel stay where they were placed. Either way, validation is requested.
	/// </summary>
	public void onButtonAddedToZone (InventoryButton button, CraftDropZone zone) {		
		bool isInChildren = this.isInCraftPanel(button);
		Debug.Log(button.itemName + " isInChildren = "+ isInChildren);
		if(!isInChildren) {
			button.dropInCraft(zone.gameObject);
		}
		this.invalidateCraft();
	}
	
	/// <summary>
	/// Compares instance IDs against every button in the panel.
	/// </summary>
	public bool isInCraftPanel (InventoryButton button) {
		InventoryButton[] buttons = this.transform.GetComponentsInChildren<InventoryButton>();
		bool result = false;
		foreach(InventoryButton b in buttons) {
			if(b.GetInstanceID() == button.GetInstanceID()) {
				result = true;			
			}
		}
		return result;
	}
	
	/// <summary>
	/// Exchanges the parents of two buttons and springs each to the centre of its new zone. Both
	/// buttons must carry a SpringPosition.
	/// </summary>
	public void swapButtons(InventoryButton buttonA, InventoryButton buttonB) {
        GameObject parentAObj = buttonA.transform.parent.gameObject;
        GameObject parentBObj = buttonB.transform.parent.gameObject;
		
		buttonA.transform.parent = parentBObj.transform;
        SpringPosition springPositionA = buttonA.GetComponent<SpringPosition>();
		
		NGUITools.MarkParentAsChanged(buttonA.gameObject);

		buttonB.transform.parent = parentAObj.transform;
        SpringPosition springPositionB = buttonB.GetComponent<SpringPosition>();
        
        NGUITools.MarkParentAsChanged(buttonB.gameObject);
        

        springPositionA.target = Vector3.zero;
        springPositionA.enabled = true;
        

        springPositionB.target = Vector3.zero;
        springPositionB.enabled = true;

		this.invalidateCraft();
    }

	
	private void addPlusSign () {
		GameObject signPrefab = Resources.Load<GameObject>(prefabPlusPath);
		GameObject sign = NGUITools.AddChild(gameObject, signPrefab);
        // Records the sign so onCloseComplete can destroy it; the index must stay below the size
        // set in initiateCraft.
        _children[childrenNumber] = sign;
        childrenNumber++;
	}
	
	private void addEgalSign () {
		GameObject signPrefab = Resources.Load<GameObject>(prefabEgalPath);
		GameObject sign = NGUITools.AddChild(gameObject, signPrefab);
        _children[childrenNumber] = sign;
        childrenNumber++;
	}
	
	private CraftDropZone instanciateDropZones () {
		GameObject dropContainerPrefab = Resources.Load<GameObject>(prefabDropZonePath);
        GameObject container = NGUITools.AddChild(gameObject, dropContainerPrefab);
        
        _children[childrenNumber] = container;
        childrenNumber++;
        
		CraftDropZone drop = container.GetComponent<CraftDropZone>();
		
		// Gives the zone a reference back to this manager.
		drop.craftManager = this;
		
		return drop;
	}

								
	/// <summary>
	/// Schedules invalidateCraft after delay seconds.
	/// </summary>
	public void invalidateCraftAfter (float delay) {
		StartCoroutine("waitForCraftInvalidation", delay);
	}
	
	private IEnumerator waitForCraftInvalidation (float delay) {
		yield return new WaitForSeconds(delay);
		this.invalidateCraft();
		
		this.StopCoroutine("waitForCraftInvalidation");
	}

    /// <summary>
    /// Only flags the panel; the actual check happens in the next Update.
    /// </summary>
    public void invalidateCraft () {
		craftInvalid = true;
	}
}
