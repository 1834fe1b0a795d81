/*
 * Saves the tile map editor's layers to XML and loads them back, rebuilds the covered-cell grid
 * info, reads coin bags and sends player messages through LeanCloud, and drives the side toolbar
 * and camera zoom. saveToPath writes header attributes on "root", then one "layer" element per
 * layer holding "t" cell elements with optional "config" children, then a "penInfo" list;
 * loadFormPath reads the same shape back, creates missing resources through ResManagerScript, then
 * calls updateGridInfo and sets the camera's frame bounds. m_layerArray holds indices into
 * m_resList, with negative values marking empty cells. m_layerConfig holds per-cell dictionaries,
 * and m_curResList holds the resource indices shown in the menu. showToolsMenu builds buttons that
 * call back into onButtonDown, which dispatches on ButtonInfoScript.m_buttonID.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using LeanCloud;
using System;
using UnityEngine.EventSystems;


public partial class AutoMapShowScript : MonoBehaviour
{
    /// <summary>
    /// Uses c_path when it is non-empty and otherwise falls back to the last stored m_filePath. It
    /// returns 1 once XmlDocument.Save has written the file.
    /// </summary>
    public int saveToPath(string c_path)
    {
        string filePath = "";
        if (c_path != null && c_path.Length > 0)
        {
            filePath = c_path;
        }
        else
        {
            filePath = m_filePath;
        }

        // Remembering the path lets a later call with a null or empty path write to the same file.
        m_filePath = filePath;
        Debug.Log("path: " + filePath);
        XmlDocument xmlDoc = new XmlDocument();

        XmlElement xmlElem = xmlDoc.CreateElement("root");
        xmlElem.SetAttribute("layercount", m_layerCount.ToString());

        xmlElem.SetAttribute("mapwidth", m_width.ToString());
        xmlElem.SetAttribute("mapheight", m_height.ToString());

        xmlElem.SetAttribute("tiledwidth", m_tiledWdith.ToString());
        xmlElem.SetAttribute("tiledheight", m_tiledHeight.ToString());

        if (m_useCustLight)
        {
            xmlElem.SetAttribute("custLight", "1");
        }
        else
        {
            xmlElem.SetAttribute("custLight", "0");
        }

        xmlElem.SetAttribute("mapid", m_mapid);
        xmlElem.SetAttribute("userid", m_userid);
        xmlElem.SetAttribute("username", m_username);
        xmlElem.SetAttribute("theme", m_mapTheme);
        xmlElem.SetAttribute("fillLid", m_defFillPenLid);
        xmlElem.SetAttribute("mapver", "1");

        for (int i = 0; i < m_layerCount; i++)
        {
            XmlElement xmlItemElem = xmlDoc.CreateElement("layer");
            // The layer index is stored relative to m_mainLayer so the main layer saves as "0".
            // For example, with m_mainLayer 2, array layer 0 is written as "-2"; loadFormPath adds
            // m_mainLayer back.
            xmlItemElem.SetAttribute("index", (i- m_mainLayer).ToString());

            for (int h = 0; h < m_height; h++)
            {
                for (int w = 0; w < m_width; w++)
                {
                    // On non-main layers, empty cells are not written. On the main layer every
                    // cell is visited, so an empty main-layer cell still produces a "t" element
                    // with only x, y and any config entries.
                    if (i != m_mainLayer && m_layerArray[i, w, h] < 0)
                        continue;

                    XmlElement xmlObj = xmlDoc.CreateElement("t");
                    if (m_layerArray[i, w, h] >= 0)
                    {
                        GameObject res = m_resList[m_layerArray[i, w, h]];
                        DrawableItemScript sc = res.GetComponent<DrawableItemScript>();
                        // A cell painted with the default fill pen is skipped entirely, including
                        // its coordinates and config, so the saved file does not list it as a
                        // cell.
                        if (sc.m_lid == m_defFillPenLid)
                            continue;
                        xmlObj.SetAttribute("l", sc.m_lid);

                        xmlObj.SetAttribute("t", sc.m_resTheme);
                        xmlObj.SetAttribute("i", sc.m_resSceneIndex);
                        // "m" is written here only when non-empty, while the pen list below writes
                        // it unconditionally.
                        if (sc.m_mat != null && sc.m_mat.Length > 0)
                        {
                            xmlObj.SetAttribute("m", sc.m_mat);
                        }
                    }

                    xmlObj.SetAttribute("x", w.ToString());
                    xmlObj.SetAttribute("y", h.ToString());

                    // Each key/value pair of the cell's dictionary becomes its own "config" child
                    // of the cell element.
                    if (m_layerConfig[i, w, h] != null)
                    {
                        Dictionary<string, string> dic = m_layerConfig[i, w, h];
                        foreach (KeyValuePair<string, string> pair in dic)
                        {
                            XmlElement xmlConfigItem = xmlDoc.CreateElement("config");
                            xmlConfigItem.SetAttribute("key", pair.Key);
                            xmlConfigItem.SetAttribute("value", pair.Value);
                            xmlObj.AppendChild(xmlConfigItem);
                        }
                    }
                    xmlItemElem.AppendChild(xmlObj);
                }
            }
            xmlElem.AppendChild(xmlItemElem);
        }
        XmlElement xmlPenInfo = xmlDoc.CreateElement("penInfo");

        // The pen list records the menu's resources in m_curResList order so loading can rebuild
        // the same menu.
        for (int i = 0; i < m_curResList.Count; i++)
        {
            XmlElement xmlPenItem = xmlDoc.CreateElement("pen");
            DrawableItemScript sc = m_resList[m_curResList[i]].GetComponent<DrawableItemScript>();
            xmlPenItem.SetAttribute("l", sc.m_lid);
            xmlPenItem.SetAttribute("t", sc.m_resTheme);
            xmlPenItem.SetAttribute("i", sc.m_resSceneIndex);
            xmlPenItem.SetAttribute("m", sc.m_mat);
            xmlPenInfo.AppendChild(xmlPenItem);
        }
        xmlElem.AppendChild(xmlPenInfo);

        xmlDoc.AppendChild(xmlElem);
        xmlDoc.Save(filePath);

        return 1;
    }


    /// <summary>
    /// m_filePath is overwritten even when the file does not exist. Returns 0 for a missing file
    /// and 1 after a full load. clearOldMap runs before the file is read, and clearMap runs after
    /// the header sets the new dimensions.
    /// </summary>
    public int loadFormPath(string c_path)
     {
        m_filePath = c_path;
        string filePath = m_filePath;
        if (File.Exists(filePath) == false)
        {
            return 0;
        }
        clearOldMap();

        XmlDocument xmlDoc = new XmlDocument();
        // Clearing the resolver stops Load from fetching external DTDs or entities that the file
        // references.
        xmlDoc.XmlResolver = null;
        xmlDoc.Load(filePath);
        // The root's children are expected to be the "layer" elements and the single "penInfo"
        // element written by saveToPath.
        XmlNodeList nodeList = xmlDoc.SelectSingleNode("root").ChildNodes;
        XmlElement xe = xmlDoc.DocumentElement;
        // The stored layer count can only raise m_layerCount, never lower it. For example, a file
        // with 3 layers loaded while m_layerCount is 5 keeps 5.
        if (int.Parse(xe.GetAttribute("layercount")) > m_layerCount)
        {
            m_layerCount = int.Parse(xe.GetAttribute("layercount"));
        }
        // GetAttribute returns an empty string for a missing attribute, and int.Parse throws
        // FormatException on that, so these two are required.
        m_width = int.Parse(xe.GetAttribute("mapwidth"));
        m_height = int.Parse(xe.GetAttribute("mapheight"));

        if(xe.GetAttribute("custLight") == "1")
        {
            m_useCustLight = true;
        }
        else
        {
            m_useCustLight = false;
        }
        m_mapid = xe.GetAttribute("mapid");
        m_userid = xe.GetAttribute("userid");
        m_username = xe.GetAttribute("username");

        m_mapTheme = xe.GetAttribute("theme");

        m_defFillPenLid = xe.GetAttribute("fillLid");

        clearMap();

        foreach (XmlElement xmlItemElem in nodeList)
        {
            if (xmlItemElem.Name == "layer")
            {
                // Undoes the offset applied by saveToPath. For example, index "-2" with
                // m_mainLayer 2 gives array layer 0.
                int layer = int.Parse(xmlItemElem.GetAttribute("index"))+ m_mainLayer;
                foreach (XmlElement xmlObj in xmlItemElem.ChildNodes)
                {
                    if (xmlObj.Name == "t")
                    {
                        int x = int.Parse(xmlObj.GetAttribute("x"));
                        int y = int.Parse(xmlObj.GetAttribute("y"));
                        string resLid = xmlObj.GetAttribute("l");
                        // A main-layer "t" saved without a resource lands here because
                        // GetAttribute yields an empty string for the absent "l". The cell is
                        // cleared and any object already placed there is destroyed.
                        if (resLid == null || resLid.Length <= 0)
                        {
                            //资源为null 
                            m_layerArray[layer, x, y] = -1;
                            if (m_layerObjs[layer, x, y] != null)
                            {
                                Destroy(m_layerObjs[layer, x, y]);
                                m_layerObjs[layer, x, y] = null;
                            }
                        }
                        else
                        {
                            //如果该资源还没有创建则创建
                            if (isResAddedByLid(xmlObj.GetAttribute("l")) < 0)
                            {
                                // The new object is created by lid and registered in m_resList, so
                                // the lookup below can find it.
                                addToRes(GetComponent<ResManagerScript>().makeObjectByLid(xmlObj.GetAttribute("l")));

                            }

                            // When creation failed the index stays negative, and this cell's
                            // m_layerArray entry is not written.
                            int resIndex = isResAddedByLid(xmlObj.GetAttribute("l"));
                            if (resIndex >= 0 && resIndex < m_resList.Count)
                            {
                                // The resource's own layer, not the layer element it was saved
                                // under, decides where it goes. For example, saved under layer 0
                                // with m_layer 1 and m_mainLayer 2 gives resLayer 3: cell [0,x,y]
                                // is set to -1 and [3,x,y] gets the index.
                                int resLayer = m_resList[resIndex].GetComponent<DrawableItemScript>().m_layer;
                                resLayer += m_mainLayer;
                                if (resLayer != layer)
                                {
                                    m_layerArray[layer, x, y] = -1;
                                }
                                m_layerArray[resLayer, x, y] = resIndex;
                                setUse(resLayer, x, y, 5);

                            }
                        }

                        // Config is stored under the saved layer, not resLayer. Every child of the
                        // cell element is read as a config item whatever its name. Dictionary.Add
                        // throws ArgumentException on a repeated key. A cell with no children
                        // leaves m_layerConfig untouched.
                        Dictionary<string, string> dicr = null;

                        foreach (XmlElement xmlConfigItem in xmlObj.ChildNodes)
                        {
                            if (dicr == null)
                            {
                                dicr = new Dictionary<string, string>();
                            }
                            dicr.Add(xmlConfigItem.GetAttribute("key"), xmlConfigItem.GetAttribute("value"));

                            m_layerConfig[layer, x, y] = dicr;
                        }
                    }
                }

            }

            if (xmlItemElem.Name == "penInfo")
            {
                // The saved pen list replaces the current menu. Missing resources are created by
                // lid, and isResAtMenus keeps any index from being added twice.
                m_curResList.Clear();
                foreach (XmlElement xmlObj in xmlItemElem.ChildNodes)
                {
                    if (xmlObj.Name == "pen")
                    {
                        string lid = xmlObj.GetAttribute("l");
                        int index = getResIndexByLid(lid);
                        if (index < 0)
                        {
                            addToRes(GetComponent<ResManagerScript>().makeObjectByLid(lid));
                            index = getResIndexByLid(lid);
                        }
                        if (index >= 0)
                        {
                            if (isResAtMenus(index) < 0)
                            {
                                m_curResList.Add(index);
                            }
                        }
                    }
                }
            }
        }
        // Grid info is recomputed only after every cell is placed, because covered cells can
        // belong to items from any layer.
        updateGridInfo();

        CameraConMainScript sc = Camera.main.GetComponent<CameraConMainScript>();
        sc.m_frameMin = gameObject.transform.position;
        // Sets the camera frame to the map's rectangle in world units. For example, 20x15 tiles of
        // size 1 give a maximum of position + (20, 15, 0).
        sc.m_frameMax = gameObject.transform.position + new Vector3(m_width * m_tiledWdith, m_height * m_tiledHeight, 0);
        updateObjArray();
        return 1;
    }

    /// <summary>
    /// For each cell whose resource has hold extents, replaces the GridInfoScript on every covered
    /// grid object with one that points back to the owning cell and layer. Layers run in ascending
    /// order, so where covers overlap the higher layer wins. For example, an item at (5,5) with
    /// holdLeft 1, holdRight 1, holdTop 2 and holdBottom 0 covers x 4..6 and y 5..7, nine cells.
    /// Cells without hold extents are not touched.
    /// </summary>
    public void updateGridInfo()
    {
        for (int layer = 0; layer < m_layerCount; layer++)
        {
            for (int y = 0; y < m_height; y++)
            {
                for (int x = 0; x < m_width; x++)
                {
                    // getResByIndex returns null for negative or out-of-range values, so empty
                    // cells are skipped.
                    GameObject resObj = getResByIndex(m_layerArray[layer, x, y]);
                    if (resObj)
                    {
                        DrawableItemScript sc = resObj.GetComponent<DrawableItemScript>();
                        if (sc)
                        {
                            if (sc.m_holdTop > 0 || sc.m_holdRight > 0 || sc.m_holdLeft > 0 || sc.m_holdBottom > 0)
                            {
                                // Covered cells past the map's edge are left out, as when the
                                // item was drawn.
                                for (int yy = y - sc.m_holdBottom; yy <= y + sc.m_holdTop; yy++)
                                {
                                    for (int xx = x - sc.m_holdLeft; xx <= x + sc.m_holdRight; xx++)
                                    {
                                        if (xx < 0 || xx >= m_width || yy < 0 || yy >= m_height)
                                            continue;
                                        GameObject objInfo = m_gridObjs[xx, yy];

                                        // Unity's Destroy takes effect at the end of the frame, so
                                        // the old component briefly sits beside the new one.
                                        // m_gridInfos is pointed at the new component so lookups
                                        // do not use the old one.
                                        Destroy(objInfo.GetComponent<GridInfoScript>());
                                        GridInfoScript objInfoSc = objInfo.AddComponent<GridInfoScript>();
                                        m_gridInfos[xx, yy] = objInfoSc;
                                        objInfoSc.useThis(layer);
                                        objInfoSc.m_objPosX = x;
                                        objInfoSc.m_objPosY = y;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets the loaded flag and the list, then queries LeanCloud "MapItems" for this map. The
    /// callback runs when the query task completes, not before this method returns.
    /// </summary>
    public void loadCoinsBag()
    {
        m_coinsBagsListLoaded = 0;
        if (m_coinsBagsList != null)
        {
            m_coinsBagsList.Clear();
        }
        else
        {
            m_coinsBagsList = new List<Dictionary<string, string>>();
        }
        AVQuery<AVObject> queryCoin = new AVQuery<AVObject>("MapItems").WhereEqualTo("mapid", m_mapid);
        queryCoin.FindAsync().ContinueWith(coinsT =>
        {
            // Only entries whose "type" is "coinsBag" are kept. Each entry maps "x" and "y" to
            // stringified ints, "count" to the stored "str" value, and "itemid" to the object's
            // id.
            if (!coinsT.IsFaulted)
            {
                foreach (AVObject coinsAVObj in coinsT.Result)
                {
                    Debug.Log("coinsbag" + coinsAVObj.Get<string>("mapid"));
                    if (coinsAVObj.Get<string>("type") == "coinsBag")
                    {
                        Dictionary<string, string> oDC = new Dictionary<string, string>();
                        oDC.Add("x", coinsAVObj.Get<int>("x").ToString());
                        oDC.Add("y", coinsAVObj.Get<int>("y").ToString());
                        oDC.Add("count", coinsAVObj.Get<string>("str"));
                        oDC.Add("itemid", coinsAVObj.ObjectId);
                        m_coinsBagsList.Add(oDC);
                    }
                }

                // The flag becomes 1 only when at least one bag was found. A faulted query or zero
                // bags leave it at 0.
                if (m_coinsBagsList.Count > 0)
                {
                    m_coinsBagsListLoaded = 1;
                }
            }

        });

    }
    /// <summary>
    /// The message is always saved and the user's "msgCount" is incremented by 1 right away, at the
    /// end of the method. A push is attempted only when global push is on, c_push is true and the
    /// user object has been fetched, and it happens later inside the query callback.
    /// </summary>
    public void sendMsgToThisPlayer(string c_str, bool c_push = false)
    {
        AVObject obj = null;
        if (GDataClassScript.Instance.m_pushMsg && c_push == true && m_userObjGeted)
        {
            long lTime = GDataClassScript.Instance.GetLongTime();
            double lPushTime = 0;


            AVQuery<AVObject> getLastTime = new AVQuery<AVObject>("PlayerInfo").WhereEqualTo("userid", m_userid).WhereEqualTo("key", "lastPush");

            // Pushes are throttled by a "PlayerInfo" record keyed by userid and "lastPush". Only
            // the first match is read.
            getLastTime.FindAsync().ContinueWith(infor =>
            {
                if (!infor.IsFaulted)
                {
                    foreach (AVObject result in infor.Result)
                    {
                        obj = result;
                        lPushTime = obj.Get<long>("value");
                        break;
                    }
                }

                // Pushes only if the user accepts messages and more than 3600 units of GetLongTime
                // have passed. For example, a last push at 1000 with now at 4700 pushes; now at
                // 4500 does not. A faulted query leaves lPushTime at 0, so only lTime is compared.
                if (m_userObj.Get<string>("recvMsg") == "yes" && lTime - lPushTime > 3600)
                {
                    onPushMsg(c_str, m_userid);
                    Debug.Log("push");
                    // After a push, the record is created on first use and its "value" is stamped
                    // with the current time before saving.
                    if (obj == null)
                    {
                        obj = new AVObject("PlayerInfo");
                        obj["userid"] = m_userid;
                        obj["key"] = "lastPush";
                        
                    }
                    if (obj != null)
                    {
                        obj["value"] = lTime;
                        obj.SaveAsync().ContinueWith(infot1 =>
                        {
                        });
                    }

                }
                else
                {
                    Debug.Log("don't push");
                }
            });
        }

        GDataClassScript.Instance.saveMsg(m_userid, m_mapid, "msg", c_str);
        GDataClassScript.Instance.updateUserValue(m_userid, "msgCount", 1);
    }

	/// <summary>
	/// Sizes the main menu bar and switches between the resource picker and the tool menus
	/// according to m_resMenuShowing.
	/// </summary>
	private void updateUIStatus()
    {
        GameObject mainMenus = GameObject.Find("mainMenus");
        if (mainMenus == null)
            return;

        // Screen.width / 18 is integer division before conversion to float. For example, a width
        // of 1080 gives 60, and the bar height becomes 60 + 20 + 5 = 85.
        float menuHeight = Screen.width / 18;
        float menuSpacing = 10;

        RectTransform rt = mainMenus.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(Screen.width, menuHeight + menuSpacing * 2 + 5);


        if (m_resMenuShowing == 1)
        {
            // With the picker open the bar is offset by half the screen less its height. For
            // example, a height of 1920 and a bar of 85 give -875; closed, it gives -(1920 - 85) =
            // -1835.
            rt.anchoredPosition = new Vector2(0, -(Screen.height - Screen.height / 2- rt.sizeDelta.y));
            m_themeListUI.SetActive(true);
            m_resListUI.SetActive(true);
			m_themeListUI.GetComponent<TableViewExScript>().relist();

            m_objSysToolsMenu.SetActive(false);
            m_objToolsMenu.SetActive(false);
        }
        else
        {
            rt.anchoredPosition = new Vector2(0, -(Screen.height - rt.sizeDelta.y));
            m_themeListUI.SetActive(false);
            m_resListUI.SetActive(false);

            m_objSysToolsMenu.SetActive(true);
            m_objToolsMenu.SetActive(true);
        }
    }

    /// <summary>
    /// Shrinks the orthographic size by 1 only while it is above 1, so a size of 1.5 steps to 0.5
    /// and then stops. Object visibility and camera position are refreshed after each step.
    /// </summary>
    public void cameraZoomIn()
    {
        if (Camera.main.orthographicSize > 1.0f)
        {
            Camera.main.orthographicSize -= 1.0f;
            updateObjArray();
            updateCameraPos();
        }

    }

    /// <summary>
    /// Grows the orthographic size by 1 while it is below both half the map's world height and 30.
    /// The map limit is clamped, but the 30 limit is not; for example, 29.5 becomes 30.5.
    /// </summary>
    public void cameraZoomOut()
    {
        if (Camera.main.orthographicSize < m_height * m_tiledHeight / 2 && Camera.main.orthographicSize < 30)
        {
            Camera.main.orthographicSize += 1.0f;
            if (Camera.main.orthographicSize > m_height * m_tiledHeight / 2)
            {
                Camera.main.orthographicSize = m_height * m_tiledHeight / 2;
            }
            updateObjArray();
            updateCameraPos();
        }
    }

    /// <summary>
    /// Dispatches on the pressed button's m_buttonID. The IDs are distinct strings, so at most one
    /// branch runs, and the m_canSelect highlight check below runs independently.
    /// </summary>
    public void onButtonDown(BaseEventData arg0)
    {
        m_resTimer = 10;
        GameObject go = arg0.selectedObject;
        if (go)
        {
            ButtonInfoScript bis = go.GetComponent<ButtonInfoScript>();
            if (bis)
            {
                if (bis.m_buttonID == "save")
                {
                    saveToPath(m_folder + m_filename);
                }
                // "zoomAdd" calls cameraZoomOut because a larger orthographic size shows more of
                // the map.
                if (bis.m_buttonID == "zoomAdd")
                {
                    cameraZoomOut();
                }
                if (bis.m_buttonID == "zoomSubtract")
                {
                    cameraZoomIn();

                }

                // A negative m_curResIndex means eraser mode, so the size buttons adjust
                // m_eraserSize instead of m_penSize. Both are kept within 1..30, with a note shown
                // on each step.
                if (bis.m_buttonID == "penSizeAdd")
                {
                    if(m_curResIndex < 0)
                    {
                        m_eraserSize += 1;
                        if (m_eraserSize > 30)
                        {
                            m_eraserSize = 30;
                            GDataClassScript.Instance.showNote("The eraser has been set to maximum value");
                        }
                        else
                        {
                            GDataClassScript.Instance.showNote("The eraser size has been set to "+m_eraserSize.ToString());
                        }
                    }
                    else
                    {
                        m_penSize += 1;
                        if (m_penSize > 30)
                        {
                            m_penSize = 30;
                            GDataClassScript.Instance.showNote("The brush has been set to maximum value");
                        }
                        else
                        {
                            GDataClassScript.Instance.showNote("The brush size has been set to "+ m_penSize.ToString());
                        }

                    }
                }
                if (bis.m_buttonID == "penSizeSubtract")
                {
                    if (m_curResIndex < 0)
                    {
                        m_eraserSize -= 1;
                        if (m_eraserSize < 1)
                        {
                            m_eraserSize = 1;
                            GDataClassScript.Instance.showNote("The eraser has been set to minimum value");
                        }
                        else
                        {
                            GDataClassScript.Instance.showNote("The eraser size has been set to " + m_eraserSize.ToString());
                        }
                    }
                    else
                    {
                        m_penSize -= 1;
                        if (m_penSize < 1)
                        {
                            m_penSize = 1;
                            GDataClassScript.Instance.showNote("The brush has been set to minimum value");
                        }
                        else
                        {
                            GDataClassScript.Instance.showNote("The brush size has been set to " + m_penSize.ToString());
                        }

                    }
                }
                if (bis.m_buttonID == "tool")
                {
                    // Index 0 switches to the eraser: it clears the selection, closes the picker,
                    // resets the eraser size to 1 and rebuilds the tools, which then include the
                    // size buttons.
                    if (bis.m_buttonIndex == 0)
                    {
                        m_curResIndex = -1;

                        m_resMenuShowing = 0;
                        updateUIStatus();
                        m_eraserSize = 1;
                        showToolsMenu();
                    }
                    if (bis.m_buttonIndex == 1)
                    {
                        // The map is saved to m_folder + m_filename before test mode starts, so
                        // test mode sees the current edits.
                        saveToPath(m_folder + m_filename);
                        gotoTestMode();
                    }
                    if (bis.m_buttonIndex == 2)
                    {
                        if (m_resMenuShowing == 1)
                        {
                            m_resMenuShowing = 0;
                        }
                        else
                        {
                            m_resMenuShowing = 1;
                        }
                        updateUIStatus();
                    }
                }

                // A "tiled" button's index is a resource index. Selecting it shows the resource's
                // note if it has one, closes the picker, rebuilds the tools for that resource and
                // resets the pen size to 1.
                if (bis.m_buttonID == "tiled")
                {
                    m_curResIndex = bis.m_buttonIndex;
                    DrawableItemScript sc = getResInfoByIndex(m_curResIndex);
                    if (sc && sc.m_note != null && sc.m_note.Length > 0)
                    {
                        GDataClassScript.Instance.showNote(sc.m_note);
                    }
                    m_resMenuShowing = 0;
                    updateUIStatus();
                    showToolsMenu();
                    m_penSize = 1;
                    GameObject mainMenus = GameObject.Find("mainMenus");
                    if (mainMenus == null)
                        return;

                }
                // Selectable buttons act as a radio group: the pressed one is tinted grey 0.3 and
                // every other ButtonInfoScript under "mainMenus" is reset to white.
                if (bis.m_canSelect == true)
                {
                    GameObject mainMenus = GameObject.Find("mainMenus");
                    if (mainMenus == null)
                        return;
                    ButtonInfoScript[] ButtonChlidren = mainMenus.GetComponentsInChildren<ButtonInfoScript>();
                    foreach (ButtonInfoScript bisr in ButtonChlidren)
                    {
                        if (bis == bisr)
                        {
                            bisr.gameObject.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f);
                        }
                        else
                        {
                            bisr.gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f);
                        }
                    }
                }

            }
        }
    }



    public void onButtonUP(BaseEventData arg0)
    {

    }


    /// <summary>
    /// Returns the resource's position in m_curResList, or -1 when it is not in the menu.
    /// </summary>
    public int isResAtMenus(int c_index)
    {
        for (int i = 0; i < m_curResList.Count; i++)
        {
            if (m_curResList[i] == c_index)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// With c_old set, the entry at that position is removed before the new one is appended.
    /// Otherwise, when the list already holds 10 or more, the oldest (first) entry is dropped, so
    /// 10 entries stay at 10. The new resource becomes the current one, and showMenu rebuilds the
    /// menu.
    /// </summary>
    public void addtoMenu(int c_index, int c_old = -1)
    {
        if (c_old >= 0)
        {
            m_curResList.RemoveAt(c_old);
        }
        else
        {
            if (m_curResList.Count > 0 && m_curResList.Count > 9)
            {
                m_curResList.RemoveAt(0);
            }
        }
        m_curResList.Add(c_index);
        m_curResIndex = c_index;
        showMenu();
    }




    /// <summary>
    /// Returns the first ButtonInfoScript under "mainMenus" whose m_buttonIndex equals
    /// m_curResIndex, or null.
    /// </summary>
    public GameObject getCurButton()
    {
        GameObject mainMenus = GameObject.Find("mainMenus");
        if (mainMenus == null)
            return null;
        ButtonInfoScript[] ButtonChlidren = mainMenus.GetComponentsInChildren<ButtonInfoScript>();
        foreach (ButtonInfoScript bisr in ButtonChlidren)
        {
            if (m_curResIndex == bisr.m_buttonIndex)
            {
                return bisr.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Out-of-range indices, including the -1 used for empty cells, give null instead of throwing.
    /// </summary>
    public GameObject getResByIndex(int c_index)
    {
        if (c_index < 0 || c_index >= m_resList.Count)
            return null;

        return m_resList[c_index];
    }

    /// <summary>
    /// A linear scan that returns the first resource with a matching lid, skipping destroyed
    /// entries through Unity's object-to-bool check. Returns -1 when none matches.
    /// </summary>
    public int getResIndexByLid(string c_lid)
    {
        for (int i = 0; i < m_resList.Count; i++)
        {
            GameObject obj = m_resList[i];
            if (obj)
            {
                DrawableItemScript sc = obj.GetComponent<DrawableItemScript>();
                if (sc && sc.m_lid == c_lid)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns 0 when no resource matches, the same value as a resource on the main layer.
    /// </summary>
    public int getResLayerByLid(string c_lid)
    {
        for (int i = 0; i < m_resList.Count; i++)
        {
            GameObject obj = m_resList[i];
            if (obj)
            {
                DrawableItemScript sc = obj.GetComponent<DrawableItemScript>();
                if (sc && sc.m_lid == c_lid)
                {
                    return sc.m_layer;
                }
            }
        }
        return 0;
    }

    public GameObject getResByLid(string c_lid)
    {
        for (int i = 0; i < m_resList.Count; i++)
        {
            GameObject obj = m_resList[i];
            if (obj)
            {
                DrawableItemScript sc = obj.GetComponent<DrawableItemScript>();
                if (sc && sc.m_lid == c_lid)
                {
                    return obj;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Null for an out-of-range index or a destroyed entry; otherwise the object's
    /// DrawableItemScript.
    /// </summary>
    public DrawableItemScript getResInfoByIndex(int c_index)
    {
        if (c_index < 0 || c_index >= m_resList.Count)
            return null;
        if (m_resList[c_index])
            return m_resList[c_index].GetComponent<DrawableItemScript>();

        return null;
    }

    /// <summary>
    /// Rebuilds the tool column from scratch. GetComponentsInChildren includes the menu's own
    /// RectTransform, so it is excluded before destroying. Old buttons stay until the frame ends
    /// because Destroy is deferred.
    /// </summary>
    public void showToolsMenu()
    {
        GameObject obj = m_objSysToolsMenu;
        if (obj == null)
            return;


        RectTransform[] objs = obj.GetComponentsInChildren<RectTransform>();
        foreach (RectTransform objChildren in objs)
        {
            GameObject objChild = objChildren.gameObject;
            if (objChild)
            {
                if (objChild != obj)
                {
                    Destroy(objChild);
                }
            }
        }

        // Buttons stack downward from (spacing, -spacing), and each one moves starY down by
        // menuHeight + spacing.
        float menuHeight = Screen.width / 18;
        float menuSpacing = 10;
        float starX = menuSpacing;
        float starY = -menuSpacing;

        float innerI = menuHeight * 0.7f;

        RectTransform rt = obj.GetComponent<RectTransform>();
        DrawableItemScript ds = null;

        rt.sizeDelta = new Vector2((menuHeight + menuSpacing * 2+5), 300);

        //zoomAdd
        obj = createButton(m_objSysToolsMenu, new Vector2(starX, starY), new Vector2(menuHeight, menuHeight), new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonUP), new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonDown));
        Sprite objSprite = new Sprite();

        Texture2D btnTex = (Texture2D)Resources.Load("UIIcon/UIZoomOut");

        objSprite = Sprite.Create(btnTex, new Rect(0, 0, btnTex.width, btnTex.height), new Vector2(0.5f, 0.5f));
        ButtonInfoScript bisa = obj.GetComponent<ButtonInfoScript>();
        bisa.m_buttonID = "zoomAdd";
        bisa.m_buttonIndex = 0;
        bisa.m_image.GetComponent<Image>().sprite = objSprite;
        bisa.m_image.GetComponent<RectTransform>().sizeDelta = new Vector2(innerI, innerI);

        starY -= menuHeight + menuSpacing;
        //zoomSubtract
        obj = createButton(m_objSysToolsMenu, new Vector2(starX, starY), new Vector2(menuHeight, menuHeight), new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonUP), new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonDown));
        objSprite = new Sprite();

        btnTex = (Texture2D)Resources.Load("UIIcon/UIZoomIn");

        objSprite = Sprite.Create(btnTex, new Rect(0, 0, btnTex.width, btnTex.height), new Vector2(0.5f, 0.5f));
        bisa = obj.GetComponent<ButtonInfoScript>();
        bisa.m_buttonID = "zoomSubtract";
        bisa.m_buttonIndex = 0;
        bisa.m_image.GetComponent<Image>().sprite = objSprite;
        bisa.m_image.GetComponent<RectTransform>().sizeDelta = new Vector2(innerI, innerI);

        starY -= menuHeight + menuSpacing;


        // The selected resource is looked up only for a valid index; ds stays null in eraser mode
        // or when no resource is selected.
        if (m_curResIndex >= 0 && m_curResIndex < m_resList.Count)
        {
            GameObject resObj = m_resList[m_curResIndex];
            ds = resObj.GetComponent<DrawableItemScript>();
        }

        // Pen-size buttons appear in eraser mode (-1) or when the selected resource allows pen
        // sizes.
        if (m_curResIndex == -1 || (ds && ds.m_canUsePenSize != 0))
        {
            rt.sizeDelta = new Vector2((menuHeight + menuSpacing * 2 + 5), 300);
            //penSizeAdd
            obj = createButton(m_objSysToolsMenu, new Vector2(starX, starY), new Vector2(menuHeight, menuHeight), new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonUP), new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonDown));
            objSprite = new Sprite();

            btnTex = (Texture2D)Resources.Load("UIIcon/pencilAdd");

            objSprite = Sprite.Create(btnTex, new Rect(0, 0, btnTex.width, btnTex.height), new Vector2(0.5f, 0.5f));
            bisa = obj.GetComponent<ButtonInfoScript>();
            bisa.m_buttonID = "penSizeAdd";
            bisa.m_buttonIndex = 0;
            bisa.m_image.GetComponent<Image>().sprite = objSprite;
            bisa.m_image.GetComponent<RectTransform>().sizeDelta = new Vector2(innerI, innerI);

            starY -= menuHeight + menuSpacing;

            //penSizeSubtract
            obj = createButton(m_objSysToolsMenu, new Vector2(starX, starY), new Vector2(menuHeight, menuHeight), new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonUP), new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonDown));
            objSprite = new Sprite();

            btnTex = (Texture2D)Resources.Load("UIIcon/pencilSubtract");

            objSprite = Sprite.Create(btnTex, new Rect(0, 0, btnTex.width, btnTex.height), new Vector2(0.5f, 0.5f));
            bisa = obj.GetComponent<ButtonInfoScript>();
            bisa.m_buttonID = "penSizeSubtract";
            bisa.m_buttonIndex = 0;
            bisa.m_image.GetComponent<Image>().sprite = objSprite;
            bisa.m_image.GetComponent<RectTransform>().sizeDelta = new Vector2(innerI, innerI);

            starY -= menuHeight + menuSpacing;
        }
        // Final height is -starY + spacing. For example, with menuHeight 60 and spacing 10, two
        // buttons leave starY at -150 for a height of 160, and four leave -290 for 300.
        rt.sizeDelta = new Vector2((menuHeight + menuSpacing * 2 + 5), starY* (-1) + menuSpacing);
    }
}
