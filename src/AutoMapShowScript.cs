/*
 * Keeps a tile map as layered grids indexed [layer, x, y] and switches it between editor, reward,
 * game and online-search modes. Start reads an optional scene config object, sets the camera
 * bounds and allocates the grids. It then either starts a search, or loads a map file (falling
 * back to a fresh map) and opens reward or editor mode, and finally sizes the UI to the screen. A
 * fresh map comes from resetMap, which destroys the old cell objects, rebuilds the resource
 * palette, grids and background tiles in clearMap, and may lay out a random starting area.
 * searchMap asks the LeanCloud "Maps" class for an unseen map, bumps its "MapInfo" search count,
 * and reports the outcome only through m_loadTag for other code to act on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using LeanCloud;

public partial class AutoMapShowScript : MonoBehaviour
{
    #region "base var"
    /// <summary>
    /// Map size in tiles. The grids are allocated [layer, m_width, m_width] while loops run y up to
    /// m_height, so m_height must not exceed m_width.
    /// </summary>
    public int m_width = 100;
    public int m_height = 50;

    /// <summary>
    /// Maps row id of the map in use; searchMap fills it from the chosen row's ObjectId.
    /// </summary>
    public string m_mapid = string.Empty;
    public string m_fileUrl = string.Empty;
    public string m_userid = string.Empty;
    
    public string m_username = "map.xml";
    public string m_filePath = string.Empty;
    public string m_folder = string.Empty;
    public string m_filename = string.Empty;
    public string m_mapTheme = "Blue";

    public AVUser m_userObj;
    bool m_userObjGeted;

    /// <summary>
    /// Tile size in world units, set in Start: 0.16 * 8 - 0.001 = 1.279.
    /// </summary>
    public float m_tiledWdith;
    public float m_tiledHeight;

    #endregion

    #region "temp var"
    /// <summary>
    /// Also used as the scale of each background grid sprite.
    /// </summary>
    private float pixcelScale = 8;
    public int m_penSize = 1;
    public int m_eraserSize = 1;
    /// <summary>
    /// Lid of the resource that clearMap fills the main layer with; empty leaves the main layer at
    /// -1 everywhere.
    /// </summary>
    public string m_defFillPenLid = string.Empty;
    #endregion

    #region "resources"
    //object list
    public List<GameObject> m_resList;
    /// <summary>
    /// Positions in m_resList that make up the current palette; clearMap sets it to the first ten
    /// at most.
    /// </summary>
    public List<int> m_curResList;//r indexs
    public int m_curResIndex;
    #endregion

    #region "layer var"
    //layer
    private int m_layerCount = 5;
    /// <summary>
    /// Items are written to this layer plus the resource's own layer offset, so offsets must keep
    /// the sum inside 0..4.
    /// </summary>
    private int m_mainLayer = 3;
    //int data
    public int[,,] m_layerArray;
    public bool[,,] m_layerUseArray;
    /// <summary>
    /// Scene objects built for cells; clearOldMap destroys them and nulls each entry.
    /// </summary>
    public GameObject[,,] m_layerObjs;
    public Dictionary<string, string>[,,] m_layerConfig;
    public DrawableItemScript[,,] m_layerInfos;
    // tiled data
    public GameObject[,] m_gridObjs;
    #endregion

    #region "map data"
    //grid
    public GridInfoScript[,] m_gridInfos;
    #endregion

    #region "test data"
    //data for mode
    public int[,,] m_layerTestArray;
    #endregion

    #region "display info"
    /// <summary>
    /// Parent of the background grid sprites, placed at z 50; clearMap and retryMap destroy it.
    /// </summary>
    GameObject m_gridRoot;
    /// <summary>
    /// Replaced in Start by the camera's actual size and put back by retryMap.
    /// </summary>
    private float m_cameraDefaultZoom = 6;
    #endregion

    #region "menu"
    //mode
    public int m_mode;

    //input
    public bool m_canEdit;
    Vector2 m_lastMousePos;
    Vector2 m_mouseDownPos;
    int m_mouseMoving;
    int m_mouseLBMoving;

    //timer
    float m_playedTimer;
    //menu
    public GameObject m_UI;
    public GameObject m_gameUI;
    public GameObject m_searchUI;
    public GameObject m_resUI;
    public GameObject m_themeListUI;
    public GameObject m_resListUI;
    public GameObject m_eventSys;
    public GameObject m_editModeSysMenuUI;

    public GameObject m_testModeSucceedUI;
    public GameObject m_gameModeSucceedUI;
    public GameObject m_gameGameEndUI;
    public GameObject m_gameModeSysMenuUI;
    public GameObject m_gameModeBuyUI;

    public GameObject m_objToolsMenu;//buttons
    public GameObject m_objSysToolsMenu;//buttons
    
    public GameObject m_waitIconUI;

    public GameObject m_searchMask;
    public GameObject m_searchWaitIcon;

    public GameObject m_sceneNoteUI;

    public GameObject m_ItemShowUI;

    public GameObject m_testModeEndUI;
    public GameObject m_testModeSubmitedUI;
    public GameObject m_testModeSubmitedAndShareUI;

    public Text m_timerText;

    int m_resMenuShowing;
    public int m_resTimer;

    public GameObject m_curSelectObj;

    private bool touchMode;
    
    #endregion

    #region "server process"
    //saved data
    int m_act;
    /// <summary>
    /// m_act and m_actTag are set by searchMap when a search starts.
    /// </summary>
    bool m_actTag;
    /// <summary>
    /// Search state: 0 while pending, 1 once the map's info row has been saved, -1 on any failure.
    /// </summary>
    public int m_loadTag;
    public int m_saveTag;

    int m_searchCount = 0;

    /// <summary>
    /// Set when a search returns no map that has not been shown already.
    /// </summary>
    bool m_searchNotFinded = false;

    [HideInInspector]
    public GameObject m_player;

    List<Dictionary<string, string>> m_coinsBagsList;
    int m_coinsBagsListLoaded;

    /// <summary>
    /// Maps row of the map found by search; m_infoObj is its MapInfo row.
    /// </summary>
    public AVObject m_avobj;
    public AVObject m_infoObj;
    #endregion
    
    private void Start()
    {

        // searchMap, which may run below, reads this list.
        m_showedWhenSearch = new List<string>();
        GDataClassScript.Instance.loadRes();
        // Saved before anything can change the zoom, so retryMap can restore it.
        m_cameraDefaultZoom = Camera.main.orthographicSize;

        // Default location of the map file; a scene config with a non-empty folder or name
        // replaces either part.
        m_folder = Application.persistentDataPath + "/";
        m_filename = "map.xml"; 
        
        GDataClassScript.Instance.linkToUI();
        
        //get the select of scene
        GameObject sfgo = GameObject.Find("SceneInfo");
        // "SceneInfo" is preferred and "DefSceneInfo" is the fallback; with neither, sf stays null
        // and a fresh editor map is made.
        if (sfgo == null)
        {
            sfgo = GameObject.Find("DefSceneInfo");
        }
        SceneLoadConfigScript sf = null;

        if (sfgo)
        {
            sf = sfgo.GetComponent<SceneLoadConfigScript>();
        }

        if (sf)
        {
            m_mapTheme = sf.m_theme;
        }

        m_resList = new List<GameObject>();
        m_curResList = new List<int>();

        m_tiledWdith = 0.16f * pixcelScale - 0.001f;
        m_tiledHeight = 0.16f * pixcelScale - 0.001f;

        // Camera limits run from this object's position to the map's size in world units, at least
        // 60 per axis. Example: 100 x 50 tiles gives 127.9 x 63.95; 20 tall gives 25.58, raised to
        // 60.
        CameraConMainScript cm = Camera.main.GetComponent<CameraConMainScript>();
        cm.m_frameMin = this.gameObject.transform.position;
        float mwd = m_width * m_tiledWdith;
        if (mwd < 60)
        {
            mwd = 60;
        }
        float mhg = m_height * m_tiledHeight;
        if (mhg < 60)
        {
            mhg = 60;
        }
        cm.m_frameMax = this.gameObject.transform.position + new Vector3(mwd, mhg);

        
        // Allocated now so that clearOldMap, which resetMap runs first, has grids to walk.
        m_layerObjs = new GameObject[m_layerCount, m_width, m_width];
        m_layerInfos = new DrawableItemScript[m_layerCount, m_width, m_width];
        m_layerConfig = new Dictionary<string, string>[m_layerCount, m_width, m_width];
        if (sf)
        {
            if (sf!=null)
            {
                if (sf.m_mapFolder!= null && sf.m_mapFolder.Length>0)
                {
                    m_folder = sf.m_mapFolder;
                }
                if (sf.m_mapName != null && sf.m_mapName.Length > 0)
                {
                    m_filename = sf.m_mapName;
                }
            }
            // "searchMode" starts an online search; "rewardMode" loads the file and opens reward
            // mode; any other command loads it and opens the editor. A load result other than 1
            // makes a fresh map instead.
            if (sf.m_command == "searchMode")
            {
                searchMap();
            }
            else if (sf.m_command == "rewardMode")
            {
                if (loadFormPath(m_folder + m_filename) != 1)
                {//if load error
                    resetMap();
                }
                gotoRewardMode();
            }
            else
            {
                if (loadFormPath(m_folder + m_filename) != 1)
                {//if load error
                    resetMap();
                }
                gotoEditorMode();
            }
        }
        else
        {
            resetMap();
            gotoEditorMode();
        }


        // Multi-touch is turned on unless the saved "submited" preference is "yes".
        if (PlayerPrefs.GetString("submited")!="yes")
        {
            Input.multiTouchEnabled = true;
        }

        // prepare the ui for this device
        float sw = Screen.width;
        float sh = Screen.height;

        float toolsH = sw / 16;

        float bnSz = Screen.height / 16;


        GameObject ff = this.m_sceneNoteUI;
        if (ff)
        {
            RectTransform rt = ff.GetComponent<RectTransform>();
            if (rt)
            {
                rt.sizeDelta = new Vector2(sw, (bnSz) * 2);
                rt.anchoredPosition = new Vector2(0, -toolsH);
            }

            // The note's Text child is given the panel's size and put at the panel's origin.
            RectTransform rnt = ff.GetComponentInChildren<Text>().GetComponent<RectTransform>();
            rnt.sizeDelta = rt.sizeDelta;

            rnt.anchoredPosition = new Vector2(0, 0);
            ff.GetComponentInChildren<Text>().fontSize = (int)((bnSz) *0.6f);
        }



        // Both tool menus are two button sizes wide, 10 high, and a quarter of the screen height
        // down.
        ff = this.m_objSysToolsMenu;
        if (ff)
        {
            RectTransform rt = ff.GetComponent<RectTransform>();
            if (rt)
            {
                rt.sizeDelta = new Vector2((bnSz * 2), 10);
                rt.anchoredPosition = new Vector2(0, -(sh /4));
            }
        }
        ff = this.m_objToolsMenu;
        if (ff)
        {
            RectTransform rt = ff.GetComponent<RectTransform>();
            if (rt)
            {
                rt.sizeDelta = new Vector2((bnSz * 2), 10);
                rt.anchoredPosition = new Vector2(0, -(sh/4));
            }
        }


        showToolsMenu();
    }

    
    /// <summary>
    /// Looks up the lid for tag c_index in the current theme and adds that resource to the palette
    /// if it is missing. It then stores the resource's palette position at main layer plus the
    /// resource's layer offset and calls setUse with 5. A null or empty lid, or a resource still
    /// missing after adding, leaves the map unchanged.
    /// </summary>
    public void putItemAt(int c_x,int c_y,string c_index)
    {
        ResManagerScript rm = this.GetComponent<ResManagerScript>();
        string lid = rm.getLidByTheme(m_mapTheme, c_index);
        if ( lid!= null && lid.Length >0)
        {
            if (isResAddedByLid(lid)<0)
            {
                addToRes(base.GetComponent<ResManagerScript>().makeObjectByLid(lid));
            }
            int resIndex = isResAddedByLid(lid);
            if (resIndex>-1)
            {
                int layerOffset =  getResLayerByLid(lid);
                m_layerArray[m_mainLayer + layerOffset, c_x, c_y] = resIndex;
                setUse(m_mainLayer+layerOffset, c_x, c_y, 5);
            }

        }
        
    }

    /// <summary>
    /// clearOldMap must run while m_width and m_height still match the old grids, since it indexes
    /// them before the size can change. The size is taken from global data only when a scene config
    /// exists.
    /// </summary>
    public void resetMap()
    {
        clearOldMap();
        GameObject sfgo = GameObject.Find("SceneInfo");
        if (sfgo == null)
        {
            sfgo = GameObject.Find("DefSceneInfo");
        }
        SceneLoadConfigScript sf = null;

        if (sfgo)
        {
            sf = sfgo.GetComponent<SceneLoadConfigScript>();
        }

        if (sf)
        {
            m_width = GDataClassScript.Instance.m_curMapWidth;
            m_height = GDataClassScript.Instance.m_curMapHeight;
        }

        // clearMap rebuilds the palette and grids at the new size; the random start area and
        // object rebuild come after it.
        clearMap();
        if (m_fillUseGround)
        {
            loadDefMap(1);
        }
        updateObjArray();
    }

    /// <summary>
    /// Destroys each cell's scene object at once and clears its object and config entries on every
    /// layer.
    /// </summary>
    public void clearOldMap()
    {
        for (int i = 0; i < m_layerCount; i = i + 1)
        {
            for (int j = 0; j < m_height; j = j + 1)
            {
                for (int k = 0; k < m_width; k = k + 1)
                {
                    if (m_layerObjs[i, k, j])
                    {
                        DestroyImmediate(m_layerObjs[i, k, j]);
                    }
                    m_layerObjs[i, k, j] = null;
                    m_layerConfig[i, k, j] = null;
                }
            }
        }
    }

    private float m_layerDistance = 5;
    private Vector3 m_cameraPosAtLastUpdateObjs = new Vector3(0, 0, 0);
    /// <summary>
    /// Rebuilds the map from nothing: the theme's resource palette, all grids at the current size,
    /// and one background tile per cell.
    /// </summary>
    public void clearMap()
    {
        GameObject sfgo = GameObject.Find("SceneInfo");
        if (sfgo == null)
        {
            sfgo = GameObject.Find("DefSceneInfo");
        }
        SceneLoadConfigScript sf = null;

        if (sfgo)
        {
            sf = sfgo.GetComponent<SceneLoadConfigScript>();
        }

        ResManagerScript rm = this.GetComponent<ResManagerScript>();

        // The palette is refilled in this fixed order with the player first, so positions in
        // m_resList follow it.
        m_resList.Clear();

        addToRes(rm.makeObject(rm.getIndexByTheme(m_mapTheme, "player",string.Empty)));

        addToRes(rm.makeObject(rm.getIndexByTheme(m_mapTheme, "g", string.Empty)));
        addToRes(rm.makeObject(rm.getIndexByTheme(m_mapTheme, "w", string.Empty)));
        addToRes(rm.makeObject(rm.getIndexByTheme(m_mapTheme, "o", string.Empty)));
        addToRes(rm.makeObject(rm.getIndexByTheme(m_mapTheme, "b", "s")));
        
        addToRes(rm.makeObject(rm.getIndexByTheme(m_mapTheme, "ck", string.Empty)));
        addToRes(rm.makeObject(rm.getIndexByTheme(m_mapTheme, "gr", string.Empty)));
        addToRes(rm.makeObject(rm.getIndexByTheme(m_mapTheme, "c", string.Empty)));
        addToRes(rm.makeObject(rm.getIndexByTheme(m_mapTheme, "e", string.Empty)));
        addToRes(rm.makeObject(rm.getIndexByTheme(m_mapTheme, "rbox", string.Empty)));

        m_curResList.Clear();

        for (int i = 0; i < m_resList.Count && i < 10; i = i + 1)
        {
            m_curResList.Add(i);
        }
        // The pen is the first of the rebuilt list, as when the editor opens: an item picked from
        // the palette before is gone from it.
        m_curResIndex = 0;


        showMenu();

        //destory all the objs
        Transform[] tranArr1 = this.gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform g in tranArr1)
        {
            GameObject gg = g.gameObject;
            if (gg && gg != this.gameObject)
            {
                Destroy(gg);
            }
        }

        // Destroyed at once so the new grid root built below is the only one.
        if (m_gridRoot)
        {
            DestroyImmediate(m_gridRoot);
        }

        clearObj();

        m_gameGameEndUI.SetActive(false);
        m_gameModeSucceedUI.SetActive(false);

        // All grids are sized [layer, width, width] to the current m_width.
        m_layerArray = new int[m_layerCount, m_width, m_width];
        m_layerUseArray = new bool[m_layerCount, m_width, m_width];
        m_layerObjs = new GameObject[m_layerCount, m_width, m_width];
        m_layerInfos = new DrawableItemScript[m_layerCount, m_width, m_width];
        m_layerConfig = new Dictionary<string, string>[m_layerCount, m_width, m_width];

        m_gridObjs = new GameObject[m_width, m_width];
        m_gridInfos = new GridInfoScript[m_width, m_width];
        m_layerTestArray = new int[m_layerCount, m_width, m_width];


        // Every cell's use flag is true with ground fill on and false with it off.
        for (int z = 0; z < m_layerCount; z = z + 1)
        {
            for (int j = 0; j < m_height; j = j + 1)
            {
                for (int k = 0; k < m_width; k = k + 1)
                {
                    if (m_fillUseGround)
                    {
                        m_layerUseArray[z, k, j] = true;
                    }
                    else
                    {
                        m_layerUseArray[z, k, j] = false;
                    }
                }
            }
        }



        // With ground fill on, the pen becomes the theme's "g"; otherwise the previous value is
        // kept.
        if (m_fillUseGround)
        {
            m_defFillPenLid = rm.getLidByTheme(m_mapTheme,"g");
        }
        for (int z = 0; z < m_layerCount; z = z + 1)
        {
            for (int j = 0; j < m_height; j = j + 1)
            {
                for (int k = 0; k < m_width; k = k + 1)
                {
                    // Main layer cells get the fill resource's palette position and every other
                    // cell gets -1. Example: if "g" is at position 1, the whole main layer becomes
                    // 1.
                    if (z == m_mainLayer && m_defFillPenLid.Length >0)
                    {
                        m_layerArray[z, k, j] = getResIndexByLid(m_defFillPenLid);
                    }
                    else
                    {
                        m_layerArray[z, k, j] = -1;
                    }
                    m_layerInfos[z, k, j] = null;
                }
            }
        }

        //gen the grid
        m_gridRoot = new GameObject();
        m_gridRoot.name = "grid";
        m_gridRoot.transform.position = new Vector3(0, 0, 50);

        for (int j = 0; j < m_height; j = j + 1)
        {
            for (int k = 0; k < m_width; k = k + 1)
            {
                GameObject grid = new GameObject();

                grid.name = "Grid" + k + "_" + j;

                SpriteRenderer ren = grid.AddComponent<SpriteRenderer>();


                // The texture "gridBg" is loaded from Resources for each cell and made into a
                // sprite with a centred pivot.
                Sprite rr = new Sprite();

                Texture2D tx1 = (Texture2D)Resources.Load("gridBg");

                rr = Sprite.Create(tx1, new Rect(0, 0, tx1.width, tx1.height), new Vector2(0.5f, 0.5f));

                ren.sprite = rr;

                // Tile centre: x = k * w + w / 2; for k = 2 and w = 1.279 that is 3.1975.
                grid.transform.position = new Vector3(k * m_tiledWdith + m_tiledWdith / 2, (j) * (m_tiledHeight) + m_tiledHeight / 2, 50);

                grid.transform.localScale = new Vector3(pixcelScale, pixcelScale, 1);

                grid.transform.parent = m_gridRoot.transform;

                m_gridObjs[k, j] = grid;
                m_gridInfos[k, j] = null;

            }
        }
        



    }
    

    public Vector2 m_backgroundASize = new Vector2(0.5f, 0.7f);
    public Vector2 m_backgroundBSize = new Vector2(0.3f, 0.5f);

    public string m_backgroundARes = "BackgroundB";
    public string m_backgroundBRes = "BackgroundB";
    public bool m_useCustLight = true;

    /// <summary>
    /// Decides whether clearMap fills the main layer with ground and whether resetMap lays out a
    /// start area.
    /// </summary>
    public bool m_fillUseGround = true;

    /// <summary>
    /// For type 1, picks a random corner xx in [8, m_width - 30) and yy in [6, m_height - 10) and
    /// clears a 19 x 4 block of the main layer there. It puts the player, "gr" and "c" inside that
    /// block and "wa" over rows 0 to 4 across the full width. Example with width 100: xx is 8..69,
    /// so the block ends at x 87 at most. updateGridInfo runs for every type.
    /// </summary>
    public void loadDefMap(int c_type)
    {
        if (c_type == 1)
        {
            ResManagerScript rm = this.GetComponent<ResManagerScript>();
            int xx = UnityEngine.Random.Range(8,m_width-30);
            int yy = UnityEngine.Random.Range(6,m_height-10);
            for (int j = xx; j < xx+19; j = j + 1)
            {
                for (int k = yy; k < yy+4; k = k + 1)
                {
                    m_layerArray[m_mainLayer, j, k] = -1;
                }
            }

            putItemAt(xx+1, yy, "player");

            putItemAt(xx + 6, yy, "gr");
            putItemAt(xx + 6, yy, "c");

            for (int i = 0; i < m_width; i = i + 1)
            {
                for (int j = 0; j < 5; j = j + 1)
                {
                    putItemAt(i, j, "wa");
                }
            }
        }

        updateGridInfo();
    }


    /// <summary>
    /// Restores the zoom, reloads the map from m_filePath, marks every cell in use, rebuilds the
    /// objects and box, removes the background grid, and enters game mode.
    /// </summary>
    public void retryMap()
    {
        Camera.main.orthographicSize = m_cameraDefaultZoom;
        // A downloaded map's file holds no Maps row id, so the id it was played under is kept.
        string mapid = m_mapid;
        loadFormPath(m_filePath);
        m_mapid = mapid;
        for (int i = 0; i < m_layerCount; i = i + 1)
        {
            for (int j = 0; j < m_height; j = j + 1)
            {
                for (int k = 0; k < m_width; k = k + 1)
                {
                    m_layerUseArray[i, k, j] = true;
                }
            }
        }

        updateObjArrayDontTiled();
        updateObjArray();
        makeBox();




        if (m_gridRoot)
        {
            Destroy(m_gridRoot);
            m_gridRoot = null;
        }

        gotoGameMode();
    }


    /// <summary>
    /// Marks every cell on every layer as in use, the same loop retryMap runs.
    /// </summary>
    public void resetUsedArray()
    {
        for (int i = 0; i < m_layerCount; i = i + 1)
        {
            for (int j = 0; j < m_height; j = j + 1)
            {
                for (int k = 0; k < m_width; k = k + 1)
                {
                    m_layerUseArray[i, k, j] = true;
                }
            }
        }
    }

    /// <summary>
    /// Destroys scene objects tagged reward, effect, enemy, slug or dust that have no parent;
    /// tagged children stay with their parents. Unity throws if any of these tags is not defined in
    /// the project.
    /// </summary>
    public  void clearObj()
    {
        GameObject[] ss = GameObject.FindGameObjectsWithTag("reward");

        foreach (GameObject ll in ss)
        {
            if (ll.transform.parent == null)
            {
                GameObject.Destroy(ll);
            }
        }
        ss = GameObject.FindGameObjectsWithTag("effect");

        foreach (GameObject ll in ss)
        {
            if (ll.transform.parent == null)
            {
                GameObject.Destroy(ll);
            }
        }
        ss = GameObject.FindGameObjectsWithTag("enemy");

        foreach (GameObject ll in ss)
        {
            if (ll.transform.parent == null)
            {
                GameObject.Destroy(ll);
            }
        }
        ss = GameObject.FindGameObjectsWithTag("slug");

        foreach (GameObject ll in ss)
        {
            if (ll.transform.parent == null)
            {
                GameObject.Destroy(ll);
            }
        }

        ss = GameObject.FindGameObjectsWithTag("dust");

        foreach (GameObject ll in ss)
        {
            if (ll.transform.parent == null)
            {
                GameObject.Destroy(ll);
            }
        }

     
    }

    /// <summary>
    /// ObjectIds of maps search has already given; cleared when a search finds nothing new, so old
    /// maps can come back.
    /// </summary>
    public List<string> m_showedWhenSearch;

    /// <summary>
    /// Hides the game and resource UI, shows the search screen and a fading mask, and lays out the
    /// top bar. It then starts an async query for a map, leaving m_loadTag at 0 until a callback
    /// sets it.
    /// </summary>
    public void searchMap()
    {

        m_mode = 0;
        if (this.m_gameUI)
        {
            this.m_gameUI.SetActive(false);
        }
      
        if (this.m_resUI)
        {
            this.m_resUI.SetActive(false);
        }


        if (this.m_searchUI)
        {
            this.m_searchUI.SetActive(true);
        }
        if (this.m_searchMask)
        {
            AutoShowForUI aa = this.m_searchMask.AddComponent<AutoShowForUI>();
            aa.m_showThis = true;

            aa.setTime(0.1f, 1.0f, false);
        }
        if (this.m_searchWaitIcon)
        {
            this.m_searchWaitIcon.SetActive(true);
        }

        GDataClassScript.Instance.updateUI();

        float sw = Screen.width;
        float sh = Screen.height;

        // Example at width 1920: fromL = 32 and bnSz = 64. Gems sit at x 32, GemsText at 128 (192
        // wide), Coins at 352 and UserCoinsText at 448, each step adding the item's width plus
        // fromL.
        float fromL = sw / 60;
        float bnSz = sw / 30;

        this.m_searchUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(sw / 2, sh / 2);
        this.m_searchUI.GetComponent<RectTransform>().sizeDelta = new Vector2(sw, sh);

        float gmx;
        float gmy;


        gmx = fromL;
        gmy = -fromL;

        GameObject ff = GameObject.Find("EditorModeSysMenusButton");

        if (ff)
        {
            RectTransform rt = ff.GetComponent<RectTransform>();
            if (rt)
            {
                rt.sizeDelta = new Vector2(bnSz, bnSz);
                rt.anchoredPosition = new Vector2(-fromL, gmy);
            }
        }

        ff = GameObject.Find("Gems");

        if (ff)
        {
            RectTransform rt = ff.GetComponent<RectTransform>();
            if (rt)
            {
                rt.sizeDelta = new Vector2(bnSz, bnSz);
                rt.anchoredPosition = new Vector2(gmx, gmy);
                gmx += rt.sizeDelta.x + fromL;
            }
        }

        ff = GameObject.Find("GemsText");

        if (ff)
        {
            RectTransform rt = ff.GetComponent<RectTransform>();
            if (rt)
            {
                rt.sizeDelta = new Vector2(bnSz * 3, bnSz);
                rt.anchoredPosition = new Vector2(gmx, gmy);
            }
            gmx += rt.sizeDelta.x + fromL;
            ff.GetComponent<Text>().fontSize = (int)(bnSz * 0.5f);
        }

        ff = GameObject.Find("Coins");

        if (ff)
        {
            RectTransform rt = ff.GetComponent<RectTransform>();
            if (rt)
            {
                rt.sizeDelta = new Vector2(bnSz, bnSz);
                rt.anchoredPosition = new Vector2(gmx, gmy);
                gmx += rt.sizeDelta.x + fromL;
            }
        }

        ff = GameObject.Find("UserCoinsText");

        if (ff)
        {
            RectTransform rt = ff.GetComponent<RectTransform>();
            if (rt)
            {
                rt.sizeDelta = new Vector2(bnSz * 3, bnSz);
                rt.anchoredPosition = new Vector2(gmx, gmy);
            }
            gmx += rt.sizeDelta.x + fromL;
            ff.GetComponent<Text>().fontSize = (int)(bnSz * 0.5f);
        }


        // The bar's old MoveToScriptForUI is replaced by a new one aimed 3 pixels beyond its own
        // height below its anchor.
        ff = GameObject.Find("SearchButtonBar");
        if (ff)
        {
            Destroy(ff.GetComponent<MoveToScriptForUI>());
            MoveToScriptForUI mv = ff.AddComponent<MoveToScriptForUI>();
            ff.GetComponent<RectTransform>().sizeDelta = new Vector2(sw, (sh) / 10);
            mv.m_dest = new Vector2(0, -((sh) / 10) - 3);
        }


        clearObj();
        // 0 marks the search as pending.
        this.m_loadTag = 0;
        this.m_act = 1;
        this.m_actTag = true;


		long minNumber;
		long maxNumber;

        // The maximum is made exclusive by adding 1, so min 5 and max 20 give Range(5, 21), a
        // start of 5..20. A negative maximum falls back to the map count.
        minNumber = GDataClassScript.Instance.m_mapNmuberMin;
        maxNumber = GDataClassScript.Instance.m_mapNumberMax + 1;
		if (minNumber < 0)
		{
			minNumber = 0;
		}
		if (maxNumber < 0)
		{
            maxNumber = GDataClassScript.Instance.m_mapCount;
		}

		int startNumber = UnityEngine.Random.Range((int)minNumber, (int)maxNumber);

		UnityEngine.Debug.Log("pos: " + startNumber);

        // Matches running maps built with an app version no newer than this one, made by another
        // user, starting at the random map number; the version is read with a point for its
        // decimals whatever the device's language, and a non-numeric one makes float.Parse throw.
        AVQuery<AVObject> query = new AVQuery<AVObject>("Maps")
            .WhereLessThanOrEqualTo("makever", float.Parse(Application.version, System.Globalization.CultureInfo.InvariantCulture))
				.WhereEqualTo("status", "run")
            .WhereNotEqualTo("userid", GDataClassScript.Instance.m_curUserID)
				.WhereGreaterThanOrEqualTo("mapNumber", startNumber);
        // Only the last map shown is excluded in the query, by its "mapid" field; the others are
        // skipped in the loop by ObjectId.
        if (m_showedWhenSearch.Count>0)
            {
                query = query.WhereNotEqualTo("mapid", m_showedWhenSearch[m_showedWhenSearch.Count - 1]);
            }
            // At most 30 rows come back.
            query.Limit(30);
        query.FindAsync().ContinueWith(t=>{
            if(!t.IsFaulted)
            {
                IEnumerable<AVObject> todos = t.Result;
                int found = 0;
                // The first row with a non-empty userid and an ObjectId not yet shown is taken and
                // recorded. found is set before the info query finishes, so m_loadTag only changes
                // once its save completes.
                foreach (var todo in todos)
                {

                    string userId = todo.Get<string>("userid");
                    if(userId != null && userId.Length>0)
                    {
                            bool isInList = false;
                            foreach(string ii in m_showedWhenSearch)
                            {
                                if(todo.ObjectId == ii)
                                {
                                    isInList = true;
                                }
                            }
                            if(isInList)
                            {
                                continue;
                            }

                            this.m_showedWhenSearch.Add(todo.ObjectId);
                        this.m_userid = userId;
                        this.m_mapid = todo.ObjectId;
                        this.m_username = todo.Get<string>("username");
                        this.m_fileUrl = todo.Get<string>("fileurl");
                        m_avobj = todo;
                            // The first MapInfo row for the map is used. If the query fails or
                            // finds none, a new row is built with zero counters and a minimum time
                            // of 300.
                            AVQuery<AVObject> info = new AVQuery<AVObject>("MapInfo")
                                .WhereEqualTo("mapid", m_mapid);
                        info.FindAsync().ContinueWith((infor) => {

                                AVObject infoObj = null;
                            if (!infor.IsFaulted)
                            {
                                    foreach(var tt in infor.Result)
                                    {
                                        infoObj = tt;
                                        break;
                                    }
                            }

                            if (infoObj == null)
                            {
                                infoObj = new AVObject("MapInfo");
                                infoObj["mapid"] = m_mapid;
                                infoObj["searchcount"] = 0;
                                infoObj["trycount"] = 0;
                                infoObj["successcount"] = 0;
                                infoObj["ratecount"] = 0;
                                infoObj["reviewscount"] = 0;
                                infoObj["mintime"] = 300.0f;
                                    AVACL acl = new AVACL();
                                    acl.PublicReadAccess = true;
                                    acl.SetWriteAccess(AVUser.CurrentUser, true);
                             }

                            m_infoObj = infoObj;

                            // The search count is raised by one and saved, so a new row goes from
                            // 0 to 1. A successful save sets m_loadTag to 1 and a failed one sets
                            // it to -1.
                            int sc;

                            sc = infoObj.Get<int>("searchcount");

                            infoObj["searchcount"] = sc + 1;

                            infoObj.SaveAsync().ContinueWith((infot1) =>
                            {
                                if (!infot1.IsFaulted)
                                {
                                    UnityEngine.Debug.Log("map info saved");
                                    m_loadTag = 1;
                                }
                                else
                                {
                                    UnityEngine.Debug.Log("map info saved error: " + infot1.Exception.Message.ToString());
                                    m_loadTag = -1;
                                }
                            });

                            });
                        found = 1;
                        break;
                    }
                }

                // No usable row gives -1, clears the shown list and flags that nothing new was
                // found.
                if(found==0)
                {
                    this.m_loadTag = -1;
                    this.m_showedWhenSearch.Clear();
                    m_searchNotFinded = true;
                }
            }
            else
            {
                // A failed Maps query also ends the search with -1.
                this.m_loadTag = -1;
            }
        });



    }
}
