/*
 * Makes an inventory item draggable in the GUI and decides what a drop does. On each drag move,
 * the icon is dimmed over targets that would accept the item. On release, the components on the
 * hovered object are tested in a fixed order: avatar button, game avatar, drop zone, another
 * inventory button, craft drop zone, then the inventory container. The item is then handed to the
 * inventory or craft managers. Setting surface to null sends the button back to its origin, and
 * the manager references fetched in Start must exist before any drag callback runs.
 */
using UnityEngine;

public class InventoryButton : UIDragDropItem
{
	public GameObject prefab;
	public string itemName = string.Empty;
	
	private InputManager inputManager;
	private InventoryManager inventoryManager;
	public InventoryItem item;	
	
	private bool inRecipeZone=false;
	public UIButton iconeDrag;

	private AudioManager audioManager;

	private GameObject source;

	void Start()
	{		
		inputManager = InputManager.GetInstance();
		inventoryManager = InventoryManager.GetInstance();
		
		iconeDrag = this.gameObject.GetComponent<UIButton>();

		audioManager = AudioManager.GetInstance();
		
		// When no name is set in the inspector, it is read from the prefab's PickObject, so the
		// prefab must then carry that component.
		if(itemName == string.Empty && prefab != null)
			itemName = prefab.GetComponent<PickObject>().itemName;
		
		base.Start();
	}
	
	private void disableInputManager()
	{
	}
	
	private void enableInputManager()
	{
	}

	protected override void OnDragDropMove(Vector3 delta)
	{		
		// The icon is reset to Normal on every move before feedBackInteraction may disable it, so
		// its state reflects only the object hovered right now.
		iconeDrag.SetState(UIButtonColor.State.Normal, true);
		feedBackInteraction(UICamera.hoveredObject);
		base.OnDragDropMove(delta);
	}

	private void feedBackInteraction(GameObject surface)
	{
		if(surface!= null)
		{
			AvatarButton avatarButton = surface.GetComponent<AvatarButton>();
			DropZone dropZone = surface.GetComponent<DropZone>();
			// An avatar button always shows the accepting state, matching the release logic that
			// hands it any item.
			if(avatarButton != null )
			{
				iconeDrag.SetState(UIButtonColor.State.Disabled, true);
			}
			else
			if(dropZone != null)
			{
				// A zone with a required item shows the accepting state only for an item of that
				// same name; a zone without one shows it for any item.
				if(dropZone.requiredItem)
				{
					if(dropZone.requiredItem.itemName == this.item.itemName)
					{
						iconeDrag.SetState(UIButtonColor.State.Disabled, true);
					}
				}
				else
				{
					iconeDrag.SetState(UIButtonColor.State.Disabled, true);
				}
			}
		}
	}

	private void OnPress(bool isDown)
	{
		// NGUI calls this on press and on release, so drop zones follow the press state, while
		// use2DItem runs on both edges.
		inputManager.enableDropZones(isDown);
		inventoryManager.use2DItem(item, inventoryManager.currentPlayer);
	}
	

	protected override void OnDragDropRelease(GameObject surface)
	{
		// A null surface means the drop landed on nothing and falls through to the
		// return-to-origin path below.
		if (surface != null)
		{
			Debug.Log("dropping " + this.item.itemName + " to : " + surface);
			
			AvatarButton avatarButtonReceptor = surface.GetComponent<AvatarButton>();
			DropZone dropZoneReceptor = surface.GetComponent<DropZone>();
			GameAvatar gameAvatarReceptor = surface.GetComponent<GameAvatar>();
			InventoryButton inventoryButtonreceptor = surface.GetComponent<InventoryButton>();
			CraftDropZone craftDropZone = surface.GetComponent<CraftDropZone>();
			NGUIInteractiveItemIndication indication = surface.GetComponent<NGUIInteractiveItemIndication>();
			
			// Only the first matching component in this chain is handled, so an object carrying
			// several of them acts as the earliest one.
			if(avatarButtonReceptor != null)
			{
				Debug.Log("cheat giving item : " + item.itemName + " to " + avatarButtonReceptor.avatarName);
				// Hands the item straight to the named avatar, without the transferability check
				// used for game avatars.
				inventoryManager.changeItemOwner(item, avatarButtonReceptor.avatarName);
				NGUITools.Destroy(this.gameObject);
			}
			else
			if(gameAvatarReceptor != null)
			{
				inventoryManager.closeCraftPanel();
				// Whether or not the receiving avatar accepts the item, the button is destroyed; a
				// refused item goes back through cancelDrop.
				if(inventoryManager.isObjectTransferable(item.itemName, gameAvatarReceptor.avatarName))
				{
					Debug.Log("giving item : " + item.itemName + " to " + gameAvatarReceptor.avatarName);
					inventoryManager.currentAvatar.GiveObject(item, gameAvatarReceptor, prefab);
					NGUITools.Destroy(this.gameObject);
				}
				else
				{
					Debug.Log("cancel drop (target avatar do not require item) : " + item.itemName);
					inventoryManager.cancelDrop(this);
					NGUITools.Destroy(this.gameObject);
				}
			}
			else
			if(dropZoneReceptor != null)
			{
				inventoryManager.closeCraftPanel();
				if(dropZoneReceptor.requiredItem)
				{
					if(dropZoneReceptor.requiredItem.itemName == item.itemName)
					{
						Debug.Log("droping/using (required) item : " + item.itemName + " to " + dropZoneReceptor);
						inventoryManager.currentAvatar.DropObject(item, dropZoneReceptor, prefab);
						NGUITools.Destroy(this.gameObject);
					}
					else
					{
						Debug.Log("cancel drop (not the required item) : " + item.itemName);
						// For example, a zone needing a key that receives a coin has the current
						// avatar say its reject line, if one is set, before the drop is cancelled.
						string reject = dropZoneReceptor.reject;
						if(reject != string.Empty)
							inventoryManager.currentAvatar.SpeakToSelf(reject);
						
						inventoryManager.cancelDrop(this);
						NGUITools.Destroy(this.gameObject);
					}
				}
				else
				{
					Debug.Log("droping/using (not required) item : " + item.itemName + " to " + dropZoneReceptor);
					inventoryManager.currentAvatar.DropObject(item, dropZoneReceptor, prefab);
					NGUITools.Destroy(this.gameObject);
				}
			}
			else
			if(inventoryButtonreceptor != null)
			{
				// Dropping on another enabled item starts a craft, or swaps the two when either is
				// already in the craft panel. A disabled target or an already validated recipe
				// sends this one back.
				if(inventoryButtonreceptor.enabled && !inventoryManager.craftManager.recipeValidated)
				{
					if(!inventoryManager.craftManager.isInCraftPanel(inventoryButtonreceptor) && !inventoryManager.craftManager.isInCraftPanel(this))
					{
						if(inventoryManager.craftManager.initiateCraft(this, inventoryButtonreceptor))
						{
							// Returns before the spring and base release below, leaving this
							// button's placement to the craft manager.
							return;
						}
					}
					else
					{
						// Ends the NGUI drag with no target before the craft manager swaps the two
						// buttons.
						base.OnDragDropRelease(null);
						inventoryManager.craftManager.swapButtons(this, inventoryButtonreceptor);
						return;
					}
				}
				else
				{
					surface = null; // retour où il faut
				}
			}
			else
			if(craftDropZone != null)
			{
				// An item joins a recipe only if it is not already in the craft panel, the zone is
				// not the result zone, and the recipe is not yet validated.
				if(!inventoryManager.craftManager.isInCraftPanel(this) && !craftDropZone.isResultZone && !inventoryManager.craftManager.recipeValidated)
				{
					craftDropZone.addToRecipe(this);
				}
				else
				{
					surface = null;
				}
			}
			else
			if(surface.name == InGameGuiHelper.GetInstance().inventoryContainer.name)
			{
				Debug.Log("backInInventory");
				// Dropping on the inventory container takes the item out of the recipe.
				inventoryManager.craftManager.removeFromRecipe(this);
				playSoundBackToInventory();
			}
			else
			{
				playSoundBackToInventory();
			}
		}	
		
		SpringPosition sPosition = this.GetComponent<SpringPosition>();
		
		if(sPosition != null)
			sPosition.enabled = true;
		
		// Surface is null for empty drops and for rejected craft drops, and both play the
		// back-to-inventory sound here.
		if(surface == null)
		{
			playSoundBackToInventory();
		}

		base.OnDragDropRelease(surface);
		if(surface)
		{
			// A drop into the craft or inventory container invalidates the current craft.
			if(surface.name == "craftContainer" || surface.name == "inventoryContainer")
			{
				inventoryManager.invalidateCraft();
			}
		}
	}
	
	private void playSoundBackToInventory()
	{
		audioManager.playGUISound(audioManager.onItemBackToInventory);
	}
	
	public void setParent(Transform newParent)
	{
		// Zeroing the spring target makes the button glide to its new parent's origin; a
		// SpringPosition is added when none exists.
		this.transform.parent = newParent;
		// Lets NGUI widgets under this object find their new panel after the reparent.
		NGUITools.MarkParentAsChanged(this.gameObject);
		SpringPosition sPos = GetComponent<SpringPosition>();
		if(sPos != null)
		{
			sPos.target = Vector3.zero;
			sPos.enabled = true;
		}
		else
		{
			sPos = this.gameObject.AddComponent<SpringPosition>();
			sPos.target = Vector3.zero;
			sPos.enabled = true;
		}
	}

	public void dropInCraft(GameObject craftEmplacement)
	{
		// Ends the drag on the given craft slot and springs the button to its origin, but unlike
		// setParent it adds no SpringPosition when one is missing.
		base.OnDragDropRelease(craftEmplacement);
		
		SpringPosition sPos = GetComponent<SpringPosition>();

		if(sPos != null)
		{
			sPos.target = Vector3.zero;
			sPos.enabled = true;
		}
	}

	public void setInRecipeZone(bool pBool)
	{
		this.inRecipeZone = pBool;
	}

	public void setSourcePrefab(GameObject pSource)
	{
		source = pSource;
	}

	public GameObject getSourcePrefab()
	{
		return source;
	}
}
