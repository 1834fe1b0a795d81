/*
 * Builds and refreshes the live scene objects of a layered tile map. Every per-cell array is
 * indexed [layer, x, y]. m_layerArray holds an index into m_resList (negative means empty), and
 * m_layerObjs and m_layerInfos hold the spawned instance and its DrawableItemScript. updateTiled
 * marks cells in m_layerTestArray. updateObjArray then rebuilds each cell still flagged in
 * m_layerUseArray through updateObj, using mode 1 for marked cells and mode 0 for the rest, and
 * clears the flag. updateObjLight tints nearby ground by distance to m_player, and the lookup
 * methods search m_resList linearly, returning the first match or -1.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public partial class AutoMapShowScript : MonoBehaviour 
{
	/// <summary>
	/// Replaces whatever stands at one cell. Any old instance is destroyed, and when the cell holds
	/// a resource index a copy of that template is spawned at the cell centre, at z = (m_mainLayer
	/// - c_layer) * m_layerDistance. For example, with 32-unit tiles, cell (2, 0) is placed at x =
	/// 2*32 + 16 = 80.
	/// </summary>
	public void updateObj(int c_layer,int c_x,int c_y,int c_mode)
	{
		int i = c_x;
		int j = c_y;
		if (m_layerArray [c_layer, i, j] >= 0) {
			GameObject tobj = m_resList [m_layerArray [c_layer, i, j]];
			if (tobj) {
				DrawableItemScript sc = tobj.GetComponent<DrawableItemScript> ();
				// In m_mode 4, cells whose resource has scene index "c", "r" or "rbox" return
				// here, so their existing instance and info are left untouched.
				if (m_mode == 4) {
					if (sc.m_resSceneIndex == "c" || sc.m_resSceneIndex == "r" || sc.m_resSceneIndex == "rbox") {
						return;
					}
				}
				// A template without a DrawableItemScript changes nothing, not even the old
				// instance.
				if (sc) {
					m_layerInfos [c_layer, i, j] = null;
					if (m_layerObjs [c_layer, i, j] != null) {
						// DestroyImmediate removes the old object within this call, before its
						// replacement is created.
						GameObject.DestroyImmediate (m_layerObjs [c_layer, i, j]);
					}
					m_layerObjs [c_layer, i, j] = null;
					// Only tile textures are scaled by pixcelScale and shaped by setTiledByArray,
					// which receives c_mode. All other objects take the else branch.
					if (sc.m_resType == "tex" || sc.m_resType == "preTex") {
						GameObject newobj = GameObject.Instantiate (tobj, new Vector3 (i * m_tiledWdith + m_tiledWdith / 2, j * m_tiledHeight + m_tiledHeight / 2, m_mainLayer*m_layerDistance-c_layer*m_layerDistance), new Quaternion ());
						newobj.transform.position = new Vector3 (i*m_tiledWdith+m_tiledWdith/2, j*m_tiledHeight+m_tiledHeight/2, m_mainLayer*m_layerDistance - c_layer*m_layerDistance);
						newobj.transform.localScale = new Vector3(pixcelScale,pixcelScale,1);
						newobj.transform.parent = this.transform;
						newobj.SetActive (true);
						DrawableItemScript sc2 = newobj.GetComponent<DrawableItemScript> ();
						// m_posAddr is a per-prefab offset, added after the cell-centre position
						// is set.
						newobj.transform.position += (sc2.m_posAddr );
						sc2.m_map = this;
						sc2.m_atLayer = c_layer;
						sc2.m_atX = i;
						sc2.m_atY = j;
						sc2.setTiledByArray (this, c_layer, i, j, m_layerArray [c_layer, i, j], c_mode);
						m_layerObjs [c_layer, i, j] = newobj;
						m_layerInfos [c_layer, i, j] = sc2;
					} else {
						GameObject newobj = GameObject.Instantiate (tobj, new Vector3 (i * m_tiledWdith + m_tiledWdith / 2, j * m_tiledHeight + m_tiledHeight / 2, m_mainLayer*m_layerDistance-c_layer*m_layerDistance), new Quaternion ());
						newobj.transform.position = new Vector3 (i*m_tiledWdith+m_tiledWdith/2, j*m_tiledHeight+m_tiledHeight/2, m_mainLayer*m_layerDistance - c_layer*m_layerDistance);
						newobj.transform.parent = this.transform;
						newobj.SetActive (true);
						// m_player must be set here for updateObjLight to do any work.
						if (sc.m_type == "player") {
							newobj.name = "Player";
							m_player = newobj;
						}
						Rigidbody2D rg = newobj.GetComponent<Rigidbody2D> ();
						if (rg) {
							// Modes 0 and 1 freeze every body. In other modes, only templates with
							// m_physics == 1 get a dynamic body.
							if (m_mode == 0 || m_mode == 1)
								rg.isKinematic = true;
							else {
								if (sc.m_physics == 1)
									rg.isKinematic = false;
								else
									rg.isKinematic = true;
							}
						}
						ItemCommonScript ics = newobj.GetComponent<ItemCommonScript>();
						// The "reward" config value is parsed as an index into m_resList, so a
						// non-numeric value makes int.Parse throw. The icon is drawn only in mode
						// 1, but m_reward is assigned whenever the reward template exists.
						string reward = configGet (c_layer, c_x, c_y, "reward");
						if (ics && reward != null && reward != string.Empty && int.Parse(reward) >= 0) {
							GameObject rewardObj = m_resList [int.Parse (reward)];
							if (rewardObj) {
								DrawableItemScript sicon = rewardObj.GetComponent<DrawableItemScript> ();
								if (sicon && sicon.m_iconImage) {
									if (m_mode == 1)
										ics.drawRewardIcon (m_resList [int.Parse (reward)].GetComponent<DrawableItemScript> ().m_iconImage);
									else
										ics.drawRewardIcon (null);
								}
								ics.m_reward = rewardObj;
								ics.m_rewardCount = 1;
							}
						}
						DrawableItemScript sc2 = newobj.GetComponent<DrawableItemScript> ();
						newobj.transform.position += (sc2.m_posAddr );
						sc2.m_map = this;
						sc2.m_atLayer = c_layer;
						sc2.m_atX = i;
						sc2.m_atY = j;
						sc2.m_sceneMode = m_mode;
						//bottom and hold align
						if (sc2.m_holdLeft != 0 || sc2.m_holdBottom != 0 || sc2.m_holdRight != 0 || sc2.m_holdTop != 0) {
							// The bounds come from m_bottomSr, then m_sr, then the object's own
							// SpriteRenderer. Without any of them, no alignment is done.
							SpriteRenderer tbackSr = sc2.m_bottomSr;
							if (tbackSr == null)
								tbackSr = sc2.m_sr;
							if (tbackSr == null)
								tbackSr = newobj.GetComponent<SpriteRenderer> ();
							if (tbackSr) {
								// vAlign 0 centres the sprite in the span. In the example above, a
								// 40-high sprite gets its top at 160 - (64 - 40)/2 = 148.
								if (sc2.m_vAlign == 0) {
									float maxedge = (j + sc2.m_holdTop) * m_tiledHeight + m_tiledHeight;
									float minedge = (j - sc2.m_holdBottom) * m_tiledHeight;
									Vector3 posn = newobj.transform.position;
									posn.y = maxedge - (maxedge - minedge - tbackSr.bounds.size.y) / 2 - (tbackSr.bounds.max.y - newobj.transform.position.y);
									newobj.transform.position = posn;
								}
								// vAlign 1 puts the sprite's top on the span's top edge.
								if (sc2.m_vAlign == 1) {
									float maxedge = (j + sc2.m_holdTop) * m_tiledHeight + m_tiledHeight;
									Vector3 posn = newobj.transform.position;
									posn.y = maxedge - (tbackSr.bounds.max.y - newobj.transform.position.y);
									newobj.transform.position = posn;
								}
								// vAlign 2 puts the sprite's bottom on the span's bottom edge.
								if (sc2.m_vAlign == 2) {
									float minedge = (j - sc2.m_holdBottom) * m_tiledHeight;
									Vector3 posn = newobj.transform.position;
									posn.y = minedge + (newobj.transform.position.y - tbackSr.bounds.min.y);
									newobj.transform.position = posn;
								}
								// Horizontally the meanings differ: hAlign 0 centres, 1 aligns
								// left and 2 aligns right.
								if (sc2.m_hAlign == 0) {
									float maxedge = (i + sc2.m_holdRight) * m_tiledWdith + m_tiledWdith;
									float minedge = (i - sc2.m_holdLeft) * m_tiledWdith;
									Vector3 posn = newobj.transform.position;
									posn.x = maxedge - (maxedge - minedge - tbackSr.bounds.size.x) / 2 - (tbackSr.bounds.max.x - newobj.transform.position.x);
									newobj.transform.position = posn;
								}
								if (sc2.m_hAlign == 1) {
									float minedge = (i - sc2.m_holdLeft) * m_tiledWdith;
									Vector3 posn = newobj.transform.position;
									posn.x = minedge + (newobj.transform.position.x - tbackSr.bounds.min.x);
									newobj.transform.position = posn;
								}
								if (sc2.m_hAlign == 2) {
									float maxedge = (i + sc2.m_holdRight) * m_tiledWdith + m_tiledWdith;
									Vector3 posn = newobj.transform.position;
									posn.x = maxedge - (tbackSr.bounds.max.x - newobj.transform.position.x);
									newobj.transform.position = posn;
								}
							}
						}
						// Per-cell config overrides apply only when the prefab enables them and
						// the string is non-empty. Malformed numbers throw from Parse.
						if (sc2.m_canRotate == 1) {
							string rotateStr = configGet (c_layer, i, j, "angle");
							if (rotateStr != null && rotateStr.Length > 0)
								newobj.transform.Rotate (new Vector3 (0, 0, float.Parse (rotateStr)));
						}
						if (sc2.m_canChangeDirection != 0) {
							string directionStr = configGet (c_layer, i, j, "direction");
							if (directionStr != null && directionStr.Length > 0)
								sc2.m_direction = int.Parse (directionStr);
						}
						if (sc2.m_canTimer != 0) {
							string timerModeStr = configGet (c_layer, i, j, "timerMode");
							if (timerModeStr != null && timerModeStr.Length > 0)
								sc2.m_timerMode = int.Parse (timerModeStr);
						}
						if (sc2.m_canSpeedScale != 0) {
							string speedScaleStr = configGet (c_layer, i, j, "speedScale");
							if (speedScaleStr != null && speedScaleStr.Length > 0)
								sc2.m_speedScale = float.Parse (speedScaleStr);
						}
						// The instance is stored only after positioning and config, so
						// m_layerInfos always refers to a fully set-up object.
						m_layerObjs [c_layer, i, j] = newobj;
						m_layerInfos [c_layer, i, j] = sc2;
						// startRun is sent only in modes above 1. DontRequireReceiver lets objects
						// without the handler ignore it.
						if (m_mode > 1) {
							newobj.SendMessage ("startRun", SendMessageOptions.DontRequireReceiver);
						}
						if (m_mode != 1) {
							sc2.clearNoteObj ();
						}  				
						else {
							sc2.updateNoteObj ();
						}
					}
				}
			}
		} else {
			// An empty cell (negative index) just drops its instance and info.
			m_layerInfos [c_layer, i, j] = null;
			if (m_layerObjs [c_layer, i, j] != null) {
				GameObject.DestroyImmediate (m_layerObjs [c_layer, i, j]);
			}
			m_layerObjs [c_layer, i, j] = null;
		}
	}
	//show object
	public void updateObjArrayDontTiled()
	{
		// Scans the whole map and rebuilds, with mode 0, every flagged non-ground cell. Cells
		// tagged ground, owground or bground keep their m_layerUseArray flag.
		int startx=0;
		int starty=0;
		int endx=m_width-1;
		int endy=m_height-1;
		for (int j=starty;j<=endy;j++) {
			for (int i=startx;i<=endx;i++) {
				for (int k=0;k<m_layerCount;k++) {
					if (!m_layerUseArray [k, i, j])
						continue;
					
					if (m_layerArray [k, i, j] >= 0) {
						GameObject tobj = m_resList [m_layerArray [k, i, j]];
						if (tobj.tag != "ground" && tobj.tag != "owground" && tobj.tag != "bground") {
							updateObj (k, i, j, 0);
							m_layerUseArray [k, i, j] = false;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Computes the tile window seen by the main camera, padded by 3 tiles on every side. For
	/// example, a camera at x = 320 with a 640-wide view and 32-wide tiles gives startx = -3 and
	/// endx = 23. The overload below clamps -3 to 0.
	/// </summary>
	public void updateObjArray()
	{
		int startx=0;
		int starty=0;
		int endx=m_width-1;
		int endy=m_height-1;
		Vector2 sp;
		sp = new Vector2 ();
		sp.x = Camera.main.gameObject.transform.position.x - getScreenWidthInGame () / 2;
		sp.y = Camera.main.gameObject.transform.position.y - getScreenHeightInGame () / 2;
		Vector2 ep;
		ep = new Vector2 ();
		ep.x = Camera.main.gameObject.transform.position.x + getScreenWidthInGame () / 2;
		ep.y = Camera.main.gameObject.transform.position.y + getScreenHeightInGame () / 2;
		startx = (int)(sp.x / m_tiledWdith)-3;
		starty = (int)(sp.y / m_tiledHeight)-3;
		endx = (int)(ep.x / m_tiledWdith)+3;
		endy = (int)(ep.y / m_tiledHeight)+3;
		updateObjArray(startx ,starty, endx,endy );
	}
	/// <summary>
	/// Clamps the window to the map. Only the low ends are raised and the high ends lowered; a
	/// window lying fully outside the map simply runs no iterations.
	/// </summary>
	public void updateObjArray(int c_startx,int c_starty,int c_endx,int c_endy)
	{
		if(m_layerCount<1)
			return;
		int startx=c_startx;
		int starty=c_starty;
		int endx=c_endx;
		int endy=c_endy;
		if (startx < 0)
			startx = 0;
		if (starty < 0)
			starty = 0;
		if (endx >= m_width)
			endx = m_width-1;
		if (endy >= m_height)
			endy = m_height-1;

		// For each cell, the layers whose test value differs are rebuilt with mode 0 first, then
		// the matching ones with mode 1. The two conditions are complements, and each call clears
		// the flag, so every flagged layer is rebuilt exactly once.
		for (int j=starty;j<=endy;j++) {
			for (int i=startx;i<=endx;i++) {
				for (int k=0;k<m_layerCount;k++) {
					if (!m_layerUseArray [k, i, j])
						continue;
				
					if (m_layerTestArray [k, i, j] != m_layerArray [k, i, j]) {
						updateObj (k, i, j,0);
						m_layerUseArray [k, i, j] = false;
					}
				}
				for (int k=0;k<m_layerCount;k++) {
					if (!m_layerUseArray [k, i, j])
						continue;
					if (m_layerTestArray [k, i, j] == m_layerArray [k, i, j]) {
						updateObj (k, i, j,1);
						m_layerUseArray [k, i, j] = false;
					}
				}
			}
		}
	}
	/// <summary>
	/// Uses the same padded camera window as updateObjArray, and does nothing without a player.
	/// </summary>
	public void updateObjLight()
	{
		if(m_layerCount<1)
			return;
		int startx=0;
		int starty=0;
		int endx=0;
		int endy=0;
		Vector2 sp;
		sp = new Vector2 ();
		sp.x = Camera.main.gameObject.transform.position.x - getScreenWidthInGame () / 2;
		sp.y = Camera.main.gameObject.transform.position.y - getScreenHeightInGame () / 2;
		Vector2 ep;
		ep = new Vector2 ();
		ep.x = Camera.main.gameObject.transform.position.x + getScreenWidthInGame () / 2;
		ep.y = Camera.main.gameObject.transform.position.y + getScreenHeightInGame () / 2;
		startx = (int)(sp.x / m_tiledWdith)-3;
		starty = (int)(sp.y / m_tiledHeight)-3;
		endx = (int)(ep.x / m_tiledWdith)+3;
		endy = (int)(ep.y / m_tiledHeight)+3;
		if (startx < 0)
			startx = 0;
		if (starty < 0)
			starty = 0;
		if (endx >= m_width)
			endx = m_width-1;
		if (endy >= m_height)
			endy = m_height-1;
		if (m_player) {
			for (int j=starty;j<=endy;j++) {
				for (int i=startx;i<=endx;i++) {
					for (int k=0;k<m_layerCount;k++) {
						if (m_layerInfos [k, i, j] != null) {
							DrawableItemScript sc = m_layerInfos [k, i, j];
							if (m_useCustLight) {
								if (sc.m_type == "ground" || sc.m_type == "bground" || sc.m_type == "owground") {
									SpriteRenderer sr = sc.m_sr;
									if (sr) {
										// Compares the cell index with the player position divided
										// by the tile size, so the distance is measured in tiles.
										float dis = Vector2.Distance (new Vector2 (i, j), new Vector2 (m_player.transform.position.x / m_tiledWdith, m_player.transform.position.y / m_tiledHeight));
										if (dis < 4) {
											sr.material.color = new Color (1f, 1f, 1f, 1f);
										} else {
											// Brightness falls by 0.3 per tile beyond 4 and is
											// floored at 0.2. For example, dis = 6 gives 1 - 0.6 =
											// 0.4, and from about 6.67 tiles onward the value
											// stays at 0.2.
											float col = 1 - (dis - 4) * 0.3f;
											if (col < 0.2f) {
												col = 0.2f;
											}
											sr.material.color = new Color (col, col, col, 1f);
										}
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
	/// Recomputes m_layerTestArray over the whole map, layer by layer. Reset cells hold -1, which
	/// never equals an occupied cell's index, so updateObjArray treats them as unmarked (mode 0).
	/// </summary>
	public void updateTiled()
	{
		if(m_layerCount<1)
			return;
		int startx=0;
		int starty=0;
		int endx=m_width-1;
		int endy=m_height-1;
		if (startx < 0)
			startx = 0;
		if (starty < 0)
			starty = 0;
		if (endx >= m_width)
			endx = m_width-1;
		if (endy >= m_height)
			endy = m_height-1;
		for (int k=0;k<m_layerCount;k++) {
			//clear
			for (int j=starty;j<=endy;j++) {
				for (int i=startx;i<=endx;i++) {
					m_layerTestArray [k, i, j] = -1;
				}
			}
			// The scan runs twice per layer, and the array is not reset between the runs, so marks
			// made in the first run remain during the second.
			for (int pass=0;pass< 2;pass++) {
				for (int j=starty;j<=endy;j++) {
					for (int i=startx;i<=endx;i++) {
						int up = getTiledID (k, i, j + 1);
						int down = getTiledID (k, i, j - 1);
						int left = getTiledID (k, i - 1, j);
						int right = getTiledID (k, i + 1, j);
						int upLeft = getTiledID (k, i - 1, j + 1);
						int upRight = getTiledID (k, i + 1, j + 1);
						int downLeft = getTiledID (k, i - 1, j - 1);
						int downRight = getTiledID (k, i + 1, j - 1);
						// A neighbour whose ID equals getMapTest at its own position is counted as
						// -1, meaning "not the same as cur".
						if (up == getMapTest (k, i, j + 1))
							up = -1;
						if (down == getMapTest (k, i, j - 1))
							down = -1;
						if (left == getMapTest (k, i - 1, j))
							left = -1;
						if (right == getMapTest (k, i + 1, j))
							right = -1;
						if (upLeft == getMapTest (k, i - 1, j + 1))
							upLeft = -1;
						if (upRight == getMapTest (k, i + 1, j + 1))
							upRight = -1;
						if (downLeft == getMapTest (k, i - 1, j - 1))
							downLeft = -1;
						if (downRight == getMapTest (k, i + 1, j - 1))
							downRight = -1;

						int cur = m_layerArray [k, i, j];
						// With all four sides matching, the cell is marked only when exactly one
						// diagonal pair matches, either upLeft/downRight or upRight/downLeft.
						if (up == cur && down == cur && left == cur && right == cur) {
							if (upLeft == cur && upRight != cur && downLeft != cur && downRight == cur) {
								m_layerTestArray [k, i, j] = cur;
							}
							if (upLeft != cur && upRight == cur && downLeft == cur && downRight != cur) {
								m_layerTestArray [k, i, j] = cur;
							}
						}
						// A cell is also marked when both vertical or both horizontal neighbours
						// differ. For example, every tile of a one-tile-high horizontal strip is
						// marked.
						if (up != cur && down != cur)
							m_layerTestArray [k, i, j] = cur;
						if (left != cur && right != cur)
							m_layerTestArray [k, i, j] = cur;
					}
				}
			}
		}
	}
	/// <summary>
	/// Runs autoMakeBoxByLayerMask for three named Unity layers on every map layer.
	/// LayerMask.NameToLayer returns -1 for an undefined name.
	/// </summary>
	public void makeBox()
	{
		for(int j=0;j<m_layerCount;j++)
		{
			autoMakeBoxByLayerMask (j,LayerMask.NameToLayer("ground"));
			autoMakeBoxByLayerMask (j,LayerMask.NameToLayer("Water"));
			autoMakeBoxByLayerMask (j,LayerMask.NameToLayer("superSlug"));
		}
		// Resources tagged owground or bground get their own builder, called with the template's
		// m_layer and its index in m_resList.
		for(var i=0;i<m_resList.Count;++i)
		{
			GameObject tobj = m_resList [i];
			if (tobj.tag == "owground") {
				autoMakeOWGround (tobj.GetComponent<DrawableItemScript> ().m_layer, i);
			}
			if (tobj.tag == "bground") {
				autoMakeBGround (tobj.GetComponent<DrawableItemScript> ().m_layer, i);
			}
		}
	}
	/// <summary>
	/// Matches on m_lid. With duplicates, the first index wins, and -1 means not found.
	/// </summary>
	public int isResAdded(GameObject c_obj)
	{
		for(var i=0;i<m_resList.Count;++i)
		{
			GameObject obj = m_resList[i];
			DrawableItemScript sc = obj.GetComponent<DrawableItemScript>();
			DrawableItemScript sc2 = c_obj.GetComponent<DrawableItemScript>();
			if(sc.m_lid == sc2.m_lid)
				return i;
		}
		return -1;
	}
	/// <summary>
	/// The theme, scene index and material must all be equal by string comparison.
	/// </summary>
	public int isResAddedbyResid(string c_theme,string c_resid,string c_mat = "")
	{
		for(var i=0;i<m_resList.Count;++i)
		{
			GameObject obj = m_resList[i];
			DrawableItemScript sc = obj.GetComponent<DrawableItemScript>();
			if(sc.m_resTheme == c_theme && sc.m_resSceneIndex == c_resid && sc.m_mat == c_mat)
				return i;
		}
		return -1;
	}
	public int isResAddedByLid(string c_lid)
	{
		for(var i=0;i<m_resList.Count;++i)
		{
			GameObject obj = m_resList[i];
			DrawableItemScript sc = obj.GetComponent<DrawableItemScript>();
			if(sc.m_lid == c_lid)
				return i;
		}
		return -1;
	}
	/// <summary>
	/// The resource is renamed "res" + type + its new index, then appended, and that index is
	/// returned. For example, adding an "enemy" resource to a list of 5 names it "resenemy5" and
	/// returns 5. A null object returns -1 and changes nothing.
	/// </summary>
	public int addToRes(GameObject c_obj)
	{
		if (c_obj) {
			c_obj.name = "res"+c_obj.GetComponent<DrawableItemScript> ().m_type + m_resList.Count;
			m_resList.Add (c_obj);
			return m_resList.Count-1;
		}
		return -1;
	}
	//in game runtime function
	bool CheckGuiRaycastObjects() 
	{
		PointerEventData eventData = new PointerEventData( m_eventSys.GetComponent<EventSystem>() );
		eventData.pressPosition = Input.mousePosition;
		eventData.position = Input.mousePosition;
		List<RaycastResult> list = new List<RaycastResult>();
		m_resUI.GetComponent<GraphicRaycaster>().Raycast(eventData, list);
		return list.Count > 0;
	}
	/// <summary>
	/// Formats whole seconds as minutes:seconds without zero padding. For example, 125 gives "2:5"
	/// and -65 gives "-1:-5".
	/// </summary>
	public string formatTime(int c_time)
	{
		return "" + (c_time / 60) + ":" + (c_time % 60);
	}
}
