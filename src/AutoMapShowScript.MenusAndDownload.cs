/*
 * Builds the editor's top button bar in a UI canvas and handles several search-mode actions for
 * this partial MonoBehaviour. showMenu rebuilds the bar from scratch on each call and reads shared
 * state: m_curResList, m_resList, m_curResIndex and m_resMenuShowing. It creates every button
 * through createButton, so pointer down and up go to onButtonDown and onButtonUP. showMenuBak
 * builds a similar bar out of world-space sprites parented to the main camera. The search-mode
 * handlers use LeanCloud for push messages, try counters and user lookup. A downloaded or cached
 * map file goes through DoLoad and then onFileDownloaded, which decompresses and loads it and
 * brings the search UI back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using LeanCloud;

using SevenZip;
using SevenZip.Compression.LZMA;

using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;



public partial class AutoMapShowScript : MonoBehaviour {

	/// <summary>
	/// Lays the bar out in pixels from the current screen size, so it can be called again after the
	/// screen or the tile list changes. It does nothing when no object named mainMenus exists.
	/// </summary>
	public void showMenu(){
		GameObject menuRoot = GameObject.Find("mainMenus");
		if(menuRoot==null) return;
		/////////////////////

		RectTransform[] co = menuRoot.GetComponentsInChildren<RectTransform>();
		// GetComponentsInChildren also returns the root's own RectTransform, which is why the root
		// is skipped. Destroy is deferred to the end of the frame, so the old buttons still exist
		// while the new ones are added.
		foreach(RectTransform c in co){
			GameObject child = c.gameObject;
			if(child && child!=menuRoot){
				Destroy(child);
			}
		}
	
		//

		float screenW = Screen.width;
		float screenH = Screen.height;

		// Worked sizes for an 1800-pixel-wide screen: cSize is 100, the gap cTmp is 10, icons are
		// 70 square and the bar is 100+20+5 = 125 tall.
		float cSize = screenW/18;

		float cTmp = 10;
		float cX = cTmp;
		float cY = -cTmp;

		float cContentSize = cSize*0.7f;

		
		///////

		RectTransform rt = menuRoot.GetComponent<RectTransform>();
		rt.sizeDelta = new Vector2(screenW, cSize + cTmp*2 +5);
		Debug.Log("screen width: "+screenW+"rect w: "+rt.sizeDelta.x);


		// With the resource menu open, the bar's y offset is raised by half the screen height and
		// both lists are shown. With it closed, both lists are hidden.
		if(m_resMenuShowing==1){ 
			rt.anchoredPosition = new Vector2(0, -( screenH-screenH/2-rt.sizeDelta.y));

			m_themeListUI.SetActive(true);
			m_resListUI.SetActive(true);
		}
		else{
			rt.anchoredPosition = new Vector2(0, -( screenH- rt.sizeDelta.y)); 

			m_themeListUI.SetActive(false);
			m_resListUI.SetActive(false);
		}


		///////////

		GameObject listUI = m_themeListUI;
		if(listUI){
			rt = listUI.GetComponent<RectTransform>();
			// The theme list takes the left fifth of the screen and the resource list the other
			// four fifths, both half the screen tall and side by side.
			rt.sizeDelta = new Vector2(screenW/5, screenH/2);
			rt.anchoredPosition = new Vector2(0, -( screenH-rt.sizeDelta.y) );
		}

		listUI = m_resListUI;
		if(listUI){
			rt = listUI.GetComponent<RectTransform>();
			rt.sizeDelta = new Vector2(screenW-screenW/5, screenH/2);
			rt.anchoredPosition = new Vector2(screenW/5, -( screenH-rt.sizeDelta.y) ); 
		}

		////



		//tool: eraser load
		GameObject o =  createButton(menuRoot, new Vector2(cX,cY), new Vector2(cSize,cSize), onButtonUP, onButtonDown);

		Sprite btn = new Sprite();
		Texture2D btimg = (Texture2D) Resources.Load("UIToolsIcon16x16");
		btn = Sprite.Create(btimg, new Rect(0f,0f, btimg.width, btimg.height), new Vector2(0.5f, 0.5f)); 
		
		// Tool 0 sits at the left edge and, like the tile buttons, has m_canSelect set. The
		// buttons differ only in their m_buttonID and m_buttonIndex pair.
		ButtonInfoScript cbtn = o.GetComponent<ButtonInfoScript>();
		cbtn.m_buttonID = "tool";
		cbtn.m_buttonIndex = 0;
		cbtn.m_canSelect = true;
		cbtn.m_image.GetComponent<Image>().sprite = btn;
		cbtn.m_image.GetComponent<RectTransform>().sizeDelta = new Vector2(cContentSize, cContentSize);
		
		//tool: playmode
		//
		o =  createButton(menuRoot, new Vector2(screenW-cSize-cTmp,cY), new Vector2(cSize, cSize), onButtonUP, onButtonDown);
		
		btn = new Sprite();
		btimg = (Texture2D) Resources.Load("UIIcon/UIButtonPlay");
		btn = Sprite.Create(btimg, new Rect(0f,0f, btimg.width, btimg.height), new Vector2(0.5f, 0.5f)); 
		
		// Tool 1 sits one gap in from the right edge, so with cSize 100 on an 1800 screen its x is
		// 1690.
		cbtn = o.GetComponent<ButtonInfoScript>();
		cbtn.m_buttonID = "tool";
		cbtn.m_buttonIndex = 1;
		cbtn.m_image.GetComponent<Image>().sprite = btn;
		cbtn.m_image.GetComponent<RectTransform>().sizeDelta = new Vector2(cContentSize, cContentSize);
		
		
		//tool: save
		//
		o =  createButton(menuRoot, new Vector2(screenW-cSize*2-cTmp*2, cY), new Vector2(cSize,cSize), onButtonUP, onButtonDown);
		
		btn = new Sprite();
		btimg = (Texture2D) Resources.Load("UIIcon/floppy");
		btn = Sprite.Create(btimg, new Rect(0f,0f, btimg.width, btimg.height), new Vector2(0.5f, 0.5f)); 
		
		// Save takes the slot to the left of tool 1, at 1800-200-20 = 1580 in the same example.
		cbtn = o.GetComponent<ButtonInfoScript>();
		cbtn.m_buttonID = "save";
		cbtn.m_buttonIndex = 0;
		cbtn.m_image.GetComponent<Image>().sprite = btn;
		cbtn.m_image.GetComponent<RectTransform>().sizeDelta = new Vector2(cContentSize, cContentSize);
		
		

		/////
		cX = cX + cSize*2;
		// Tile buttons start two button widths past the first x, at 210 in the example, and step
		// by cSize+cTmp = 110. A null prefab entry gets no button and takes no slot.
		for(int i=0; i<m_curResList.Count; i++){
			// m_curResList holds indices into m_resList. The index, not the loop position, becomes
			// m_buttonIndex and is compared with m_curResIndex.
			GameObject prefab = m_resList[m_curResList[i]];
			if(prefab!=null){
				o =  createButton(menuRoot, new Vector2(cX,cY), new Vector2(cSize, cSize), onButtonUP, onButtonDown);
				cbtn = o.GetComponent<ButtonInfoScript>();
				cbtn.m_buttonID = "tiled";
				cbtn.m_canSelect = true;
				
				// set img

				if(prefab.GetComponent<DrawableItemScript>().m_iconImage!=null){
					cbtn.m_image.GetComponent<Image>().sprite = prefab.GetComponent<DrawableItemScript>().m_iconImage;
				}
				else{
					SpriteRenderer prefab_ren = prefab.GetComponent<SpriteRenderer>();
					if(prefab_ren!=null){
						cbtn.m_image.GetComponent<Image>().sprite = prefab_ren.sprite;
					}
				}
				cbtn.m_image.GetComponent<RectTransform>().sizeDelta = new Vector2(cContentSize, cContentSize);
				
				//
				cbtn.m_buttonIndex = m_curResList[i];
				
				//hightlight
				if( m_curResIndex == m_curResList[i]){
					// The tile whose index equals m_curResIndex is darkened to mark the current
					// selection.
					o.GetComponent<Image>().color = new Color(0.3f,0.3f,0.3f);
				}
				
				cX = cX+ cTmp+ cSize;
			}// == null
		}

		////


		cX = cX+ cTmp*2;
		//tool: other , for futher use
		o =  createButton(menuRoot, new Vector2(cX,cY), new Vector2(cSize,cSize), onButtonUP, onButtonDown);

		btn = new Sprite();
		btimg = (Texture2D) Resources.Load("UIMoreIcon");
		btn = Sprite.Create(btimg, new Rect(0f,0f, btimg.width, btimg.height), new Vector2(0.5f, 0.5f)); 
		
		// Tool 2 follows the last tile after an extra gap of two cTmp, so its x depends on how
		// many tiles were drawn.
		cbtn = o.GetComponent<ButtonInfoScript>();
		cbtn.m_buttonID = "tool";
		cbtn.m_buttonIndex = 2;
		cbtn.m_image.GetComponent<Image>().sprite = btn;
		cbtn.m_image.GetComponent<RectTransform>().sizeDelta = new Vector2(cContentSize, cContentSize);

	}

	////////////////

	GameObject createButton( GameObject c_root, Vector2 c_pos, Vector2 c_size, 
	                        UnityAction<BaseEventData> c_upCallback, UnityAction<BaseEventData> c_downCallback ){
		
		// Instantiates the UIButton prefab under c_root, sets its anchored position and size in
		// the parent's pixel space, and wires pointer down and up to the given callbacks.
		GameObject prefab  = (GameObject) Resources.Load("UIButton");
				
		GameObject o =  GameObject.Instantiate(prefab);
		o.transform.parent = c_root.transform;
		
		RectTransform rt = o.GetComponent<RectTransform>();
		rt.anchoredPosition = c_pos; 
		rt.sizeDelta = c_size;
		
		//
		
		EventTrigger ctrigger = o.GetComponent<EventTrigger>();
		if(ctrigger==null){
			ctrigger = o.AddComponent<EventTrigger>();
		}
		
		// Assigning a new list discards any triggers the prefab carried, so a button gets only the
		// PointerDown and PointerUp entries added below.
		ctrigger.triggers = new List<EventTrigger.Entry>();
		//
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.PointerDown;
		entry.callback = new EventTrigger.TriggerEvent();
		UnityAction<BaseEventData> callback = c_downCallback; // onButtonDown;
		entry.callback.AddListener(callback);
		ctrigger.triggers.Add(entry);
		//
		entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.PointerUp;
		entry.callback = new EventTrigger.TriggerEvent();
		callback = c_upCallback; //onButtonUP;
		entry.callback.AddListener(callback);
		ctrigger.triggers.Add(entry);
		//
		entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.PointerEnter;
		entry.callback = new EventTrigger.TriggerEvent();
		//
		entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.PointerExit;
		entry.callback = new EventTrigger.TriggerEvent();
		
		return o;
	}

	//////////

	void showMenuBak(){
		// Builds the bar from SpriteRenderer objects in game units, parented to the main camera,
		// instead of UI elements. It returns at once when an object named mainMenu already exists,
		// so it builds the bar only once.
		GameObject menuRoot = GameObject.Find("mainMenu");
		if(menuRoot) return;


		// The gap is 16% of a button. pX and pY start at the centre of the first button, half a
		// button plus one gap in from screen x 0 and y 0.
		float CSize = getScreenWidthInGame() / 18;
		float CTmp = CSize * 0.16f;
		
		float pX = screenXtoGame(0) + CSize /2 + CTmp ;
		float pY = screenYtoGame(0)+ CSize /2 + CTmp ;


		//
		AutoFillRectScript afr = null;
		if(menuRoot == null){ 
			menuRoot = new GameObject();

			afr = menuRoot.AddComponent<AutoFillRectScript>();
			// The background is drawn by AutoFillRectScript. drawTo receives Screen.width and a
			// height converted from game units back to screen units.
			afr.m_tex = (Texture2D) Resources.Load("UIMainMenuBackground");
			afr.m_pixcelScale = 1f;
			afr.m_border = 13;

			menuRoot.name = "mainMenu";
			menuRoot.transform.parent = Camera.main.transform;
			menuRoot.transform.position  = new Vector3(0, 0, 0-5);//5mfar clip plane

		}
		else{
			afr = menuRoot.GetComponent<AutoFillRectScript>();
		}
		afr.drawTo(0,0, Screen.width, gameYtoScreen(CSize+CTmp*2) - gameYtoScreen(0) );


		// Buttons are grouped under an object named UIButton, which is reused if one with that
		// name is found anywhere in the scene.
		GameObject btnParent = GameObject.Find("UIButton");
		if(btnParent == null){
			btnParent = new GameObject();
			btnParent.name = "UIButton";
			btnParent.transform.parent  = menuRoot.transform;

		}





		//
		GameObject go = new GameObject();
		
		SpriteRenderer ren = go.AddComponent<SpriteRenderer>() ;
		Sprite sp = new Sprite();
		Texture2D img = (Texture2D) Resources.Load("buttonBackground");
		sp = Sprite.Create(img, new Rect(0f,0f, img.width, img.height), new Vector2(0.5f, 0.5f));
		ren.sprite =  sp;
		
		ButtonInfoScript bif =  go.AddComponent<ButtonInfoScript>();
		bif.m_buttonID = "tool";
		bif.m_buttonIndex = 0;
		
		// Dividing CSize by the sprite's bounds makes each background exactly CSize square in game
		// units, whatever the texture size. Icons use 0.6 of that size.
		go.transform.localScale = new Vector3(CSize/ren.bounds.size.x, CSize/ren.bounds.size.y ,1);
		go.transform.position =  new Vector3(pX, pY, 0-6);
		
		
		//
		go.transform.parent  = btnParent.transform;

        //
        GameObject icon =new GameObject();

        ren = icon.AddComponent<SpriteRenderer>();
        img = (Texture2D) Resources.Load("ButtonIconEraser");
        
        sp = new Sprite();
        sp = Sprite.Create(img, new Rect(0f,0f, img.width, img.height), new Vector2(0.5f, 0.5f));
        ren.sprite =  sp;
        
        icon.transform.localScale = new Vector3(CSize*0.6f/ren.bounds.size.x, CSize*0.6f/ren.bounds.size.y ,1);
        // Icons sit at z -6.18 and their backgrounds at -6, so the two sprites never share a
        // depth.
        icon.transform.position =  new Vector3(pX, pY, 0-6.18f);
        
        
        //
        icon.transform.parent  = go.transform;

		//tool: playmode
		pX = pX + CSize*2 + CTmp*2;

		// pX moved two buttons and two gaps before this point, but the play button uses its own
		// right-edge x. That step only sets where the first tile goes.
		go = new GameObject();
		
		ren = go.AddComponent<SpriteRenderer>() ;
		sp = new Sprite();
		img = (Texture2D) Resources.Load("buttonBackground");
		sp = Sprite.Create(img, new Rect(0f,0f, img.width, img.height), new Vector2(0.5f, 0.5f));
		ren.sprite =  sp;
		
		bif =  go.AddComponent<ButtonInfoScript>();
		bif.m_buttonID = "tool";
		bif.m_buttonIndex = 1;
		
		go.transform.localScale = new Vector3(CSize/ren.bounds.size.x, CSize/ren.bounds.size.y ,1);
		// Screen left plus game width, less one gap and half a button, centres this button one gap
		// from the right edge.
		go.transform.position =  new Vector3( getScreenWidthInGame() - CTmp - CSize + CSize/2 + screenXtoGame(0), pY, 0-6);
		
		//
		go.transform.parent  = btnParent.transform;

        //
        icon =new GameObject();
        
        ren = icon.AddComponent<SpriteRenderer>();
        img = (Texture2D) Resources.Load("ButtonIconPlay");
        
        sp = new Sprite();
        sp = Sprite.Create(img, new Rect(0f,0f, img.width, img.height), new Vector2(0.5f, 0.5f));
        ren.sprite =  sp;
        
        icon.transform.localScale = new Vector3(CSize*0.6f/ren.bounds.size.x, CSize*0.6f/ren.bounds.size.y ,1);
        icon.transform.position =  new Vector3(getScreenWidthInGame() - CTmp - CSize + CSize/2 + screenXtoGame(0), pY, 0-6.18f);
        
        
        //
        icon.transform.parent  = go.transform;
		
		
		//tool: other
		
		go = new GameObject();
		
		ren = go.AddComponent<SpriteRenderer>() ;
		sp = new Sprite();
		img = (Texture2D) Resources.Load("buttonBackground");
		sp = Sprite.Create(img, new Rect(0f,0f, img.width, img.height), new Vector2(0.5f, 0.5f));
		ren.sprite =  sp;
		
		bif =  go.AddComponent<ButtonInfoScript>();
		bif.m_buttonID = "tool";
		bif.m_buttonIndex = 2;
		
		go.transform.localScale = new Vector3(CSize/ren.bounds.size.x, CSize/ren.bounds.size.y ,1);
		// Tool 2 takes the slot left of tool 1, one button and one gap further in.
		go.transform.position =  new Vector3( getScreenWidthInGame() - CTmp*2 - CSize*2 + CSize/2 + screenXtoGame(0), pY, 0-6);
		
		//
		go.transform.parent  = btnParent.transform;

		//
		icon =new GameObject();
		
		ren = icon.AddComponent<SpriteRenderer>();
		img = (Texture2D) Resources.Load("ButtonIconPlay");
		
		sp = new Sprite();
		sp = Sprite.Create(img, new Rect(0f,0f, img.width, img.height), new Vector2(0.5f, 0.5f));
		ren.sprite =  sp;
		
		icon.transform.localScale = new Vector3(CSize*0.6f/ren.bounds.size.x, CSize*0.6f/ren.bounds.size.y ,1);
		icon.transform.position =  new Vector3(getScreenWidthInGame() - CTmp*2 - CSize*2 + CSize/2 + screenXtoGame(0), pY, 0-6.18f);
		
		
		//
		icon.transform.parent  = go.transform;
		
		
		//
		for(int i=0; i<m_curResList.Count; i++){
			
			GameObject prefab = m_resList[m_curResList[i]];
			if(prefab!=null){
				go = new GameObject();
				
				ren = go.AddComponent<SpriteRenderer>() ;
				sp = new Sprite();
				img = (Texture2D) Resources.Load("buttonBackground");
				sp = Sprite.Create(img, new Rect(0f,0f, img.width, img.height), new Vector2(0.5f, 0.5f));
				ren.sprite =  sp;
				
				bif =  go.AddComponent<ButtonInfoScript>();
				bif.m_buttonID = "tiled";
				bif.m_buttonIndex = m_curResList[i];
				
				go.transform.localScale = new Vector3(CSize/ren.bounds.size.x, CSize/ren.bounds.size.y ,1);
				go.transform.position =  new Vector3(pX, pY, 0-6);
				
				
				//
				go.transform.parent  = btnParent.transform;

				//create icon image
				icon = new GameObject();

				ren = icon.AddComponent<SpriteRenderer>();
				if(prefab.GetComponent<DrawableItemScript>().m_iconImage!=null){
					ren.sprite = prefab.GetComponent<DrawableItemScript>().m_iconImage;
				}
				else{
					SpriteRenderer prefab_ren = prefab.GetComponent<SpriteRenderer>();
					if(prefab_ren!=null){
						ren.sprite = prefab_ren.sprite;
					}
				}

				
				icon.transform.localScale = new Vector3(CSize*0.6f/ren.bounds.size.x, CSize*0.6f/ren.bounds.size.y ,1);
				icon.transform.position =  new Vector3(pX, pY, 0-6.18f);
				
				
				//
				icon.transform.parent  = go.transform;

				//
				pX = pX + CSize + CTmp;
			}// == null
		}






	}


	////////


	//////////
	public void onPushMsg(string c_msg, string c_userid){
		// Sends c_msg as a LeanCloud push to installations whose mobileUser equals c_userid. The
		// send is not awaited, and the continuation only logs success or the exception message.
		var t = new AVPush {
			Alert = c_msg,
			Query = AVInstallation.Query.WhereEqualTo ("mobileUser", c_userid) // query to installation
		}.SendAsync ();
		t.ContinueWith ((t1) => {
			if (!t1.IsFaulted) {
				Debug.Log("pushed");
			}
			else{
				Debug.Log("push error: "+t1.Exception.Message.ToString());
			}
		});
	}
	//

	public void onButtonSystemMenus(){
		
		GameObject go = GameObject.Find("UIEditModeMask");
		
		CameraConMainScript ccons = Camera.main.GetComponent<CameraConMainScript>();
		// Shows m_editModeSysMenuUI through the camera's CameraConMainScript, passing the
		// UIEditModeMask object looked up by name.
		ccons.showThisUI(m_editModeSysMenuUI , go);
	}
	//

	public void onButtonSeachBack(){
		// Time.timeScale persists across scene loads, so it is reset to 1 before the title scene
		// loads in case play was paused or slowed.
		Time.timeScale = 1;
		Application.LoadLevel("TilteScene");
	}

	public void onButtonSeachPlay(){
		if(m_infoObj != null ){
			// Adds one try to the map's info record. SaveAsync is not awaited, so play starts
			// whether or not the save succeeds.
			m_infoObj["trycount"] = m_infoObj.Get<int>("trycount")+1;
			m_infoObj.SaveAsync();
		}
		gotoGameMode();

		//fetch user
		m_userObjGeted =false;

		// m_userObjGeted is cleared before the lookup and set only when a user whose playername
		// equals m_userid is found. Only the first match is kept, and a failed query leaves the
		// flag false.
		AVUser.Query
			.WhereEqualTo("playername", m_userid)
			.FindAsync().ContinueWith(t =>{
				if(!t.IsFaulted){
				foreach(var user in t.Result){
					m_userObj = user;

					m_userObjGeted = true;
					Debug.Log("user info geted");

					break;
					}
				}
			});
			//fetch user end
	      
		  //
		  sendMsgToThisPlayer(GDataClassScript.Instance.m_username + " has entered your dungeon", false);
	}
	


	private IEnumerator DoLoad(WWW www, string filePath, bool web){
		yield return www;
		if(www.error == null){
			//try write to file
			if(web){
				Debug.Log("SAVING DOWNLOAD  " + www.url + " to " + filePath);
				File.WriteAllBytes(filePath, www.bytes);
				Debug.Log("SAVING DONE  " + www.url + " to " + filePath);
			}else{
				Debug.Log("SUCCESS CACHE LOAD OF " + www.url);
			}	
		}else{
			if(!web){
				// A failed cache load deletes the file at filePath, while a failed web download
				// leaves any file there untouched.
				File.Delete(filePath);
			}
			Debug.Log("WWW ERROR " + www.error );
		}
		onFileDownloaded(filePath);
	}

	/// <summary>
	/// Decompresses the file at c_filePath into download.xml in the temporary cache folder, loads
	/// that map, switches to search mode, then fades the mask, hides the wait icon and slides the
	/// button bar back in.
	/// </summary>
	private void onFileDownloaded(string c_filePath){
		//decompress
		
		DecompressFileLZMA(
			c_filePath ,
			Application.temporaryCachePath+"/download.xml"
			);
		
		// loadFormPath returns 1 on success. Any other value shows a read error, but the search UI
		// is still restored below. The file's own map id was saved before its Maps row existed, so
		// the id searchMap took from the row is kept.
		string mapid = m_mapid;
		if(loadFormPath( Application.temporaryCachePath+"/download.xml")==1){
			//ok
		}
		else{
			GDataClassScript.Instance.showNote("Read error");
		}
		m_mapid = mapid;


		//"PlayMode"
		gotoSearchMode();

		if(m_searchMask){
			// The mask's show behaviour is replaced by a hide behaviour with destination 0.5 now
			// that loading is over.
			Destroy(m_searchMask.GetComponent<AutoShowForUI>());
			AutoHideUIScript ahs = m_searchMask.AddComponent<AutoHideUIScript>();
			ahs.m_dest = 0.5f;
		}
		if(m_searchWaitIcon){
			m_searchWaitIcon.SetActive(false);
		}

		
		//
		GameObject btnbar = GameObject.Find("SearchButtonBar");
		if(btnbar){
			// A fresh MoveToScriptForUI restarts the slide toward (0,0).
			Destroy( btnbar.GetComponent<MoveToScriptForUI>());
			MoveToScriptForUI mui = btnbar.AddComponent<MoveToScriptForUI>();
			 
			float screenW = Screen.width;
			
			float CS = screenW / 60;
			// Screen.height/7 is integer division. On a 1920x1080 screen, CS is 32 and CT is
			// 154*0.5 = 77, so the bar is 1920x154 and each button is 385x77 with size 38 text.
			// The two info lines are 960x154 each, placed 385 and 539 down.
			float CT = Screen.height / 7 * 0.5f ;
			
			btnbar.GetComponent<RectTransform>().sizeDelta =new Vector2(Screen.width, Screen.height/7);
			
			mui.m_dest = new Vector2(0,0);
			
			//
			
			//
			GameObject go = GameObject.Find("BackButton");
			if(go){
				RectTransform rt = go.GetComponent<RectTransform>();
				if(rt){
					rt.sizeDelta = new Vector2(CT*5, CT);
					// Back is moved right by CS and Next left by CS, while Play keeps no offset.
					rt.anchoredPosition = new Vector2(0+CS,0);
				}
				go.GetComponentInChildren<Text>().fontSize = (int)(CT*0.5f);
			}
			
			//
			go = GameObject.Find("NextButton");
			if(go){
				RectTransform rt = go.GetComponent<RectTransform>();
				if(rt){
					rt.sizeDelta = new Vector2(CT*5, CT);
					rt.anchoredPosition = new Vector2(0-CS,0);
				}
				go.GetComponentInChildren<Text>().fontSize = (int)(CT*0.5f);
			}
			//
			go = GameObject.Find("PlayButton");
			if(go){
				RectTransform rt = go.GetComponent<RectTransform>();
				if(rt){
					rt.sizeDelta = new Vector2(CT*5, CT);
					rt.anchoredPosition = new Vector2(0,0);
				}
				go.GetComponentInChildren<Text>().fontSize = (int)(CT*0.5f);
			}

			go = GameObject.Find("SearchInfoTextUser");
			if(go){
				RectTransform rt = go.GetComponent<RectTransform>();
				if(rt){
					rt.sizeDelta = new Vector2(screenW/2, CT*2);
					rt.anchoredPosition = new Vector2(0, 0-CT*5);
				}
				// The player name and coin count come from the username and coinscount fields of
				// m_avobj.
				go.GetComponentInChildren<Text>().text = "Player: "+m_avobj.Get<string>("username");
				go.GetComponentInChildren<Text>().fontSize = (int)(rt.sizeDelta.y*0.5f);
			}

			go = GameObject.Find("SearchInfoTextA");
			if(go){
				RectTransform rt = go.GetComponent<RectTransform>();
				if(rt){
					rt.sizeDelta = new Vector2(screenW/2, CT*2);
					rt.anchoredPosition = new Vector2(0, 0-CT*7);
				}
				go.GetComponentInChildren<Text>().text = "Coins: "+m_avobj.Get<int>("coinscount").ToString();
				go.GetComponentInChildren<Text>().fontSize = (int)(rt.sizeDelta.y*0.3f);
			}
			
		}
	}



	/// <summary>
	/// Static coroutine that fetches a fixed text file and only logs its contents.
	/// </summary>
	private static IEnumerator DoDownload (){
		Debug.Log ("abc");
		
		WWW www = new WWW ("http://files.example/download.txt");
		yield return www;
		Debug.Log ("abc"+www.text);
	}	

}
