/*
 * Checks and publishes a level that the player built in the tile editor, and also offers grid
 * queries and collider building over the layered tile map. The submit handler counts tiles and
 * reward items on every layer and refuses to publish unless the coin rules hold. It then
 * compresses the map file and sends it through a chain of LeanCloud saves: Maps, then MapInfo,
 * then the AppInfo map counter. The outcome is reported only through m_saveTag. The lookup helpers
 * read m_layerArray, whose cells hold indexes into m_resList; values outside that list yield no
 * resource. The two box builders merge runs of matching cells into rectangles and give each one a
 * BoxCollider2D under a named container object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using LeanCloud;

public partial class AutoMapShowScript : MonoBehaviour {

    /// <summary>
    /// Two coin checks must pass before anything is uploaded; if either fails, a note is shown and
    /// the method returns. Coins are counted both as tiles and through a cell's "reward" config.
    /// </summary>
    public void onButtonSubmitMap(){
        int ccount = 0;
        int tiledcount = 0;
        int ecount =0;
        int tcount=0;
        int bcount=0;
        int attackCount=0;
        int jumpCount=0;
        {
            // The attack and jump counts come from the Player's PlayerScript when one exists;
            // otherwise zero is uploaded.
            GameObject pObj = GameObject.Find("Player");
            if(pObj){
                PlayerScript ps = pObj.GetComponent<PlayerScript>();
                if(ps){
                    attackCount = (int)ps.m_attackCount;
                    jumpCount = (int)ps.m_jumpCount;
                }
            }
        }
        // Application.version must parse as a single float such as "1.5", read with a point for
        // its decimals whatever the device's language. A value like "1.2.3" makes float.Parse
        // throw before any upload starts.
        float appver = float.Parse(Application.version, System.Globalization.CultureInfo.InvariantCulture);
        //coins check
        for ( int z = 0; z < m_layerCount; z++) {
            for (var y = 0; y < m_height; y++) {
                for (int x = 0; x < m_width; x++) {
                    var a = getTiledInfo (z, x, y);
                    if (a) {
                        // Cells filled with the default fill pen are skipped completely, including
                        // their reward lookup below. One tile can raise several counters, for
                        // example a coin whose type is also "ground".
                        if (a.m_lid == m_defFillPenLid)
                            continue;
                        if (a.m_resSceneIndex == "c") {
                            ccount++;
                        }
                        if (a.m_type == "ground") {
                            tiledcount++;
                        }
                        if (a.m_type == "enemy") {
                            ecount++;
                        }
                        // Traverse tiles whose scene index is "wa" are left out of the traverse
                        // count.
                        if (a.m_type == "traverse" && a.m_resSceneIndex!="wa") {
                            tcount++;
                        }
                        if (a.m_type == "box") {
                            bcount++;
                        }
                    }
                    // This also runs for empty cells. The reward id must parse as an int or
                    // int.Parse throws. Each reward adds one coin when its resource's scene index
                    // is "c".
                    string rewardid = configGet (z, x, y, "reward");
                    if (rewardid != null && rewardid.Length > 0) {
                        var lobj = getResByIndex (int.Parse (rewardid));
                        if (lobj) {
                            var ob = lobj.GetComponent<DrawableItemScript> ();
                            if (ob.m_resSceneIndex == "c") {
                                ccount += 1;
                            }
                        }
                    }
                }
            }
        }
        // Example: 28 coin tiles plus 2 coin rewards give 30 and pass, while 29 would stop here.
        // The next check needs m_sceneCoinsCount to be at least ccount, meaning the test run
        // collected every coin.
        if (ccount<30) {
            GDataClassScript.Instance.showNote("At least 30 gold coins must be included in the scene, and in the test you must obtain" +
            " all the gold coins in the scene, before you can publish this scene (you will not lose gold coins if get attacked in the test)");
            return;
        }
        if (GDataClassScript.Instance.m_sceneCoinsCount < ccount) {
            GDataClassScript.Instance.showNote("In the test you must obtain all the gold coins in the scene, in order to publish this"+
            " scene for other players to play (you will not lose gold coins if get attacked in the test");
            return;
        }

        // Tells the success UI to wait. The upload below is asynchronous, so this method returns
        // before it finishes.
        m_testModeSucceedUI.SendMessage ("onWait", SendMessageOptions.DontRequireReceiver);
        string fileName = m_filePath;

		// The map file is LZMA-compressed into the temporary cache, and the whole compressed file
		// is read into memory. Those bytes are stored directly in the Maps row's "data" field
		// rather than as a separate file.
		CompressFileLZMA (fileName, Application.temporaryCachePath + "/map.7zip");
        fileName = Application.temporaryCachePath + "/map.7zip";

		FileStream fs = new FileStream (Application.temporaryCachePath + "/map.7zip", FileMode.Open, FileAccess.Read);

		int length = (int)fs.Length;	 
		byte[] bytes = new byte[length];  
		int readLen = fs.Read (bytes, 0, bytes.Length);  
		fs.Close ();
		if (System.IO.File.Exists(fileName))
		{
			// m_saveTag is set to 0 here. The callbacks later set it to 1 when the chain
			// completes, or to -1 when a step fails.
			m_actTag = true;
			m_act = 2;
			m_saveTag = 0;
			AVQuery<AVObject> query = new AVQuery<AVObject>("Maps");
			// If fetching m_mapid faults, for example because no such map exists yet, the result
			// stays null and a new Maps row is made. isMapAdd is then set so the global counter
			// gets bumped later. A new row is readable by everyone and writable only by the
			// current user.
			query.GetAsync(m_mapid).ContinueWith(r=>{
											
				int isMapAdd = 0;
				AVObject gameItem =null;
				if(!r.IsFaulted){
					gameItem = r.Result;
				}
				if(gameItem==null){
					gameItem = new AVObject("Maps");
					isMapAdd = 1;
					AVACL acl = new AVACL ();
					acl.PublicReadAccess = true;
					acl.SetWriteAccess(AVUser.CurrentUser,true);
					gameItem.ACL = acl;
				}
				// An existing row is overwritten with the current stats, and makever and testver
				// both take the running app version.
				gameItem["username"] = m_username;
				gameItem["userid"] = m_userid;
				gameItem["theme"] = m_mapTheme;
				gameItem["name"] = string.Empty;
				gameItem["note"] = string.Empty;
				gameItem["status"] = "run";
				gameItem["loc"] = "lc7zip";
				gameItem["fileid"] = string.Empty;
				gameItem["fileurl"] = string.Empty;
				gameItem["data"] = bytes;
				gameItem["width"] = m_width;
				gameItem["height"] = m_height;
				gameItem["coinscount"] = ccount;
				gameItem["enemycount"] = ecount;
				gameItem["tiledcount"] = tiledcount;
				gameItem["traversecount"] = tcount;
				gameItem["boxcount"] = bcount;
				gameItem["jumpcount"] = jumpCount;
				gameItem["attackcount"] = attackCount;
				gameItem["makever"] = appver;
				gameItem["testver"] = appver;
				gameItem.SaveAsync().ContinueWith(t1=>{
					if(!t1.IsFaulted) {
						Debug.Log ("map saved");
						// The saved row's ObjectId is kept in m_mapid, so a later submit updates
						// this row instead of creating another one.
						m_mapid = gameItem.ObjectId;
						AVQuery<AVObject> infoquery = new AVQuery<AVObject>("MapInfo").
							WhereEqualTo("mapid",gameItem.ObjectId);
						// Only the first MapInfo row matching this map id is used. If one already
						// exists, nothing more is written and the submit counts as a success.
						infoquery.FindAsync().ContinueWith(infor=>{
							AVObject infoItem = null;
							if(!infor.IsFaulted){
								IEnumerable<AVObject> infoResults = infor.Result;
								foreach(AVObject temp in infoResults){
									infoItem = temp;
									break;
								}
							}
							if(infoItem==null){
								// A fresh MapInfo row starts every counter at zero and mintime at
								// 300.
								infoItem = new AVObject("MapInfo");
								AVACL infoACL = new AVACL ();
								infoACL.PublicReadAccess = true;
								infoACL.SetWriteAccess(AVUser.CurrentUser,true);
								infoItem["mapid"] = gameItem.ObjectId;
								infoItem["searchcount"] = 0;
								infoItem["trycount"] = 0;
								infoItem["successcount"] = 0;
								infoItem["ratecount"] = 0;
								infoItem["reviewscount"] = 0;
								infoItem["mintime"] = 300.0f;
								infoItem.SaveAsync().ContinueWith(infot1=>{
									if(!infot1.IsFaulted){
										Debug.Log("map info saved: "+isMapAdd);
										// Only brand-new maps bump the shared counter;
										// resubmitting an existing map ends here with success.
										if(isMapAdd==1){
											AVQuery<AVObject> infoAppquery = new AVQuery<AVObject>("AppInfo").
												WhereEqualTo("key","mapCount");
											infoAppquery.FindAsync().ContinueWith(AppInfor=>{
												int added = 0;
												if(!AppInfor.IsFaulted){
													IEnumerable<AVObject> infoResults = AppInfor.Result;
													foreach(AVObject myobj in infoResults){
														// The counter is stored as a string. Example: "41"
														// becomes 42, is written back as "42", and 42
														// becomes this map's mapNumber. A value that is not
														// a number makes long.Parse throw inside the
														// callback.
														long li = long.Parse(myobj.Get<string>("value"))+1;
														myobj["value"] = li.ToString();
														gameItem["mapNumber"] = li;
														// This save of the map row is not awaited; m_saveTag
														// follows only the counter save.
														gameItem.SaveAsync();
														myobj.SaveAsync().ContinueWith(AppInfot1=>{
															if(!AppInfot1.IsFaulted){
																Debug.Log("updated "+added);
																m_saveTag = 1;
																AVUser.CurrentUser["mapCount"]=1;
																AVUser.CurrentUser.SaveAsync();
															}else{
																Debug.Log("error: "+AppInfot1.Exception.Message.ToString());
																m_saveTag = -1;
															}
														});
														added=1;
													}
												}
												// If no "mapCount" row exists yet, one is created
												// with the value "1"; a failed lookup fails the
												// submit instead.
												if(AppInfor.IsFaulted){
													m_saveTag = -1;
												}else if(added==0){
													AVObject myobj = new AVObject("AppInfo");
													myobj["key"] = "mapCount";
													myobj["value"] ="1";
													gameItem["mapNumber"] = 1;
													gameItem.SaveAsync();
													myobj.SaveAsync().ContinueWith(AppInfot1=>{
														if(!AppInfot1.IsFaulted){
															Debug.Log("added "+added);
															AVUser.CurrentUser["mapCount"]=1;
															AVUser.CurrentUser.SaveAsync();
															m_saveTag = 1;
														}else{
															Debug.Log("error: "+AppInfot1.Exception.Message.ToString());
															m_saveTag = -1;
														}
													});
												}
												
											});
										}else{
											m_saveTag = 1;
										}
									}else{
										Debug.Log("map info saved error: "+infot1.Exception.Message.ToString());
										m_saveTag = -1;
									}
								});
							}else{
								m_saveTag = 1;
							}
						});
					}else{
						Debug.Log("map saved error: "+t1.Exception.Message.ToString());
						m_saveTag = -1;
					}
				});
			});
			// This runs right after the first query starts, before any save result is known.
			PlayerPrefs.SetString("submited","yes");
		}
    }

    /// <summary>
    /// Forwards to searchMap.
    /// </summary>
    public void onButtonSeachNext(){
        searchMap ();
    }

	/// <summary>
	/// Counts cells on all layers whose resource has scene index c_index, plus reward entries whose
	/// resource has it. Unlike the submit count, default-fill cells are not skipped. For example,
	/// "c" gives the coin total.
	/// </summary>
	public int getItemCountinScene (string c_index){
		int count = 0;
		for ( int z = 0; z < m_layerCount; z++) {
			for (var y = 0; y < m_height; y++) {
				for (int x = 0; x < m_width; x++) {
					var a = getTiledInfo (z, x, y);
					if (a) {
						if (a.m_resSceneIndex == c_index) {
							count++;
						}
					}
					string rewardid = configGet (z, x, y, "reward");
					if (rewardid != null && rewardid.Length > 0) {
						var lobj = getResByIndex (int.Parse (rewardid));
						if (lobj) {
							var ob = lobj.GetComponent<DrawableItemScript> ();
							if (ob.m_resSceneIndex == c_index) {
								count += 1;
							}
						}
					}
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Only x and y are range-checked, and -1 is returned outside the grid. c_layer must be a valid
	/// first index of m_layerArray.
	/// </summary>
	public int getTiledID(int c_layer,int c_x,int c_y){
		if (c_x >= 0 && c_x < m_width 
			&& c_y >= 0 && c_y < m_height ) { 
				return m_layerArray [c_layer, c_x, c_y];
		}
		return -1;
	}

	/// <summary>
	/// Returns null for off-grid cells, for IDs outside m_resList, or for a missing list entry.
	/// Otherwise it returns the DrawableItemScript on that resource.
	/// </summary>
	public DrawableItemScript getTiledInfo(int c_layer,int c_x,int c_y){
		if (c_x >= 0 && c_x < m_width 
			&& c_y >= 0 && c_y < m_height 
			&& m_layerArray [c_layer, c_x, c_y] >= 0 
			&& m_layerArray [c_layer, c_x, c_y] < m_resList.Count) {
			var i_bg = m_resList [m_layerArray [c_layer, c_x, c_y]];
			if (i_bg) {
				var a = i_bg.GetComponent<DrawableItemScript> ();
				return a;
			} 
		}
		return null;
	}

	/// <summary>
	/// Does the same lookup as getTiledInfo but returns the resource's m_resType, or an empty
	/// string when there is no resource.
	/// </summary>
	public string getTiledResType(int c_layer,int c_x,int c_y){
		if (c_x >= 0 && c_x < m_width 
			&& c_y >= 0 && c_y < m_height 
			&& m_layerArray [c_layer, c_x, c_y] >= 0 
			&& m_layerArray [c_layer, c_x, c_y] < m_resList.Count) {
			var i_bg = m_resList [m_layerArray [c_layer, c_x, c_y]];
			if (i_bg) {
				var a = i_bg.GetComponent<DrawableItemScript> ();
				return a.m_resType;
			} 
		}
		return string.Empty;
	}

	/// <summary>
	/// c_mask is compared with the resource GameObject's layer as a layer index, not as a bitmask.
	/// The result is true only for "tex" or "preTex" resources on that layer.
	/// </summary>
	public bool tiledBoxTest(int c_layer,int c_x,int c_y,int c_mask){
		if (c_x >= 0 && c_x < m_width 
			&& c_y >= 0 && c_y < m_height 
			&& m_layerArray [c_layer, c_x, c_y] >= 0 
			&& m_layerArray [c_layer, c_x, c_y] < m_resList.Count) {
			var i_bg = m_resList [m_layerArray [c_layer, c_x, c_y]];
			if (i_bg) {
				var a = i_bg.GetComponent<DrawableItemScript> ();
				if ((a.m_resType == "tex" || a.m_resType == "preTex") && i_bg.layer == c_mask) {
					return true;
				}
			} 
		}
		return false;
	}

	/// <summary>
	/// Returns the Unity layer of the cell's resource object, or -1 when there is none.
	/// </summary>
	public int getTiledLayer(int c_layer,int c_x,int c_y){
		if (c_x >= 0 && c_x < m_width 
			&& c_y >= 0 && c_y < m_height 
			&& m_layerArray [c_layer, c_x, c_y] >= 0 
			&& m_layerArray [c_layer, c_x, c_y] < m_resList.Count) {
			var i_bg = m_resList [m_layerArray [c_layer, c_x, c_y]];
			if (i_bg) {
				return i_bg.layer;
			} 
		}
		return -1;
	}

	/// <summary>
	/// m_layerTestArray is a separate grid indexed like m_layerArray. Reads outside the x/y range
	/// return -1.
	/// </summary>
	public int getMapTest(int c_layer,int c_x,int c_y){
		if (c_x >= 0 && c_x < m_width 
			&& c_y >= 0 && c_y < m_height ) { 
			return m_layerTestArray [c_layer, c_x, c_y];
		}
		return -1;
	}
	
	/// <summary>
	/// Writes outside the x/y range are dropped silently.
	/// </summary>
	public void setMapTest(int c_layer,int c_x,int c_y,int c_target){
		if (c_x >= 0 && c_x < m_width 
			&& c_y >= 0 && c_y < m_height ) { 
			m_layerTestArray [c_layer, c_x, c_y] = c_target;
		}

	}

	/// <summary>
	/// Classifies a cell by which of its eight neighbours hold the value c_v. A cell matched on all
	/// four sides with exactly one different diagonal returns 10, 11, 12 or 13, depending on which
	/// diagonal differs. These cases are tested first because the later four-side rule would
	/// otherwise return 5 for them. Off-grid neighbours read -1, so they count as different.
	/// Example: left, right and y-1 match while y+1 differs, which gives 2.
	/// </summary>
	private int getTiledPos(int c_layer,int c_x,int c_y,int c_v){
		if (getTiledID (c_layer, c_x - 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x + 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x, c_y - 1) == c_v &&
		    getTiledID (c_layer, c_x, c_y + 1) == c_v &&
		    getTiledID (c_layer, c_x - 1, c_y - 1) == c_v &&
		    getTiledID (c_layer, c_x + 1, c_y - 1) != c_v &&
		    getTiledID (c_layer, c_x - 1, c_y + 1) == c_v &&
		    getTiledID (c_layer, c_x + 1, c_y + 1) == c_v) {
			return 10;
		}
		if (getTiledID (c_layer, c_x - 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x + 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x, c_y - 1) == c_v &&
		    getTiledID (c_layer, c_x, c_y + 1) == c_v &&
		    getTiledID (c_layer, c_x - 1, c_y - 1) != c_v &&
		    getTiledID (c_layer, c_x + 1, c_y - 1) == c_v &&
		    getTiledID (c_layer, c_x - 1, c_y + 1) == c_v &&
		    getTiledID (c_layer, c_x + 1, c_y + 1) == c_v) {
			return 11;
		}
		if (getTiledID (c_layer, c_x - 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x + 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x, c_y - 1) == c_v &&
		    getTiledID (c_layer, c_x, c_y + 1) == c_v &&
		    getTiledID (c_layer, c_x - 1, c_y - 1) == c_v &&
		    getTiledID (c_layer, c_x + 1, c_y - 1) == c_v &&
		    getTiledID (c_layer, c_x - 1, c_y + 1) != c_v &&
		    getTiledID (c_layer, c_x + 1, c_y + 1) == c_v) {
			return 12;
		}
		if (getTiledID (c_layer, c_x - 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x + 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x, c_y - 1) == c_v &&
		    getTiledID (c_layer, c_x, c_y + 1) == c_v &&
		    getTiledID (c_layer, c_x - 1, c_y - 1) == c_v &&
		    getTiledID (c_layer, c_x + 1, c_y - 1) == c_v &&
		    getTiledID (c_layer, c_x - 1, c_y + 1) == c_v &&
		    getTiledID (c_layer, c_x + 1, c_y + 1) != c_v) {
			return 13;
		}
		// From here on only the four side neighbours are checked. Several patterns map to 0, and
		// any pattern not listed, such as no matching neighbour at all, also ends with 0.
		if (getTiledID (c_layer, c_x - 1, c_y) != c_v &&
		    getTiledID (c_layer, c_x + 1, c_y) != c_v &&
		    getTiledID (c_layer, c_x, c_y - 1) == c_v &&
		    getTiledID (c_layer, c_x, c_y + 1) != c_v) {
			return 0;
		}
		if (getTiledID (c_layer, c_x - 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x + 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x, c_y - 1) == c_v &&
		    getTiledID (c_layer, c_x, c_y + 1) != c_v) {
			return 2;
		}
		if (getTiledID (c_layer, c_x - 1, c_y) != c_v &&
		    getTiledID (c_layer, c_x + 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x, c_y - 1) == c_v &&
		    getTiledID (c_layer, c_x, c_y + 1) != c_v) {
			return 1;
		}
		if (getTiledID (c_layer, c_x - 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x + 1, c_y) != c_v &&
		    getTiledID (c_layer, c_x, c_y - 1) == c_v &&
		    getTiledID (c_layer, c_x, c_y + 1) != c_v) {
			return 3;
		}
		if (getTiledID (c_layer, c_x - 1, c_y) != c_v &&
		    getTiledID (c_layer, c_x + 1, c_y) != c_v &&
		    getTiledID (c_layer, c_x, c_y - 1) == c_v &&
		    getTiledID (c_layer, c_x, c_y + 1) == c_v) {
			return 0;
		}
		if (getTiledID (c_layer, c_x - 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x + 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x, c_y - 1) == c_v &&
		    getTiledID (c_layer, c_x, c_y + 1) == c_v) {
			return 5;
		}
		if (getTiledID (c_layer, c_x - 1, c_y) != c_v &&
		    getTiledID (c_layer, c_x + 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x, c_y - 1) == c_v &&
		    getTiledID (c_layer, c_x, c_y + 1) == c_v) {
			return 4;
		}
		if (getTiledID (c_layer, c_x - 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x + 1, c_y) != c_v &&
		    getTiledID (c_layer, c_x, c_y - 1) == c_v &&
		    getTiledID (c_layer, c_x, c_y + 1) == c_v) {
			return 6;
		}
		if (getTiledID (c_layer, c_x - 1, c_y) != c_v &&
		    getTiledID (c_layer, c_x + 1, c_y) != c_v &&
		    getTiledID (c_layer, c_x, c_y - 1) != c_v &&
		    getTiledID (c_layer, c_x, c_y + 1) == c_v) {
			return 0;
		}
		if (getTiledID (c_layer, c_x - 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x + 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x, c_y - 1) != c_v &&
		    getTiledID (c_layer, c_x, c_y + 1) == c_v) {
			return 8;
		}
		if (getTiledID (c_layer, c_x - 1, c_y) != c_v &&
		    getTiledID (c_layer, c_x + 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x, c_y - 1) != c_v &&
		    getTiledID (c_layer, c_x, c_y + 1) == c_v) {
			return 7;
		}
		if (getTiledID (c_layer, c_x - 1, c_y) == c_v &&
		    getTiledID (c_layer, c_x + 1, c_y) != c_v &&
		    getTiledID (c_layer, c_x, c_y - 1) != c_v &&
		    getTiledID (c_layer, c_x, c_y + 1) == c_v) {
			return 9;
		}
		return 0;
	}

	private void autoMake(int c_x,int c_y,int c_targetV,GameObject c_root){
	}

	/// <summary>
	/// Builds colliders for cells on layer c_layer whose resource is a texture on Unity layer
	/// c_mask. The scan goes column by column from the highest y downwards. Each unused matching
	/// cell starts a rectangle that grows along +x, then toward lower y while whole rows match. The
	/// container for this layer and mask is destroyed first, so a rebuild does not stack colliders.
	/// </summary>
	private void autoMakeBoxByLayerMask(int c_layer,int c_mask){
		// create boxes by mask
		
		var oldObj = GameObject.Find ("Layer"+c_layer+LayerMask.LayerToName(c_mask));
		if (oldObj) {
			DestroyImmediate(oldObj);
		}
		// This object itself is put on the ground layer and tagged ground, whatever the mask is.
		gameObject.layer = LayerMask.NameToLayer ("ground");
		gameObject.tag = "ground";
		int total = 0;
		float offX = 0.02f;
		float offY = 0f;
		// For Water and superSlug, offY is a third of a tile height and is subtracted from both
		// top and bottom, so a one-tile-high box keeps only a third of its height.
		if (c_mask == LayerMask.NameToLayer ("superSlug")
			|| c_mask == LayerMask.NameToLayer ("Water")) {
			offY = m_tiledHeight/3f;
		}
		// hasUsed marks cells that some rectangle already covers, so each cell is covered only
		// once.
		int [,]hasUsed = new int[m_width,m_height];
		for (int x = 0; x < m_width; x++) {
			for (var y = 0; y < m_height; y++) {
				hasUsed [x, y] = 0;
			}
		}
		for (int x = 0; x < m_width; x++) {
			for (var y = m_height-1; y >= 0; y--) {
				if (tiledBoxTest (c_layer, x, y,c_mask) && hasUsed [x, y] == 0) {
					// At most 81 rectangles are made per call. Reaching the next one returns early
					// and leaves the remaining cells without colliders.
					if (total > 80) {
						return;
					}
					total++;
					// If an object with this name already exists, it is reused and gets another
					// BoxCollider2D.
					var obj = GameObject.Find ("Layer"+LayerMask.LayerToName(c_mask)+"_"+x+"_"+y);
					if (obj == null) {
						GameObject staticObj = GameObject.Find ("Layer"+c_layer+LayerMask.LayerToName(c_mask)); 
						if (staticObj == null) {
							staticObj = new GameObject ();
							staticObj.transform.position = gameObject.transform.position
							+ new Vector3 (0, 0, 0);
							staticObj.transform.parent = gameObject.transform;
							staticObj.name = "Layer"+c_layer+LayerMask.LayerToName(c_mask);
						}
						obj = new GameObject ();
						obj.transform.position = staticObj.transform.position;
						obj.transform.parent = staticObj.transform;
						obj.name = "Layer"+LayerMask.LayerToName(c_mask)+"_"+x+"_"+y;
						if(c_mask == LayerMask.NameToLayer ("superSlug"))
						{
							obj.layer = LayerMask.NameToLayer ("superSlug");
							obj.tag = "slug";
							// superSlug boxes get a fixed SlugCommonScript with an attack of 1000,
							// and Water and superSlug colliders are triggers.
							SlugCommonScript slugScript = obj.AddComponent<SlugCommonScript>();
							slugScript.m_atk = 1000;
                            slugScript.m_fixed = true;
						}
						else if(c_mask == LayerMask.NameToLayer ("Water"))
						{
							obj.layer = LayerMask.NameToLayer ("Water");
							obj.tag = "water";
						}else{
							obj.layer = LayerMask.NameToLayer ("ground");
							obj.tag = "ground";
						}
					}
					var boxCollider = obj.AddComponent<BoxCollider2D> ();
					if(c_mask == LayerMask.NameToLayer ("Water")
					   || c_mask == LayerMask.NameToLayer ("superSlug")){
						boxCollider.isTrigger = true;
					}
					// The offset starts at the centre of the first cell, in unscaled units.
					// Example with 1×1 tiles: a start at (2,5) gives offset (2.5,5.5) and size
					// (1,1). Two more cells along x make size.x 3 and offset.x 3.5, the centre of
					// columns 2 to 4.
					Vector2 offVec = new Vector2 (x * m_tiledWdith + m_tiledWdith / 2, y * m_tiledHeight + m_tiledHeight / 2);
					Vector2 colVec = new Vector2 (m_tiledWdith, m_tiledHeight);
					hasUsed [x, y] = 1;
					int i = x+1;
					for (i = x+1; i < m_width; i++) {
						if (tiledBoxTest (c_layer, i, y,c_mask) && hasUsed [i, y] == 0) {
							// ok.
							colVec.x += m_tiledWdith;
							offVec.x += m_tiledWdith / 2;
							hasUsed [i, y] = 1;
						} else {
							// On a cell that does not match, i steps back so it names the last
							// included column. If the loop reaches the edge, i equals m_width and
							// is clamped below.
							i--;
							break;
						}
					}
					if (i >= m_width) {
						i = m_width - 1;
					}
					// A lower row joins only if every column from x to i matches and is unused.
					// Continuing the example, a matching row 4 makes size.y 2 and offset.y 5.0.
					for (int z = y-1; z >= 0; z--) {
						int skip = 0;
						for (int k = x; k <= i; k++) {
							if (!(tiledBoxTest (c_layer, k, z,c_mask) && hasUsed [k, z] == 0)) {
								skip = 1;
							}
						}
						if (skip == 0) {
							for (int k = x; k <= i; k++) {
								hasUsed [k, z] = 1;
							}
							colVec.y += m_tiledHeight;
							offVec.y -= m_tiledHeight / 2;
						} else {
							break;
						}
					}
					// Width shrinks by 0.04 in total, and height shrinks only when offY is
					// nonzero. In the example, 3 becomes 2.96.
					colVec.x -= offX*2;
					colVec.y -= offY*2;
					// Offset and size are divided by this object's local scale before being
					// applied; with scale 2, a width of 2.96 becomes 1.48.
					offVec.x /= gameObject.transform.localScale.x;
					offVec.y /= gameObject.transform.localScale.y;
					colVec.x /= gameObject.transform.localScale.x;
					colVec.y /= gameObject.transform.localScale.y;
					boxCollider.offset = offVec;
					boxCollider.size = colVec;
				}
			}
		}
	}

	/// <summary>
	/// Uses the same merging for cells on layer m_mainLayer+c_layer whose tile ID equals c_targtV,
	/// and names the objects after that ID. The container sits 10×c_targtV along z; for example, ID
	/// 3 gives "Layer3" at z offset 30. The collider type depends on whether resource c_targtV has
	/// m_type "water".
	/// </summary>
	private void autoMakeBox(int c_layer,int c_targtV){
		int tmp_layer = m_mainLayer + c_layer;
		var oldObj = GameObject.Find ("Layer"+c_targtV);
		if (oldObj) {
			DestroyImmediate(oldObj);
		}
		gameObject.layer = LayerMask.NameToLayer ("ground");
		gameObject.tag = "ground";
		int total = 0;
		float offX = 0.02f;
		// offY stays 0 here, so only the width is inset.
		float offY = 0f;
		int [,]hasUsed = new int[m_width,m_height];
		for (int x = 0; x < m_width; x++) {
			for (var y = 0; y < m_height; y++) {
				hasUsed [x, y] = 0;
			}
		}
		for (int x = 0; x < m_width; x++) {
			for (var y = m_height-1; y >= 0; y--) {
				if (getTiledID (tmp_layer, x, y) == c_targtV && hasUsed [x, y] == 0) {
					if (total > 80) {
						return;
					}
					total++;
					var obj = GameObject.Find ("Layer"+c_targtV+"_"+x+"_"+y);
					if (obj == null) {
						GameObject staticObj = GameObject.Find ("Layer"+c_targtV); 
						if (staticObj == null) {
							staticObj = new GameObject ();
							staticObj.transform.position = gameObject.transform.position
							+ new Vector3 (0, 0, 10f*c_targtV);
							staticObj.transform.parent = gameObject.transform;
							staticObj.name = "Layer"+c_targtV;
						}
						obj = new GameObject ();
						obj.transform.position = staticObj.transform.position;
						obj.transform.parent = staticObj.transform;
						obj.name = "Layer"+c_targtV+"_"+x+"_"+y;
						// getResByIndex(c_targtV) must return an object with a DrawableItemScript,
						// because its result is used without a check.
						if(getResByIndex (c_targtV).GetComponent<DrawableItemScript>().m_type=="water")
						{
							obj.layer = LayerMask.NameToLayer ("Water");
							obj.tag = "water";
						}else{
							obj.layer = LayerMask.NameToLayer ("ground");
							obj.tag = "ground";
						}
					}
					var boxCollider = obj.AddComponent<BoxCollider2D> ();
					if(getResByIndex (c_targtV).GetComponent<DrawableItemScript>().m_type=="water"){
						boxCollider.isTrigger = true;
					}
					Vector2 offVec = new Vector2 (x * m_tiledWdith + m_tiledWdith / 2, y * m_tiledHeight + m_tiledHeight / 2);
					Vector2 colVec = new Vector2 (m_tiledWdith, m_tiledHeight);
					hasUsed [x, y] = 1;
					autoMake (x,y,c_targtV,obj);
					int i = x+1;
					for (i = x+1; i < m_width; i++) {
						if (getTiledID (tmp_layer, i, y) == c_targtV && hasUsed [i, y] == 0) {
							// ok.
							colVec.x += m_tiledWdith;
							offVec.x += m_tiledWdith / 2;
							hasUsed [i, y] = 1;
							autoMake (i, y,c_targtV,obj);
						} else {
							i--;
							break;
						}
					}
					if (i >= m_width) {
						i = m_width - 1;
					}
					for (int z = y-1; z >= 0; z--) {
						int skip = 0;
						for (int k = x; k <= i; k++) {
							if (!(getTiledID (tmp_layer, k, z) == c_targtV && hasUsed [k, z] == 0)) {
								skip = 1;
							}
						}
						if (skip == 0) {
							for (int k = x; k <= i; k++) {
								hasUsed [k, z] = 1;
								autoMake (k, z,c_targtV,obj);
							}
							colVec.y += m_tiledHeight;
							offVec.y -= m_tiledHeight / 2;
						} else {
							break;
						}
					}
					colVec.x -= offX*2;
					colVec.y -= offY*2;
					offVec.x /= gameObject.transform.localScale.x;
					offVec.y /= gameObject.transform.localScale.y;
					colVec.x /= gameObject.transform.localScale.x;
					colVec.y /= gameObject.transform.localScale.y;
					boxCollider.offset = offVec;
					boxCollider.size = colVec;
				}
			}
		}
	}
}
