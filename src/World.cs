/*
 * Loads a fixed list of rooms one at a time and builds the game world from them. Rooms carried
 * over from an earlier scene under a "LOADED ROOMS" object are reused. Any other room has its
 * scene loaded additively, and its root is pulled out of a "ROOMS" object. loadNextRoom and
 * registerRoom hand control back and forth through named coroutines, both using the shared
 * registeredRoom index, until every room is registered. onAllObjectLoaded then sets up dialogue,
 * portals, input, camera, audio and quest tracking, hides the rooms, starts the opening
 * conversation and sets ready. A quest observer ends the level on success or failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;
using System.Xml.Serialization;

public class World : MonoBehaviour
{

    /// <summary>
    /// Cached singleton, filled lazily by GetInstance with the first World found in the scene.
    /// </summary>
    private static World instance = null;


    /// <summary>
    /// Inspector entry for one room: its name, its GameRoom once loaded, its items, and load
    /// statistics measured with Time.time.
    /// </summary>
    [Serializable]
    public class Room
    {
        public World.RoomName name;
        public GameRoom decors;
        public GameObject items;
        /// <summary>
        /// Scene load progress of this room from 0 to 1, reset in Start and written only through
        /// updateFileLoadingProgress.
        /// </summary>
        public float loadingRatio;
        public float loadingTime;
        public float activatingTime;
    }

    /// <summary>
    /// ToString of these values serves as the scene name, the preloaded room match key and the key
    /// in rooms, so renaming a value changes all three.
    /// </summary>
    public enum RoomName
    {
        Salon,
        ChambreAngelo,
        SalleDeBain,
        Cuisine,
        Jardin,
        Couloir,
    }

    private CameraManager cameraManager;
    private InGameGuiHelper guiHelper;
    /// <summary>
    /// Stays false until onAllObjectLoaded has run every initializer.
    /// </summary>
    private bool _ready;
    public bool ready { get { return _ready; } }

    public string startingConversation = string.Empty;
    public bool isIntro;

    public Transform startingSpeaker;
    public Transform startingListener;

    //ROOMS LOADING
    private int registeredRoom = 0;
    /// <summary>
    /// Share of rooms registered, for example 2 of 6 gives 0.333; reaching 1 triggers
    /// onAllObjectLoaded.
    /// </summary>
    public float loadingRatio;
    public float currentFileProgress;
    /// <summary>
    /// Average of all per-room loadingRatio values; with 6 rooms where three are at 1 and one is at
    /// 0.5, this is 3.5 / 6, about 0.58.
    /// </summary>
    public float totalFilesProgress;

    public float[] _loadingRatios;

    /// <summary>
    /// Reset at each load phase and shared by LoadRoom and registerRoom, so the timings only make
    /// sense while one room loads at a time.
    /// </summary>
    private float startTime;
    private float globalStartTime;

    

 
    private AsyncOperation loader;

    public GameRoom currentRoom;
    /// <summary>
    /// Room name string to GameRoom, filled by registerRoom and read by getRoomByName and portal
    /// target lookup.
    /// </summary>
    public Hashtable rooms = new Hashtable();
    public Hashtable avatars = new Hashtable();

    public Hashtable portalByLink = new Hashtable();


	public Room[] roomsList;

    public List<GameRoom> _rooms = new List<GameRoom>();
    public List<NavMeshPortal> _portals = new List<NavMeshPortal>();


    public static World GetInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<World>();
        }
        return (instance);
    }

	/// <summary>
	/// Runs getPreloadedRooms before loading starts, so rooms carried over already have decors and
	/// are registered without loading a scene.
	/// </summary>
	void Start ()
	{
	    _ready = false;
		GameEnvironment.Instance.levelStart();
	    DialogueManager.Instance.gameObject.SetActive(true);
        cameraManager = CameraManager.GetInstance();
        guiHelper = InGameGuiHelper.GetInstance();
        
        getPreloadedRooms();

	    foreach (Room room in roomsList)
	    {
            room.loadingRatio = 0f;           
        }

	    // Started by string name so the coroutine can later be stopped by the same name.
	    StartCoroutine("loadNextRoom");
	}

    /// <summary>
    /// Matches each GameRoom under "LOADED ROOMS" to a roomsList entry by name and moves it under
    /// World; the container is then destroyed, taking any unmatched rooms with it.
    /// </summary>
    private void getPreloadedRooms()
    {
        registeredRoom = 0;
        globalStartTime = Time.time;

        //recuperation des rooms préchargées
        var preloadedRoomsGO = GameObject.Find("LOADED ROOMS");
        if (preloadedRoomsGO != null)
        {
            GameRoom[] preloadedRooms = preloadedRoomsGO.GetComponentsInChildren<GameRoom>();
            foreach (var preloadedRoom in preloadedRooms)
            {
                foreach (var roomToLoad in roomsList)
                {
                    if (roomToLoad.name.ToString() == preloadedRoom.roomName)
                    {
                        roomToLoad.decors = preloadedRoom;
                        preloadedRoom.gameObject.transform.parent = this.transform;
                        Debug.Log(preloadedRoom.roomName + " transfer success");
                        preloadedRoom.reInitialize();
                    }
                }
            }
        }
        Destroy(preloadedRoomsGO);
        Debug.Log("next level success");
    }


    /// <summary>
    /// Builds an empty persistent container from a cube with its renderer, mesh filter and collider
    /// removed. It moves every room's decors into it and kills them, so the next scene's
    /// getPreloadedRooms can pick them up. Every entry must already have decors.
    /// </summary>
    private void backupCurrentLevel()
    {
        stopCurrentLevel();
        Debug.Log("SAVING LEVEL ELEMENTS");
        var lvlElementsContainer = GameObject.CreatePrimitive(PrimitiveType.Cube);
        Destroy(lvlElementsContainer.renderer);
        Destroy(lvlElementsContainer.GetComponent<MeshFilter>());
        Destroy(lvlElementsContainer.collider);

        lvlElementsContainer.name = "LOADED ROOMS";

        foreach (var room in roomsList)
        {
            room.decors.gameObject.transform.parent = lvlElementsContainer.transform;
            room.decors.kill();
        }
        DontDestroyOnLoad(lvlElementsContainer);
        cameraManager.initialized = false;
    }

    public void reloadCurrentLevel()
    {
        backupCurrentLevel();
        Debug.Log("RELOAD CURRENT LEVEL ");
        GameEnvironment.Instance.restartLevel();
    }

    /// <summary>
    /// Reached on quest failure; saves the rooms before handing off to GameEnvironment.
    /// </summary>
    private void loadNextLevel()
    {
        backupCurrentLevel();
        Debug.Log("LOADING NEXT LEVEL ");
        GameEnvironment.Instance.levelFailure();      
    }

    private void stopCurrentLevel()
    {
        Debug.Log("STOPPING LEVEL");
        iTween.Stop();
        DialogueManager.RemoveAllObservers();
        cameraManager.initialized = false;
    }

    private void loadVictoryScreen()
    {
        stopCurrentLevel();
        Debug.Log("LOADING VICTORY SCREEN");
        GameEnvironment.Instance.levelSuccess();
    }




    /// <summary>
    /// One step of the load loop: it waits briefly, then loads or directly registers
    /// roomsList[registeredRoom], or finishes when the index passes the end.
    /// </summary>
    IEnumerator loadNextRoom()
    {
        yield return new WaitForSeconds(0.1f);
        StopCoroutine("loadNextRoom");
        if (registeredRoom < roomsList.Length)
        {
            var roomToRegister = roomsList[registeredRoom];
            Debug.Log("found room to register : " + roomToRegister.name.ToString());

            // A null decors means the room was not carried over and its scene must be loaded.
            if (roomToRegister.decors == null)
            {
                StartCoroutine("LoadRoom", roomToRegister);
            }
            else
            {
                registerRoom(roomToRegister, roomToRegister.name.ToString());
            }
        }
        else
        {
            onAllObjectLoaded();
        }
    }

    /// <summary>
    /// Loads the scene with activation held back, so progress stops near 0.9. It records
    /// loadingTime, then allows activation and waits for it to finish.
    /// </summary>
    IEnumerator LoadRoom(Room roomToRegister)
    {
        cameraManager.log("loading room : " + roomToRegister.name.ToString());
        startTime = Time.time;
        loader = Application.LoadLevelAdditiveAsync(roomToRegister.name.ToString());
        loader.allowSceneActivation = false;

        while (loader.progress < 0.9f)
        {
            updateFileLoadingProgress(loader.progress);
            yield return null;
        }
        float elapsed = Time.time - startTime;
        // 0.95 marks the scene as loaded but not yet activated.
        updateFileLoadingProgress(0.95f);
        Debug.Log("loaded in " + elapsed + " ms");
        roomsList[registeredRoom].loadingTime = elapsed;

        startTime = Time.time;
        loader.allowSceneActivation = true;
        yield return loader;
        Debug.Log("activating");
        updateFileLoadingProgress(1f);
        StopCoroutine("LoadRoom");
        activateLoadedLevel(roomToRegister);
    }

    private void updateFileLoadingProgress(float pProgress)
    {
        currentFileProgress = pProgress;
        roomsList[registeredRoom].loadingRatio = currentFileProgress;

        float tmpTotalRatio = 0f;
        foreach (var room in roomsList)
        {
            tmpTotalRatio += room.loadingRatio;
        }
        totalFilesProgress = tmpTotalRatio/roomsList.Length;
    }

    /// <summary>
    /// Expects the loaded scene to hold a root "ROOMS" with a child named after the room. That
    /// child is moved under World before "ROOMS" and its other children are destroyed.
    /// </summary>
    private void activateLoadedLevel(Room roomToRegister)
    {
        cameraManager.log("loaded room : " + roomToRegister.name.ToString());

        var roomsGO = GameObject.Find("ROOMS");
        var lastLoadedRoom = roomsGO.transform.FindChild(roomToRegister.name.ToString());
        if (lastLoadedRoom != null)
        {
            lastLoadedRoom.parent = this.gameObject.transform;
        }
        Destroy(roomsGO);
        roomToRegister.decors = lastLoadedRoom.GetComponent<GameRoom>();
        registerRoom(roomToRegister, roomToRegister.name.ToString());
    }


    /// <summary>
    /// Links the GameRoom to this World, names it, indexes it and gives it its items before
    /// initialize runs, then advances registeredRoom and the overall ratio.
    /// </summary>
    public void registerRoom(Room room, string roomName)
    {
        Debug.Log("registerRoom (" + room.name +")");


        if (room != null
        )
        {
            cameraManager.log("regitering room : " + roomName);
            cameraManager.log("decors : " + room.decors);
            room.decors.world = this;
            room.decors.roomName = roomName;
            rooms[roomName] = room.decors;

            _rooms.Add(room.decors);

            room.decors.items = room.items;

            room.decors.initialize();

            float elapsed = Time.time - startTime;
            // Measured from the last startTime, which LoadRoom sets just before activation.
            roomsList[registeredRoom].activatingTime = elapsed;

            registeredRoom++;
            loadingRatio = ((float)registeredRoom / roomsList.Length);

        }

        Debug.Log("loaded : " + loadingRatio);

        if (loadingRatio >= 1f)
        {
            onAllObjectLoaded();
            return;
        }

        // Loops back to load the next room until the ratio reaches 1.
        StartCoroutine("loadNextRoom");

    }

    /// <summary>
    /// The order matters: portals resolve targets through the full rooms table, and rooms are
    /// hidden only after everything is set up.
    /// </summary>
    private void onAllObjectLoaded()
    {
        Debug.Log("all objects loaded, starting world");

        float elapsed = Time.time - globalStartTime;

        foreach (Room room in roomsList)
        {
            Debug.Log("room : " + room.name + " loaded in " + room.loadingTime + "ms activated in " + room.activatingTime + "ms");
        }
        Debug.Log("total loading time : " + elapsed + "ms");

        var inventoryMgr = InventoryManager.GetInstance();
        var inputMgr = InputManager.GetInstance();
        
        initializeDialogueManager();
        initializePortals();
        inventoryMgr.initialize();
        inputMgr.initialize();
        cameraManager.initialize();
        AudioManager.GetInstance().initChatMapperListener();

        initializeQuestTracking();
        hideRooms();

        StartCoroutine("startFirstConversation");
        // Set before the delayed first conversation starts.
        _ready = true;
        
    }

    private void initializeDialogueManager()
    {
        guiHelper.preloadedSpritesContainer.gameObject.SetActive(false);
        guiHelper.DialogueUI.SetActive(true);

        DialogueManager.Instance.gameObject.SetActive(true);
        DialogueManager.SetLanguage(GameEnvironment.Instance.getSavedLanguage());
        guiHelper.initDialogueManager();
    }

    IEnumerator startFirstConversation()
    {
        yield return new WaitForSeconds(0.25f);

        DialogueManager.StartConversation(
            this.startingConversation, this.startingSpeaker, this.startingListener);

        StopCoroutine("startFirstConversation");
    }



    void initializeQuestTracking()
    {
        // Checked at every dialogue entry, so the level can end as soon as dialogue changes this
        // quest.
        QuestLog.AddQuestStateObserver("Q_LEVELPROGRESS", LuaWatchFrequency.EveryDialogueEntry, new QuestLog.QuestChangedDelegate(On_LEVELPROGRESS_Changed));
    }

    private void On_LEVELPROGRESS_Changed(string title, QuestState newState)
    {

        Debug.Log("LEVELPROGRESS : " + newState);
        switch (newState)
        {
            case QuestState.Success:
                loadVictoryScreen();
                break;


            case QuestState.Failure:

                loadNextLevel();
                break;
        }
    }

    private void findStartingRoomsForAllAvatars()
    {
        foreach (GameAvatar avatar in avatars.Values)
        {
            findStartingRoom(avatar);
        }
    }


    /// <summary>
    /// Gathers each distinct portal from all rooms, then links each one to its target; it must run
    /// after every room is registered.
    /// </summary>
    private void initializePortals()
    {
        foreach (GameRoom room in _rooms)
        {
            foreach (NavMeshPortal portal in room.portals)
            {
                if (!_portals.Contains(portal))
                {
                    _portals.Add(portal);
                }
            }
        }

        foreach (NavMeshPortal portal in _portals)
        {
            portal.setTargetPortal(getTargetPortal(portal));
        }
    }

    private void hideRooms()
    {
        foreach (GameRoom room in _rooms)
        {
            room.hide();
        }
    }


    /// <summary>
    /// Target names use "Room#Portal", for example "Cuisine#Door1" gives room "Cuisine" and portal
    /// "Door1". A name with no '#', or one starting with '#', returns null.
    /// </summary>
    public NavMeshPortal getTargetPortal(NavMeshPortal portal)
    {
        if (portal.targetPortalName.IndexOf("#") > 0)
        {
            string[] tmpName = portal.targetPortalName.Split("#"[0]);
            GameRoom tmpRoom = getRoomByName(tmpName[0]);
            return tmpRoom.getPortalByName(tmpName[1]);
        }
        return null;
    }

    /// <summary>
    /// Registering an avatar under a name already used replaces the earlier entry.
    /// </summary>
    public void registerAvatar(GameAvatar avatar)
    {
        avatars[avatar.avatarName] = avatar;
        findStartingRoom(avatar);
    }

    /// <summary>
    /// Calls defineStartingRoom for each room, in list order, that the avatar overlaps. If none
    /// sets currentRoom, the avatar is marked out of the scene and hidden.
    /// </summary>
    public void findStartingRoom(GameAvatar avatar)
    {
        foreach (Room roomObj in roomsList)
        {
            if (isCollidingWithRoom(avatar, roomObj.decors))
                avatar.defineStartingRoom(roomObj.decors);
        }
        if (avatar.currentRoom == null)
        {
            Debug.LogWarning(">>> " + avatar.avatarName + " n'a pas de room de départ !");

            avatar.isInScene = false;
            avatar.setVisible(false);
        }
        else
        {
            Debug.LogWarning(">>> " + avatar.avatarName + " a une room de départ.");
        }
    }

    /// <summary>
    /// Compares axis-aligned world bounds, so it is true if the avatar's collider bounds overlap
    /// any BoxCollider in the room hierarchy, even where rotated shapes do not touch.
    /// </summary>
    public bool isCollidingWithRoom(GameAvatar avatar, GameRoom room)
    {
        var isColliding = false;
        BoxCollider[] roomCollider = room.gameObject.GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider boxCollider in roomCollider)
        {
            bool intersecting = avatar.gameObject.collider.bounds.Intersects(boxCollider.bounds);
            if (intersecting) isColliding = true;
        }
        return isColliding;
    }

    public void registerPortal(NavMeshPortal portal)
    {
        if (portal != null)
        {
            Debug.Log(portal.portalName);
        }
    }


    /// <summary>
    /// Gives null for an unknown name, since the Hashtable indexer returns null and the as cast
    /// keeps it.
    /// </summary>
    public GameRoom getRoomByName(string roomName)
    {
        return rooms[roomName] as GameRoom;
    }

    /// <summary>
    /// Always shows the room, but tells the GUI only when the current room actually changes.
    /// </summary>
    public void enableRoom(GameRoom room)
    {
        room.show();
        Debug.Log("ROOM CHANGE : " + room.roomName);
        if (currentRoom != room)
        {
            currentRoom = room;
            guiHelper.onCurrentRoomChange(currentRoom);
        }

    }

    public void disableRoom(GameRoom room)
    {
        room.hide();
    }

    void Update()
    {
    }

}
