/*
 * Drives a 2D orthographic camera together with the level's fade mask and its pause and end menus.
 * Start sets the camera's world bounds from a CamFrame collider, a MapEditor map or a TiledMapDraw
 * map. It then puts a FixedPlayer in place of the scene's Player, or moves the player to an entry
 * point, and wires the menu buttons. Each FixedUpdate moves the camera after targetObj by the mode
 * in m_mode, keeps the view inside the bounds and scrolls the BackgroundA/B layers in proportion.
 * Update runs the UIMask fade states held in m_act, the eased zoom begun by setCameraScaleTo and
 * the countdown begun by setTimeScale, so handlers that only set these fields see their effect
 * over later frames.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// Zoom works on this object's own Camera, while view sizes are read from Camera.main, so the
/// bounds and zoom agree only when both are the same camera.
/// </summary>
public class CameraConMainScript : MonoBehaviour
{
	/// <summary>
	/// Follow mode read in FixedUpdate: 0 dead-zone follow, 1 look-ahead toward the target's
	/// facing, 2 fixed offset to the right, 3 near-instant centring, 4 dead zone that latches into
	/// a hard lock; other values leave only the clamps acting.
	/// </summary>
	public int m_mode;
	public GameObject targetObj;
	/// <summary>
	/// World size of BackgroundA, set in Start as the TiledMapDraw map size times
	/// m_backgroundASize; it stays (0,0) when there is no such map.
	/// </summary>
	private Vector2 m_bkASize = new Vector2(0,0);
	private Vector2 m_bkBSize = new Vector2(0,0);
	private Vector2 m_bkFarSize = new Vector2(0,0);
	
	/// <summary>
	/// Target position at the end of the previous FixedUpdate; modes 0 and 4 compare against it to
	/// tell whether the target is moving right.
	/// </summary>
	public Vector3 m_targetLastPos;
	/// <summary>
	/// When set, its m_startPos and m_endPos gate camera moves in FixedUpdate.
	/// </summary>
	public EnemyManagerScript m_enemyCommon;

	public GameObject m_mainTiled;
	public GameObject m_bkA;
	public GameObject m_bkB;
	public GameObject m_bkfar;
	

	public GameObject m_playerPrefabs;

	/// <summary>
	/// Corner of the world rectangle the view is kept inside; Start defaults it to ±10000 when no
	/// source is found.
	/// </summary>
	public Vector3 m_frameMin;
	
	public Vector3 m_frameMax;
	
	public GameObject m_flashMask;
	
	/// <summary>
	/// FixedUpdate step counter for the flash cycle; wraps to 0 after 330.
	/// </summary>
	public int m_flashCount;

	public AudioSource flashAudio;

	/// <summary>
	/// 1 while Update is still easing orthographicSize toward m_targetScale, 0 once it has snapped.
	/// </summary>
	private int m_needScaleCamera;
	
	public float m_targetScale;
	
	/// <summary>
	/// Share of the remaining zoom gap closed per Update frame.
	/// </summary>
	private float m_scaleSpeed = 0.16f;
	
	public GameObject m_rainEffect;

	public GameObject m_rainDot;

	private Camera m_camera;
	/// <summary>
	/// Update frames left before Time.timeScale is put back to 1; 0 means no countdown.
	/// </summary>
	public int m_timeScaleT;
	
	/// <summary>
	/// Fade state for Update: 0 idle, 1 mask to opaque, 2 mask to clear then parked off screen, 3
	/// mask to 0.6 alpha, 4 opaque then GameTitle, 5 opaque then m_nextScene, 6 m_curMask to 0.6
	/// then show m_UINeedtoShow, 7 m_curMask to clear then hide it. Each state returns to 0 at its
	/// end.
	/// </summary>
	public int m_act;
	
	public GameObject m_ui;

	/// <summary>
	/// Panel that showThisUI/hideThisUI act on; it is shown or hidden only when fade 6 or 7
	/// finishes.
	/// </summary>
	public GameObject m_UINeedtoShow;

	/// <summary>
	/// Mask chosen by the last showThisUI; fade 7 falls back to UIMask when this is null.
	/// </summary>
	public GameObject m_curMask;

	public GameObject m_pauseButton;

	/// <summary>
	/// Becomes 1 once mode 4 has locked on; from then mode 4 copies the target's x and y each step.
	/// </summary>
	public int fixedToTarget;
	
	/// <summary>
	/// Position given to addNewPlayer, used as the first spawn probe.
	/// </summary>
	private Vector3 m_lastPlayerPos = new Vector3(0,0,0);

	public string m_nextScene = string.Empty;
	
	
	// Use this for initialization
	void Start () {
		// Fades and zoom step per rendered frame rather than per second, so at this rate a 0.03
		// alpha step takes 34 frames, about 0.57 s, to go from 1 to 0.
		Application.targetFrameRate = 60;
		Debug.Log("width: "+ Screen.width + " height: " + Screen.height);
		if(m_ui){
			m_ui.SetActive(true);
		}
		// These defaults leave the FixedUpdate frame clamps inert when no bounds source exists.
		m_frameMin = new Vector3(-10000, -10000, 10000);
		m_frameMax = new Vector3(10000, 10000, 10000);
		// The map drawn by a TiledMapDraw, which the frame fallback and the background sizes read.
		TiledMapDraw tiledDraw = (TiledMapDraw)FindObjectOfType(typeof(TiledMapDraw));
		m_mainTiled = tiledDraw ? tiledDraw.gameObject : null;
		GameObject camFrame = GameObject.Find("CamFrame");
		GameObject mainMapEditor = GameObject.Find("MapEditor");
		// Bounds source order: a CamFrame BoxCollider2D, else the MapEditor map, else the
		// TiledMapDraw map. CamFrame is destroyed once its bounds are copied.
		if(camFrame){
			BoxCollider2D cmBox = camFrame.GetComponent<BoxCollider2D>();
			if(cmBox){
				m_frameMin = cmBox.bounds.min;
				m_frameMax = cmBox.bounds.max;
				Destroy(camFrame);
			}
		}
		else{
			if(mainMapEditor){
				AutoMapShowScript mapDrawer = mainMapEditor.GetComponent<AutoMapShowScript>();
				// Extent is the origin plus tile count times tile size on each axis; 50 tiles 0.32
				// wide give 16 units.
				m_frameMin = mainMapEditor.transform.position;
				m_frameMax = mainMapEditor.transform.position + 
					new Vector3(mapDrawer.m_width * mapDrawer.m_tiledWdith, mapDrawer.m_height * mapDrawer.m_tiledHeight, 0);
			}
			else{
				if(m_mainTiled){
					TiledMapDraw mainTiled = m_mainTiled.GetComponent<TiledMapDraw>();
					m_frameMin = m_mainTiled.transform.position;
					m_frameMax = m_mainTiled.transform.position + new Vector3(mainTiled.mapWidth * mainTiled.width, mainTiled.mapHeight * mainTiled.height, 0);
				}
			}
		}
		
		// Each background is sized as a multiple of the map's width and height; FixedUpdate slides
		// it so its far edge meets the view's far edge at the end of the map.
		m_bkA = GameObject.Find("BackgroundA");
		if(m_bkA != null && m_mainTiled != null){
			TiledMapDraw mainTiled = m_mainTiled.GetComponent<TiledMapDraw>();
				if(mainTiled){
					m_bkASize = new Vector2(mainTiled.width * mainTiled.mapWidth * mainTiled.m_backgroundASize.x, mainTiled.height * mainTiled.mapHeight * mainTiled.m_backgroundASize.y);
					Debug.Log("w: "+m_bkASize.x+" "+mainTiled.width * mainTiled.mapWidth);
				}
		}
		m_bkB = GameObject.Find("BackgroundB");
		if(m_bkB != null && m_mainTiled != null){
			TiledMapDraw mainTiled = m_mainTiled.GetComponent<TiledMapDraw>();
				if(mainTiled){
					m_bkBSize = new Vector2(mainTiled.width * mainTiled.mapWidth * mainTiled.m_backgroundBSize.x, mainTiled.height * mainTiled.mapHeight * mainTiled.m_backgroundBSize.y);
					Debug.Log("w: "+m_bkBSize.x+" "+mainTiled.width * mainTiled.mapWidth);
				}
		}
        // The flash sprite starts hidden; FixedUpdate shows it briefly each cycle.
        if (m_flashMask)
        {
            SpriteRenderer mask = m_flashMask.GetComponent<SpriteRenderer>();
            mask.enabled = false;
        }

		// With both present, FixedPlayer takes Player's spot, the old Player is destroyed, and the
		// rename lets later Find("Player") calls reach the new one.
		GameObject fPlayer = GameObject.Find("FixedPlayer");
		GameObject player = GameObject.Find("Player");
		if(fPlayer && player){
			fPlayer.transform.position = player.transform.position;
			Destroy(player);
			fPlayer.name = "Player";
			fPlayer.GetComponent<PlayerConScript>().enableRigidbody2D(true);
			fPlayer.GetComponent<PlayerConScript>().relinkUI();
			player = fPlayer;
		}
		else{
			// Without both objects, any FixedPlayer is adopted where it stands and the player is
			// then moved to the entry point below.
			if(fPlayer){
				fPlayer.name = "Player";
				fPlayer.GetComponent<PlayerConScript>().enableRigidbody2D(true);
				fPlayer.GetComponent<PlayerConScript>().relinkUI();
				player = fPlayer;
			}
			int doOrNot = 0;
			if(doOrNot == 0){
				// EnterPoint is preferred over EnterAndExitPoint; m_canUse is cleared on the point
				// the player is placed at.
				GameObject enterPos = GameObject.Find("EnterPoint");
                if (enterPos == null)
                {
                    enterPos = GameObject.Find("EnterAndExitPoint");
                }
				if(enterPos){
					LoadPointScript lScript = enterPos.GetComponent<LoadPointScript>();
					if(lScript){
						lScript.m_canUse = false;
					}
				}
				if(player && enterPos){
					player.transform.position = enterPos.transform.position;
				}
			}
		}
		
		m_flashCount = 0;
		// Begins a zoom toward orthographic size 6, which Update eases in.
		setCameraScaleTo(6);
		
		// The button's EventTrigger list is replaced by a single PointerClick entry, so any
		// triggers set up in the Inspector are dropped.
		GameObject button = m_pauseButton;
		if(button){
			EventTrigger eventTrigger = button.GetComponent<EventTrigger>(); 
			if(eventTrigger == null){
				eventTrigger = button.AddComponent<EventTrigger>();
			}
			eventTrigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();
			EventTrigger.Entry _selected = new EventTrigger.Entry();
			
			_selected.eventID = EventTriggerType.PointerClick;
			
			_selected.callback = new EventTrigger.TriggerEvent();
			
			UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonPause);
			
			_selected.callback.AddListener(callback);
			
			eventTrigger.triggers.Add(_selected);
		}
		else{
			Debug.Log("not find pause button");
		}
		
		// Resume, Restart, Quit and Continue are wired the same way; a button that is not found is
		// skipped.
		button = GameObject.Find("ButtonResume");
		if(button){
			EventTrigger eventTrigger = button.GetComponent<EventTrigger>(); 
			if(eventTrigger == null){
				eventTrigger = button.AddComponent<EventTrigger>();
			}
			eventTrigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();
			EventTrigger.Entry _selected = new EventTrigger.Entry();
			
			_selected.eventID = EventTriggerType.PointerClick;
			
			_selected.callback = new EventTrigger.TriggerEvent();
			
			UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonResume);
			
			_selected.callback.AddListener(callback);
			
			eventTrigger.triggers.Add(_selected);
		}
		
		button = GameObject.Find("ButtonRestart");
		if(button){
			EventTrigger eventTrigger = button.GetComponent<EventTrigger>(); 
			if(eventTrigger == null){
				eventTrigger = button.AddComponent<EventTrigger>();
			}
			eventTrigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();
			EventTrigger.Entry _selected = new EventTrigger.Entry();
			
			_selected.eventID = EventTriggerType.PointerClick;
			
			_selected.callback = new EventTrigger.TriggerEvent();
			
			UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonRestart);
			
			_selected.callback.AddListener(callback);
			
			eventTrigger.triggers.Add(_selected);
		}
		
		button = GameObject.Find("ButtonQuit");
		if(button){
			EventTrigger eventTrigger = button.GetComponent<EventTrigger>(); 
			if(eventTrigger == null){
				eventTrigger = button.AddComponent<EventTrigger>();
			}
			eventTrigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();
			EventTrigger.Entry _selected = new EventTrigger.Entry();
			
			_selected.eventID = EventTriggerType.PointerClick;
			
			_selected.callback = new EventTrigger.TriggerEvent();
			
			UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonQuit);
			
			_selected.callback.AddListener(callback);
			
			eventTrigger.triggers.Add(_selected);
		}

		// Continue calls onButtonNextScene.
		button = GameObject.Find("ButtonContinue");
		if(button){
			EventTrigger eventTrigger = button.GetComponent<EventTrigger>(); 
			if(eventTrigger == null){
				eventTrigger = button.AddComponent<EventTrigger>();
			}
			eventTrigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();
			EventTrigger.Entry _selected = new EventTrigger.Entry();
			
			_selected.eventID = EventTriggerType.PointerClick;
			
			_selected.callback = new EventTrigger.TriggerEvent();
			
			UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonNextScene);
			
			_selected.callback.AddListener(callback);
			
			eventTrigger.triggers.Add(_selected);
		}
		
		// The scene opens behind a full-size opaque black mask, which state 2 then fades out.
		m_act = 2;
		if(GameObject.Find("UIMask")){
			GameObject.Find("UIMask").GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1000);
			GameObject.Find("UIMask").GetComponent<RectTransform>().position = new Vector3(0, 0, 1);
			GameObject.Find("UIMask").GetComponent<Image>().color = new Color(0,0,0,1);
		}
	}

	/// <summary>
	/// Replays the opening fade-in with a 3000 mask. With c_resetColor false, the fade starts from
	/// the mask's current alpha, so an already clear mask parks after one frame.
	/// </summary>
	public void sceneShow(bool c_resetColor=true)
	{
		m_act = 2;
		if(GameObject.Find("UIMask")){
			GameObject.Find("UIMask").GetComponent<RectTransform>().sizeDelta = new Vector2(3000, 3000);
			GameObject.Find("UIMask").GetComponent<RectTransform>().position = new Vector3(0, 0, 1);
			if(c_resetColor)
			{
				GameObject.Find("UIMask").GetComponent<Image>().color = new Color(0,0,0,1);
			}
		}
	}
	
	/// <summary>
	/// Pauses time and dims c_mask, or UIMask, to 0.6 through state 6, then activates c_obj. If no
	/// mask is found, it returns with the game still paused and c_obj not shown. The fade runs
	/// during the pause because Update steps by frame.
	/// </summary>
	public void showThisUI(GameObject c_obj, GameObject c_mask=null)
	{
		Time.timeScale = 0;
		GameObject curMask = c_mask;
		if(c_mask==null)
		{
			curMask = GameObject.Find("UIMask");
		}
		if(curMask==null)
		{
			return;
		}
		m_curMask = curMask;
		curMask.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1000);
		curMask.GetComponent<RectTransform>().position = new Vector3(0, 0, 1);
		m_UINeedtoShow = c_obj;
		m_act = 6;
	}
	
	/// <summary>
	/// Resumes time at once and fades out the mask chosen by showThisUI through state 7; c_obj is
	/// deactivated only when that fade ends.
	/// </summary>
	public void hideThisUI(GameObject c_obj)
	{
		Time.timeScale = 1;
		m_UINeedtoShow = c_obj;
		m_act = 7;
	}
	
	// Update is called once per frame
	void Update () {
		// State 1 adds 0.03 alpha per frame and ends at or above 1, about 34 frames from clear.
		if(m_act==1){
			Image image = GameObject.Find("UIMask").GetComponent<Image>();
			image.rectTransform.anchoredPosition = new Vector3(0, 0, 0);
			Color curColor = image.color;
			curColor.a += 0.03f;
			image.color = new Color(curColor.r, curColor.g, curColor.b, curColor.a);
			if(curColor.a>=1)
			{
				m_act = 0;
			}
		}
		
		// State 2 ends at alpha 0 or below, shrinking the mask to 1x1 and moving it to x −1000 off
		// the view. A missing UIMask ends the state at once.
		if(m_act==2){
			GameObject UIMask = GameObject.Find("UIMask");
			if(UIMask){
				Image image = UIMask.GetComponent<Image>();
				if(image){
					image.rectTransform.anchoredPosition = new Vector3(0, 0, 0);
					Color curColor = image.color;
					curColor.a -= 0.03f;
					image.color = new Color(curColor.r, curColor.g, curColor.b, curColor.a);
					if(curColor.a<=0)
					{
						GameObject.Find("UIMask").GetComponent<RectTransform>().sizeDelta = new Vector2(1, 1);
						GameObject.Find("UIMask").GetComponent<RectTransform>().position = new Vector3(-1000, 0, 1);
						m_act = 0;
					}
				}
			}
			else{
				m_act = 0;
			}
		}

		// State 3 stops at 0.6 alpha, a dim rather than a blackout; from clear this takes about 20
		// frames.
		if(m_act==3){
			Image image = GameObject.Find("UIMask").GetComponent<Image>();
			image.rectTransform.anchoredPosition = new Vector3(0, 0, 0);
			Color curColor = image.color;
			curColor.a += 0.03f;
			image.color = new Color(curColor.r, curColor.g, curColor.b, curColor.a);
			if(curColor.a>=0.6f)
			{
				m_act = 0;
			}
		}
		
		// State 4, set by onButtonQuit, fades like state 1 and then loads GameTitle.
		if(m_act==4){
			Image image = GameObject.Find("UIMask").GetComponent<Image>();
			image.rectTransform.anchoredPosition = new Vector3(0, 0, 0);
			Color curColor = image.color;
			curColor.a += 0.03f;
			image.color = new Color(curColor.r, curColor.g, curColor.b, curColor.a);
			if(curColor.a>=1)
			{
				Application.LoadLevel("GameTitle");
				m_act = 0;
			}
		}
		
		// State 5 fades like state 1 and then loads the scene named in m_nextScene.
		if(m_act==5){
			Image image = GameObject.Find("UIMask").GetComponent<Image>();
			image.rectTransform.anchoredPosition = new Vector3(0, 0, 0);
			Color curColor = image.color;
			curColor.a += 0.03f;
			image.color = new Color(curColor.r, curColor.g, curColor.b, curColor.a);
			if(curColor.a>=1)
			{
				Application.LoadLevel(m_nextScene);
				m_act = 0;
			}
		}
		
		// State 6 uses m_curMask from showThisUI. At 0.6 the panel is activated, and setButtons is
		// called on its CommonMenusScript only after activation.
		if(m_act==6){
			Image image = m_curMask.GetComponent<Image>();
			image.rectTransform.anchoredPosition = new Vector3(0, 0, 0);
			Color curColor = image.color;
			curColor.a += 0.03f;
			image.color = new Color(curColor.r, curColor.g, curColor.b, curColor.a);
			if(curColor.a>=0.6f)
			{
				m_act = 0;
				if(m_UINeedtoShow){
					m_UINeedtoShow.SetActive(true);
					CommonMenusScript menu = m_UINeedtoShow.GetComponent<CommonMenusScript>();
					if(menu){
						menu.setButtons();
					}
				}
			}
		}
		
		// State 7 fades to clear, parks the mask and sets its colour to transparent black so the
		// next fade-in starts from zero, then deactivates the panel.
		if(m_act==7){
			GameObject curMask = m_curMask;
			if(curMask==null)
			{
				curMask = GameObject.Find("UIMask");
			}
			if(curMask){
				Image image = curMask.GetComponent<Image>();
				if(image){
					image.rectTransform.anchoredPosition = new Vector3(0, 0, 0);
					Color curColor = image.color;
					curColor.a -= 0.03f;
					image.color = new Color(curColor.r, curColor.g, curColor.b, curColor.a);
					if(curColor.a<=0)
					{
						curMask.GetComponent<RectTransform>().sizeDelta = new Vector2(1, 1);
						curMask.GetComponent<RectTransform>().position = new Vector3(-1000, 0, 1);
						image.GetComponent<Image>().color = new Color(0,0,0,0);
						m_act = 0;
						if(m_UINeedtoShow){
							m_UINeedtoShow.SetActive(false);
						}
					}
				}
			}
			else{
				m_act = 0;
			}
		}
		
		// Each frame closes m_scaleSpeed of the gap, so 6 → 9 runs 6.48, 6.88 and on, then snaps
		// after 33 frames once within 0.01.
		if(m_needScaleCamera==1){
			if(m_camera==null)
			{
				m_camera = GetComponent<Camera>();
			}
			if(Mathf.Abs(m_camera.orthographicSize - m_targetScale)<=0.01f)
			{
				m_needScaleCamera = 0;
				m_camera.orthographicSize = m_targetScale;
			}
			else{
				m_camera.orthographicSize += (m_targetScale - m_camera.orthographicSize) * m_scaleSpeed;
			}
		}	
			
		// Counts rendered frames, not seconds: setTimeScale(0.2f, 30) slows time for 30 frames and
		// then restores 1.
		if(m_timeScaleT>0){
			if(m_timeScaleT>0){
				m_timeScaleT -= 1;
			}
			
			if(m_timeScaleT<=0){
				Time.timeScale = 1;
			}
		}
	}
	
	/// <summary>
	/// Unity skips FixedUpdate while Time.timeScale is 0, so the camera, flash and background
	/// scrolling hold still during pauses.
	/// </summary>
	void FixedUpdate() {
        float screenWithInGame = getScreenWidthInGame();
        float screenHeightInGame = getScreenHeightInGame();

        // View edges at the camera position before this step's move; used at the end to keep the
        // target's x inside that view.
        Vector2 camWorldLeftByMove = new Vector2(transform.position.x - screenWithInGame / 2, transform.position.y - screenHeightInGame / 2);
        Vector2 camWorldRightByMove = new Vector2(transform.position.x + screenWithInGame / 2, transform.position.y + screenHeightInGame / 2);

        for(int i=0; i<0; ++i)
        {
            float rangeX = transform.position.x - screenWithInGame / 2 + Random.Range(0, 100) / 100.0f * screenWithInGame;
            RaycastHit2D hit;
            hit = Physics2D.Linecast(new Vector2(rangeX, transform.position.y + getScreenHeightInGame() / 2),
                                         new Vector2(rangeX-1, transform.position.y - getScreenHeightInGame() / 2),
                                         1 << LayerMask.NameToLayer("ground") |
                                         1 << LayerMask.NameToLayer("box") |
                                         1 << LayerMask.NameToLayer("OWGround") |
                                         1 << LayerMask.NameToLayer("TransparentFX"));
            if (hit)
            {
                Vector2 tPos;
                tPos.x = hit.point.x;
                tPos.y = hit.point.y;
                GameObject newRainPoint = Instantiate(m_rainEffect, new Vector3(tPos.x, tPos.y, hit.collider.gameObject.transform.position.z + 0.1f),
                    transform.rotation);
                newRainPoint.layer = LayerMask.NameToLayer("TransparentFX");
                Vector3 scaleV = newRainPoint.transform.localScale;
                scaleV.x = 4 + Random.Range(0, 8);
                scaleV.y = 4 + Random.Range(0, 8);
                newRainPoint.transform.localScale = scaleV;
                Destroy(newRainPoint, 0.1f);

                if (i < 2)
                {
                    newRainPoint = Instantiate(m_rainDot, new Vector3(tPos.x, tPos.y, hit.collider.gameObject.transform.position.z - 3.1f),
                    transform.rotation);
                    scaleV = newRainPoint.transform.localScale;
                    scaleV.x = 4 + Random.Range(0, 6);
                    scaleV.y = 4 + Random.Range(0, 6);
                    newRainPoint.transform.localScale = scaleV;
                    newRainPoint.layer = LayerMask.NameToLayer("TransparentFX");
                    Destroy(newRainPoint, 3.0f);
                }
            }
        }
		
		// Flash cycle in FixedUpdate steps: the sprite shows at 300, hides with the sound at 305,
		// and the counter wraps after 330, giving a 5-step flash every 331 steps.
		if(m_flashMask){
			m_flashCount ++;
            if (m_flashCount == 300)
            {
                SpriteRenderer mask = m_flashMask.GetComponent<SpriteRenderer>();
                mask.enabled = true;
            }
			if(m_flashCount ==305){
				SpriteRenderer mask = m_flashMask.GetComponent<SpriteRenderer>();
                mask.enabled = false;
				if(flashAudio){
					flashAudio.Play();
				}
			}
			if(m_flashCount >330)
			m_flashCount=0;
		}
		
		// Every mode writes into oldPos, which starts at the camera position; the shared gates and
		// clamps below adjust it before it is applied.
		if(targetObj){
			Vector3 targetPos = targetObj.transform.position;
			Vector3 oldPos = transform.position;
			// Mode 0 dead zone, with W the view width and H its height. While moving right the
			// target may sit from W/4 left to W/16 right of centre; otherwise it is mirrored.
			// Vertically it may sit within ±H/6. Inside the outer box the camera is pushed so the
			// target rests on the zone's edge; beyond it, the camera SmoothDamps toward the
			// target. With W = 16, the zone is x−4 to x+1.
			if(m_mode == 0){
				if(targetObj.transform.position.x > m_targetLastPos.x){
					if(targetPos.x<oldPos.x-getScreenWidthInGame()/4-0.05f || targetPos.x>oldPos.x+getScreenWidthInGame()/16+0.05f || targetPos.y<oldPos.y-getScreenHeightInGame()/4-0.05f || targetPos.y>oldPos.y+getScreenWidthInGame()/4+0.05f){
						float tfollowSpeed = 0.09f;
						Vector3 vel = Vector3.zero;
						// vel restarts at zero on every call, so SmoothDamp builds no momentum;
						// each step moves a share of the gap set by the 0.09 smoothing time and
						// the physics step.
						oldPos = Vector3.SmoothDamp(oldPos, new Vector3(targetPos.x, targetPos.y, oldPos.z), ref vel, tfollowSpeed);
					}
					else{
						if(targetPos.x > oldPos.x+getScreenWidthInGame()/16){
							oldPos = new Vector3(targetPos.x-getScreenWidthInGame()/16,oldPos.y,oldPos.z);
						}
						if(targetPos.x < oldPos.x-getScreenWidthInGame()/4){
							oldPos = new Vector3(targetPos.x+getScreenWidthInGame()/4,oldPos.y,oldPos.z);
						}
						if(targetPos.y > oldPos.y+getScreenHeightInGame()/2/3){
							oldPos = new Vector3(oldPos.x,targetPos.y-getScreenHeightInGame()/2/3,oldPos.z);
						}
						if(targetPos.y < oldPos.y-getScreenHeightInGame()/2/3){
							oldPos = new Vector3(oldPos.x,targetPos.y+getScreenHeightInGame()/2/3,oldPos.z);
						}
					}
				}
				else{
					if(targetPos.x<transform.position.x-getScreenWidthInGame()/16-0.05f || targetPos.x>transform.position.x+getScreenWidthInGame()/4+0.05f || targetPos.y<transform.position.y-getScreenHeightInGame()/4-0.05f || targetPos.y>transform.position.y+getScreenWidthInGame()/4+0.05f){
						float tfollowSpeed = 0.09f;
						Vector3 vel = Vector3.zero;
						oldPos = Vector3.SmoothDamp(transform.position, new Vector3(targetPos.x, targetPos.y, transform.position.z), ref vel, tfollowSpeed);
					}
					else{
						if(targetPos.x > transform.position.x+getScreenWidthInGame()/4){
							oldPos = new Vector3(targetPos.x-getScreenWidthInGame()/4,transform.position.y,transform.position.z);
						}
						if(targetPos.x < transform.position.x-getScreenWidthInGame()/16){
							oldPos = new Vector3(targetPos.x+getScreenWidthInGame()/16,transform.position.y,transform.position.z);
						}
						// These read oldPos, so an x push chosen just above is kept while y is
						// adjusted.
						if(targetPos.y > oldPos.y+getScreenHeightInGame()/2/3){
							oldPos = new Vector3(oldPos.x,targetPos.y-getScreenHeightInGame()/2/3,oldPos.z);
						}
						if(targetPos.y < oldPos.y-getScreenHeightInGame()/2/3){
							oldPos = new Vector3(oldPos.x,targetPos.y+getScreenHeightInGame()/2/3,oldPos.z);
						}
					}
				}
			}
			
			// Mode 1 aims 0.3W (W/2 − W/5) ahead of the target on the side it faces, taken from
			// the sign of lossyScale.x. The target then sits 0.2W in from the trailing edge; with
			// W = 16, the aim is 4.8 units ahead.
			if(m_mode == 1){
				Vector3 newTargetPos;
				if(targetObj.transform.lossyScale.x < 0){
					newTargetPos = targetObj.transform.position + new Vector3(screenWithInGame / 5,0,0) - new Vector3(screenWithInGame / 2,0,0);
				}
				else{
					newTargetPos = targetObj.transform.position - new Vector3(screenWithInGame / 5,0,0) + new Vector3(screenWithInGame / 2,0,0);
				}
				
				newTargetPos.z = transform.position.z;
                float followSpeed = 0.19f;
                Vector3 vel = Vector3.zero;
                oldPos = Vector3.SmoothDamp(transform.position, newTargetPos, ref vel, followSpeed);
			}
			
			// Mode 2 always aims 0.3W to the right of the target, whatever its facing.
			if(m_mode == 2){
				Vector3 newTargetPos = targetObj.transform.position - new Vector3(screenWithInGame / 5,0,0) + new Vector3(screenWithInGame / 2,0,0);
				newTargetPos.z = transform.position.z;

                float followSpeed = 0.09f;
				if(targetObj.transform.lossyScale.x < 0){
					followSpeed = 0.09f;
				}
                Vector3 vel = Vector3.zero;
                oldPos = Vector3.SmoothDamp(transform.position, newTargetPos, ref vel, followSpeed);
			}
			
			// A 0.01 smoothing time makes mode 3 nearly snap onto the target.
			if(m_mode == 3){
				Vector3 newTargetPos = targetObj.transform.position;
				newTargetPos.z = transform.position.z;
	            float followSpeed = 0.01f;
	            Vector3 vel = Vector3.zero;
	            oldPos = Vector3.SmoothDamp(transform.position, newTargetPos, ref vel, followSpeed);
			}
			
			// While fixedToTarget is 1, the return skips the enemy gates, frame clamps, target
			// clamp, background scrolling and the m_targetLastPos update below.
			if(m_mode == 4){
				if(fixedToTarget==1)
				{
					oldPos = new Vector3(targetObj.transform.position.x, targetObj.transform.position.y, oldPos.z);
					gameObject.transform.position = oldPos;
					return;
				}
				if(targetObj.transform.position.x > m_targetLastPos.x){
					if(targetPos.x<oldPos.x-getScreenWidthInGame()/4-0.05f || targetPos.x>oldPos.x+getScreenWidthInGame()/16+0.05f || targetPos.y<oldPos.y-getScreenHeightInGame()/4-0.05f || targetPos.y>oldPos.y+getScreenWidthInGame()/4+0.05f){
						// Leaving the outer box while moving right latches the lock for all later
						// steps.
						fixedToTarget = 1;
						oldPos = new Vector3(targetObj.transform.position.x, targetObj.transform.position.y, oldPos.z);
						gameObject.transform.position = oldPos;
						return;
					}
					else{
						if(targetPos.x > oldPos.x+getScreenWidthInGame()/16){
							oldPos = new Vector3(targetPos.x-getScreenWidthInGame()/16,oldPos.y,oldPos.z);
						}
						if(targetPos.x < oldPos.x-getScreenWidthInGame()/4){
							oldPos = new Vector3(targetPos.x+getScreenWidthInGame()/4,oldPos.y,oldPos.z);
						}
						if(targetPos.y > oldPos.y+getScreenHeightInGame()/2/3){
							oldPos = new Vector3(oldPos.x,targetPos.y-getScreenHeightInGame()/2/3,oldPos.z);
						}
						if(targetPos.y < oldPos.y-getScreenHeightInGame()/2/3){
							oldPos = new Vector3(oldPos.x,targetPos.y+getScreenHeightInGame()/2/3,oldPos.z);
						}
					}
				}
				else{
					// Moving left or standing still behaves as in mode 0 and never latches the
					// lock.
					if(targetPos.x<transform.position.x-getScreenWidthInGame()/16-0.05f || targetPos.x>transform.position.x+getScreenWidthInGame()/4+0.05f || targetPos.y<transform.position.y-getScreenHeightInGame()/4-0.05f || targetPos.y>transform.position.y+getScreenWidthInGame()/4+0.05f){
						float tfollowSpeed = 0.09f;
						Vector3 vel = Vector3.zero;
						oldPos = Vector3.SmoothDamp(transform.position, new Vector3(targetPos.x, targetPos.y, transform.position.z), ref vel, tfollowSpeed);
					}
					else{
						if(targetPos.x > transform.position.x+getScreenWidthInGame()/4){
							oldPos = new Vector3(targetPos.x-getScreenWidthInGame()/4,transform.position.y,transform.position.z);
						}
						if(targetPos.x < transform.position.x-getScreenWidthInGame()/16){
							oldPos = new Vector3(targetPos.x+getScreenWidthInGame()/16,transform.position.y,transform.position.z);
						}
						if(targetPos.y > oldPos.y+getScreenHeightInGame()/2/3){
							oldPos = new Vector3(oldPos.x,targetPos.y-getScreenHeightInGame()/2/3,oldPos.z);
						}
						if(targetPos.y < oldPos.y-getScreenHeightInGame()/2/3){
							oldPos = new Vector3(oldPos.x,targetPos.y+getScreenHeightInGame()/2/3,oldPos.z);
						}
					}
				}
			}
			
			// A move right is dropped when the new left edge would be at or past m_startPos.x; a
			// move left is dropped when the new right edge would be at or before m_endPos.x; y
			// works the same way. An axis that is not moving is untouched.
			if(m_enemyCommon){
				if(oldPos.x>transform.position.x && oldPos.x-getScreenWidthInGame()/2>=m_enemyCommon.m_startPos.x){
					oldPos.x=transform.position.x;
				}
				if(oldPos.y>transform.position.y && oldPos.y-getScreenHeightInGame()/2>=m_enemyCommon.m_startPos.y){
					oldPos.y=transform.position.y;
				}
				if(oldPos.x<transform.position.x && oldPos.x+getScreenWidthInGame()/2<=m_enemyCommon.m_endPos.x){
					oldPos.x=transform.position.x;
				}
				if(oldPos.y<transform.position.y && oldPos.y+getScreenHeightInGame()/2<=m_enemyCommon.m_endPos.y){
					oldPos.y=transform.position.y;
				}
			}
			
			// The view is pushed back inside m_frameMin..m_frameMax. When the frame is narrower
			// than the view, the max test runs second and wins. With a frame of 0..100 and W = 16,
			// the centre is held within 8..92.
			if(oldPos.x - getScreenWidthInGame() / 2 < m_frameMin.x){
				oldPos.x = m_frameMin.x + getScreenWidthInGame() / 2;
			}
			if(oldPos.x + getScreenWidthInGame() / 2 > m_frameMax.x){
				oldPos.x = m_frameMax.x - getScreenWidthInGame() / 2;
			}
			if
			(oldPos.y - getScreenHeightInGame() / 2 < m_frameMin.y){
				oldPos.y = m_frameMin.y + getScreenHeightInGame() / 2;
			}
			if(oldPos.y + getScreenHeightInGame() / 2 > m_frameMax.y){
				oldPos.y = m_frameMax.y - getScreenHeightInGame() / 2;
			}
			// The target's x is clamped into the view as it was before this step's move, so it
			// cannot walk off screen; y is not clamped.
			if(targetObj.transform.position.x > camWorldRightByMove.x){
				targetObj.transform.position = new Vector3(camWorldRightByMove.x,targetObj.transform.position.y,targetObj.transform.position.z);		
			}
			if(targetObj.transform.position.x < camWorldLeftByMove.x){
				targetObj.transform.position = new Vector3(camWorldLeftByMove.x,targetObj.transform.position.y,targetObj.transform.position.z);		
			}
			
			transform.position = oldPos;
		}
			
		// The backgrounds move only over a TiledMapDraw map, as only then Start sized them.
		if(m_bkA != null && m_mainTiled != null){
			// xRate is 0 when the view's left edge is at the map origin and, when the frame comes
			// from that map, 1 when the right edge reaches m_frameMax.x. The layer's left edge is
			// the view's left edge minus xRate times the layer's extra width. With a frame 100
			// wide, W = 20 and a layer 60 wide, the layer's left edge ends at 40, so its right
			// edge meets the view's at 100.
			float xRate = (transform.position.x - screenWithInGame / 2 - m_mainTiled.transform.position.x) / (m_frameMax.x - m_frameMin.x - screenWithInGame);
			float yRate = (transform.position.y - screenHeightInGame / 2 - m_mainTiled.transform.position.y) / (m_frameMax.y - m_frameMin.y - screenHeightInGame);
			m_bkA.transform.position = new Vector3(transform.position.x - screenWithInGame / 2 - xRate * (m_bkASize.x - screenWithInGame), transform.position.y - screenHeightInGame / 2 - yRate * (m_bkASize.y - screenHeightInGame), m_bkA.transform.position.z);
			
		}
		if(m_bkB != null && m_mainTiled != null){
			// Same rates with BackgroundB's own size, so a different size gives a different scroll
			// speed.
			float xRate = (transform.position.x - screenWithInGame / 2 - m_mainTiled.transform.position.x) / (m_frameMax.x - m_frameMin.x - screenWithInGame);
			float yRate = (transform.position.y - screenHeightInGame / 2 - m_mainTiled.transform.position.y) / (m_frameMax.y - m_frameMin.y - screenHeightInGame);
			m_bkB.transform.position = new Vector3(transform.position.x - screenWithInGame / 2 - xRate * (m_bkBSize.x - screenWithInGame), transform.position.y - screenHeightInGame / 2 - yRate * (m_bkBSize.y - screenHeightInGame), m_bkB.transform.position.z);
			
		}

		if(targetObj){
			// Recorded after the move for the next step's direction test.
			m_targetLastPos = targetObj.transform.position;
		}
	}

	/// <summary>
	/// When the map is being played from the editor (AutoMapShowScript mode 2), pause returns to
	/// editing instead.
	/// </summary>
	public void onButtonPause(BaseEventData arg0){
		Debug.Log("pause in game");
		GameObject mainMapEditor = GameObject.Find("MapEditor");
		if(mainMapEditor&&mainMapEditor.GetComponent<AutoMapShowScript>().m_mode == 2){
			mainMapEditor.GetComponent<AutoMapShowScript>().gotoEditorMode();
			return;
		}
		// A scene without the map editor (a hand-built level) has no pause panel: time stops under
		// the mask alone.
		showThisUI(mainMapEditor ? mainMapEditor.GetComponent<AutoMapShowScript>().m_gameModeSysMenuUI : null);
	}
	
	/// <summary>
	/// Called by Invoke from onButtonGameOver; pauses and shows the editor's game-end panel if
	/// there is one.
	/// </summary>
	public void onButtonGameOverNow(){
	
		Time.timeScale = 0;
		GameObject mainMapEditor = GameObject.Find("MapEditor");
		showThisUI(mainMapEditor ? mainMapEditor.GetComponent<AutoMapShowScript>().m_gameGameEndUI : null);
	}
	
	/// <summary>
	/// Stores the next scene both here and in GDataClassScript.curScene, then runs the success
	/// screen 2 s later in scaled time, so a pause in between delays it.
	/// </summary>
	public void onButtonGameSuccess(string c_nextScene){
		
		m_nextScene = c_nextScene;
		GDataClassScript.Instance.curScene = m_nextScene;
		Debug.Log("next scene: "+ m_nextScene);
		Invoke("onButtonGameSuccessNow", 2f);
	}
	
	public void onButtonGameSuccessNow()
	{		
        // Adds looping music, zooms out to 9, pauses, dims to 0.6 through state 3, brings
        // CanvasSucess to x 0 and fills in HP and coins. The zoom still proceeds while paused
        // because Update eases per frame.
        AudioSource _bgm = gameObject.AddComponent<AudioSource>();
        _bgm.clip = (AudioClip)Resources.Load("sound/soundEffect/[快节奏音乐]Syn-Bass04a_130_s_G_16b", typeof(AudioClip));
        _bgm.loop = true;
        _bgm.playOnAwake = false;
        _bgm.Play();
		setCameraScaleTo(9);
		Time.timeScale = 0;
		m_act = 3;
		GameObject.Find("UIMask").GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1000);
		GameObject.Find("UIMask").GetComponent<RectTransform>().position = new Vector3(0, 0, 1);
		GameObject.Find("CanvasSucess").GetComponent<RectTransform>().anchoredPosition = new Vector3(0, GameObject.Find("CanvasSucess").GetComponent<RectTransform>().anchoredPosition.y, 1);
		GameObject.Find("PlayerHPTextA").GetComponent<Text>().text = GDataClassScript.Instance.m_playerHP.ToString();
		GameObject.Find("CoinsTextA").GetComponent<Text>().text = GDataClassScript.Instance.m_coinsCount.ToString();
	}

	/// <summary>
	/// Messages the map owner when an editor map is present, then shows the game-over screen 1 s
	/// later in scaled time.
	/// </summary>
	public void onButtonGameOver(BaseEventData arg0){
		GameObject mainMapEditor = GameObject.Find("MapEditor");
		// Only a map from the editor has an owner to message.
		if(mainMapEditor && GDataClassScript.Instance.m_coinsBagPuted){
			mainMapEditor.GetComponent<AutoMapShowScript>().sendMsgToThisPlayer(GDataClassScript.Instance.m_username + " has lost some gold coins in your dungeon, go pick them up!" , true);
		}
		else if(mainMapEditor){
			mainMapEditor.GetComponent<AutoMapShowScript>().sendMsgToThisPlayer(GDataClassScript.Instance.m_username + " has been defeated by your dungeon, lol" , true);
		}
		Invoke("onButtonGameOverNow", 1f);
	}

	public void onButtonResume(BaseEventData arg0){
		// Resume zooms to 7, restarts time, fades the mask out through state 2 and moves the pause
		// items to x −1000.
		setCameraScaleTo(7);
		Time.timeScale = 1;
		m_act = 2;

		GameObject.Find("ButtonResume").GetComponent<RectTransform>().anchoredPosition = new Vector3(-1000, GameObject.Find("ButtonResume").GetComponent<RectTransform>().anchoredPosition.y, 1);
		GameObject.Find("ButtonRestart").GetComponent<RectTransform>().anchoredPosition = new Vector3(-1000, GameObject.Find("ButtonRestart").GetComponent<RectTransform>().anchoredPosition.y, 1);
		GameObject.Find("ButtonQuit").GetComponent<RectTransform>().anchoredPosition = new Vector3(-1000, GameObject.Find("ButtonQuit").GetComponent<RectTransform>().anchoredPosition.y, 1);
		GameObject.Find("TextTitle").GetComponent<RectTransform>().anchoredPosition = new Vector3(-1000, GameObject.Find("TextTitle").GetComponent<RectTransform>().anchoredPosition.y, 1);
	}

	public void onButtonRestart(BaseEventData arg0){
		// Restarts through LoadScene with HP reset to 3 and curScene set to this scene's name, the
		// field onButtonGameSuccess fills with the next scene.
		Time.timeScale = 1;
		GDataClassScript.Instance.m_playerHP = 3;
		GDataClassScript.Instance.curScene = Application.loadedLevelName;
		Application.LoadLevel("LoadScene");
	}

	public void onButtonNextScene(BaseEventData arg0){
		// Loads LoadScene; curScene already holds the scene stored by onButtonGameSuccess.
		Time.timeScale = 1;
		Application.LoadLevel("LoadScene");
	}

	public void onButtonQuit(BaseEventData arg0){
		// Quit fades to black through state 4 before loading the title.
		Time.timeScale = 1;
		m_act = 4;
	}
	
	public void setCameraScaleTo(float c_scale)
	{
		// When the camera is already within 0.01 of c_scale, the method returns without touching
		// m_targetScale or m_needScaleCamera, so a zoom already under way keeps its earlier
		// target.
		if(m_camera==null)
		{
			m_camera = GetComponent<Camera>();
		}
		if(Mathf.Abs(m_camera.orthographicSize - c_scale)<=0.01f)
		{
			return;
		}
		m_targetScale = c_scale;
		m_needScaleCamera = 1;
	}

	/// <summary>
	/// c_time counts Update frames, not seconds.
	/// </summary>
	public void setTimeScale(float c_scale, int c_time)
	{
		Time.timeScale = c_scale;
		m_timeScaleT = c_time;
	}



	/// <summary>
	/// First probes straight down from 3 above to 3 below the last position for ground, box or
	/// OWGround. If nothing is hit, it tries nine columns at 10%..90% of the view width, each from
	/// the top edge to the bottom. The player spawns at the probe's start, not at the hit, so it
	/// falls in. Last position (5,2) probes (5,5)→(5,−1) and spawns at (5,5); with no hit anywhere,
	/// the 90% column at the top edge is used.
	/// </summary>
	private void addNewPlayerNow()
	{	
		targetObj = null;
		if(m_playerPrefabs){
			float rangeX = m_lastPlayerPos.x;
			float rangeY = m_lastPlayerPos.y + 3;
			RaycastHit2D hit = Physics2D.Linecast(new Vector2(rangeX, rangeY),
					new Vector2(rangeX, rangeY-6),
					1 << LayerMask.NameToLayer("ground") |
					1 << LayerMask.NameToLayer("box") |
					1 << LayerMask.NameToLayer("OWGround"));
			if(!hit){
				rangeX = 0;
				rangeY = transform.position.y + getScreenHeightInGame()/2;
				for(int kk=1; kk<10; kk++){
					rangeX = transform.position.x - getScreenWidthInGame()/2 + kk*10/100.0f*getScreenWidthInGame();
					hit = Physics2D.Linecast(new Vector2(rangeX, rangeY),
							new Vector2(rangeX-1, transform.position.y - getScreenHeightInGame()/2),
							1 << LayerMask.NameToLayer("ground") |
							1 << LayerMask.NameToLayer("box") |
							1 << LayerMask.NameToLayer("OWGround"));
					if(hit){
						break;
					}
				}
			}
			
			GameObject newPlayer = Instantiate(m_playerPrefabs, new Vector3(rangeX, rangeY, 0), new Quaternion());
			// A downward push starts the fall, and cantRecvATKCount is set to 300 just below.
			newPlayer.GetComponent<Rigidbody2D>().AddForce(new Vector2(0,-1000));
			newPlayer.name = "Player";
			newPlayer.GetComponent<PlayerConScript>().cantRecvATKCount = 300;
			targetObj = newPlayer;
		}
	}
	
	/// <summary>
	/// Spawns after 3 s of scaled time, from c_pos.
	/// </summary>
	public void addNewPlayer(Vector3 c_pos)
	{	
		m_lastPlayerPos = c_pos;
		Invoke("addNewPlayerNow", 3);
	}
	
	
	/// <summary>
	/// Pixels to world x: at 1920×1080 and orthographic size 6 the view is 21.33 wide, so pixel 960
	/// maps to the camera's x.
	/// </summary>
	private float screenXtoGame(float c_x)
	{
		float orthoSize = Camera.main.GetComponent<Camera>().orthographicSize;
		float pixelWidth = Screen.width;
		float pixelHeight = Screen.height;
		float wwidth = (pixelWidth / pixelHeight) * (orthoSize * 2.0f);
		return c_x / Screen.width * wwidth - wwidth/2 + Camera.main.GetComponent<Camera>().transform.position.x;
	}
	
	private float screenYtoGame(float c_y)
	{
		float orthoSize = Camera.main.GetComponent<Camera>().orthographicSize;
		return c_y / Screen.height*orthoSize*2.0f - orthoSize + Camera.main.GetComponent<Camera>().transform.position.y;
	}
	
	/// <summary>
	/// World x to pixels, at Screen.height/(2·orthoSize) pixels per unit: 1080/12 = 90.
	/// </summary>
	private float gameXtoScreen(float c_x)
	{
		float orthoSize = Camera.main.GetComponent<Camera>().orthographicSize;
		float pixelWidth = Screen.width;
		float pixelHeight = Screen.height;
		float wwidth = (pixelWidth / pixelHeight) * (orthoSize * 2.0f);
		return (c_x - Camera.main.GetComponent<Camera>().transform.position.x + wwidth/2) * (Screen.height / (orthoSize * 2));
	}
	
	/// <summary>
	/// World y to pixels, at the same pixels per unit as gameXtoScreen.
	/// </summary>
	private float gameYtoScreen(float c_y)
	{
		float orthoSize = Camera.main.GetComponent<Camera>().orthographicSize;
		return (c_y - Camera.main.GetComponent<Camera>().transform.position.y + orthoSize)* (Screen.height / (orthoSize * 2));
	}
	
	
	/// <summary>
	/// Aspect × 2 × orthoSize from Camera.main: 1920×1080 at size 6 gives 21.33 units.
	/// </summary>
	private float getScreenWidthInGame()
	{
		float orthoSize = Camera.main.GetComponent<Camera>().orthographicSize;
		float pixelWidth = Screen.width;
		float pixelHeight = Screen.height;
		float wwidth = (pixelWidth / pixelHeight) * (orthoSize * 2.0f);
		return wwidth;
	}
	
	/// <summary>
	/// Twice the orthographic size: 12 units at size 6.
	/// </summary>
	private float getScreenHeightInGame()
	{
		float orthoSize = Camera.main.GetComponent<Camera>().orthographicSize;
		return orthoSize*2.0f;
	}
}
