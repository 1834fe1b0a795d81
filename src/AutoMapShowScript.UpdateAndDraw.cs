using UnityEngine;
using LeanCloud;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

public partial class AutoMapShowScript : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		if (m_mode == 0) {
			if(m_searchNotFinded==true){
				m_searchNotFinded = false;
				GDataClassScript.Instance.showNote("Now there seems to be very few online dungeons, so you can design your dungeon first, and take adventures later");
			}
			// m_loadTag is set elsewhere: 1 means the search returned an object to load, -1 means
			// it failed; the load is retried by searching again up to 10 times before the player
			// is told.
			if (m_actTag == true && m_act == 1 && m_loadTag != 0) {
				if (m_loadTag == 1) {
					m_searchCount = 0;
					string loc = m_avobj.Get<string> ("loc");
					// Map data is stored either as a remote file downloaded by URL, or inline in
					// the "data" field of the object; both end up written to the same cache path
					// before being parsed.
					if (loc == "lcFile7zip") {
						WWW www = new WWW (m_fileUrl);
						StartCoroutine (DoLoad (www, Application.temporaryCachePath + "/downloadmap.7zip", true));
					}
					if (loc == "lc7zip") {
						byte[] data = m_avobj.Get<byte[]> ("data");
						FileStream fs = new FileStream (Application.temporaryCachePath + "/downloadmap.7zip", FileMode.Create);
						fs.Write (data, 0, data.Length);
						fs.Flush ();
						fs.Close ();
						fs.Dispose ();
						onFileDownloaded (Application.temporaryCachePath + "/downloadmap.7zip");
					} 
					// The pending action is cleared right away even when the download is still
					// running, so the next frame does not start a second load.
					m_act = 0;
					m_actTag = false;
				}
				if (m_loadTag == -1) {
					m_searchCount++;
					if (m_searchCount <= 10) {
						searchMap ();
					} else {
						GDataClassScript.Instance.showNote ("Search failed, you can try again later");
						// The search stops here, as a loaded map stops it, so the note is given once,
						// and a later search has its ten tries again.
						m_searchCount = 0;
						m_act = 0;
						m_actTag = false;
						m_searchWaitIcon.SetActive (false);
					}
				}
			}
			return;
		}
		if (m_mode == 2 && m_actTag == true) {
			if (m_act == 2 && m_saveTag != 0) {
				// m_saveTag is 1 when submission succeeded and -1 when it failed; the map is saved
				// locally in both cases so the player's work is kept.
				if (m_saveTag == 1) {
					saveToPath (null);
					m_act = 0;
					m_actTag = false;
					// The share screen is shown only when a non-empty marketing URL is configured.
					if (GDataClassScript.Instance.m_marketingUrl != null && GDataClassScript.Instance.m_marketingUrl.Length > 0) {
						Camera.main.GetComponent<CameraConMainScript> ().showThisUI (m_testModeSubmitedAndShareUI, null);
					} else {
						Camera.main.GetComponent<CameraConMainScript> ().showThisUI (m_testModeSubmitedUI, null);
					}
				}
				if (m_saveTag == -1) {
					m_act = 0;
					m_actTag = false;
					saveToPath (null);
					GDataClassScript.Instance.showNote ("Failed to submit. There may be a problem with the network. Please try again later");
					m_testModeSucceedUI.SendMessage ("onWaitEnd", SendMessageOptions.DontRequireReceiver);
				}
			}
			return;
		}
		// Visible tile objects are rebuilt only after the camera has moved more than 0.5 units
		// since the last rebuild, not every frame.
		if (Vector3.Distance (m_cameraPosAtLastUpdateObjs, Camera.main.gameObject.transform.position) > 0.5f) {
			updateObjArray ();
			m_cameraPosAtLastUpdateObjs = Camera.main.gameObject.transform.position;
		}

		if (m_mode > 1) {
			if (m_timerText == null) {
				GameObject obj = GameObject.Find ("TimerText");
				if (obj) {
					m_timerText = obj.GetComponent<Text> ();
				}
			}
			// The session lasts 300 seconds of unscaled time, so pausing via timeScale does not
			// stop the countdown; once expired, the player takes a 1000-damage hit and the
			// reference is dropped so this happens only once.
			if ((int)(Time.unscaledTime - m_playedTimer)>= 300) {
				if (m_player) {
					m_player.GetComponent<PlayerScript> ().unAtk (1000);
					m_player = null;
				}
				if (m_timerText) {
					m_timerText.text = formatTime (0);
				}
			} else if (m_timerText) {
				m_timerText.text = formatTime (300-(int)(Time.unscaledTime - m_playedTimer));

			}
			if (m_useCustLight == true) {
				updateObjLight ();
			}
		}
		if (m_mode == 3 || m_mode == 4) {
			// The flag is reset before spawning so the bag list is instantiated only once per
			// load.
			if (m_coinsBagsListLoaded == 1) {
				m_coinsBagsListLoaded = 0;
				foreach (Dictionary<string,string> coinsBag in m_coinsBagsList) {
					GameObject coinsBagObj = (GameObject)Resources.Load ("item/reward/coinsBag");
					coinsBagObj = Instantiate (coinsBagObj);

					string pos_x;
					coinsBag.TryGetValue ("x", out pos_x);
					string pos_y;
					coinsBag.TryGetValue ("y", out pos_y);
					string count;
					coinsBag.TryGetValue ("count", out count);
					string coinsBagServerID;
					coinsBag.TryGetValue ("itemid", out coinsBagServerID);
					// Each bag entry must carry "x", "y", "count" and "itemid"; a missing "count",
					// "x" or "y" leaves null and Parse throws. Positions are tile indices
					// converted to the tile's centre, at z = -1 so the bag is drawn in front.
					coinsBagObj.GetComponent<RewardCommonScript> ().m_count = long.Parse (count);
					coinsBagObj.GetComponent<RewardCommonScript> ().m_serverItemID = coinsBagServerID;
					coinsBagObj.transform.position = new Vector3 (float.Parse (pos_x) * m_tiledWdith + m_tiledWdith / 2, float.Parse (pos_y) * m_tiledHeight + m_tiledHeight / 2, -1);
				}
			}
		}

		if (m_mode != 1)
			return;
		// show the res UI
		if (m_resTimer > 0) {
			m_resTimer--;
			return;
		}

		// can't not edit
		if (m_canEdit == false)
			return;

		// hit the GUI, return.
		if (CheckGuiRaycastObjects ()) {
			return;
		}

		// camera zoom in
		if (Input.GetAxis ("Mouse ScrollWheel") < 0) {
			cameraZoomIn ();
		}
		// camera zoom out
		else if (Input.GetAxis ("Mouse ScrollWheel") > 0) {
			cameraZoomOut ();
		}

		// Once any touch is seen, touchMode stays on, and the mouse-drag pan branch below no
		// longer runs.
		if (Input.touchCount > 0)
			touchMode = true;

		// mouse left button down or touch phase began. when player down
		if (Input.GetMouseButtonDown (0) || Input.touchCount == 1) {
			int isDown = 0;
			Vector2 mousePos = new Vector2 ();
			if (Input.touchCount == 1) {
				Touch touch = Input.touches [0];
				if (touch.phase == TouchPhase.Began) {
					isDown = 1;
					mousePos = touch.position;
				}
			}
			if (Input.GetMouseButtonDown (0)) {
				mousePos = Input.mousePosition;
				isDown = 1;
			}

			if (isDown == 1) {
				// A press while the resource menu is open only closes the menu and does not start
				// a draw.
				if (m_resMenuShowing != 0) {
					m_resMenuShowing = 0;
					updateUIStatus ();
					return;
				}
				m_mouseLBMoving = 1;
				m_lastMousePos = mousePos;
				m_mouseDownPos = mousePos;
			}
		}
		// mouse left button up or touch phase end. when player down then up, it is a click
		if (Input.GetMouseButtonUp (0) || Input.touchCount == 1) {
			int isUp = 0;
			Vector2 mousePos = new Vector2 ();
			if (Input.touchCount == 1) {
				Touch touch = Input.touches [0];
				if (touch.phase == TouchPhase.Ended) {
					isUp = 1;
					mousePos = touch.position;
				}
			}
			if (Input.GetMouseButtonUp (0)) {
				mousePos = Input.mousePosition;
				isUp = 1;
			}

			if (isUp == 1) {
				if (m_mouseLBMoving == 1) {
					m_mouseLBMoving = 0;
				}
				// A release more than 30 pixels from where the press began counts as a drag, not a
				// tap, so nothing is drawn or erased; this compares against the mouse position
				// even when the release came from a touch.
				if (Vector2.Distance ((Vector2)Input.mousePosition, m_mouseDownPos) > 30) {
					return;
				}
				// Moving the stored press point far off screen makes a second release in the same
				// press fail the 30-pixel tap check above.
				m_mouseDownPos = new Vector2 (-10000, -10000);

				// player up, and camera not in move
				if (m_canEdit == true) {
					float xpos = mousePos.x;
					xpos = screenXtoGame (xpos);
					float ypos = mousePos.y;
					ypos = screenYtoGame (ypos);
					// Tile size in world units is 0.16 scaled by pixcelScale; rounded down, so a
					// point slightly left of or below the map gives index -1 and lands nowhere.
					int len_x = (int)System.Math.Floor((xpos - base.gameObject.transform.position.x) / (0.16f * pixcelScale));
					int len_y = (int)System.Math.Floor((ypos - base.gameObject.transform.position.y) / (0.16f * pixcelScale));
					if (len_x >= 0 && len_x < m_width
						&& len_y >= 0 && len_y < m_height) {
						// A negative resource index selects the eraser.
						if (m_curResIndex < 0) {
							clearThisTiled (len_x, len_y);
						} else {
							drawAtTiled (len_x, len_y);
						}
					}
				}
			}
		}

		if (Input.GetMouseButtonUp (0)) {
			m_mouseLBMoving = 0;
			m_lastMousePos.x = screenXtoGame (Input.mousePosition.x);
			m_lastMousePos.y = screenYtoGame (Input.mousePosition.y);
		}


		// camera move by right mouse button / touch
		// mouse right button down or touch phase began
		if (Input.GetMouseButtonDown (1) || Input.touchCount == 2) {
			int isDown = 0;
			Vector2 mousePos = new Vector2 ();
			if (Input.touchCount == 2) {
				Touch touch = Input.touches [0];
				if (touch.phase == TouchPhase.Began) {
					isDown = 1;
					mousePos = touch.position;
					// With two fingers down, the lower finger on screen is the pan anchor; the
					// same choice must be made in the hold and release branches or the camera
					// jumps.
					if (Input.touches [1].position.y < Input.touches [0].position.y) {
						mousePos = Input.touches [1].position;
					}
				}

			} else if (Input.GetMouseButtonDown (1)) {
				mousePos = Input.mousePosition;
				Debug.Log("GetMouseButtonDown(1) point x: " + mousePos.x + " y: " + mousePos.y);
				isDown = 1;
			}
			if (isDown == 1) {
				m_mouseMoving = 1;
				m_lastMousePos.x = screenXtoGame (mousePos.x);
				m_lastMousePos.y = screenYtoGame (mousePos.y);
				if (Input.touchCount == 2) {
					Debug.Log ("GetMouseButtonDown m_lastMousePos x: " + m_lastMousePos.x+ " y: " + m_lastMousePos.y);
					Debug.Log("GetMouseButtonDown point x: " + mousePos.x + " y: " + mousePos.y);
					Debug.Log("GetMouseButtonDown x1: " + Input.touches[0].position.x + " y1: " + Input.touches[0].position.y);
					Debug.Log("GetMouseButtonDown x2: " + Input.touches[1].position.x + " y2: " + Input.touches[1].position.y);
					Debug.Log("GetMouseButtonDown x1: " + screenXtoGame(Input.touches[0].position.x) + " y1: " + screenYtoGame(Input.touches[0].position.y));
					Debug.Log("GetMouseButtonDown x2: " + screenXtoGame(Input.touches[1].position.x) + " y2: " + screenYtoGame(Input.touches[1].position.y));
				}
			}

		}
		// mouse right button hold down or touch phase hold
		if (Input.touchCount == 2) {
			int isHoldDown = 0;
			Vector2 mousePos = new Vector2 ();
			Vector2 toMovePos = new Vector2 ();
			Touch touch = Input.touches [0];
			mousePos = touch.position;
			if (Input.touches [1].position.y < Input.touches [0].position.y) {
				mousePos = Input.touches [1].position;
			}

			if (Input.touches [0].phase == TouchPhase.Moved && Input.touches [1].phase == TouchPhase.Moved) {
				isHoldDown = 1;
			}

			if (isHoldDown == 1) {
				toMovePos.x = screenXtoGame (mousePos.x);
				toMovePos.y = screenYtoGame (mousePos.y);
				Debug.Log ("m_lastMousePos x: " + m_lastMousePos.x + " y: " + m_lastMousePos.y);
				Debug.Log("point x1: " + toMovePos.x + " y1: " + toMovePos.y);
				Debug.Log("x1: " + Input.touches[0].position.x + " y1: " + Input.touches[0].position.y);
				Debug.Log("x2: " + Input.touches[1].position.x + " y2: " + Input.touches[1].position.y);
				Debug.Log("x1: " + screenXtoGame(Input.touches[0].position.x) + " y1: " + screenYtoGame(Input.touches[0].position.y));
				Debug.Log("x2: " + screenXtoGame(Input.touches[1].position.x) + " y2: " + screenYtoGame(Input.touches[1].position.y));
				// Jumps of 3 or more game units between frames are treated as a new gesture and do
				// not pan, so a finger that lifts and lands elsewhere does not throw the camera.
				if (Vector2.Distance (toMovePos, m_lastMousePos) < 3) {
					Camera.main.transform.position -= new Vector3 (toMovePos.x - m_lastMousePos.x, toMovePos.y - m_lastMousePos.y, 0);
				}
				m_lastMousePos.x = screenXtoGame(mousePos .x);
				m_lastMousePos.y = screenYtoGame(mousePos.y);
				updateCameraPos ();
			}
		} else if (m_mouseMoving == 1 && touchMode == false) {
			int isHoldDown = 0;
			Vector2 mousePos = new Vector2 ();
			Vector2 toMovePos = new Vector2 ();
			mousePos = Input.mousePosition;
			isHoldDown = 1;
			if (isHoldDown == 1) {
				toMovePos.x = screenXtoGame (mousePos.x);
				toMovePos.y = screenYtoGame (mousePos.y);
				if (Vector2.Distance (toMovePos, m_lastMousePos) < 3) {
					Camera.main.transform.position -= new Vector3 (toMovePos.x - m_lastMousePos.x, toMovePos.y - m_lastMousePos.y, 0);
				}
				m_lastMousePos.x = screenXtoGame(mousePos .x);
				m_lastMousePos.y = screenYtoGame(mousePos.y);
				updateCameraPos ();
			}
		}

		// mouse right button up or touch phase end
		if (Input.GetMouseButtonUp (1) || Input.touchCount == 2) {
			int isUp = 0;
			Vector2 mousePos = new Vector2 ();
			if (Input.touchCount == 2) {
				Touch touch = Input.touches [0];
				if (touch.phase == TouchPhase.Ended) {
					isUp = 1;
					mousePos = touch.position;
					if (Input.touches [1].position.y < Input.touches [0].position.y) {
						mousePos = Input.touches [1].position;
					}
				}
			} else if (Input.GetMouseButtonUp (1)) {
				mousePos = Input.mousePosition;
				isUp = 1;
			}
			if (isUp == 1) {
				// player camera move is end
				m_mouseMoving = 0;
				m_lastMousePos.x = screenXtoGame(mousePos.x);
				m_lastMousePos.y = screenYtoGame(mousePos.y);
			}
		}

	}

	public void updateCameraPos(){
		//X max-min
		if (Camera.main.transform.position.x-getScreenWidthInGame ()/2 < 0) {
			Vector3 pos = Camera.main.transform.position;
			pos.x = getScreenWidthInGame ()/2;
			Camera.main.transform.position = pos;
		}
		if (Camera.main.transform.position.x+getScreenWidthInGame ()/2 > m_width*m_tiledWdith) {
			Vector3 pos = Camera.main.transform.position;
			pos.x = m_width*m_tiledWdith-getScreenWidthInGame ()/2;
			Camera.main.transform.position = pos;
		}
		//Y max-min
		if (Camera.main.transform.position.y-getScreenHeightInGame ()/2 < -3) {
			Vector3 pos = Camera.main.transform.position;
			pos.y = getScreenHeightInGame ()/2-3;
			Camera.main.transform.position = pos;
		}
		if (Camera.main.transform.position.y+getScreenHeightInGame ()/2 > m_height*m_tiledHeight) {
			Vector3 pos = Camera.main.transform.position;
			pos.y = m_height*m_tiledHeight-getScreenHeightInGame ()/2;
			Camera.main.transform.position = pos;
		}

	}

	public void configSet(int c_layer, int c_x,int c_y,string c_key,string c_value){
		Dictionary<string,string> dictT = m_layerConfig [c_layer, c_x,c_y];
		if (dictT == null) {
			dictT = new Dictionary<string, string> ();
		}
		// Remove before Add keeps the key unique, since Dictionary.Add throws on a duplicate key.
		dictT.Remove (c_key);
		dictT.Add (c_key, c_value);
		m_layerConfig [c_layer, c_x,c_y] = dictT;
	}
	public string configGet(int c_layer, int c_x,int c_y,string c_key){
		if (m_layerConfig [c_layer, c_x,c_y] != null) {
			Dictionary<string,string> dictT = m_layerConfig [c_layer, c_x,c_y];
			string val = null;
			dictT.TryGetValue (c_key, out val);
			return val;
		}
		return null;
	}
	public void configRemove(int c_layer, int c_x,int c_y,string c_key){
		if (m_layerConfig [c_layer, c_x,c_y] != null) {
			Dictionary<string,string> dictT = m_layerConfig [c_layer, c_x,c_y];
			dictT.Remove (c_key);
			m_layerConfig[c_layer, c_x,c_y]=dictT;
		}
	}
	public void configClear(int c_layer, int c_x,int c_y,string c_key){
		m_layerConfig [c_layer, c_x,c_y] = null;
	}

	/// <summary>
	/// set the use tagged grid display in update. 
	/// use a point (is negtive in or not) for center point, and default effect range is (5X5grid),
	/// some special resource like ground tiled items/board traps will have more effect range of 20X20grid,
	/// if have two or more point as center of a map, effect range will be multiplest.
	/// </summary>
	/// <param name="c_x">C_x map array point x</param>
	/// <param name="c_y">C_y map array point y</param>
	/// <param name="c_len">C_len effect range in one direction, default is 5</param>
	public void setUse(int c_layer, int c_x,int c_y,int c_len = 5){
		// The range is clipped to the map; c_len 0 marks only the given cell, and 5 marks an 11x11
		// block around it.
		int len_x = c_x - c_len;
		int len_y = c_y - c_len;
		int len_xe = c_x + c_len;
		int len_ye = c_y + c_len;
		if (len_x < 0)
			len_x = 0;
		if (len_y < 0)
			len_y = 0;
		if (len_xe >= m_width)
			len_xe = m_width - 1;
		if (len_ye >= m_height)
			len_ye = m_height - 1;
		for (int len_a = len_x; len_a <= len_xe; len_a++) {
			for (int len_b = len_y; len_b <= len_ye; len_b++) {
				m_layerUseArray [c_layer, len_a,len_b] = true;
			}
		}
	}


	/// <summary>
	/// draw method. 
	/// at this point most of the actions will insert clear action to replace other thing/replace all others.
	/// for the most drawable item when draw a tiled. I set the holding grid/hold record/normal map display and
	/// all kinds of effect.
	/// and I used a point to display the resource. so a most item need to have a big size of map for design should hide all its holding grids.
	/// other wise when called `delete` most item will only be delete one/several grids.
	/// of course for the most element there is no way for a super big size resource.
	/// </summary>
	/// <param name="c_x">C_x map array point x</param>
	/// <param name="c_y">C_y map array point y</param>
	private void drawAtTiled(int c_x,int c_y){
		// Draws the current resource at a tile: first enforce limits and replace rules, then
		// either attach it as a reward to a box or enemy, or place it on its layer.
		if (m_layerCount < 1)
			return; // layers not ready
		int len_x = c_x;
		int len_y = c_y;
		int drawLayer = m_mainLayer;
		if (m_curResIndex >= 0 && m_curResIndex < m_resList.Count) {
			GameObject resObj = m_resList [m_curResIndex];
			if (resObj) {
				DrawableItemScript drawableScript = resObj.GetComponent<DrawableItemScript> ();
				if (drawableScript) {
					drawLayer = m_mainLayer + drawableScript.m_layer;
				}
			}
		}
		GameObject tiledObj = m_layerObjs [drawLayer, len_x, len_y];
		GameObject tiledGridObj = m_gridObjs [len_x, len_y];
		GridInfoScript tiledGridScript = null;
		if (tiledGridObj) {
			tiledGridScript = tiledGridObj.GetComponent<GridInfoScript> ();
			// For a multi-tile item the grid info points to the anchor tile that owns the object.
			if (tiledObj == null && drawLayer == m_mainLayer && tiledGridScript && tiledGridScript.m_hold == 1 && tiledGridScript.m_objPosX > -1 && tiledGridScript.m_objPosY > -1) {
				// in case not instantiated yet (guide camera movment issue)
				tiledObj = m_layerObjs [drawLayer, tiledGridScript.m_objPosX, tiledGridScript.m_objPosY];
			}
		}

		// get the res
		GameObject curResObj = null;
		if (m_curResIndex >= 0) {
			curResObj = m_resList [m_curResIndex];
		}
		DrawableItemScript drawableItemScript = curResObj.GetComponent<DrawableItemScript> ();
		if (drawableItemScript.m_resSceneIndex == "c") {
			int curTotalCoins = getItemCountinScene ("c");
			// The check runs before placing, so the 100th coin is the last one placed.
			if (curTotalCoins >= 100) {
				GDataClassScript.Instance.showNote ("A maximum of 100 gold coins is allowed");
				return;
			}
		}
		// the item need to replace all others
		if (drawableItemScript.m_replaceMode == true) {
			// clean all
			for (int y = 0; y < m_height; y++) {
				for (int x = 0; x < m_width; x++) {
					string cfgVal = configGet (drawLayer, x, y, "reward");
					if (cfgVal!=null && cfgVal.Length > 0) {
						int rewardIndex = int.Parse (cfgVal);
						if (rewardIndex == m_curResIndex) {
							configRemove (drawLayer, x, y, "reward");
							setUse (drawLayer, x, y, 0);
						}
					}
					if (m_layerArray [drawLayer, x, y] == m_curResIndex) {
						clearThisTiledAtLayer (drawLayer, x, y, 0);
						setUse (drawLayer, x, y, 0);
					}
				}
			}

		}
		// the item need to replace same type items
		if (drawableItemScript.m_replaceSameTypeMode == true) {
			// clean all
			for (int y = 0; y < m_height; y++) {
				for (int x = 0; x < m_width; x++) {
					string cfgVal = configGet (drawLayer, x, y, "reward");
					if (cfgVal!=null && cfgVal.Length > 0) {
						int rewardIndex = int.Parse (cfgVal);
						if (rewardIndex >= 0 ) {
							GameObject rewardItemObj= m_resList[rewardIndex];
							if (rewardItemObj && rewardItemObj.GetComponent<DrawableItemScript> ().m_type == drawableItemScript.m_type) {
								configRemove (drawLayer, x, y, "reward");
								setUse (drawLayer, x, y, 0);
							}
						}
					}
					if (m_layerObjs [drawLayer, x, y]) {
						DrawableItemScript dis = m_layerObjs [drawLayer, x, y].GetComponent<DrawableItemScript> ();
						if (dis && dis.m_type ==drawableItemScript.m_type) {
							clearThisTiledAtLayer (drawLayer, x, y, 0);
							setUse (drawLayer, x, y, 0);
						}
					}
				}
			}
		}
		// try to set the reward
		GameObject parentObj = null;
		int parentLayer = -1;
		// Searched from the top layer down, so the highest box or enemy on the tile receives the
		// reward.
		for (int len_a = m_layerCount - 1; len_a >= 0; len_a--) {
			GameObject targetObjT = m_layerObjs [len_a, len_x, len_y];
			if (targetObjT) {
				if (targetObjT.tag == "box" || targetObjT.layer == LayerMask.NameToLayer ("enemy")) {
					parentObj = targetObjT;
					parentLayer = len_a;
					break;
				}
			}
		}
		// parentObj is a part of box, should be not parentObj is null
		if (parentObj && curResObj && curResObj.tag == "reward") {
			configSet (parentLayer, len_x,len_y,"reward",m_curResIndex.ToString());
			setUse (parentLayer, len_x, len_y, 5);
			updateObjArray ();
		} else {
			// grid effected resource or trap effected resource
			if (drawableItemScript) {
				// Items larger than one tile clear every covered cell and point each cell's grid
				// info back to the anchor tile, so erasing any covered cell removes the whole
				// item. Covered cells past the map's edge are left out, as the pen's are.
				if (drawableItemScript.m_holdTop > 0 || drawableItemScript.m_holdRight > 0 || drawableItemScript.m_holdLeft > 0 || drawableItemScript.m_holdBottom > 0) {
					for (int y = len_y - drawableItemScript.m_holdBottom; y <= len_y + drawableItemScript.m_holdTop; y++) {
						for (int x = len_x - drawableItemScript.m_holdLeft; x <= len_x + drawableItemScript.m_holdRight; x++) {
							if (x < 0 || x >= m_width || y < 0 || y >= m_height)
								continue;
							clearThisTiledAtLayer (drawLayer, x, y, 0);

							GameObject _tiledGridObj = m_gridObjs [x, y];
							Destroy (_tiledGridObj.GetComponent<GridInfoScript> ());
							GridInfoScript _tiledGrid = _tiledGridObj.AddComponent<GridInfoScript> ();
							m_gridInfos [x, y] = _tiledGrid;
							_tiledGrid.useThis (drawLayer);
							_tiledGrid.m_objPosX = len_x;
							_tiledGrid.m_objPosY = len_y;
							setUse (drawLayer, x, y, 5);
						}
					}
				}
			}
			// pen size
			if (drawableItemScript && drawableItemScript.m_canUsePenSize!=0) {
				int len_low = 0, len_high = 0;
				// Odd sizes are centred on the tap: size 3 gives len_low = len_high = 1, a 3x3
				// square.
				if (m_penSize % 2 == 1) {
					len_low = m_penSize / 2;
					if (len_low < 0)
						len_low = 0;
					len_high = m_penSize / 2;
					if (len_high < 0)
						len_high = 0;
				}else{
					len_low = m_penSize / 2-1;
					if (len_low < 0)
						len_low = 0;
					len_high = m_penSize / 2;
					if (len_high < 0)
						len_high = 0;
				}
				// The loops run from len_low below to len_high above the tapped tile, so an even size
				// is off-centre: size 4 gives len_low = 1 and len_high = 2, covering rows and columns
				// -1..+2 around the tap.
				for (int len_a = len_y - len_low; len_a <= len_y + len_high; len_a++) {
					for (int len_b = len_x - len_low; len_b <= len_x + len_high; len_b++) {
						if (len_b < 0 || len_b >= m_width)
							continue;
						if (len_a < 0 || len_a >= m_height)
							continue;
						m_layerArray [drawLayer, len_b, len_a] = m_curResIndex;
						setUse (drawLayer, len_b, len_a, 5);
					}
				}

				updateTiled ();
			} else {
				m_layerArray [drawLayer, len_x, len_y] = m_curResIndex;
				setUse (drawLayer, len_x, len_y, 5);
			}
			if (drawableItemScript.m_autoRotate == 1) {
				// when a obj is put into the map, it will check its four directions and rotate automatilly
				// now only support ground related items, if the direction has a ground, will rotate the item
				bool isTurnUp = false, isTurnDown = false, isTurnLeft = false, isTurnRight = false;
				DrawableItemScript _tiledInfo;
				_tiledInfo = getTiledInfo(drawLayer, len_x, len_y + 1);
				if (_tiledInfo != null && _tiledInfo.m_type == "ground") {
					isTurnUp = true;
				}
				_tiledInfo = getTiledInfo(drawLayer, len_x, len_y - 1);
				if (_tiledInfo != null && _tiledInfo.m_type == "ground") {
					isTurnDown = true;
				}
				_tiledInfo = getTiledInfo(drawLayer, len_x - 1, len_y);
				if (_tiledInfo != null && _tiledInfo.m_type == "ground") {
					isTurnLeft = true;
				}
				_tiledInfo = getTiledInfo(drawLayer, len_x + 1, len_y);
				if (_tiledInfo != null && _tiledInfo.m_type == "ground") {
					isTurnRight = true;
				}
				// The item turns toward a neighbouring ground tile; ground below keeps the default
				// angle, and up wins over left, which wins over right.
				if (!isTurnDown) {
					if (isTurnUp) {
						configSet(drawLayer, len_x, len_y,"angle","180");
					} else if (isTurnLeft) {
						configSet(drawLayer, len_x, len_y,"angle","270");
					} else if (isTurnRight) {
						configSet(drawLayer, len_x, len_y,"angle","90");
					}
				}
			}
			updateObjArray ();
			m_curSelectObj = m_layerObjs [drawLayer, len_x, len_y];
			if (m_curSelectObj) {
				m_curSelectObj.GetComponent<DrawableItemScript> ().showMenus ();
			}
		}
		if (drawableItemScript.m_resSceneIndex == "c") {
			GDataClassScript.Instance.m_sceneCoinsCount= getItemCountinScene ("c");
			GDataClassScript.Instance.updateUI ();
		}
	}

	/// <summary>
	/// This print method and return method are for clean function.
	/// here there are many checks for item condition is in range or item is removeable.
	/// </summary>
	/// <returns><c>true</c>, if this tiled at layer was cleaned, <c>false</c> otherwise.</returns>
	/// <param name="c_x">C_x map point</param>
	/// <param name="c_y">C_y map point</param>
	/// <param name="c_mode">
	/// C_mode
	/// 0: normal mode
	/// 1: clean trigger
	/// </param>
	private bool clearThisTiledAtLayer(int c_layer, int c_x, int c_y, int c_mode = 0){
		int len_x = c_x;
		int len_y = c_y;
		if (m_layerArray [c_layer, len_x, len_y] < 0) {
			// the actural obj tiled
			GameObject _tiledGridObj = m_gridObjs [len_x, len_y];
			if (_tiledGridObj) {
				GridInfoScript _tiledGrid = _tiledGridObj.GetComponent<GridInfoScript> ();
				if (_tiledGrid && _tiledGrid.m_objPosX > -1 && _tiledGrid.m_objPosY > -1) {
					len_x = _tiledGrid.m_objPosX;
					len_y = _tiledGrid.m_objPosY;
				}
			}
		}
		int isClean = 0;
		if (c_mode == 0) {
			if (m_layerArray [c_layer, len_x, len_y] > -1) {
				isClean = 1;
			}
		} else {
			isClean = 1;
		}
		if (isClean == 1) {

			// grid effected resource or trap effected resource
			if (m_layerObjs [c_layer, len_x, len_y]) {
				DrawableItemScript drawableItemScript = m_layerObjs [c_layer, len_x, len_y].GetComponent<DrawableItemScript> ();
				if (drawableItemScript) {
					if (drawableItemScript.m_holdTop > 0 || drawableItemScript.m_holdRight > 0 || drawableItemScript.m_holdLeft > 0 || drawableItemScript.m_holdBottom > 0) {
						for (int y = len_y - drawableItemScript.m_holdBottom; y <= len_y + drawableItemScript.m_holdTop; y++) {
							for (int x = len_x - drawableItemScript.m_holdLeft; x <= len_x + drawableItemScript.m_holdRight; x++) {
								if (x < 0 || x >= m_width || y < 0 || y >= m_height)
									continue;
								GameObject _tiledGridObj = m_gridObjs [x, y];
								Destroy (_tiledGridObj.GetComponent<GridInfoScript> ());
								GridInfoScript _tiledGrid = _tiledGridObj.AddComponent<GridInfoScript> ();
								m_gridInfos [x, y] = _tiledGrid;
								_tiledGrid.clearThis ();
								_tiledGrid.m_objPosX = -1;
								_tiledGrid.m_objPosY = -1;
								m_gridInfos [x, y] = null;
								Destroy (_tiledGrid);
								if(len_x==x && len_y==y)
									continue;
							}
						}
					}
				}
			}
			// eraser size
			int len_low = 0, len_high = 0;
			if (m_eraserSize % 2 == 1) {
				len_low = m_eraserSize / 2;
				if (len_low < 0)
					len_low = 0;
				len_high = m_eraserSize / 2;
				if (len_high < 0)
					len_high = 0;
			}else{
				len_low = m_eraserSize / 2-1;
				if (len_low < 0)
					len_low = 0;
				len_high = m_eraserSize / 2;
				if (len_high < 0)
					len_high = 0;
			}
			// The eraser uses the same off-centre rule for even sizes as the pen.
			for (int len_a = len_y - len_low; len_a <= len_y + len_high; len_a++) {
				for (int len_b = len_x - len_low; len_b <= len_x + len_high; len_b++) {
					if (len_b < 0 || len_b >= m_width)
						continue;
					if (len_a < 0 || len_a >= m_height)
						continue;
					m_layerArray [c_layer, len_b, len_a] = -1;
					setUse(c_layer, len_b, len_a, 5);
				}
			}
			// Counted once the cells are cleared, so the erased coins are no longer in it.
			GDataClassScript.Instance.m_sceneCoinsCount= getItemCountinScene ("c");
			GDataClassScript.Instance.updateUI ();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Erasing removes only the first thing found, from the top layer down: a reward attached to a
	/// box or enemy goes before the object itself; then a used grid marker; finally layer 0 is
	/// cleared unconditionally.
	/// </summary>
	private void clearThisTiled(int c_x,int c_y){
		int isClean = 0;
		for (int len_a = m_layerCount - 1; len_a >= 0; len_a--) {

			string cfgVal = configGet (len_a, c_x, c_y, "reward");
			if (cfgVal != null) {
				configRemove (len_a, c_x, c_y, "reward");
				setUse (len_a, c_x, c_y, 5);
				GDataClassScript.Instance.m_sceneCoinsCount= getItemCountinScene ("c");
				GDataClassScript.Instance.updateUI ();
				isClean = 1;
				break;
			}
			if (clearThisTiledAtLayer (len_a, c_x, c_y, 0)) {
				isClean = 1;
				break;
			}
		}
		if (isClean == 0 && m_gridInfos [c_x, c_y]) {
			// grid is only clean one grid for special resource and tool
			GridInfoScript grid = m_gridInfos [c_x, c_y];
			if (grid.isThisUsed ()) {
				grid.clearThis ();
				m_gridInfos [c_x, c_y] = null;
				Destroy (grid);
				isClean = 1;
			}
		}
		if (isClean == 0) {
			// layer 0 items
			clearThisTiledAtLayer (m_mainLayer, c_x, c_y,1);
			isClean = 1;
		}
		if (isClean == 1) {
			updateTiled ();
			updateObjArray ();
		}
	}
}
