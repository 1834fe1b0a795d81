/*
 * Switches the level between its play, search, test, reward and editor states by setting m_mode
 * and m_canEdit. Each entry method also marks every layer cell as used, rebuilds the object arrays
 * and points the main camera at the player. It then toggles the UI roots and resets the shared
 * counters on GDataClassScript.Instance. The game, test and reward entries end by calling
 * updateGameModeUI, which lays out HUD elements found by name in pixel sizes taken from
 * Screen.width; gotoEditorMode does the same kind of layout inline for its own HUD. gotoTestMode
 * runs confirmTiled before anything else is rebuilt, so unsupported auto-rotating tiles are
 * cleared first.
 */
using UnityEngine;
using LeanCloud;

public partial class AutoMapShowScript : MonoBehaviour {
    /// <summary>
    /// Sizes and places the play HUD. The unit values come from the screen width alone, so the
    /// layout scales with width and ignores height. For example, at Screen.width 1560, wu is 26
    /// (the gap) and objsize3 is 60 (the icon square). The elements are looked up with
    /// GameObject.Find, which only returns active objects, so callers activate m_gameUI before
    /// calling this.
    /// </summary>
    void updateGameModeUI() {
        float targetWidth = Screen.width;
        float targetHeight = Screen.height;
        float wu = Screen.width / 60.0f;
        float objsize3 = Screen.width / 26.0f;
        // The HUD root is centred at half the screen and given the full screen size, so the child
        // offsets below are measured against a full-screen rectangle.
        m_gameUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(targetWidth / 2, targetHeight / 2);
        m_gameUI.GetComponent<RectTransform>().sizeDelta = new Vector2(targetWidth, targetHeight);

        // originxt is a running x cursor for the top-left row. Each element found advances it by
        // its own width plus one wu gap, so a missing element shifts the later ones left instead
        // of leaving a hole. All top-row items share y = -wu.
        float originxt = wu;
        float originyt = -wu;

        //Pause button
        GameObject o = GameObject.Find("ButtonPause");
        if (o) {
            RectTransform t = o.GetComponent<RectTransform>();
            if (t) {
                t.sizeDelta = new Vector2(objsize3, objsize3);
                // The pause button neither reads nor advances the cursor, so its place does not
                // depend on the row.
                t.anchoredPosition = new Vector2(-wu, originyt);
            }
        }

        //Player hp icon
        o = GameObject.Find("Image");
        if (o) {
            RectTransform t = o.GetComponent<RectTransform>();
            if (t) {
                t.sizeDelta = new Vector2(objsize3, objsize3);
                t.anchoredPosition = new Vector2(originxt, originyt);
                // At width 1560, the icon sits at x 26 and the cursor moves to 26 + 60 + 26 = 112
                // for the HP text.
                originxt += t.sizeDelta.x + wu;
            }
        }
        //Player hp text
        o = GameObject.Find("PlayerHPText");
        if (o) {
            RectTransform t = o.GetComponent<RectTransform>();
            if (t) {
                // Text boxes are three icons wide. At width 1560 the HP text spans 180 from x 112,
                // and the cursor then moves to 318 for the coin icon.
                t.sizeDelta = new Vector2(objsize3 * 3.0f, objsize3);
                t.anchoredPosition = new Vector2(originxt, originyt);
            }
            originxt += t.sizeDelta.x + wu;
            // The font size is half the icon size, truncated to an int, so 60 gives 30.
            o.GetComponent<UnityEngine.UI.Text>().fontSize = (int)(objsize3 * 0.5f);
        }

        //Player coin icon
        o = GameObject.Find("Coins");
        if (o) {
            RectTransform t = o.GetComponent<RectTransform>();
            if (t) {
                t.sizeDelta = new Vector2(objsize3, objsize3);
                // At width 1560, the coin icon lands at x 318 and its text at 404. The cursor then
                // ends at 610.
                t.anchoredPosition = new Vector2(originxt, originyt);
                originxt += t.sizeDelta.x + wu;
            }
        }
        //Player coin text
        o = GameObject.Find("CoinsText");
        if (o) {
            RectTransform t = o.GetComponent<RectTransform>();
            if (t) {
                t.sizeDelta = new Vector2(objsize3 * 3.0f, objsize3);
                t.anchoredPosition = new Vector2(originxt, originyt);
            }
            originxt += t.sizeDelta.x + wu;
            o.GetComponent<UnityEngine.UI.Text>().fontSize = (int)(objsize3 * 0.5f);
        }

        //Timer
        o = GameObject.Find("TimerText");
        if (o) {
            RectTransform t = o.GetComponent<RectTransform>();
            if (t) {
                t.sizeDelta = new Vector2(objsize3 * 3.0f, objsize3);
                // The timer uses a fixed x of 0 rather than the cursor, so it keeps its place
                // however many row items were found.
                t.anchoredPosition = new Vector2(0, originyt);
            }
            originxt += t.sizeDelta.x + wu;
            o.GetComponent<UnityEngine.UI.Text>().fontSize = (int)(objsize3 * 0.5f);
        }

        //Score
        o = GameObject.Find("ScoreText");
        if (o) {
            RectTransform t = o.GetComponent<RectTransform>();
            if (t) {
                t.sizeDelta = new Vector2(objsize3 * 6.0f, objsize3);
                // The score box is six icons wide and sits at a fixed negative x. At width 1560
                // that is -60 - 52 = -112.
                t.anchoredPosition = new Vector2(-objsize3-wu*2, originyt);
            }
            o.GetComponent<UnityEngine.UI.Text>().fontSize = (int)(objsize3 * 0.5f);
        }
        

        o = GameObject.Find("ButtonL");
        if (o) {
            RectTransform t = o.GetComponent<RectTransform>();
            if (t) {
                // The two touch areas are each a quarter of the screen wide and half the screen
                // width tall. ButtonR starts at x = width / 4, which puts it directly beside
                // ButtonL. At width 1560 each is 390 by 780, and ButtonR sits at x 390.
                t.sizeDelta = new Vector2(Screen.width / 4.0f, Screen.width / 2.0f);
                t.anchoredPosition = new Vector2(0, 0);
            }
        }
        
        o = GameObject.Find("ButtonR");
        if (o) {
            RectTransform t = o.GetComponent<RectTransform>();
            if (t) {
                t.sizeDelta = new Vector2(Screen.width / 4.0f, Screen.width / 2.0f);
                t.anchoredPosition = new Vector2(Screen.width / 4.0f, 0);
            }
        }

        // objsize3 is redefined here as a smaller unit for the action buttons. At width 1560 it is
        // about 47.3, so each button is about 141.8 square.
        objsize3 = Screen.width / 33.0f;

        o = GameObject.Find("ButtonB");
        if (o) {
            RectTransform t = o.GetComponent<RectTransform>();
            if (t) {
                t.sizeDelta = new Vector2(objsize3 * 3, objsize3 * 3);
                // At width 1560, B sits at x ≈ -141.8 - 236.4 = -378.2 and y ≈ 15.8. This puts it
                // to the left of and lower than A and X.
                t.anchoredPosition = new Vector2(-t.sizeDelta.x - objsize3 * 5, objsize3/3);
            }
        }
        
        o = GameObject.Find("ButtonA");
        if (o) {
            RectTransform t = o.GetComponent<RectTransform>();
            if (t) {
                t.sizeDelta = new Vector2(objsize3 * 3, objsize3 * 3);
                // A and X share x ≈ -189.1 at width 1560 and are stacked in one column, at y ≈
                // 141.8 and y ≈ 378.2.
                t.anchoredPosition = new Vector2(-t.sizeDelta.x - objsize3, objsize3 * 3);
            }
        }

        o = GameObject.Find("ButtonX");
        if (o) {
            RectTransform t = o.GetComponent<RectTransform>();
            if (t) {
                t.sizeDelta = new Vector2(objsize3 * 3, objsize3 * 3);
                t.anchoredPosition = new Vector2(-t.sizeDelta.x - objsize3, objsize3 * 8);
            }
        }
    }
    /// <summary>
    /// Sets m_mode to 3 with editing off, and records an unscaled start time so that pausing
    /// through Time.timeScale does not affect it. Unlike the test and reward entries, it neither
    /// calls makeBox nor touches m_gridRoot.
    /// </summary>
    public void gotoGameMode() {
        m_mode = 3;
        m_canEdit = false;
        m_playedTimer = Time.unscaledTime;
        Camera.main.orthographicSize = m_cameraDefaultZoom;

        // The flags are indexed [layer, x = k, y = j]. Every cell is set before the array rebuild
        // below, so that rebuild sees all cells enabled.
        for (int i = 0; i < m_layerCount; ++i) {
            for (int j = 0; j < m_height; ++j) {
                for (int k = 0; k < m_width; ++k) {
                    m_layerUseArray[i, k, j] = true;
                }
            }
        }
        updateObjArrayDontTiled();
        clearObj();
        if (m_player) {
            // The camera follows the player and is snapped to the player's x and y at once. It
            // keeps its own z, so the orthographic view depth stays the same.
            Camera.main.gameObject.GetComponent<CameraConMainScript>().targetObj = m_player;
            Camera.main.gameObject.GetComponent<CameraConMainScript>().m_act = 2;
            Camera.main.gameObject.transform.position = new Vector3(m_player.transform.position.x, m_player.transform.position.y, Camera.main.gameObject.transform.position.z);
        }
        if (m_gameUI) {
            // This must come before updateGameModeUI at the end, because GameObject.Find there
            // cannot see children of an inactive root.
            m_gameUI.SetActive(true);
        }
        if (m_resUI) {
            m_resUI.SetActive(false);
        }
        if (m_searchUI) {
            m_searchUI.SetActive(false);
        }
        GameObject playerObj = m_player;
        if (playerObj) {
            Debug.Log("find player");
            playerObj.GetComponent<PlayerScript>().enabled = true;
            // The attack and jump counters are zeroed below so that each run starts from 0.
            playerObj.GetComponent<PlayerScript>().relinkUI();
        }
        if (playerObj) {
            PlayerScript ps = playerObj.GetComponent<PlayerScript>();
            if (ps) {
                ps.m_attackCount = 0;
                ps.m_jumpCount = 0;
            }
        }
        GameObject mainMenu = GameObject.Find("mainMenu");
        if (mainMenu) {
            // DestroyImmediate removes the menu at once, not at the end of the frame, so later
            // lookups in this frame no longer find it.
            DestroyImmediate(mainMenu);
        }
        // Items tagged "c" are counted as the total coins of the scene. The collected-coin and
        // score counts start at 0 before updateUI refreshes the display.
        int coinsTiled = getItemCountinScene("c");
        GDataClassScript.Instance.m_sceneAllCoinsCount = coinsTiled;
        GDataClassScript.Instance.m_sceneCoinsCount = 0;
        GDataClassScript.Instance.m_sceneScoreCount = 0;
        GDataClassScript.Instance.updateUI();

        // Resources.Load gives null when the prefab is absent, and then no note is shown.
        GameObject ngg = (GameObject)Resources.Load("UIGameModeNote");
        if (ngg)
        {
            ngg = Instantiate(ngg);
            ngg.transform.parent = m_gameUI.transform;
            // After the parent is set, the anchored position is assigned directly, placing the
            // note 130 units below its anchor inside the HUD.
            ngg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -130);
            AutoHideUIScript ah = ngg.AddComponent<AutoHideUIScript>();
            ah.m_timer = 400;
            // The note hides on its own and is deleted once it is hidden, so repeated mode
            // switches do not pile up copies.
            ah.m_delWhenHide = true;
            ah.setTime(0.04f, 0);
        }
        GDataClassScript.Instance.m_timer = 0;
        GDataClassScript.Instance.m_coinsBagPuted = false;
        // The layout runs last, after the HUD root is active and the counters have been updated.
        updateGameModeUI();
    }
    /// <summary>
    /// Sets m_mode to 0 without recording a play time or touching the HUD roots. It leaves the coin
    /// and score counters alone and does not call updateGameModeUI.
    /// </summary>
    public void gotoSearchMode()
    {
        m_mode = 0;
        m_canEdit = false;
        Camera.main.orthographicSize = m_cameraDefaultZoom;

        for (int i = 0; i < m_layerCount; ++i) {
            for (int j = 0; j < m_height; ++j) {
                for (int k = 0; k < m_width; ++k) {
                    m_layerUseArray[i, k, j] = true;
                }
            }
        }
        updateObjArrayDontTiled();
        makeBox();
        if (m_gridRoot)
        {
            // The grid is destroyed here, whereas test and reward mode only hide it. Nulling the
            // field makes the later `if (m_gridRoot)` checks in other modes skip it, because
            // Destroy only takes effect at the end of the frame.
            Destroy(m_gridRoot);
            m_gridRoot = null;
        }
        clearObj();
        if (m_player)
        {
            Camera.main.gameObject.GetComponent<CameraConMainScript>().targetObj = m_player;
            Camera.main.gameObject.GetComponent<CameraConMainScript>().m_act = 2;
            Camera.main.gameObject.transform.position = new Vector3(m_player.transform.position.x, m_player.transform.position.y, Camera.main.gameObject.transform.position.z);
        }
        // The full rebuild runs after clearObj and the camera move, in the same order used by test
        // and reward mode.
        updateObjArray();
        GameObject playerObj = m_player;
        if (playerObj)
        {
            Debug.Log("find player");
            playerObj.GetComponent<PlayerScript>().enabled = true;
        }
        GameObject mainMenu = GameObject.Find("mainMenu");
        if (mainMenu)
        {
            DestroyImmediate(mainMenu);
        }
        GDataClassScript.Instance.m_timer = 0;
    }
    /// <summary>
    /// Sets m_mode to 2 and copies the current user's name and id into this script. confirmTiled
    /// runs before the layer flags and arrays are rebuilt, so tiles it clears are not rebuilt.
    /// </summary>
    public void gotoTestMode() {
        m_mode = 2;
        confirmTiled();
        m_canEdit = false;
        m_username = GDataClassScript.Instance.m_username;
        m_userid = GDataClassScript.Instance.m_curUserID;
        m_playedTimer = Time.unscaledTime;
        Camera.main.orthographicSize = m_cameraDefaultZoom;

        for (int i = 0; i < m_layerCount; ++i) {
            for (int j = 0; j < m_height; ++j) {
                for (int k = 0; k < m_width; ++k) {
                    m_layerUseArray[i, k, j] = true;
                }
            }
        }
        updateObjArrayDontTiled();
        makeBox();
        if (m_gridRoot)
        {
            // The grid is only hidden, so gotoEditorMode can show it again with SetActive(true).
            m_gridRoot.SetActive(false);
        }
        clearObj();
        if (m_player) {
            Camera.main.gameObject.GetComponent<CameraConMainScript>().targetObj = m_player;
            Camera.main.gameObject.GetComponent<CameraConMainScript>().m_act = 2;
            Camera.main.gameObject.transform.position = new Vector3(m_player.transform.position.x, m_player.transform.position.y, Camera.main.gameObject.transform.position.z);
        }
        updateObjArray();
        if (m_gameUI) {
            m_gameUI.SetActive(true);
        }
        if (m_resUI) {
            m_resUI.SetActive(false);
        }
        if (m_searchUI) {
            m_searchUI.SetActive(false);
        }
        GameObject playerObj = m_player;
        if (playerObj) {
            playerObj.GetComponent<PlayerScript>().enabled = true;
        }
        GameObject mainMenu = GameObject.Find("mainMenu");
        // If "mainMenu" is not found, mainMenu is null and is passed straight to DestroyImmediate. The
        // same happens in gotoRewardMode.
        DestroyImmediate(mainMenu);
        // The coin total is kept in coinsTiled because the level check below uses it too.
        int coinsTiled = getItemCountinScene("c");
        GDataClassScript.Instance.m_sceneAllCoinsCount = coinsTiled;
        GDataClassScript.Instance.m_sceneCoinsCount = 0;
        GDataClassScript.Instance.m_sceneScoreCount = 0;
        GDataClassScript.Instance.updateUI();

        // A level needs at least 1 player, 1 chest ("rbox") and 30 coins. If it falls short, the
        // player is still put into test play, and only the note text changes.
        if (getItemCountinScene("player") < 1 || getItemCountinScene("rbox") < 1 || coinsTiled < 30)
        {
            GDataClassScript.Instance.showNote("The scene must contain at least 1 player, 1 chest (as the game end), and 30 gold coins");
        }else
        {
            GDataClassScript.Instance.showNote("Collect all the gold coins in the scene and find the treasure chest to submit your scene");
        }
        
        // The timer is reset after the note is shown, and updateGameModeUI then lays out the HUD
        // that was made active above.
        GDataClassScript.Instance.m_timer = 0;

        updateGameModeUI();
    }
    /// <summary>
    /// Sets m_mode to 4 and follows the same steps as test mode, but it has no confirmTiled call,
    /// no level check and no copy of the user name. It also removes the coin HUD and calls
    /// loadCoinsBag.
    /// </summary>
    public void gotoRewardMode()
    {
        m_mode = 4;
        m_canEdit = false;
        m_playedTimer = Time.unscaledTime;
        Camera.main.orthographicSize = m_cameraDefaultZoom;

        for (int i = 0; i < m_layerCount; ++i)
        {
            for (int j = 0; j < m_height; ++j)
            {
                for (int k = 0; k < m_width; ++k)
                {
                    m_layerUseArray[i, k, j] = true;
                }
            }
        }
        updateObjArrayDontTiled();
        makeBox();
        if (m_gridRoot)
        {
            m_gridRoot.SetActive(false);
        }
        clearObj();
        if (m_player)
        {
            Camera.main.gameObject.GetComponent<CameraConMainScript>().targetObj = m_player;
            Camera.main.gameObject.GetComponent<CameraConMainScript>().m_act = 2;
            Camera.main.gameObject.transform.position = new Vector3(m_player.transform.position.x, m_player.transform.position.y, Camera.main.gameObject.transform.position.z);
        }
        updateObjArray();
        if (m_gameUI)
        {
            m_gameUI.SetActive(true);
        }
        if (m_resUI)
        {
            m_resUI.SetActive(false);
        }
        if (m_searchUI)
        {
            m_searchUI.SetActive(false);
        }
        GameObject playerObj = m_player;
        if (playerObj)
        {
            playerObj.GetComponent<PlayerScript>().enabled=true;
        }
        GameObject mainMenu = GameObject.Find("mainMenu");
        DestroyImmediate(mainMenu);

        // The coin icon and text are removed from the reward HUD. Destroy is deferred to the end
        // of the frame, so updateGameModeUI below can still find both objects by name in this call
        // and lay them out.
        GameObject redel = GameObject.Find("Coins");
        if (redel) {
            GameObject.Destroy(redel);
        }
        redel = GameObject.Find("CoinsText");
        if (redel) {
            GameObject.Destroy(redel);
        }
        loadCoinsBag();

        // The coins are counted only after loadCoinsBag has run.
        int coinsTiled = getItemCountinScene("c");
        GDataClassScript.Instance.m_sceneAllCoinsCount = coinsTiled;
        GDataClassScript.Instance.m_sceneCoinsCount = 0;
        GDataClassScript.Instance.m_sceneScoreCount = 0;
        GDataClassScript.Instance.updateUI();

        // This uses the same auto-hiding note setup as gotoGameMode, but loads a different prefab.
        GameObject ngg = (GameObject)Resources.Load("UIRewardModeNote");
        if (ngg)
        {
            ngg = Instantiate(ngg);
            ngg.transform.parent = m_gameUI.transform;
            ngg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -130);
            AutoHideUIScript ah = ngg.AddComponent<AutoHideUIScript>();
            ah.m_timer = 400;
            ah.m_delWhenHide = true;
            ah.setTime(0.04f, 0);
        }

        GDataClassScript.Instance.m_timer = 0;

        updateGameModeUI();
    }

    /// <summary>
    /// Sets m_mode to 1 and turns editing on. It shows the grid and the editor UI, hides the play
    /// HUD and clears the camera target so the camera no longer follows the player.
    /// </summary>
    public void gotoEditorMode() {
        m_mode = 1;
        m_canEdit = true;
        m_username = GDataClassScript.Instance.m_username;
        m_userid = GDataClassScript.Instance.m_curUserID;

        for (int i = 0; i < m_layerCount; ++i) {
            for (int j = 0; j < m_height; ++j) {
                for (int k = 0; k < m_width; ++k) {
                    m_layerUseArray[i, k, j] = true;
                }
            }
        }
        updateObjArrayDontTiled();
        if (m_gridRoot)
        {
            m_gridRoot.SetActive(true);
        }
        clearObj();
        Camera.main.gameObject.GetComponent<CameraConMainScript>().targetObj = null;
        if (m_gameUI) {
            m_gameUI.SetActive(false);
        }
        if (m_resUI) {
            m_resUI.SetActive(true);
        }
        if (m_searchUI) {
            m_searchUI.SetActive(false);
        }
        GameObject playerObj = m_player;
        if (playerObj) {
            playerObj.GetComponent<PlayerScript>().enabled = true;
            // The camera is snapped to the player first, and then updateCameraPos runs after that
            // snap.
            Camera.main.gameObject.transform.position = new Vector3(m_player.transform.position.x, m_player.transform.position.y, Camera.main.gameObject.transform.position.z);
        }
        updateCameraPos();
        updateObjArray();
        showMenu();

        // The counters are set the other way round from the play modes: the total is 0, and the
        // current coin count holds the number of "c" items in the scene.
        int coinsTiled = getItemCountinScene("c");
        GDataClassScript.Instance.m_sceneAllCoinsCount = 0;
        GDataClassScript.Instance.m_sceneCoinsCount = coinsTiled;
        GDataClassScript.Instance.updateUI();
        GDataClassScript.Instance.m_timer = 0;

        // The editor HUD uses the same width-based units and running cursor as updateGameModeUI.
        // At width 1560 that is a gap of 26 and an icon of 60, with Gems at x 26 and its text at
        // 112.
        float targetWidth = Screen.width;
        float targetHeight = Screen.height;
        float wu = Screen.width / 60.0f;
        float objsize3 = Screen.width / 26.0f;
        m_resUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(targetWidth / 2, targetHeight / 2);
        m_resUI.GetComponent<RectTransform>().sizeDelta = new Vector2(targetWidth, targetHeight);

        float originxt = wu;
        float originyt = -wu;

        //Editor Menu
        GameObject o = GameObject.Find("EditorModeSysMenusButton");
        if (o) {
            RectTransform t = o.GetComponent<RectTransform>();
            if (t) {
                t.sizeDelta = new Vector2(objsize3, objsize3);
                t.anchoredPosition = new Vector2(-wu, originyt);
            }
        }
        //Gem icon
        o = GameObject.Find("Gems");
        if (o) {
            RectTransform t = o.GetComponent<RectTransform>();
            if (t) {
                t.sizeDelta = new Vector2(objsize3, objsize3);
                t.anchoredPosition = new Vector2(originxt, originyt);
                originxt += t.sizeDelta.x + wu;
            }
        }
        //Gem text
        o = GameObject.Find("GemsText");
        if (o) {
            RectTransform t = o.GetComponent<RectTransform>();
            if (t) {
                t.sizeDelta = new Vector2(objsize3 * 3.0f, objsize3);
                t.anchoredPosition = new Vector2(originxt, originyt);
            }
            // At width 1560 the cursor reaches 318 after the gem text. The coin icon goes there
            // and the coin text goes at 404.
            originxt += t.sizeDelta.x + wu;
            o.GetComponent<UnityEngine.UI.Text>().fontSize = (int)(objsize3 * 0.5f);
        }
        //Coin icon
        o = GameObject.Find("Coins");
        if (o) {
            RectTransform t = o.GetComponent<RectTransform>();
            if (t) {
                t.sizeDelta = new Vector2(objsize3, objsize3);
                t.anchoredPosition = new Vector2(originxt, originyt);
                originxt += t.sizeDelta.x + wu;
            }
        }
        //Coin text
        o = GameObject.Find("UserCoinsText");
        if (o) {
            RectTransform t = o.GetComponent<RectTransform>();
            if (t) {
                t.sizeDelta = new Vector2(objsize3 * 3.0f, objsize3);
                t.anchoredPosition = new Vector2(originxt, originyt);
            }
            originxt += t.sizeDelta.x + wu;
            o.GetComponent<UnityEngine.UI.Text>().fontSize = (int)(objsize3 * 0.5f);
        }
    }

    /// <summary>
    /// Removes auto-rotating tiles that are not attached to ground. For each tile that can rotate
    /// and auto-rotates, the z rotation picks which neighbour must be "ground": 0 looks up (j - 1),
    /// 90 right (k + 1), 180 down (j + 1), 270 left (k - 1). If that neighbour is missing or is not
    /// ground, the tile is cleared. Rotations other than these four, to the nearest degree, are
    /// never checked, so they are never cleared.
    /// </summary>
    public void confirmTiled() {
        for (int i = 0; i < m_layerCount; ++i) {
            for (int j = 0; j < m_height; ++j) {
                for (int k = 0; k < m_width; ++k) {
                    // Cells whose value is -1 or lower are treated as empty and skipped.
                    if (m_layerArray[i, k, j] <= -1) {
                        continue;
                    }
                    DrawableItemScript di = m_layerInfos[i, k, j];
                    if (!di) {
                        continue;
                    }
                    // Only tiles with both m_canRotate and m_autoRotate nonzero are checked.
                    if (di.m_canRotate == 0) {
                        continue;
                    }
                    if (di.m_autoRotate == 0) {
                        continue;
                    }
                    GameObject thisTiled = m_layerObjs[i, k, j];
                    // Rounded to whole degrees, so a rotation such as 89.999 counts as 90.
                    int angle = (int)System.Math.Round(thisTiled.transform.eulerAngles.z) % 360;
                    // The modulo folds a full turn back to 0. For example, eulerAngles.z of 359.6
                    // rounds to 360, which becomes 0 and is checked against the neighbour above.
                    if (angle == 0) {
                        DrawableItemScript nextD = getTiledInfo(i, k, j - 1);//up
                        // A neighbour that is ground makes continue move on to the next cell and
                        // keep this tile. A missing neighbour or one of another type falls through
                        // to the clear.
                        if (nextD) {
                            if (nextD.m_type == "ground") {
                                continue;
                            }
                        }
                        // No continue follows this call, so the later angle checks still run
                        // after the tile has been cleared.
                        clearThisTiledAtLayer(i, k, j, 0);
                    }
                    if (angle == 90) {
                        // The neighbour in the next column is the one checked for a tile turned 90
                        // degrees.
                        DrawableItemScript nextD = getTiledInfo(i, k + 1, j);//right
                        if (nextD) {
                            if (nextD.m_type == "ground") {
                                continue;
                            }
                        }
                        clearThisTiledAtLayer(i, k, j, 0);
                    }
                    if (angle == 180) {
                        // The neighbour in the next row is the one checked for a tile turned 180
                        // degrees.
                        DrawableItemScript nextD = getTiledInfo(i, k, j + 1);//down
                        if (nextD) {
                            if (nextD.m_type == "ground") {
                                continue;
                            }
                        }
                        clearThisTiledAtLayer(i, k, j, 0);
                    }
                    if (angle == 270) {
                        // The neighbour in the previous column is the one checked for a tile
                        // turned 270 degrees.
                        DrawableItemScript nextD = getTiledInfo(i, k - 1, j);//left
                        if (nextD) {
                            if (nextD.m_type == "ground") {
                                continue;
                            }
                        }
                        clearThisTiledAtLayer(i, k, j, 0);
                    }
                }
            }
        }
    }
}
