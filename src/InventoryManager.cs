/*
 * Keeps a separate item list for each of three playable avatars and keeps it in step with the
 * Dialogue System's Lua item table and an NGUI inventory grid. Start hooks up the GUI buttons and
 * creates one empty list for each of the first three entries of avatarsNames. initialize must run
 * after Start: it registers the avatars, picks the first name as current player and starts
 * watching the Lua GiveObject variable. Ownership lives both in these lists and in each Lua item's
 * "inInventory" field, and transfers go through changeItemOwner, which removes, re-adds and
 * rebuilds the grid. Update tracks conversation start and end, and while no conversation runs it
 * broadcasts OnUse to the triggers container whenever triggers have been flagged invalid.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using PixelCrushers.DialogueSystem;
using System.Collections.Generic;

public class InventoryManager : MonoBehaviour {

    private InGameGuiHelper GUIHelper;
    public string[] avatarsNames;
    public GameAvatar[] avatarsList;
    public GameAvatar AngeloAvatar;
    public GameAvatar LolaAvatar;
    public GameAvatar VictorAvatar;
    public GameAvatar currentAvatar;
    public GameObject inGameGUI;
    private UIGrid grid;
    private UIScrollView scrollView;
    /// <summary>
    /// Maps an avatar name to an ArrayList of InventoryItem; only the first three names in
    /// avatarsNames get a list.
    /// </summary>
    private Hashtable inventories;
    /// <summary>
    /// Keyed by avatarName over every GameAvatar found in the scene; setCurrentPlayer,
    /// addToInventory and isObjectTransferable all expect the name to be a key here.
    /// </summary>
    private Hashtable avatarByName;
    /// <summary>
    /// Holds the same ArrayList object as inventories[currentPlayer], so items added to that list
    /// also show up here.
    /// </summary>
    private ArrayList currentPlayerInventory;
    private static InventoryManager instance = null;
    public GameObject triggersContainer;
    private CameraManager cameraManager;
    public GameObject recipesContainer;
    public string currentPlayer = string.Empty;
    public PickObject clickedItem;
    private Hashtable rooms = new Hashtable();
    /// <summary>
    /// Set by onTweenComplete and required by checkAstuceButton before the hint sound plays.
    /// </summary>
    private bool astuceReloaded = true;
    public int currentNumberOfHints = 0;
    public bool initialized = false;
    public CraftManager craftManager;
    private AudioManager audioManager;
    private bool astuceClicked = false;
    private Subtitle currentAstuce;
    /// <summary>
    /// Only used to play the open and close sounds when the state actually changes; it starts
    /// false, so the first closeInventory plays the close sound.
    /// </summary>
    private bool closed;
    public bool DebugShowItemsNames = true;
    public bool DebugShowPortals = true;

    /// <summary>
    /// Caches the first InventoryManager that FindObjectOfType returns; if the scene has none, the
    /// result is null and the next call searches again.
    /// </summary>
    public static InventoryManager GetInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType(typeof(InventoryManager)) as InventoryManager;
        }

        return instance;
    }

    // Use this for initialization
    void Start()
    {
        // avatarByName must be filled before any call to setCurrentPlayer, which looks avatars up
        // by name.
        collectAllAvatar();

        inGameGUI.active = true;
        GUIHelper = inGameGUI.GetComponent<InGameGuiHelper>();

        audioManager = AudioManager.GetInstance();
        craftManager = GUIHelper.craftManager;
        grid = GUIHelper.inventoryGrid;
        scrollView = GUIHelper.inventoryScrollView;

        GUIHelper.inventoryButton.onClick.Add(new EventDelegate(onInventoryButtonClick));
        GUIHelper.inventoryCloseButton.onClick.Add(new EventDelegate(onInventoryCloseButtonClick));

        GUIHelper.AngeloButton.onClick.Add(new EventDelegate(onAngeloButtonClick));
        GUIHelper.LolaButton.onClick.Add(new EventDelegate(onLolaButtonClick));
        GUIHelper.VictorButton.onClick.Add(new EventDelegate(onVictorButtonClick));

        cameraManager = FindObjectOfType<CameraManager>();

        // avatarsNames needs at least three entries here; for any other name getItemFromInventory
        // finds no list and returns null.
        inventories = new Hashtable();
        inventories[avatarsNames[0]] = new ArrayList();
        inventories[avatarsNames[1]] = new ArrayList();
        inventories[avatarsNames[2]] = new ArrayList();

    }

    /// <summary>
    /// Depends on Start having set GUIHelper, avatarByName and the inventory lists.
    /// </summary>
    public void initialize()
    {
        activateAllAvatars();
        watchForDialogueVariables();
        closeInventory();

        showNewItemIndication(false);

        initialized = true;
    }

    // Update is called once per frame
    void Update()
    {

        // Edge detection on the dialogue state, so each conversation start and end is handled
        // once.
        if (DialogueManager.IsConversationActive && !conversationRunning)
        {
            onConversationStart();
        }
        else if (!DialogueManager.IsConversationActive && conversationRunning)
        {
            onConversationEnd();
        }

        // Each invalidation gives two passes on two idle frames. With triggerInvalid true and
        // triggersFirstPass false, pass one runs and sets triggersFirstPass. On the next frame
        // without a conversation the else branch runs pass two and clears both flags. A
        // conversation between the passes delays the second pass until it ends.
        if (initialized && !conversationRunning && triggerInvalid && !triggersFirstPass)
        {
            processTriggers();
            triggersFirstPass = true;
        }
        else if (initialized && !conversationRunning && triggerInvalid)
        {
            processTriggers();
            triggersFirstPass = false;
            triggerInvalid = false;
            checkIfNewAstuceAviable();

        }
    }

    public void onInventoryCloseButtonClick()
    {
        Debug.Log("close inventory");
        closeInventory();
    }

    /// <summary>
    /// Toggling is ignored while a conversation runs; the same guard is on the avatar buttons
    /// below.
    /// </summary>
    public void onInventoryButtonClick()
    {
            if (!DialogueManager.IsConversationActive)
            {
                toogleInventory();
            }
    }

    public void onAngeloButtonClick()
    {
        Debug.Log("clic Angelo button");
        if (!DialogueManager.IsConversationActive)
        {
            // Index 0 of avatarsNames is the avatar tied to this button; Lola uses 1 and Victor 2.
            setCurrentPlayer(avatarsNames[0]);
        }
    }
    public void onLolaButtonClick()
    {
        Debug.Log("clic Lola button");
        if (!DialogueManager.IsConversationActive)
        {
            setCurrentPlayer(avatarsNames[1]);
        }
    }
    public void onVictorButtonClick()
    {
        Debug.Log("clic Victor button");
        if (!DialogueManager.IsConversationActive)
        {
            setCurrentPlayer(avatarsNames[2]);
        }
    }

    public void onAstucesClic()
    {
        Debug.Log("InventoryManager.onAstucesClic()");
        if (!DialogueManager.IsConversationActive)
        {
            Debug.Log("no conversation active and astuces enabled");
            // A fresh hint from the ASTUCES conversation comes first; otherwise the last hint
            // stored by setAstuceNumberFromTitle is replayed.
            if (aviableAstuce)
            {
                    Debug.Log("Astuces valid entry");
                    DialogueManager.StartConversation("ASTUCES", currentAvatar.transform);
            }
            else if (currentAstuce != null)
            {
                showLastAstuce();
            }
        }
    }

    /// <summary>
    /// Writes the stored subtitle's title and text into entry 1 of the ASTUCES_REPEAT conversation
    /// in the master database, then starts that conversation. The entry object itself is changed,
    /// so later runs of that conversation show the same text.
    /// </summary>
    private void showLastAstuce()
    {
        Conversation astuceConv = DialogueManager.MasterDatabase.GetConversation("ASTUCES_REPEAT");

        if (astuceConv != null)
        {
            DialogueEntry astuceEntry = astuceConv.GetDialogueEntry(1);
            if (astuceEntry != null)
            {
                astuceEntry.Title = currentAstuce.dialogueEntry.Title;
                astuceEntry.DialogueText = currentAstuce.dialogueEntry.DialogueText;
                DialogueManager.StartConversation("ASTUCES_REPEAT");
            }
        }
    }

    private void checkIfNewAstuceAviable()
    {
    }

    /// <summary>
    /// test s'il y a des astuces disponibles
    /// </summary>
    public void checkAstuceButton()
    {
        // The sound plays only if all three hold: the reload flag is set, no conversation runs,
        // and ASTUCES has a valid entry.
        if (astuceReloaded && !DialogueManager.IsConversationActive && aviableAstuce)
        {
            Debug.Log("Astuce Aviable");
            this.audioManager.playGUISound(this.audioManager.onHintAviable);
        }
    }
    /// <summary>
    /// Shows a rewarded ad with the game paused. The subtitle is stored only in the result
    /// callback, and the result value is not checked. A title such as "3/5" splits into
    /// currentNumberOfHints = 3 and GUIHelper.maxNumberOfHints = 5. A title without a slash only
    /// stores the subtitle. Non-numeric parts make int.Parse throw.
    /// </summary>
    public void setAstuceNumberFromTitle(Subtitle subtitle)
    {
        Advertisement.Show("rewardedVideoZone", new ShowOptions
        {
            pause = true,
            resultCallback = result =>
            {
                Debug.Log("showing astuce : "+subtitle.dialogueEntry.Title);
            currentAstuce = subtitle;
            if (currentAstuce.dialogueEntry.Title.IndexOf("/") > -1)
            {
                // "/"[0] is the char '/', which Split takes as its separator.
                string[] numbers = currentAstuce.dialogueEntry.Title.Split("/"[0]);
                currentNumberOfHints = int.Parse(numbers[0]);
                GUIHelper.maxNumberOfHints = int.Parse(numbers[1]);

                Debug.Log("Astuce numéro "+currentNumberOfHints + " sur "+GUIHelper.maxNumberOfHints);
            }
            }
        });

        
    }

    public bool aviableAstuce
    {
        get
        {
            // True when the Dialogue System finds an entry in ASTUCES whose conditions currently
            // pass.
            return DialogueManager.ConversationHasValidEntry("ASTUCES");
        }
    }

    public int maxNumberOfHints
    {
        get { return this.GUIHelper.maxNumberOfHints; }
    }
    private void startTimer(float pTime)
    {
        // Tweens a value from 1 to 0 over pTime seconds on this GameObject; iTween calls the two
        // methods below by name on each step and at the end.
        Hashtable args = iTween.Hash("from", 1f, "to", 0, "time", pTime, "onupdate", "onTweenUpdate", "oncomplete", "onTweenComplete");
        iTween.ValueTo(this.gameObject, args);
    }

    void onTweenUpdate(float newValue)
    {
    }
    void onTweenComplete()
    {
        astuceReloaded = true;
        checkIfNewAstuceAviable();
    }


    /// <summary>
    /// fills in the hashtable from all avatar
    /// </summary>
    private void collectAllAvatar()
    {
        // If two scene avatars share an avatarName, the one found later replaces the earlier one.
        avatarByName = new Hashtable();
        GameAvatar[] allAvatars = (GameAvatar[])FindObjectsOfType(typeof(GameAvatar));
        foreach (GameAvatar avatar in allAvatars)
        {
            avatarByName[avatar.avatarName] = avatar;
        }
    }

    /// <summary>
    /// Registers every scene avatar with World, then deactivates each configured entry in
    /// avatarsList. If the scene holds an avatar with the same name, the entry is marked as
    /// player-controlled and bound to its GUI button and icons by its position in avatarsNames.
    /// Entries with no scene match keep their isNPC value.
    /// </summary>
    private void activateAllAvatars()
    {

        GameAvatar[] allAvatars = (GameAvatar[])FindObjectsOfType(typeof(GameAvatar));
        foreach (GameAvatar avatar in allAvatars)
        {
            World.GetInstance().registerAvatar(avatar);
        }

        foreach (GameAvatar avatar in avatarsList)
        {
            avatar.setAsActiveAgent(false);

            GameAvatar avatarFromGame = avatarByName[avatar.avatarName] as GameAvatar;

            // Unity's bool conversion on a UnityEngine.Object is false for both a missing key
            // (null) and a destroyed object.
            if (avatarFromGame)
            {
                avatar.isNPC = false;
                if (avatarsNames[0] == avatar.avatarName)
                {
                    AngeloAvatar = avatar;
                    avatar.guiButton = GUIHelper.AngeloButton;
                    avatar.guiButtonIconOn = GUIHelper.AngeloButtonIconOn;
                    avatar.guiButtonIconOff = GUIHelper.AngeloButtonIconOff;
                }
                else if (avatarsNames[1] == avatar.avatarName)
                {
                    LolaAvatar = avatar;
                    avatar.guiButton = GUIHelper.LolaButton;
                    avatar.guiButtonIconOn = GUIHelper.LolaButtonIconOn;
                    avatar.guiButtonIconOff = GUIHelper.LolaButtonIconOff;
                }
                else if (avatarsNames[2] == avatar.avatarName)
                {
                    VictorAvatar = avatar;
                    avatar.guiButton = GUIHelper.VictorButton;
                    avatar.guiButtonIconOn = GUIHelper.VictorButtonIconOn;
                    avatar.guiButtonIconOff = GUIHelper.VictorButtonIconOff;
                }
            }
        }

        // setCurrentPlayer looks the name up in avatarByName, so currentAvatar is the scene
        // instance and can be a different object than the avatarsList entry.
        setCurrentPlayer(avatarsNames[0]);
    }

    /// <summary>
    /// ouvre un watcher dialogue
    /// </summary>
    public void watchForDialogueVariables()
    {
        // The Lua variable is checked at every dialogue entry, and OnGiveItemChanged receives its
        // new value.
        DialogueManager.AddLuaObserver("Variable['GiveObject']", LuaWatchFrequency.EveryDialogueEntry, OnGiveItemChanged);

    }

    /// <summary>
    /// watchDide lua : si GiveObject=OmeObject, lui ajoute itsever un item
    /// </summary>
    /// <param name="luaWatchItem"></param>
    /// <param name="newValue"></param>
    private void OnGiveItemChanged(LuaWatchItem luaWatchItem, PixelCrushers.DialogueSystem.Lua.Result newValue)
    {
        string itemName = newValue.AsString;
        string destinationAvatar = currentPlayer;
        if (itemName.IndexOf("#") > -1)
        {
            // Only the first two parts are used; with a trailing '#' the destination becomes an
            // empty string.
            string[] tab = itemName.Split("#"[0]);
            itemName = tab[0];
            destinationAvatar = tab[1];
        }
        if (itemName != string.Empty)
        {
            GameObject obj = Resources.Load("Prefabs/items/" + itemName, typeof(GameObject)) as GameObject;
            if (obj)
            {
                PickObject pickObject = obj.GetComponent<PickObject>();
                if (pickObject != null)
                {
                    // The Lua field, not the lists, decides which avatar's list is searched.
                    string avatarWhereIsTheItem = DialogueLua.GetItemField(itemName, "inInventory").AsString;
                    InventoryItem item = getItemFromInventory(itemName, avatarWhereIsTheItem);

                    if(avatarWhereIsTheItem!=string.Empty && item != null)
                    {
                        Debug.Log("!! l'item est dans l'inventaire de "+avatarWhereIsTheItem);
                        changeItemOwner(item, destinationAvatar);
                    }
                    else
                    {
                        Debug.Log(">> donne " + pickObject.itemName + " a " + destinationAvatar);
                        addToInventory(pickObject.itemName, destinationAvatar, pickObject.prefab2D);
                    }
                }
            }
        }

        // Clearing the variable means the next give, even of the same item, changes it from empty.
        DialogueLua.SetVariable("GiveObject", string.Empty);
    }

    public void processTriggers()
    {

        // Sends OnUse with the container's transform to the container and all its descendants;
        // objects without a handler are skipped.
        triggersContainer.BroadcastMessage("OnUse", triggersContainer.transform, SendMessageOptions.DontRequireReceiver);
    }
    /// <summary>
    /// Waits 0.1 seconds, broadcasts OnUse once, then removes every trigger child that has no
    /// ConversationTrigger.
    /// </summary>
    private IEnumerator processingTriggers()
    {
        yield return new WaitForSeconds(0.1f);
        triggersContainer.BroadcastMessage("OnUse", triggersContainer.transform, SendMessageOptions.DontRequireReceiver);
        triggerDestruction();
        StopCoroutine("processingTriggers");
    }

    public void triggerDestruction()
    {

        // Walks children from last to first: with three children, n takes 2, 1, 0. Only children
        // without a ConversationTrigger component are destroyed.
        for (int i = triggersContainer.transform.childCount; i > 0; --i)
        {
            int n = i - 1;
            GameObject go = triggersContainer.transform.GetChild(n).gameObject;
            ConversationTrigger trigger = go.GetComponent<ConversationTrigger>();
            if (!trigger)
            {
                Destroy(go);
            }
        }
    }
    /// <summary>
    /// change le current player
    /// </summary>
    /// <param name="playerName"></param>
    public void setCurrentPlayer(string playerName)
    {
        GameAvatar avatar = avatarByName[playerName] as GameAvatar;
        if (!avatar.isOff)
        {


            if (currentAvatar)
            {
                currentAvatar.isCurrentPlayer = false;
                currentAvatar.setAsActiveAgent(false);
            }
            if (playerName != currentPlayer)
            {
                closeCraftPanel();
                closeInventory();
            }
            currentPlayer = playerName;


            // Stays null if the name has no list, and refillCurrentGUI then has nothing to read.
            currentPlayerInventory = inventories[currentPlayer] as ArrayList;

            currentAvatar = avatar;
            currentAvatar.isCurrentPlayer = true;
            currentAvatar.setAsActiveAgent(true);

        }
    }

    public void onCurrentPlayerChangedTo(string playerName)
    {
        if (playerName != currentPlayer)
        {
            setCurrentPlayer(playerName);
        }
    }

    /// <summary>
    /// Clears the grid, rebuilds it from currentPlayerInventory, then flags triggers for the next
    /// idle frames.
    /// </summary>
    public void forceGUIRefresh()
    {           
        emptyCurrentGUI();
        refillCurrentGUI(); 
        invalidateTriggers();
    }

    public void emptyCurrentGUI()
    {
        // NGUITools.Destroy on each grid child; the list is taken before any child is removed.
        BetterList<Transform> temp = grid.GetChildList();
        for (int i = 0; i < temp.size; i++)
        {
            NGUITools.Destroy(temp[i].gameObject);
        }
    }

    public void refillCurrentGUI()
    {
        // Each addToGui call already redraws; the extra redraw covers an empty list. Every redraw
        // also starts the delayed trigger invalidation.
        for (int i = 0; i < currentPlayerInventory.Count; i++)
        {
            InventoryItem item = currentPlayerInventory[i] as InventoryItem;
            addToGui(item.prefab, item);
        }
        redrawGUI();
    }

 

/// <summary>
    /// put the targetAvatar as Conversant
    /// </summary>
    /// <param name="targetAvatar"></param>
    public void talkTo(GameAvatar targetAvatar)
    {      
      
        DialogueLua.SetVariable("Conversant", targetAvatar.avatarName);
        Debug.Log("Talking to " + targetAvatar.avatarName);


        invalidateTriggers();
    }

    /// <summary>
    /// The answer comes only from the Lua "inInventory" field, not from the lists.
    /// </summary>
    public bool inInventory(string itemName, string avatarName)
    {
        string avatarThatHasTheItem = DialogueLua.GetItemField(itemName, "inInventory").AsString;
        Debug.Log(itemName + "?" + avatarName + "==" + avatarThatHasTheItem + " >> " + (avatarThatHasTheItem == avatarName));
        if (avatarThatHasTheItem == avatarName)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// If several items share the name, the last one in the list is returned; an unknown avatar or
    /// a missing item gives null.
    /// </summary>
    public InventoryItem getItemFromInventory(string itemName, string avatarName)
    {
        ArrayList itemList = inventories[avatarName] as ArrayList;
        InventoryItem item = null;
        if (itemList != null)
        {
            foreach (InventoryItem invItem in itemList)
            {
                if (invItem.itemName == itemName)
                {
                    item = invItem;
                }
            }
        }
        return item;
    }

    /// <summary>
    /// avatarName must have a list. The Lua field is cleared only when the item was actually in
    /// that list.
    /// </summary>
    public void removeFromInventory(InventoryItem item, string avatarName)
    {
        ArrayList itemList = inventories[avatarName] as ArrayList;

        if (itemList.IndexOf(item) > -1)
        {
            itemList.Remove(item);

            DialogueLua.SetItemField(item.itemName, "inInventory", string.Empty);
        }
    }

    /// <summary>
    /// Nothing happens if Lua already records this avatar as holder. An item recorded under another
    /// avatar is not removed from that avatar's list here; changeItemOwner removes it before
    /// calling this.
    /// </summary>
    public void addToInventory(string itemName, string avatarName, GameObject prefab2D)
    {
        if (!inInventory(itemName, avatarName))
        {
            // The ownership field is set even for NPC avatars, but only non-NPC avatars get the
            // item added to their list, and only the current player's items are shown in the GUI.
            DialogueLua.SetItemField(itemName, "inInventory", avatarName);

            ArrayList itemList = inventories[avatarName] as ArrayList;


            InventoryItem item = new InventoryItem(itemName, prefab2D);
            item.owner = avatarName;

            // avatarName must be a key of avatarByName.
            GameAvatar gameAvatar = avatarByName[avatarName] as GameAvatar;


            Debug.Log(avatarName + " : " + gameAvatar);

            if (!gameAvatar.isNPC)
            {

                if (itemList.IndexOf(item) <= -1)
                {
                    itemList.Add(item);
                }

                if (avatarName == currentPlayer)
                {
                    addToGui(prefab2D, item);
                }
                    this.audioManager.playGUISound(this.audioManager.onItemAddedToInventory);
            }

            // The indicator lights only while the panel is hidden (alpha 0); openInventory turns
            // it off.
            if (avatarName == currentPlayer && GUIHelper.inventoryContainer.alpha <= 0)
            {
                showNewItemIndication(true);
            }
        }
        // clickedItem is cleared after every call, whether or not the item was added.
        clickedItem = null;
    }

    private void showNewItemIndication(bool show)
    {
        GUIHelper.inventoryButtonIndicatorSprite.enabled = show;
    }

    /// <summary>
    /// Toggles the object's isOff, plays the animation for the new state, broadcasts OnUse to the
    /// object and its children, then flags triggers.
    /// </summary>
    public void useItem(PickObject objectToUse)
    {
        objectToUse.Using = true;
        objectToUse.isOff = !objectToUse.isOff;

        objectToUse.playUseAnimation(!objectToUse.isOff);
        waitForTrigger();

        if (objectToUse != null)
        {
            objectToUse.BroadcastMessage("OnUse", objectToUse.transform, SendMessageOptions.DontRequireReceiver);
        }
        invalidateTriggers();
        objectToUse.Using = false;
        clickedItem = null;


    }

    private IEnumerator waitForTrigger(PickObject objectToUse = null)
    {
        yield return new WaitForSeconds(10);
    }

    /// <summary>
    /// quand on DROP sur un avatar.
    /// </summary>
    public void use2DItem(InventoryItem item, string avatar)
    {
        Debug.Log("using"+item.itemName+" on "+avatar);

        invalidateTriggers();
        clickedItem = null;
    }

    public void addToCurrentPlayerInventory(string itemName, GameObject prefab)
    {
        addToInventory(itemName, currentPlayer, prefab);
    }

    /// <summary>
    /// Example: Key owned by Angelo and given to Lola is removed from Angelo's list (Lua field
    /// cleared), then added to Lola (field set to Lola). An empty target only removes the item, and
    /// the same owner goes to use2DItem. Afterwards the current avatar is re-activated and the grid
    /// rebuilt.
    /// </summary>
    public void changeItemOwner(InventoryItem item, string avatarName)
    {

        if (avatarName != item.owner)
        {
            removeFromInventory(item, item.owner);
            if (avatarName != string.Empty)
            {
                addToInventory(item.itemName, avatarName, item.prefab);
            }
        }
        else
        {
            use2DItem(item, avatarName);
        }

        setCurrentPlayer(currentPlayer);
        forceGUIRefresh();


    }

    /// <summary>
    /// Non-NPC targets are always transferable. For an NPC, the Lua GetStatus(actor, item) must
    /// return "NeedToFind". Spaces become underscores and double quotes become single quotes so the
    /// names fit as Lua table keys inside the formatted string.
    /// </summary>
    public bool isObjectTransferable(string itemName, string avatarName)
    {
        GameAvatar avatar = avatarByName[avatarName] as GameAvatar;
        bool transferable = true;

        if (avatar.isNPC)
        {
            string transferableItemRole = string.Empty;
            try
            {
                transferableItemRole = Lua.Run(string.Format("return GetStatus(Actor['{0}'], Item['{1}'])", DialogueLua.SpacesToUnderscores(DialogueLua.DoubleQuotesToSingle(avatarName)), DialogueLua.SpacesToUnderscores(DialogueLua.DoubleQuotesToSingle(itemName))), DialogueDebug.LogInfo).AsString;
            }
            catch (System.NullReferenceException)
            {
                transferableItemRole = "NullReferenceException";
                //If the function did not exist, this exception is thrown. 
                //But don't print it out as a warning since we're permitting this sort of situation.
            }

            // The caught-exception marker is not "NeedToFind", so a missing GetStatus function
            // makes the item non-transferable.
            if (transferableItemRole != "NeedToFind")
            {
                transferable = false;
            }
        }

        return transferable;
    }

    /// <summary>
    /// Adds a copy of the prefab under the zone's reparent target, flips the zone state and marks
    /// the drop as successful. With destroyOriginal the item leaves its owner's inventory;
    /// otherwise only the grid is rebuilt. Any conversation trigger on the zone then receives
    /// OnUse.
    /// </summary>
    public void dropItem(InventoryItem item, DropZone zone, GameObject prefab)
    {
        if (zone.reparentTarget != null)
        {
            NGUITools.AddChild(zone.reparentTarget.gameObject, prefab);
        }

        zone.currentState = !zone.currentState;
        zone.dropSuccess = true;
        if (zone.destroyOriginal)
        {
            changeItemOwner(item, string.Empty);
        }
        else
        {
            forceGUIRefresh();
        }

        if (zone.ConversationTrigger)
        {
            zone.ConversationTrigger.BroadcastMessage("OnUse", zone.ConversationTrigger.transform, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void giveItem(InventoryItem item, GameAvatar avatar)
    {
        Debug.Log("InventoryManager > giving item : " + item.itemName + " to " + avatar.avatarName);
        changeItemOwner(item, avatar.avatarName);
    }

    /// <summary>
    /// forceGUIRefresh clears and refills the grid from the list right after, so the grid ends up
    /// matching currentPlayerInventory.
    /// </summary>
    public void cancelDrop(InventoryButton button)
    {
        addToGui(button.gameObject, button.item);
        this.audioManager.playGUISound(this.audioManager.onItemBackToInventory);
        forceGUIRefresh();

    }

    /// <summary>
    /// prefab2D must carry an InventoryButton; the new grid child is linked back to its item and
    /// marked as outside the recipe zone.
    /// </summary>
    private void addToGui(GameObject prefab2D, InventoryItem item)
    {
        GameObject itemTexture = NGUITools.AddChild(GUIHelper.inventoryGrid.gameObject, prefab2D);

        InventoryButton itemButton = itemTexture.GetComponent<InventoryButton>();
        itemButton.setSourcePrefab(prefab2D);
        itemButton.setInRecipeZone(false);
        itemButton.item = item;

        redrawGUI();
    }

    public void toogleInventory()
    {
        // Conversant is cleared each time; panel alpha above 0 counts as open.
        DialogueLua.SetVariable("Conversant", string.Empty);
        if (GUIHelper.inventoryContainer.alpha > 0)
        {
            closeInventory();
        }
        else
        {
            openInventory();
        }
    }

    public void openInventory()
    {
        forceGUIRefresh();
        GUIHelper.inventoryContainer.alpha = 1;
        GUIHelper.inventoryButton.gameObject.SetActive(false);
        GUIHelper.inventoryCloseButton.enabled = true;
        // The open sound plays only when coming from the closed state.
        if (closed)
        {
            this.audioManager.playGUISound(this.audioManager.onInventoryOpen);
        }
        closed = false;
        showNewItemIndication(false);

    }

    public void closeInventory()
    {
        // The craft panel is closed before the inventory, every time.
        closeCraftPanel();
        if (!closed)
        {
            this.audioManager.playGUISound(this.audioManager.onInventoryClose);
        }
        closed = true;
        GUIHelper.inventoryContainer.alpha = 0;
        GUIHelper.inventoryButton.gameObject.SetActive(true);
        GUIHelper.inventoryCloseButton.enabled = false;
    }

    public void closeCraftPanel()
    {
        craftManager.close();
    }

    public void invalidateCraft()
    {
        craftManager.invalidateCraft();
        redrawGUI();
    }

    /// <summary>
    /// Set by invalidateTriggers and consumed by the two-pass logic in Update.
    /// </summary>
    private bool triggerInvalid = false;

    private void invalidateTriggers()
    {
        triggerInvalid = true;
    }


    public void redrawGUI()
    {
        grid.Reposition();
        scrollView.ResetPosition();

        // Started by name so the matching StopCoroutine by name can stop it; triggers are flagged
        // again one second after each redraw.
        StartCoroutine("waitForInvalidationTrigger", 1f);
    }

    private IEnumerator waitForInvalidationTrigger(float delay)
    {
        yield return new WaitForSeconds(delay);
        invalidateTriggers();
        // StopCoroutine by name stops every coroutine of this name on the component, so redraws
        // that overlap within a second end at the first one's invalidation.
        StopCoroutine("waitForInvalidationTrigger");
    }

    /// <summary>
    /// Mirrors the dialogue state last seen by Update.
    /// </summary>
    public bool conversationRunning = false;
    private bool triggersFirstPass = false;

    private void onConversationStart()
    {
        conversationRunning = true;
    }


    private void onConversationEnd()
    {
        // After each conversation, Conversant is cleared and trigger children without a
        // ConversationTrigger are destroyed.
        DialogueLua.SetVariable("Conversant", string.Empty);
        triggerDestruction();
        conversationRunning = false;

        checkIfNewAstuceAviable();
    }

}
