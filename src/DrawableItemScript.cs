/*
 * Drives one placed item in a tile-map editor. It keeps the item's settings, picks which cell of
 * its sprite sheet to show from neighbour IDs read through AutoMapShowScript, and builds a tools
 * menu whose buttons cycle rotation, direction, timer mode and speed, writing each new value back
 * through configSet. Tile choice flows from setTiledByArray to a per-format helper, then to
 * setTiled and getTiled, which cut an m_width by m_height rect from m_tex, so those three fields
 * must be set first (loadFromTiledImage sets all three). A second path reads and writes a pixel
 * animation as XML under the temporary cache path; in edit mode it paints clicked pixels into
 * frame 0 and saves again. Camera helpers convert between screen pixels and world units of the
 * orthographic main camera.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class DrawableItemScript : MonoBehaviour {
	/// <summary>
	/// Animation frames stored by their XML index attribute; loadFormPath fills them, frame 0 is
	/// the one shown and painted, and saveToPath writes them back.
	/// </summary>
	Texture2D[] m_standAni;
	/// <summary>
	/// Number of frames saveToPath walks; loadFormPath overwrites it with the count of image
	/// elements it finds.
	/// </summary>
	int m_standAniCount = 4;
	float pixcelScale = 8;

	public string m_lid = string.Empty;
	public string m_resTheme = "default";
	public string m_resSceneIndex = string.Empty;

	public string m_mat = string.Empty;
	public string m_resType = string.Empty;
	public int m_layer = 3;
	/// <summary>
	/// Size in pixels of one sprite-sheet cell; getTiled multiplies cell coordinates by these to
	/// find the source rect.
	/// </summary>
	public int m_width;
	public int m_height;
	public Texture2D m_tex;

	public AutoMapShowScript m_map;
	/// <summary>
	/// Layer and grid cell this item occupies in m_map; configSet calls and OnBecameInvisible use
	/// this address to reach the item's slot.
	/// </summary>
	public int m_atLayer;
	public int m_atX;
	public int m_atY;
	public int m_sceneMode = 0;

	/// <summary>
	/// Turns on pixel painting in Update and the fit-to-screen placement in loadFormPath.
	/// </summary>
	public bool editMode = false;
	public string m_type;		//自定义类型
	/// <summary>
	/// Selects the tile layout in setTiledByArray ("1x1", "s", "3x2", "1x3", "3x1", anything else
	/// uses the large table); in loadFromTiledImage "5x5" shifts the source rect by 16 pixels on
	/// both axes.
	/// </summary>
	public string m_texType = string.Empty;
	public Sprite m_iconImage;

	/// <summary>
	/// Fixed cell shown by the "s" layout when no m_tmTiled piece is spawned.
	/// </summary>
	public int m_tiledX;
	public int m_tiledY;

	public int m_physics = 0;
	public int m_holdLeft = 0;
	public int m_holdBottom = 0;
	public int m_holdTop = 0;
	public int m_holdRight = 0;

	/// <summary>
	/// 水平对齐
	/// 1为中心
	/// </summary>
	public int m_hAlign = 0;
	/// <summary>
	/// 垂直对齐
	/// 1为中心
	/// </summary>
	public int m_vAlign = 0;

	public bool m_replaceMode;
	public bool m_replaceSameTypeMode;

	/// <summary>
	/// Only the value 1 adds the rotate button in showMenus.
	/// </summary>
	public int m_canRotate = 0;

	public int m_autoRotate = 0;

	/// <summary>
	/// 自由画笔大小
	/// </summary>
	public int m_canUsePenSize = 0;

	/// <summary>
	/// 0不可以调整方向
	/// 1方向0和1
	/// 2方向0和1，且画出来时动态调整
	/// </summary>
	public int m_canChangeDirection = 0;

	/// <summary>
	/// 0为上
	/// 1为左
	/// 2为下
	/// 3为右
	/// </summary>
	public int m_direction;

	/// <summary>
	/// 定时
	/// </summary>
	public int m_canTimer = 0;

	/// <summary>
	/// 定时类型
	/// </summary>
	public int m_timerMode = 0;

	/// <summary>
	/// 定速
	/// </summary>
	public int m_canSpeedScale = 0;

	/// <summary>
	/// 定速
	/// </summary>
	public float m_speedScale = 1;

	/// <summary>
	/// 价格
	/// </summary>
	public float m_price;

	/// <summary>
	/// Renderer the "s" layout hides or shows; Start fills it from this object when it is left
	/// unassigned.
	/// </summary>
	public SpriteRenderer m_sr;
	public SpriteRenderer m_bottomSr;

	/// <summary>
	/// 方向噂
	/// </summary>
	public GameObject m_noteObj;
	/// <summary>
	/// 地图拆小
	/// </summary>
	public GameObject m_tmTiled;

	//添加在地图上的位置信息
	public Vector3 m_posAddr = new Vector3();

	public string m_note = string.Empty;

	// Use this for initialization
	void Start () {
		// Falls back to this object's own renderer, then points m_bottomSr at the same renderer.
		if(m_sr == null){
			m_sr = this.gameObject.GetComponent<SpriteRenderer>();
		}
		m_bottomSr = m_sr;

		// Only an icon that is already assigned gets replaced by the renderer's current sprite; an
		// unset icon stays null, and updateNoteObj then uses the renderer's sprite instead.
		if(m_iconImage && m_sr)
		{
			m_iconImage = m_sr.sprite;
		}
	}
	
	/// <summary>
	/// Instantiates the "UIButton" resource under c_root, places it by anchored position and size,
	/// and wires c_downCallback to PointerDown and c_upCallback to PointerUp; showMenus passes
	/// onButtonUP and onButtonDown in that order to match.
	/// </summary>
	GameObject createButton(GameObject c_root, Vector2 c_pos, Vector2 c_size, UnityEngine.Events.UnityAction<BaseEventData> c_upCallback, UnityEngine.Events.UnityAction<BaseEventData> c_downCallback)
	{
		GameObject cc = (GameObject)Resources.Load("UIButton");
		cc = Instantiate(cc);
		cc.transform.parent = c_root.transform;

		RectTransform rt = cc.GetComponent<RectTransform>();
		rt.anchoredPosition = c_pos;
		rt.sizeDelta = c_size;

		EventTrigger eventTrigger = cc.GetComponent<EventTrigger>();
		if(eventTrigger == null){
			eventTrigger = cc.AddComponent<EventTrigger>();
		}
		// Assigning a new list drops any trigger entries the prefab already carried, so only the
		// two entries added below are registered.
		eventTrigger.triggers = new List<EventTrigger.Entry>();

		EventTrigger.Entry pointerDown = new EventTrigger.Entry();
		pointerDown.eventID = EventTriggerType.PointerDown;
		pointerDown.callback = new EventTrigger.TriggerEvent();
		pointerDown.callback.AddListener (c_downCallback);
		eventTrigger.triggers.Add(pointerDown);

		EventTrigger.Entry pETry = new EventTrigger.Entry();
		pETry.eventID = EventTriggerType.PointerUp;
		pETry.callback = new EventTrigger.TriggerEvent ();       
		pETry.callback.AddListener (c_upCallback);        
		eventTrigger.triggers.Add (pETry);

		pETry = new EventTrigger.Entry();
		pETry.eventID = EventTriggerType.PointerEnter;
		pETry.callback = new EventTrigger.TriggerEvent();
		pETry = new EventTrigger.Entry();
		pETry.eventID = EventTriggerType.PointerExit;
		pETry.callback = new EventTrigger.TriggerEvent();

		return cc;
	}

	/// <summary>
	/// Reads the ButtonInfoScript on the event's selected object and acts on its m_buttonID; every
	/// press first sets the editor's m_resTimer to 10, even when the object carries no button info.
	/// </summary>
	public void onButtonDown(BaseEventData arg0)
	{
		GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().m_resTimer = 10;
		GameObject go = arg0.selectedObject;
		if(go)
		{
			ButtonInfoScript bi = go.GetComponent<ButtonInfoScript>();
			if(bi)
			{
				if(bi.m_buttonID == "angle")
				{
					// Each press adds 90 degrees; localEulerAngles reports the result in the 0–360
					// range, so the stored angle goes 90, 180, 270, 0 in turn.
					this.gameObject.transform.Rotate(new Vector3(0,0,90));
					m_map.configSet(m_atLayer, m_atX, m_atY, "angle", this.gameObject.transform.localEulerAngles.z.ToString());
				}

				if(bi.m_buttonID == "direction")
				{
					// Modes 2 and 3 toggle between directions 0 and 1; any other mode cycles 0 to
					// 3. For example, direction 3 in mode 1 becomes 4 and wraps to 0.
					if(m_canChangeDirection == 2)
					{
						m_direction++;
						if(m_direction > 1)
						{
							m_direction = 0;
						}
					} 
					else if(m_canChangeDirection == 3)
					{
						m_direction++;
						if(m_direction > 1)
						{
							m_direction = 0;
						}
					}
					else
					{
						m_direction++;
						if(m_direction > 3)
						{
							m_direction = 0;
						}
					}
					m_map.configSet(m_atLayer, m_atX, m_atY, "direction", m_direction.ToString());
					// Tells any component on this object to refresh through updateItemInfo without
					// requiring a receiver, then rebuilds the arrow so it matches the new
					// direction.
					this.gameObject.SendMessage("updateItemInfo", SendMessageOptions.DontRequireReceiver);
					updateNoteObj();
				}

				if(bi.m_buttonID == "timer")
				{
					// Cycles 0 to 6 and wraps to 0, showing the matching message for each step.
					m_timerMode++;
					if(m_timerMode > 6)
					{
						m_timerMode = 0;
					}

					if(m_timerMode==0)
					{
						GDataClassScript.Instance.showNote("Has been set to normal mode");
					}
					if(m_timerMode==1)
					{
						GDataClassScript.Instance.showNote("Has been set to single mode");
					}
					if(m_timerMode==2)
					{
						GDataClassScript.Instance.showNote("Has been set to dual mode");
					}
					if(m_timerMode==3)
					{
						GDataClassScript.Instance.showNote("Has been set to timing 1");
					}
					if(m_timerMode==4)
					{
						GDataClassScript.Instance.showNote("Has been set to timing 2");
					}
					if(m_timerMode==5)
					{
						GDataClassScript.Instance.showNote("Has been set to timing 3");
					}
					if(m_timerMode==6)
					{
						GDataClassScript.Instance.showNote("Has been set to timing 4");
					}
					m_map.configSet(m_atLayer, m_atX, m_atY, "timerMode", m_timerMode.ToString());
				}

				if(bi.m_buttonID == "speed")
				{
					// Steps of 0.5 wrap past 3. Starting from the default 1, presses give 1.5, 2,
					// 2.5, 3 and then 0.5, because 3.5 is over the limit.
					m_speedScale+=0.5f;
					if(m_speedScale > 3)
					{
						m_speedScale = 0.5f;
					}
					GDataClassScript.Instance.showNote("Set speed scaling to: "+m_speedScale.ToString());

					m_map.configSet(m_atLayer, m_atX, m_atY, "speedScale", m_speedScale.ToString());
				}
			}
		}
	}

	public void onButtonUP(BaseEventData arg0)
	{
	}

	/// <summary>
	/// Rebuilds the markers from scratch: it removes the old one, adds an arrow when the direction
	/// can change, and adds a faded copy of the item when a timer is allowed. DestroyImmediate
	/// removes the old marker before the new one is created in the same frame.
	/// </summary>
	public void updateNoteObj()
	{
		if(m_noteObj)
		{
			DestroyImmediate(m_noteObj);
			m_noteObj = null;
		}

		if(m_canChangeDirection != 0)
		{
			// Arrow angles by mode. Mode 2 maps direction 0 to 180 and 1 to 0. Mode 3 maps 0 to 90
			// and 1 to 270. Any other mode maps 0, 1, 2 and 3 to 180, 90, 0 and 270. Each angle is
			// added to the prefab's own starting rotation.
			GameObject cc = (GameObject)Resources.Load("NoteArrow");
			cc = Instantiate(cc);
			m_noteObj = cc;
			cc.transform.position = this.gameObject.transform.position;
			// Parenting after the world position is set keeps the arrow centred on the item,
			// because assigning the parent preserves world position; it then moves with the item.
			cc.transform.parent = this.gameObject.transform;

			if(m_canChangeDirection == 2)
			{
				//左右
				if(m_direction == 0)
				{
					cc.transform.Rotate(new Vector3(0,0,180));
				}
				if(m_direction == 1)
				{
					cc.transform.Rotate(new Vector3(0,0,0));
				}
			}
			else if(m_canChangeDirection == 3)
			{
				//上下
				if(m_direction == 0)
				{
					cc.transform.Rotate(new Vector3(0,0,90));
				}
				if(m_direction == 1)
				{
					cc.transform.Rotate(new Vector3(0,0,270));
				}
			}
			else
			{
				//左上右下
				if(m_direction == 0)
				{
					cc.transform.Rotate(new Vector3(0,0,180));
				}
				if(m_direction == 1)
				{
					cc.transform.Rotate(new Vector3(0,0,90));
				}
				if(m_direction == 2)
				{
					cc.transform.Rotate(new Vector3(0,0,0));
				}
				if(m_direction == 3)
				{
					cc.transform.Rotate(new Vector3(0,0,270));
				}
			}
		}

		if(m_canTimer != 0)
		{
			// The timer marker is a new object showing the item's icon, or the renderer's sprite
			// when there is no icon.
			GameObject cc = new GameObject();
			SpriteRenderer csr = cc.AddComponent<SpriteRenderer>();
			csr.sprite = m_iconImage;
			if(csr.sprite == null && this.gameObject.GetComponent<SpriteRenderer>())
			{
				csr.sprite = this.gameObject.GetComponent<SpriteRenderer>().sprite;
			}
			// Reading material gives this renderer its own material instance, so the 0.3 alpha
			// fades only this marker.
			csr.material.color = new Color(1,1,1,0.3f);
			// An arrow marker made above stays in m_noteObj and holds this marker as its child, so
			// one destroy removes both.
			Transform holder = m_noteObj ? m_noteObj.transform : this.gameObject.transform;
			if(m_noteObj == null)
			{
				m_noteObj = cc;
			}
			// Scale and position are set while the marker has no parent and are kept in world
			// space when it is parented; rotation is copied afterwards in world space.
			cc.transform.localScale = this.gameObject.transform.localScale;
			cc.transform.position = this.gameObject.transform.position;
			cc.transform.parent = holder;
			cc.transform.rotation = this.gameObject.transform.rotation;
		}
	}

	/// <summary>
	/// Removes the marker tree without rebuilding it.
	/// </summary>
	public void clearNoteObj()
	{
		if(m_noteObj)
		{
			DestroyImmediate(m_noteObj);
			m_noteObj = null;
		}
	}

	/// <summary>
	/// Rebuilds the shared tools menu for this item: it clears the old buttons, stacks one button
	/// downward for each feature this item allows, and sizes the panel to fit. It returns early
	/// when the editor has no menu object.
	/// </summary>
	public void showMenus()
	{
		GameObject co = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().m_objToolsMenu;
		if(co == null)
		{
			return;
		}

		// GetComponentsInChildren includes the menu itself, so it is skipped. Destroy is deferred
		// to the end of the frame, so the old buttons still exist while the new ones are added.
		RectTransform[] rs = co.GetComponentsInChildren<RectTransform>();
		foreach(RectTransform cc in rs)
		{
			GameObject go = cc.gameObject;
			if(go && go != co)
			{
				Destroy(go);
			}
		}

		// Screen.width/18 is integer division done before the float conversion; a 1000-pixel
		// screen gives 55, not 55.6.
		float preSize = Screen.width/18;

		float px = 10;
		float py = 10;

		// Buttons start 10 pixels in from the top-left, and each added button moves the next one
		// down by preSize plus px.
		float bx = px;
		float by = 0 - py;

		// Icon size inside each button, 70% of the button's side.
		float w = preSize*0.7f;

		int objMenusNum = 0;
		RectTransform rt = co.GetComponent<RectTransform>();
		if(m_canRotate == 1)
		{
			objMenusNum++;

			// Interim panel size; the final size is set after all buttons are placed.
			rt.sizeDelta = new Vector2(preSize + px*2+5,300);
			GameObject b = createButton(co, new Vector2(bx,by), new Vector2(preSize,preSize), onButtonUP, onButtonDown);
			Sprite sr = new Sprite();
			Texture2D tex = (Texture2D)Resources.Load("UIIcon/UIButtonRotate");
			sr = Sprite.Create(tex, new Rect(0,0,tex.width,tex.height), new Vector2(0.5f, 0.5f));
			ButtonInfoScript binfo = b.GetComponent<ButtonInfoScript>();
			binfo.m_buttonID = "angle";
			binfo.m_buttonIndex = 0;
			binfo.m_canSelect = true;
			binfo.m_image.GetComponent<Image>().sprite = sr;
			binfo.m_image.GetComponent<RectTransform>().sizeDelta = new Vector2(w,w);

			by-=preSize+px;
		}

		if(m_canChangeDirection != 0)
		{
			objMenusNum++;

			rt.sizeDelta = new Vector2(preSize + px*2+5,300);
			GameObject b = createButton(co, new Vector2(bx,by), new Vector2(preSize,preSize), onButtonUP, onButtonDown);
			Sprite sr = new Sprite();
			// The direction button uses the same icon as the rotate button.
			Texture2D tex = (Texture2D)Resources.Load("UIIcon/UIButtonRotate");
			sr = Sprite.Create(tex, new Rect(0,0,tex.width,tex.height), new Vector2(0.5f, 0.5f));
			ButtonInfoScript binfo = b.GetComponent<ButtonInfoScript>();
			binfo.m_buttonID = "direction";
			binfo.m_buttonIndex = 0;
			binfo.m_canSelect = true;
			binfo.m_image.GetComponent<Image>().sprite = sr;
			binfo.m_image.GetComponent<RectTransform>().sizeDelta = new Vector2(w,w);

			by-=preSize+px;
		}

		if(m_canTimer != 0)
		{
			objMenusNum++;

			rt.sizeDelta = new Vector2(preSize + px*2+5,300);
			GameObject b = createButton(co, new Vector2(bx,by), new Vector2(preSize,preSize), onButtonUP, onButtonDown);
			Sprite sr = new Sprite();
			Texture2D tex = (Texture2D)Resources.Load("UIIcon/UIButtonTimer");
			sr = Sprite.Create(tex, new Rect(0,0,tex.width,tex.height), new Vector2(0.5f, 0.5f));
			ButtonInfoScript binfo = b.GetComponent<ButtonInfoScript>();
			binfo.m_buttonID = "timer";
			binfo.m_buttonIndex = 0;
			binfo.m_canSelect = true;
			binfo.m_image.GetComponent<Image>().sprite = sr;
			binfo.m_image.GetComponent<RectTransform>().sizeDelta = new Vector2(w,w);

			by-=preSize+px;
		}

		if(m_canSpeedScale != 0)
		{
			objMenusNum++;

			rt.sizeDelta = new Vector2(preSize + px*2+5,300);
			GameObject b = createButton(co, new Vector2(bx,by), new Vector2(preSize,preSize), onButtonUP, onButtonDown);
			Sprite sr = new Sprite();
			Texture2D tex = (Texture2D)Resources.Load("UIIcon/UIButtonSpeed");
			sr = Sprite.Create(tex, new Rect(0,0,tex.width,tex.height), new Vector2(0.5f, 0.5f));
			ButtonInfoScript binfo = b.GetComponent<ButtonInfoScript>();
			binfo.m_buttonID = "speed";
			binfo.m_buttonIndex = 0;
			binfo.m_canSelect = true;
			binfo.m_image.GetComponent<Image>().sprite = sr;
			binfo.m_image.GetComponent<RectTransform>().sizeDelta = new Vector2(w,w);

			by-=preSize+px;
		}

		// Final height is the distance walked down plus the bottom margin. With preSize 55 and two
		// buttons, by reaches -10-65-65 = -140, so the panel is 80 by 150; with no buttons the
		// panel collapses to zero.
		if(objMenusNum <= 0)
		{
			rt.sizeDelta = new Vector2(0,0);
		}
		else
		{
			rt.sizeDelta = new Vector2(preSize + px*2+5,by*-1+py);
		}
	}
	
	// Update is called once per frame
	void Update () {

		// A left click in edit mode turns the mouse position into a pixel index of frame 0. Both
		// axes divide by Screen.width/16, so cells are square; on a 1600-wide screen a click at
		// (250,130) paints pixel (2,1) blue, and the frame is then saved to "/a.xml".
		if(Input.GetMouseButtonDown(0) && editMode)
		{
			int px = (int)Input.mousePosition.x;
			px = px/(Screen.width/16);
			int py = (int)Input.mousePosition.y;
			py = py/(Screen.width/16);

			m_standAni[0].SetPixel(px,py,new Color(0,0,1));
			m_standAni[0].Apply();
			
			Debug.Log("x: "+px);

			saveToPath("/a.xml");
		}
	}

	public virtual void OnBecameVisible()
	{
	}

	
	/// <summary>
	/// A ground item that leaves every camera's view frees its slot in the map, clearing the object
	/// and config entries and marking the slot usable again, and then destroys itself. Other tags,
	/// or an item with no map, are left alone.
	/// </summary>
	public virtual void OnBecameInvisible()
	{
		if(this.gameObject.tag == "ground" && m_map)
		{
			m_map.m_layerObjs[m_atLayer,m_atX,m_atY] = null;
			m_map.m_layerConfig[m_atLayer,m_atX,m_atY] = null;
			m_map.m_layerUseArray[m_atLayer,m_atX,m_atY] = true;

			GameObject.Destroy(this.gameObject);
		}
	}

	//加载一张小图，以加载一个一体式小图
	public int loadFromTiledImage(string c_res, string c_type, int c_size)
	{
		// Sets a square cell of c_size, loads the texture from Resources and shows its first cell,
		// adding a renderer if needed. It returns 1 whether or not the texture was found; a
		// missing texture leaves the renderer untouched.
		int result = 1;
		m_width = c_size;
		m_height = c_size;
		m_texType = c_type;
		m_tex = (Texture2D)Resources.Load(c_res);
		if(m_tex)
		{
			SpriteRenderer sr = this.gameObject.GetComponent<SpriteRenderer>();
			if(sr == null){
				sr = this.gameObject.AddComponent<SpriteRenderer>();
			}

			Sprite tsr = new Sprite();
			if(m_texType == "5x5")
			{
				tsr = Sprite.Create(m_tex, new Rect(16,16,c_size,c_size), new Vector2(0.5f, 0.5f));
			}
			else{
				tsr = Sprite.Create(m_tex, new Rect(0,0,c_size,c_size), new Vector2(0.5f, 0.5f));
			}
			sr.sprite = tsr;
		}

		return result;
	}


	//加载一张大图，取其中一个区域设置为小图样格式
	public Sprite getTiled(int c_x, int c_y)
	{
		// Cuts cell (c_x,c_y) from m_tex with a centred pivot; texture coordinates start
		// bottom-left, so with 32-pixel cells cell (2,1) is the rect at (64,32) sized 32 by 32.
		Sprite sr = new Sprite();
		sr = Sprite.Create(m_tex, new Rect(m_width*c_x,m_height*c_y,m_width,m_height), new Vector2(0.5f, 0.5f));
		return sr;
	}

	/// <summary>
	/// Shows a cell on this object's renderer, adding one if none exists.
	/// </summary>
	void setTiled(int c_x, int c_y)
	{
		SpriteRenderer sr = this.gameObject.GetComponent<SpriteRenderer>();
		if(sr == null){
			sr = this.gameObject.AddComponent<SpriteRenderer>();
		}
		sr.sprite = getTiled(c_x, c_y);
	}

	/// <summary>
	/// Maps position codes 0 to 13 to a cell plus mirroring. Flips multiply the current scale by
	/// -1, so applying a flipping code twice undoes the flip; codes outside 0 to 13 change nothing.
	/// </summary>
	public void setTiledByPos(int c_pos)
	{
		if(c_pos==0)
		{
			setTiled(0,0);
		}
		if(c_pos == 1)
		{
			setTiled(1,1);
		}
		if(c_pos == 2)
		{
			setTiled(2,1);
		}
		if(c_pos == 3)
		{
			setTiled(1,1);
			Vector3 cs = this.gameObject.transform.localScale;
			cs.x *=-1;
			this.gameObject.transform.localScale = cs;
		}
		if(c_pos == 4)
		{
			setTiled(1,0);
		}
		if(c_pos == 5)
		{
			setTiled(2,0);
		}
		if(c_pos == 6)
		{
			setTiled(1,0);
			Vector3 cs = this.gameObject.transform.localScale;
			cs.x *=-1;
			this.gameObject.transform.localScale = cs;
		}
		if(c_pos == 7)
		{
			setTiled(1,1);
			Vector3 cs = this.gameObject.transform.localScale;
			cs.y *=-1;
			this.gameObject.transform.localScale = cs;
		}
		if(c_pos == 8)
		{
			setTiled(2,1);
			Vector3 cs = this.gameObject.transform.localScale;
			cs.y *=-1;
			this.gameObject.transform.localScale = cs;
		}
		if(c_pos == 9)
		{
			setTiled(1,1);
			Vector3 cs = this.gameObject.transform.localScale;
			cs.x *=-1;
			cs.y *=-1;
			this.gameObject.transform.localScale = cs;
		}

		if(c_pos == 10)
		{
			setTiled(0,2);
		}
		if(c_pos == 11)
		{
			setTiled(0,2);
			Vector3 cs = this.gameObject.transform.localScale;
			cs.x *=-1;
			this.gameObject.transform.localScale = cs;
		}
		if(c_pos == 12)
		{
			setTiled(0,2);
			Vector3 cs = this.gameObject.transform.localScale;
			cs.x *=-1;
			cs.y *=-1;
			this.gameObject.transform.localScale = cs;
		}
		if(c_pos == 13)
		{
			setTiled(0,2);
			Vector3 cs = this.gameObject.transform.localScale;
			cs.y *=-1;
			this.gameObject.transform.localScale = cs;
		}
	}

	/// <summary>
	/// Chooses from a 3-column, 2-row sheet using only the left (p3) and right (p4) neighbour IDs:
	/// both matching gives the middle (1,1), and neither matching gives (1,0).
	/// </summary>
	public void set3x2TiledByArray(AutoMapShowScript c_map, int c_layer, int c_x, int c_y, int c_target, int c_mode)
	{
		int p3 = -1;
		int p4 = -1;

		p3 = c_map.getTiledID(c_layer, c_x-1, c_y);
		p4 = c_map.getTiledID(c_layer, c_x+1, c_y);

		// Only the left and right neighbours matter here. If exactly one side is missing, the end
		// piece uses row 1 when that side holds a "ground" item and row 0 otherwise.
		if(p3 != c_target && p4 == c_target)
		{
			// The map is looked up from the "MapEditor" object only when none was assigned.
			if(m_map == null)
			{
				m_map = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
			}
			DrawableItemScript tdr = m_map.getResInfoByIndex(p3);
			if(tdr && tdr.m_type == "ground")
			{
				setTiled(0,1);
			}
			else
			{
				setTiled(0,0);
			}
		}
		
		if(p3 == c_target && p4 == c_target)
		{
			setTiled(1,1);
		}
		
		if(p3 == c_target && p4 != c_target)
		{
			if(m_map == null)
			{
				m_map = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
			}
			DrawableItemScript tdr = m_map.getResInfoByIndex(p4);
			if(tdr && tdr.m_type == "ground")
			{
				setTiled(2,1);
			}
			else
			{
				setTiled(2,0);
			}
		}
		
		if(p3 != c_target && p4 != c_target)
		{
			setTiled(1,0);
		}
	}

	/// <summary>
	/// Vertical strip chosen from the cells above (p1) and below (p2): only below matching gives
	/// (0,2), both give (0,1), only above gives (0,0), and neither also gives (0,1).
	/// </summary>
	public void set1x3TiledByArray(AutoMapShowScript c_map, int c_layer, int c_x, int c_y, int c_target, int c_mode)
	{
		int p1 = -1;
		int p2 = -1;
		
		p1 = c_map.getTiledID(c_layer, c_x, c_y+1);
		p2 = c_map.getTiledID(c_layer, c_x, c_y-1);
		
		if(p1 != c_target && p2 == c_target)
		{
			setTiled(0,2);
		}
		else if(p1 == c_target && p2 == c_target)
		{
			setTiled(0,1);
		}
		else if(p1 == c_target && p2 != c_target)
		{
			setTiled(0,0);
		}
		else{
			setTiled(0,1);
		}
	}

	/// <summary>
	/// Horizontal strip chosen from left (p3) and right (p4): only left matching gives (2,0), both
	/// give (1,0), only right gives (0,0), and neither also gives (1,0).
	/// </summary>
	public void set3x1TiledByArray(AutoMapShowScript c_map, int c_layer, int c_x, int c_y, int c_target, int c_mode)
	{
		int p3 = -1;
		int p4 = -1;
		
		p3 = c_map.getTiledID(c_layer, c_x-1, c_y);
		p4 = c_map.getTiledID(c_layer, c_x+1, c_y);
		
		if(p4 != c_target && p3 == c_target)
		{
			setTiled(2,0);
		}
		else if(p4 == c_target && p3 == c_target)
		{
			setTiled(1,0);
		}
		else if(p4 == c_target && p3 != c_target)
		{
			setTiled(0,0);
		}
		else{
			setTiled(1,0);
		}
	}

	/// <summary>
	/// Main tile picker. It gathers the eight neighbour values (p1 up, p2 down, p3 left, p4 right,
	/// p5 up-left, p6 up-right, p7 down-left, p8 down-right), compares each with c_target, and
	/// sends the result to the layout named by m_texType.
	/// </summary>
	public void setTiledByArray(AutoMapShowScript c_map, int c_layer, int c_x, int c_y, int c_target, int c_mode)
	{
		if(c_map.m_layerTestArray[c_layer,c_x,c_y] == c_target)
		{
		}

		// Each neighbour starts at -1; a c_mode other than 0 or 1 leaves all eight at -1.
		int p1 = -1;
		int p2 = -1;
		int p3 = -1;
		int p4 = -1;
		
		int p5 = -1;
		int p6 = -1;
		int p7 = -1;
		int p8 = -1;

		if(c_mode == 0)
		{
			p1 = c_map.getTiledID(c_layer, c_x, c_y+1);
			p2 = c_map.getTiledID(c_layer, c_x, c_y-1);
			p3 = c_map.getTiledID(c_layer, c_x-1, c_y);
			p4 = c_map.getTiledID(c_layer, c_x+1, c_y);
			
			p5 = c_map.getTiledID(c_layer, c_x-1, c_y+1);
			p6 = c_map.getTiledID(c_layer, c_x+1, c_y+1);
			p7 = c_map.getTiledID(c_layer, c_x-1, c_y-1);
			p8 = c_map.getTiledID(c_layer, c_x+1, c_y-1);

			// In mode 0, a neighbour whose tile ID equals the map's test value at that cell is
			// treated as empty (-1).
			if(p1 == c_map.getMapTest(c_layer, c_x, c_y+1))
			{
				p1 =-1;
			}
			if(p2 == c_map.getMapTest(c_layer, c_x, c_y-1))
			{
				p2 =-1;
			}
			if(p3 == c_map.getMapTest(c_layer, c_x-1, c_y))
			{
				p3 =-1;
			}
			if(p4 == c_map.getMapTest(c_layer, c_x+1, c_y))
			{
				p4 =-1;
			}

			if(p5 == c_map.getMapTest(c_layer, c_x-1, c_y+1))
			{
				p5 =-1;
			}
			if(p6 == c_map.getMapTest(c_layer, c_x+1, c_y+1))
			{
				p6 =-1;
			}
			if(p7 == c_map.getMapTest(c_layer, c_x-1, c_y-1))
			{
				p7 =-1;
			}
			if(p8 == c_map.getMapTest(c_layer, c_x+1, c_y-1))
			{
				p8 =-1;
			}
		}


		if(c_mode == 1)
		{
			// Mode 1 compares the map's test values directly instead of tile IDs.
			p1 = c_map.getMapTest(c_layer, c_x, c_y+1);
			p2 = c_map.getMapTest(c_layer, c_x, c_y-1);
			p3 = c_map.getMapTest(c_layer, c_x-1, c_y);
			p4 = c_map.getMapTest(c_layer, c_x+1, c_y);
			
			p5 = c_map.getMapTest(c_layer, c_x-1, c_y+1);
			p6 = c_map.getMapTest(c_layer, c_x+1, c_y+1);
			p7 = c_map.getMapTest(c_layer, c_x-1, c_y-1);
			p8 = c_map.getMapTest(c_layer, c_x+1, c_y-1);
		}

		//用1x1的小图
		if(m_texType == "1x1")
		{
			setTiled(0,0);
		}
		else if(m_texType == "s")
		{
			// For "s", when an m_tmTiled prefab is set and the cell above is not a match, the
			// prefab is spawned as a child, stored in the map's object slot at this item's own
			// address, and the item's renderer is hidden; otherwise the fixed cell
			// m_tiledX/m_tiledY is shown.
			if(m_sr == null){
				m_sr = this.gameObject.GetComponent<SpriteRenderer>();
			}

			if(m_tmTiled && p1 != c_target)
			{
				GameObject go = Instantiate(m_tmTiled,this.gameObject.transform.position,new Quaternion());
				go.transform.parent = this.gameObject.transform;
				m_map.m_layerObjs[m_atLayer,m_atX,m_atY] = go;
				m_sr.enabled = false;
			}
			else{
				setTiled(m_tiledX,m_tiledY);
				m_sr.enabled = true;
			}
		}
		else if(m_texType == "3x2")
		{
			set3x2TiledByArray(c_map, c_layer, c_x, c_y, c_target, c_mode);
		}
		else if(m_texType == "1x3")
		{
			set1x3TiledByArray(c_map, c_layer, c_x, c_y, c_target, c_mode);
		}
		else if(m_texType == "3x1")
		{
			set3x1TiledByArray(c_map, c_layer, c_x, c_y, c_target, c_mode);
		}
		else{
			
			// Large-sheet table: rules run in order and the first match wins. Isolated vertical
			// pieces use column 0, rows 3, 2 and 1; isolated horizontal pieces use row 4, columns
			// 1 to 3. After those come inner corners, then edges and fill, with (4,1) as the
			// fallback.
			if(c_mode == 0)
			{
				//如果自己是左上角
				if(p1 != c_target && 
				   p2 == c_target && 
				   p3 != c_target && 
				   p4 != c_target &&
				   p5 != c_target && 
				   p6 != c_target && 
				   p7 != c_target && 
				   p8 != c_target)
				{
					setTiled(0,3);
					return;
				}
				else if(p1 == c_target && 
				        p2 == c_target && 
				        p3 != c_target && 
				        p4 != c_target &&
				        p5 != c_target && 
				        p6 != c_target && 
				        p7 != c_target && 
				        p8 != c_target)
				{
					setTiled(0,2);
					return;
				}
				else if(p1 == c_target && 
				        p2 != c_target && 
				        p3 != c_target && 
				        p4 != c_target &&
				        p5 != c_target && 
				        p6 != c_target && 
				        p7 != c_target && 
				        p8 != c_target)
				{
					setTiled(0,1);
					return;
				}
			}

			if(c_mode == 1)
			{
				//如果自己是左上角
				if(p1 != c_target && 
				   p2 == c_target && 
				   p3 != c_target && 
				   p4 != c_target &&
				   p7 != c_target && 
				   p8 != c_target)
				{
					setTiled(0,3);
					return;
				}
				else if(p1 == c_target && 
				        p2 == c_target && 
				        p3 != c_target && 
				        p4 != c_target)
				{
					setTiled(0,2);
					return;
				}
				else if(p1 == c_target && 
				        p2 != c_target && 
				        p3 != c_target && 
				        p4 != c_target &&
				        p5 != c_target && 
				        p6 != c_target)
				{
					setTiled(0,1);
					return;
				}
			}

			//第二行，先中后左右
			if(c_mode == 0)
			{
				// Mode 0 example: with only the right neighbour matching the result is (1,4); left
				// and right with no other neighbours gives (2,4); only left gives (3,4).
				if(p1 != c_target && 
				   p2 != c_target && 
				   p3 != c_target && 
				   p4 == c_target && 
				   p6 != c_target && 
				   p8 != c_target)
				{
					setTiled(1,4);
					return;
				}
				else if(p1 != c_target && 
				        p2 != c_target && 
				        p3 == c_target && 
				        p4 == c_target && 
				        p5 != c_target && 
				        p6 != c_target && 
				        p7 != c_target && 
				        p8 != c_target)
				{
					setTiled(2,4);
					return;
				}
				else if(p1 != c_target && 
				        p2 != c_target && 
				        p3 == c_target && 
				        p4 != c_target && 
				        p5 != c_target && 
				        p7 != c_target)
				{
					setTiled(3,4);
					return;
				}
			}

			//第二行，先中后左右
			if(c_mode == 1)
			{
				// Mode 1's row-4 rules need only the cell above, or the cell below, to be missing.
				// With left and right matching and nothing above, the result is (2,4) whatever
				// lies below.
				if(p1 != c_target && 
				   p3 != c_target && 
				   p4 == c_target)
				{
					setTiled(1,4);
					return;
				}
				else if(p1 != c_target && 
				        p3 == c_target && 
				        p4 == c_target)
				{
					setTiled(2,4);
					return;
				}
				else if(p1 != c_target && 
				        p3 == c_target && 
				        p4 != c_target)
				{
					setTiled(3,4);
					return;
				}
				else if(p2 != c_target && 
				        p3 != c_target && 
				        p4 == c_target)
				{
					setTiled(1,4);
					return;
				}
				else if(p2 != c_target && 
				        p3 == c_target && 
				        p4 == c_target)
				{
					setTiled(2,4);
					return;
				}
				else if(p2 != c_target && 
				        p3 == c_target && 
				        p4 != c_target)
				{
					setTiled(3,4);
					return;
				}
			}

			// Inner corners: all four sides match and exactly one diagonal is missing. For
			// example, everything matches except p5 (up-left), which gives (4,0).
			if(p1 == c_target && 
			   p2 == c_target && 
			   p3 == c_target && 
			   p4 == c_target && 
			   p5 != c_target && 
			   p6 == c_target && 
			   p7 == c_target && 
			   p8 == c_target)
			{
				setTiled(4,0);
			}
			else if(p1 == c_target && 
			        p2 == c_target && 
			        p3 == c_target && 
			        p4 == c_target && 
			        p5 == c_target && 
			        p6 != c_target && 
			        p7 == c_target && 
			        p8 == c_target)
			{
				setTiled(0,0);
			}
			else if(p1 == c_target && 
			        p2 == c_target && 
			        p3 == c_target && 
			        p4 == c_target && 
			        p5 == c_target && 
			        p6 == c_target && 
			        p7 != c_target && 
			        p8 == c_target)
			{
				setTiled(4,4);
			}
			else if(p1 == c_target && 
			        p2 == c_target && 
			        p3 == c_target && 
			        p4 == c_target && 
			        p5 == c_target && 
			        p6 == c_target && 
			        p7 == c_target && 
			        p8 != c_target)
			{
				setTiled(0,4);
			}
			//下一堆
			else if(p1 != c_target && 
			        p2 == c_target && 
			        p3 != c_target && 
			        p4 == c_target && 
			        p8 == c_target)
			{
				// Nothing above but something below selects row 3, with the column set by which
				// sides match.
				setTiled(1,3);
			}
			else if(p1 != c_target && 
			        p2 == c_target && 
			        p3 == c_target && 
			        p4 == c_target)
			{
				// With both sides matching, a missing down-right diagonal picks column 3 and a
				// missing down-left picks column 1 before the plain column 2; p8 is tested first,
				// so if both are missing column 3 wins.
				if(p8 != c_target)
				{
					setTiled(3,3);
				}
				else if(p7 != c_target)
				{
					setTiled(1,3);
				}
				else{
					setTiled(2,3);
				}
			}
			else if(p1 != c_target && 
			        p2 == c_target && 
			        p3 == c_target && 
			        p4 != c_target &&
			        p7 == c_target)
			{
				setTiled(3,3);
			}
			
			//上一堆
			else if(p1 == c_target && 
			        p2 == c_target && 
			        p3 != c_target && 
			        p4 == c_target)
			{
				// Matches both above and below select row 2: left missing gives column 1, both
				// sides give column 2, and right missing gives column 3.
				setTiled(1,2);
			}
			else if(p1 == c_target && 
			        p2 == c_target && 
			        p3 == c_target && 
			        p4 == c_target)
			{
				setTiled(2,2);
			}
			else if(p1 == c_target && 
			        p2 == c_target && 
			        p3 == c_target && 
			        p4 != c_target)
			{
				setTiled(3,2);
			}
			//下一堆
			else if(p1 == c_target && 
			        p2 != c_target && 
			        p3 != c_target && 
			        p4 == c_target && 
			        p6 == c_target)
			{
				setTiled(1,1);
			}
			else if(p1 == c_target && 
			        p2 != c_target && 
			        p3 == c_target && 
			        p4 == c_target)
			{
				// Same diagonal order as the row-3 case, using p6 and then p5.
				if(p6 != c_target)
				{
					setTiled(3,1);
				}
				else if(p5 != c_target)
				{
					setTiled(1,1);
				}
				else{
					setTiled(2,1);
				}

			}
			else if(p1 == c_target && 
			        p2 != c_target && 
			        p3 == c_target && 
			        p4 != c_target &&
			        p5 == c_target)
			{
				setTiled(3,1);
			}
			else{
				// Anything unmatched lands here; for example, a tile with no matching neighbours
				// at all in mode 0 or mode 1 gets (4,1).
				setTiled(4,1);
			}
		}
	}

	/// <summary>
	/// Reads the first standAni element named "stand" under root, builds one texture per image
	/// child and shows frame 0. If the file does not exist, nothing changes; the result is 1 in
	/// both cases.
	/// </summary>
	public int loadFormPath(string c_path)
	{
		int result = 1;
		
		string szPath = Application.temporaryCachePath+c_path;
		
		if(System.IO.File.Exists(szPath))
		{	
			XmlDocument XmlDoc = new XmlDocument();
			// Without a resolver, external DTDs or entities referenced by the file are not
			// fetched.
			XmlDoc.XmlResolver = null;
			XmlDoc.Load(szPath);
			// A document whose top element is not root makes SelectSingleNode return null, and
			// reading ChildNodes then throws.
			XmlNodeList targetNode = XmlDoc.SelectSingleNode("root").ChildNodes;
			
			foreach(XmlElement node in targetNode)
			{
				if(node.Name == "standAni")
				{
					if(node.GetAttribute("name") == "stand")
					{
						int aniCount = 0;
						foreach(XmlElement node2 in node.ChildNodes)
						{
							if(node2.Name == "image")
							{
								aniCount++;

							}
						}
						// The array is sized by the count of image elements, so every index
						// attribute must be below that count.
						m_standAniCount = aniCount;
						m_standAni = new Texture2D[aniCount];

						foreach(XmlElement node2 in node.ChildNodes)
						{
							if(node2.Name == "image")
							{
								int nw = int.Parse(node2.GetAttribute("w"));
								int nh = int.Parse(node2.GetAttribute("h"));
								Texture2D tex = new Texture2D(nw,nh);
								m_standAni[int.Parse(node2.GetAttribute("index"))] = tex;

								// Each frame is cleared to transparent first, because saved files
								// list only pixels with alpha above 0.
								for(int i = 0;i < nw;i++)
								{
									for(int j = 0;j < nh;j++)
									{
										tex.SetPixel(i,j, new Color(0,0,0,0));
									}
								}

								foreach(XmlElement node3 in node2.ChildNodes)
								{
									if(node3.Name == "c")
									{
										// Values are parsed with the current culture, matching the
										// plain ToString used when saving.
										Color sc = new Color(float.Parse(node3.GetAttribute("r")),float.Parse(node3.GetAttribute("g")),float.Parse(node3.GetAttribute("b")),float.Parse(node3.GetAttribute("a")));
										m_standAni[int.Parse(node2.GetAttribute("index"))].SetPixel(int.Parse(node3.GetAttribute("x")),int.Parse(node3.GetAttribute("y")),sc);
									}
								}

								// Point filtering keeps pixel edges hard when the small frame is
								// scaled up.
								tex.filterMode = FilterMode.Point;
								m_standAni[int.Parse(node2.GetAttribute("index"))].Apply();
							}
						}
						break;
					}
				}

			}

			//开始画图
			SpriteRenderer sr = this.gameObject.GetComponent<SpriteRenderer>();
			if(sr == null){
				sr = this.gameObject.AddComponent<SpriteRenderer>();
			}
			Sprite tsr = new Sprite();
			Texture2D atex = m_standAni[0];
			// A bottom-left pivot makes the object's position the frame's lower-left corner.
			tsr = Sprite.Create(atex, new Rect(0,0,atex.width,atex.height), new Vector2(0, 0));
			sr.sprite = tsr;

			if(editMode)
			{
				this.gameObject.transform.position = new Vector3(screenXtoGame(0),screenYtoGame(0),0);
				// Scales the frame to span the screen's width. With ortho size 5 at 16:9 the
				// screen is 17.78 units wide, and a 16-pixel frame at the default 100 pixels per
				// unit is 0.16 units, giving a scale of about 111.
				this.gameObject.transform.localScale = new Vector3(getScreenWidthInGame()/tsr.bounds.size.x,getScreenWidthInGame()/tsr.bounds.size.x,1);
			}
			Debug.Log("LoadXml OK!");
		}

		return result;
	}

	/// <summary>
	/// Writes frames 0 to m_standAniCount-1, skipping null ones, as image elements with index, w
	/// and h, and overwrites any existing file at the path. The result is always 1.
	/// </summary>
	int saveToPath(string c_path)
	{
		int result = 1;
		string szPath = Application.temporaryCachePath+c_path;
		Debug.Log("path: "+szPath);
		XmlDocument XmlDoc = new XmlDocument();

		XmlElement rootNode = XmlDoc.CreateElement("root");

		XmlElement standNode = XmlDoc.CreateElement("standAni");
		standNode.SetAttribute("name","stand");
		
		for(int i = 0;i < m_standAniCount;i++)
		{
			if(m_standAni[i])
			{
				Texture2D tex = m_standAni[i];

				XmlElement txNode = XmlDoc.CreateElement("image");
				txNode.SetAttribute("index",i.ToString());
				txNode.SetAttribute("w",tex.width.ToString());
				txNode.SetAttribute("h",tex.height.ToString());

				standNode.AppendChild(txNode);

				// Only the lower-left 16×16 block is written, whatever the frame's w and h.
				for(int j = 0;j < 16;j++)
				{
					for(int k = 0;k < 16;k++)
					{
						XmlElement pixelNode = XmlDoc.CreateElement("c");
						pixelNode.SetAttribute("x",k.ToString());
						pixelNode.SetAttribute("y",j.ToString());
						Color sc = tex.GetPixel(k,j);
						pixelNode.SetAttribute("r",sc.r.ToString());
						pixelNode.SetAttribute("g",sc.g.ToString());
						pixelNode.SetAttribute("b",sc.b.ToString());
						pixelNode.SetAttribute("a",sc.a.ToString());

						// Fully transparent pixels are left out; loadFormPath restores them by
						// clearing each frame first.
						if(sc.a > 0)
						{
							txNode.AppendChild(pixelNode);
						}
					}
				}
			}
		}
		
		rootNode.AppendChild(standNode);

		XmlDoc.AppendChild(rootNode);

		XmlDoc.Save(szPath);
		Debug.Log("createXml OK!");
		return result;
	}

	//屏幕坐标到GAME内坐标转换
	float screenXtoGame(float c_x)
	{
		// World width is the aspect ratio times twice the ortho size. At 1920×1080 with size 5
		// that is 17.78, so screen x=0 maps to camera x minus 8.89.
		float osize = Camera.main.GetComponent<Camera>().orthographicSize;

		float sw = Screen.width;
		float sh = Screen.height;
		float widthInGame = sw/sh*(osize*2);
		
		return (c_x)/Screen.width*widthInGame-widthInGame/2+Camera.main.GetComponent<Camera>().transform.position.x;
	}

	float screenYtoGame(float c_y)
	{
		float osize = Camera.main.GetComponent<Camera>().orthographicSize;
		
		// Screen y=540 of 1080 maps to the camera's own y.
		return (c_y / Screen.height*osize*2)-osize+Camera.main.GetComponent<Camera>().transform.position.y;
	}

	//GAME内坐标到屏幕坐标转换
	float gameXtoScreen(float c_x)
	{
		float osize = Camera.main.GetComponent<Camera>().orthographicSize;
		
		float sw = Screen.width;
		float sh = Screen.height;
		float widthInGame = sw/sh*(osize*2);
		
		// Inverse of screenXtoGame. Screen.height/(2·size) is the pixels per world unit, the same
		// value as Screen.width divided by the world width.
		return (c_x - Camera.main.GetComponent<Camera>().transform.position.x + widthInGame/2)*(Screen.height / (osize*2));
	}
	
	float gameYtoScreen(float c_y)
	{
		float osize = Camera.main.GetComponent<Camera>().orthographicSize;
		
		return (c_y - Camera.main.GetComponent<Camera>().transform.position.y + osize)*(Screen.height / (osize*2));
	}
	
	/// <summary>
	/// Visible world width, the same figure screenXtoGame uses.
	/// </summary>
	float getScreenWidthInGame()
	{
		float osize = Camera.main.GetComponent<Camera>().orthographicSize;
		
		float sw = Screen.width;
		float sh = Screen.height;
		float widthInGame = sw/sh*(osize*2);
		
		return widthInGame;
	}
	
	float getScreenHeightInGame()
	{
		float osize = Camera.main.GetComponent<Camera>().orthographicSize;
		
		return osize*2;
	}
}
