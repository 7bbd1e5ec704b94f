/*
 * A world drop target built on NGUI's drag-and-drop container. Its on/off state lives either on a
 * GameAvatar on the same object or in the Dialogue System's Lua Item table under zoneName.
 * initialize picks the storage, registers a Lua observer for non-avatar zones, finds an optional
 * "indication" child and registers the zone with the GUI helper. Each frame, Update places the
 * indication at that child or at the zone while the zone is visible. dropSuccess, reject and
 * currentState read and write Lua fields of the same Item entry, and a missing entry reads as
 * false or an empty string.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.UnityGUI;

[AddComponentMenu("NGUI/Interaction/Drop Zone")]
public class DropZone : UIDragDropContainer
{
    
    /// <summary>
    /// Public settings; zoneName is the key into the Lua Item table.
    /// </summary>
    public PickObject requiredItem;
    public PixelCrushers.DialogueSystem.ConversationTrigger ConversationTrigger;
    public string zoneName;
    public GameObject state_on;
    public GameObject state_off;
    public bool showIndication = false;
    public bool destroyOriginal = true;
    
    private GameAvatar avatar;
    
    private InGameGuiHelper guiHelper;
    
    private Transform _indicationPosition;
        
    /// <summary>
    /// When false, Update stops moving the indication.
    /// </summary>
    private bool _isVisible = true;
    
    private NGUIInteractiveItemIndication _indication;
    /// <summary>
    /// Null until assigned from outside; Update, setVisibility and kill skip it while null.
    /// </summary>
    public NGUIInteractiveItemIndication indication
    {
        get { return _indication; }
        set { _indication = value; }
    }
    
    void Start () {
        initialize();
    }

    /// <summary>
    /// Switches every renderer under the zone, and its indication, on or off together.
    /// </summary>
    public void setVisibility(bool value) {
        _isVisible = value;
        Renderer[] renderers = base.gameObject.GetComponentsInChildren<Renderer>();
        foreach(Renderer r in renderers) {
            r.enabled = _isVisible;
        }
        if(indication) { 
            indication.setVisibility(_isVisible);
        }
    }
    void Update() {
        if(indication != null && _isVisible) {
            if(_indicationPosition) {
                indication.ShowDropZone(this, _indicationPosition.position);
            }
            else {
                indication.ShowDropZone(this, base.transform.position);
            }
        }
    }
    

    
    /// <summary>
    /// Called from Start. A zone with no GameAvatar is moved to the "dropZones" layer.
    /// </summary>
    public void initialize () 
    {       
        avatar = base.gameObject.GetComponent<GameAvatar>();
        guiHelper = InGameGuiHelper.GetInstance();
        
        if (avatar == null) {
            base.gameObject.layer = LayerMask.NameToLayer("dropZones");
        }
        
        if(avatar != null) {
            updateCurrentState(currentState);
        }
        else if(avatar == null && zoneName != string.Empty) {
            Debug.LogWarning("drop zone name : "+base.name);        
            // Re-reads TurnOff after each dialogue entry, so state changed in a conversation
            // reaches state_on and state_off.
            // Initialized again with its room, the zone keeps a single observer.
            DialogueManager.RemoveLuaObserver("Item['"+zoneName+"'].TurnOff", LuaWatchFrequency.EveryDialogueEntry, OnStateChanged);
            DialogueManager.AddLuaObserver("Item['"+zoneName+"'].TurnOff", LuaWatchFrequency.EveryDialogueEntry, OnStateChanged); 
            updateCurrentState(currentState);
        }
        else {
            Debug.LogWarning("drop zone name : "+base.name);  
        }
        
        // Optional child giving the indication's anchor; without it, the zone's own position is
        // used.
        _indicationPosition = base.transform.FindChild("indication");
        guiHelper.addIndicationToDropZone(this);
    }
    
    public void kill() {
        if(_indication != null) {
            _indication.setVisibility(false);
        }
    }
    
    /// <summary>
    /// Removes the observer registered in initialize, so a destroyed zone gets no more callbacks.
    /// </summary>
    void OnDestroy() {
        DialogueManager.RemoveLuaObserver("Item['"+zoneName+"'].TurnOff", LuaWatchFrequency.EveryDialogueEntry, OnStateChanged);
    }
    
    /// <summary>
    /// Writes through the currentState setter, which stores the same value back and refreshes
    /// state_on and state_off.
    /// </summary>
    void OnStateChanged(LuaWatchItem luaWatchItem, PixelCrushers.DialogueSystem.Lua.Result newValue) {
           currentState = newValue.AsBool;
    }
    
    /// <summary>
    /// Reads and writes the DropSuccess field of this zone's Item entry. A missing field reads as
    /// false.
    /// </summary>
    public bool dropSuccess {
        get {
            if(zoneName == string.Empty) {
                Debug.Log("WARNING zone name : "+base.name);
            }
            PixelCrushers.DialogueSystem.Lua.Result response = DialogueLua.GetItemField(zoneName, "DropSuccess") ;
                
            if(response.HasReturnValue) {
                return response.AsBool;
            }
            else {
                Debug.LogWarning("zone "+base.name+" isn't in DataBase");
                return false;
            }
        }
        set {
            DialogueLua.SetItemField(zoneName, "DropSuccess", value);
        }
    }
    
    /// <summary>
    /// Returns the NotPickableMessage field, or an empty string when the zone has no entry.
    /// </summary>
    public string reject {
        get {
            if(zoneName == string.Empty) {
                Debug.Log("WARNING zone name : "+base.name);
            }
            
            PixelCrushers.DialogueSystem.Lua.Result response = DialogueLua.GetItemField(zoneName, "NotPickableMessage") ;
                
            if(response.HasReturnValue) {
                return response.AsString;
            }
            else {
                Debug.LogWarning("zone "+base.name+" isn't in DataBase");
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Avatar zones use avatar.isOff; the others use the Lua TurnOff field. Setting the value also
    /// updates the visuals.
    /// </summary>
    public bool currentState {
        get {       
            if(avatar) {
                return avatar.isOff;
            } else {
                if(zoneName == string.Empty) {
                    Debug.Log("WARNING zone name : "+base.name);
                }
                
                PixelCrushers.DialogueSystem.Lua.Result response = DialogueLua.GetItemField(zoneName, "TurnOff");

                if(response.HasReturnValue) {
                    return response.AsBool;
                }
                else {
                    Debug.LogWarning("zone "+base.name+" isn't in DataBase");
                    return false;
                }
            }
        }
        
        set {
            if(avatar) {
                avatar.isOff = value;
            } else {  
                DialogueLua.SetItemField(zoneName, "TurnOff", value);
            }
            updateCurrentState(value);
        }
    }
    
    /// <summary>
    /// True activates state_on and hides state_off, and false does the reverse. Nothing changes
    /// unless both objects are assigned.
    /// </summary>
    public void updateCurrentState (bool newState) {
        if(state_on && state_off) {
            if(newState) {
                state_on.SetActive(true);
                state_off.SetActive(false);
            } else {
                state_on.SetActive(false);
                state_off.SetActive(true);
            }
        }
    }

}
