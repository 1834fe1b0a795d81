/*
 * Drives a 2D player character. On-screen button events and keyboard keys become movement, jumps,
 * attacks and interactions, and collisions and triggers become damage, landing dust, pickups, save
 * points and vehicle boarding. FixedUpdate runs the per-step work: death fade, auto-walk scene
 * exit, invulnerability blinking, input polling, animation choice, attack timing and a downward
 * ground linecast. Worn equipment is kept as resource paths; save writes them and the stats to
 * PlayerPrefs, and load resolves each path to a prefab and hands it to setupItem, the same routine
 * used for items picked up in the world. Once killedT is 1, the input handlers return early and
 * FixedUpdate only fades the light.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlayerConScript : MonoBehaviour
{
	/// <summary>
	/// 0 means grounded and 1 means airborne after a jump. Only onButtonA sets it to 1, and only
	/// the ground linecast in FixedUpdate clears it.
	/// </summary>
	public int jumping;
	/// <summary>
	/// Reset to 0 at each FixedUpdate and set to 1 if any direction input moved the player that
	/// step; it selects the run animation or is passed to the vehicle.
	/// </summary>
	public int runing;
	/// <summary>
	/// Counts FixedUpdate steps of automatic walking toward a scene exit. It only counts down while
	/// grounded, and OnBecameInvisible also loads the next scene while it is nonzero.
	/// </summary>
	public int exitingT;
	/// <summary>
	/// Distance passed to Translate on each direction call, so holding a direction moves 0.1 per
	/// FixedUpdate step by default.
	/// </summary>
	public float speed = 0.1f;
	/// <summary>
	/// Attack cooldown in FixedUpdate steps. onButtonB sets it to 10 and refuses to act while it is
	/// above 0. The attack animation is forced while it reads 10 or 9, the sword's attackEnd runs
	/// when it reads 4, and a held attack button fires again every 10 steps.
	/// </summary>
	public int attactT;
	public GameObject shadow;
	public GameObject m_dust;
	public GameObject m_rainDust;
	public Animator m_cloakAni;
	public AniScript m_aniScript;
	/// <summary>
	/// load replaces these four stat values from PlayerPrefs and falls back to 10 for any key that
	/// was never saved.
	/// </summary>
	public float m_hp = 10;
	public float m_hpMax = 10;
	public float m_mp = 10;
	public float m_mpMax = 10;
	public GameObject m_runDust;		//跑步效果
	/// <summary>
	/// Set to 15 after each puff and decremented every step, so running spawns at most one dust
	/// puff every 15 steps.
	/// </summary>
	private int m_runDustCount;			//跑步效果计数

	public int facingRight = 1;			//人物朝向
	//用于按键控制
	public int m_buttonAT;
	public int m_buttonBT;
	public int m_buttonLT;
	public int m_buttonRT;

	//这个用来检测按下跳跃键后立刻离开地面 如果不采用 跳起和按下时间太近的话 不会触发跳跃 如果采用的话 按下跳跃键后2帧内肯定会触发跳跃
	public int jumpButtonT;
	/// <summary>
	/// Vertical distance from the player's pivot down to the latest solid hit below; a value under
	/// 1.5 counts as standing.
	/// </summary>
	public float jumpHeight;
	//武器
	public GameObject m_defGun;
	/// <summary>
	/// The held weapon object. setupItem replaces it (destroying the previous one), onButtonB
	/// starts its SwordScript attack, and on death it is detached and destroyed after 5 seconds.
	/// </summary>
	public GameObject m_gun;
	/// <summary>
	/// Start overwrites any inspector value with (-0.12, -0.25, 0).
	/// </summary>
	public Vector3 m_gunPosAddr;
	private GunScript m_gunScript;
	/// <summary>
	/// Looked up lazily from m_gun in Start and again in FixedUpdate if still missing; setupItem
	/// refreshes it whenever a new sword is attached.
	/// </summary>
	private SwordScript m_swordScript;


	/// <summary>
	/// +1 for right and -1 for left. It is the sign used for movement, Flip, the sword's m_face,
	/// the death knockback and mirroring newly attached equipment.
	/// </summary>
	public float faceT = 1;

	public Rigidbody2D m_body;
	public Animator m_b_ani;
	/// <summary>
	/// Fetched on the first ground impact in OnCollisionEnter2D; its bounds width spreads the
	/// landing dust.
	/// </summary>
	private SpriteRenderer m_sr;
	public GameObject m_main;			//全身
	public GameObject m_h;				//头
	public GameObject m_b;				//身体
	public GameObject m_f;				//脚
	public GameObject m_shield;			//盾牌
	public GameObject m_lha;			//左胳膊
	public GameObject m_rha;			//右胳膊
	public GameObject m_rhb;			//右手
	public GameObject m_swordBase;			//剑的根据点
	public GameObject m_shieldBase;			//盾的根据点

	public Animator m_f_ani;
	public Animator m_h_ani;

	//物品穿戴
	public string m_itemH = string.Empty;
	public string m_itemB = string.Empty;
	public string m_itemF = string.Empty;
	public string m_itemHa = string.Empty;
	public string m_itemHb = string.Empty;	//右手的武器
	public string m_itemSword;			//剑预设
	public string m_itemShield;			//盾预设
	/// <summary>
	/// Set while the player stands in a save point's trigger and cleared on exit or right after
	/// saving; button A saves only while it is a SavePoint.
	/// </summary>
	public RewardCommonScript m_curReward;

	/// <summary>
	/// Updated on every FixedUpdate step in which the ground check finds the player standing.
	/// </summary>
	public Vector3 m_lastStandPos = new Vector3(0,0,0);
	/// <summary>
	/// 0 while alive, 1 after the killing hit in collisionSlug; it is never reset here because the
	/// object is destroyed 2 seconds later.
	/// </summary>
	private int killedT = 0;
	public bool cantRecvATK = false;
	/// <summary>
	/// collisionSlug sets it to 100. FixedUpdate counts it down, makes cantRecvATK true from the
	/// next step, blinks the sprites, and at 1 restores full colour and clears the flag, giving
	/// about 99 steps of invulnerability.
	/// </summary>
	public int cantRecvATKCount = 0;
	public Light m_light;
	
	/// <summary>
	/// Set and cleared through recvTriggerEnter2D and recvTriggerExit2D. While set, gravity is 0
	/// and button A climbs instead of jumping.
	/// </summary>
	private GameObject m_onLadder;			//爬梯子
	private GameObject m_onFixed;			//固定物

	//界面UI更新
	private UnityEngine.UI.Text m_infoCoins;
	/// <summary>
	/// These UI references are looked up by object name on the first updateInfo that finds
	/// CoinsText, then cached.
	/// </summary>
	private UnityEngine.UI.Text m_infoPlayerHP;
	private ProgressUIForCanvasScript m_hpPro;

	/// <summary>
	/// m_vehicle is the vehicle being ridden. m_canVehicle is a vehicle that needs confirmation and
	/// whose trigger the player is inside; button A pays for it and boards.
	/// </summary>
	public VehicleScript m_vehicle;			//当前乘坐的工具
	public VehicleScript m_canVehicle;			//当前停留的工具

	public void onStand0()
	{
	}
	public void onStand1()
	{
	}
	
	/// <summary>
	/// Does nothing when no object named CoinsText exists. Otherwise it fills the coin text, the
	/// "hp/hpMax" text and the HP bar fraction, so 7 of 10 HP shows "7/10" and a progress of 0.7.
	/// Unity's overloaded null check treats destroyed components as null, so the cached references
	/// are found again after a scene change.
	/// </summary>
	public void updateInfo()
	{
		GameObject tmpGo = GameObject.Find("CoinsText");
		if(tmpGo)
		{

			if(m_infoCoins == null)
			{
				m_infoCoins = tmpGo.GetComponent<UnityEngine.UI.Text>();
			}
			m_infoCoins.text = "" + GDataClassScript.Instance.m_coinsCount;

			if(m_infoPlayerHP == null)
			{
				m_infoPlayerHP = GameObject.Find("PlayerHPText").GetComponent<UnityEngine.UI.Text>();
			}
			m_infoPlayerHP.text = "" + m_hp + "/" + m_hpMax;

			if(m_hpPro == null)
			{
				tmpGo = GameObject.Find("PlayerHpBar");
				m_hpPro = tmpGo.GetComponent<ProgressUIForCanvasScript>();

				if(m_hpPro)
				{
					m_hpPro.setProgress(m_hp/m_hpMax, -1);
				}
			}
			else
			{
				m_hpPro.setProgress(m_hp/m_hpMax, -1);
			}

		}
	}
	/// <summary>
	/// The pointer handlers only record held state. Pressing A and B also acts at once; L and R
	/// movement happens when FixedUpdate polls the flags.
	/// </summary>
	public void onButtonADown(BaseEventData arg0)
	{
		m_buttonAT = 1;
		onButtonA();
	}
	public void onButtonAUP(BaseEventData arg0)
	{
		m_buttonAT = 0;
	}
	public void onButtonBDown(BaseEventData arg0)
	{
		m_buttonBT = 1;
		onButtonB();
	}
	public void onButtonBUP(BaseEventData arg0)
	{
		m_buttonBT = 0;
	}
	public void onButtonLDown(BaseEventData arg0)
	{
		m_buttonLT = 1;
	}
	public void onButtonLUP(BaseEventData arg0)
	{
		m_buttonLT = 0;
	}
	public void onButtonRDown(BaseEventData arg0)
	{
		m_buttonRT = 1;
	}
	public void onButtonRUP(BaseEventData arg0)
	{
		m_buttonRT = 0;
	}

	/// <summary>
	/// Tag 1 maps to button A and tag 2 to button B; any other value is ignored.
	/// </summary>
	public void onButton(int c_tag)
	{
		if(c_tag == 1)
		{
			onButtonA();
		}
		if(c_tag == 2)
		{
			onButtonB();
		}
	}
	/// <summary>
	/// Checks run in a fixed order on one press: save at a save point, then buy and board a pending
	/// vehicle, then climb, make the vehicle jump, or jump on foot. A vehicle bought in this call
	/// is already in m_vehicle, so the same press goes on to its jump branch when it has a
	/// rigidbody and no ladder is active.
	/// </summary>
	public void onButtonA()
	{
		if(killedT == 1){return;}

		if(m_curReward)
		{
			if(m_curReward.m_type == "SavePoint")
			{
				//保存进度
				save();
				GDataClassScript.Instance.showNote("ui", "ui_7");
				m_curReward = null;
			}
		}

		if(m_canVehicle)
		{
			// Returning here skips the climb or jump below as well, so inside a paid vehicle's
			// trigger without enough coins, button A only handles the save point.
			if(GDataClassScript.Instance.m_coinsCount < m_canVehicle.m_cost)
			{
				return;
			}
			GDataClassScript.Instance.m_coinsCount -= (int)m_canVehicle.m_cost;
			updateInfo();
			m_vehicle = m_canVehicle;
			m_canVehicle = null;
			if(m_vehicle)
			{
				m_vehicle.seatThis(this.gameObject);
			}
		}

		if(m_onLadder)
		{
			transform.Translate(new Vector3(0,0.1f,0));
		}
		else if(m_vehicle)
		{
			if(m_vehicle.m_rigidBody)
			{
				m_vehicle.jump();
			}
		}
		else
		{
			// Jumps only when grounded and not already rising faster than 0.1. The single AddForce
			// of 760 is applied for one physics step, and jumpButtonT keeps the ground check from
			// clearing jumping before the body leaves the ground.
			if(jumping == 0 && (m_body.velocity.y<0.1f))
			{
				m_body.AddForce(new Vector3(0,760,0));
				jumping = 1;
				jumpButtonT = 6;
			}
		}
	}
	/// <summary>
	/// Refused while attactT is above 0. Otherwise it starts the sword's attack with the current
	/// facing, puts the body and cloak animators in status 3 and starts the 10-step cooldown.
	/// </summary>
	public void onButtonB()
	{
		if(killedT == 1){return;}

		if(attactT > 0){return;}
		if(m_gun)
		{
			SwordScript cScript = m_gun.GetComponent<SwordScript>();
			if(cScript)
			{
				cScript.m_face = faceT;
				cScript.attackStart();
			}
		}
		if(m_b_ani){m_b_ani.SetInteger("status", 3);}		//攻击动作动画设定
		if(m_cloakAni){m_cloakAni.SetInteger("status", 3);}		//攻击动作动画设定
		attactT = 10;
	}
	/// <summary>
	/// Angles below 90 face right and all others face left, so 0 goes right and both 90 and 180 go
	/// left. The player is translated even when a vehicle receives the input. FixedUpdate can call
	/// this twice in one step: holding the R button and the A key moves +0.1 then -0.1, for no net
	/// motion while facing left.
	/// </summary>
	public void onButtonDirection(float c_angle)
	{
		if(killedT == 1){return;}
		//人物移动
		if(m_vehicle)
		{
			m_vehicle.onButtonDirection(c_angle);
		}
		if(c_angle < 90)
		{	//往右
			faceT = 1;
		}
		else
		{	//往左
			faceT = -1;
		}
		transform.Translate(new Vector3(speed*faceT,0,0));
		Flip(faceT);
	}
	/// <summary>
	/// Passing false stops the body, makes it kinematic, grows the trigger circles to radius 0.46
	/// and disables the solid circles, so only trigger contacts remain. Passing true restores a
	/// dynamic body, shrinks the triggers to 0.16 and enables every circle collider.
	/// </summary>
	public void enableRigidbody2D(bool c_t)
	{
		if(c_t)
		{
			m_body.isKinematic = false;
			CircleCollider2D[] cList = this.GetComponents<CircleCollider2D>();
			foreach(CircleCollider2D curCC in cList)
			{
				if(curCC.isTrigger)
				{
					curCC.radius = 0.16f;
				}
				curCC.enabled = true;
			}
		}
		else
		{
			m_body.velocity = new Vector2(0,0);
			m_body.isKinematic = true;
			CircleCollider2D[] cList = this.GetComponents<CircleCollider2D>();
			foreach(CircleCollider2D curCC in cList)
			{
				if(curCC.isTrigger)
				{
					curCC.radius = 0.46f;
				}
				if(!curCC.isTrigger)
				{
					curCC.enabled = false;
				}
			}
		}
	}
	/// <summary>
	/// Stores the current scene name, every item path and the four stat values, then flushes with
	/// PlayerPrefs.Save. Coins are not written here.
	/// </summary>
	public void save()
	{
		Debug.Log("itemH: "+m_itemH);
		PlayerPrefs.SetString("lastScene", Application.loadedLevelName);
		PlayerPrefs.SetString("itemH", m_itemH);
		PlayerPrefs.SetString("itemB", m_itemB);
		PlayerPrefs.SetString("itemF", m_itemF);
		PlayerPrefs.SetString("itemHa", m_itemHa);
		PlayerPrefs.SetString("itemHb", m_itemHb);
		PlayerPrefs.SetString("itemSword", m_itemSword);
		PlayerPrefs.SetString("itemShield", m_itemShield);
		//等级
		PlayerPrefs.SetFloat("hpMax", m_hpMax);
		PlayerPrefs.SetFloat("hp", m_hp);
		PlayerPrefs.SetFloat("mpMax", m_mpMax);
		PlayerPrefs.SetFloat("mp", m_mp);

		PlayerPrefs.Save();
	}
	public void load()
	{
		m_hp = PlayerPrefs.GetFloat("hp", 10);
		m_hpMax = PlayerPrefs.GetFloat("hpMax", 10);
		m_mp = PlayerPrefs.GetFloat("mp", 10);
		m_mpMax = PlayerPrefs.GetFloat("mpMax", 10);
		
		// Each slot is restored only when its saved path loads as a prefab; an empty or missing
		// path leaves the field as it was. The sword and shield are worn as objects of their own,
		// so each is set up from a copy of its prefab.
		string path = PlayerPrefs.GetString("itemH");
		// PlayerPrefs.GetString returns an empty string for a missing key, so the length check
		// also covers slots that were never saved.
		if(path.Length>0)
		{
			GameObject tmpGo = (GameObject)Resources.Load(path, typeof(GameObject));
			if(tmpGo)
			{
				setupItem(tmpGo);
				// setupItem has already stored the prefab's own m_path. This line overwrites it
				// with the saved key, and it records the path even when the prefab lacks the
				// reward tag and setupItem did nothing.
				m_itemH = path;
			}
		}
		path = PlayerPrefs.GetString("itemB");
		if(path.Length>0)
		{
			GameObject item = (GameObject)Resources.Load(path, typeof(GameObject));
			if(item)
			{
				setupItem(item);
				m_itemB = path;
			}
		}
		path = PlayerPrefs.GetString("itemF");
		if(path.Length>0)
		{
			GameObject fitem = (GameObject)Resources.Load(path, typeof(GameObject));
			if(fitem)
			{
				setupItem(fitem);
				m_itemF = path;
			}
		}
		path = PlayerPrefs.GetString("itemHa");
		if(path.Length>0)
		{
			GameObject item = (GameObject)Resources.Load(path, typeof(GameObject));
			if(item)
			{
				setupItem(item);
				m_itemHa = path;
			}
		}
		path = PlayerPrefs.GetString("itemHb");
		if(path.Length>0)
		{
			GameObject item = (GameObject)Resources.Load(path, typeof(GameObject));
			if(item)
			{
				setupItem(item);
				m_itemHb = path;
			}
		}
		path = PlayerPrefs.GetString("itemSword");
		if(path.Length>0)
		{
			GameObject item = (GameObject)Resources.Load(path, typeof(GameObject));
			if(item)
			{
				setupItem(Instantiate(item));
				m_itemSword = path;
			}
		}
		path = PlayerPrefs.GetString("itemShield");
		if(path.Length>0)
		{
			GameObject item = (GameObject)Resources.Load(path, typeof(GameObject));
			if(item)
			{
				setupItem(Instantiate(item));
				m_itemShield = path;
			}
		}
	}

	//界面场景切换 金币的关联 如果不需要 可以把函数用于关联一些界面控制 ！！！！
	public void relinkUI()
	{
		Debug.Log("relinkUI");


		//控制UI的显示
		CameraConMainScript cb = Camera.main.gameObject.GetComponent<CameraConMainScript>();
		if(cb && cb.m_ui)
		{
			cb.m_ui.SetActive(true);
		}
		GameObject buttonA = GameObject.Find("ButtonA");
		if(buttonA)
		{
			EventTrigger trigger = buttonA.GetComponent<EventTrigger>();
			if(trigger == null) trigger = buttonA.AddComponent<EventTrigger>();
			// Assigning a new list drops the entries from any earlier call, so calling relinkUI
			// again does not stack duplicate listeners.
			trigger.triggers = new List<EventTrigger.Entry>();
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerDown;
			entry.callback = new EventTrigger.TriggerEvent();
			UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonADown);
			entry.callback.AddListener(callback);
			trigger.triggers.Add(entry);

			entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerUp;
			entry.callback = new EventTrigger.TriggerEvent();
			callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonAUP);
			entry.callback.AddListener(callback);
			trigger.triggers.Add(entry);

			// EventTriggerType 是枚举类型
			entry = new EventTrigger.Entry();
			// Enter is bound to the press handler and exit (below) to the release handler, in
			// addition to down and up.
			entry.eventID = EventTriggerType.PointerEnter;
			entry.callback = new EventTrigger.TriggerEvent();
			callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonADown);
			entry.callback.AddListener(callback);
			trigger.triggers.Add(entry);

			entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerExit;
			entry.callback = new EventTrigger.TriggerEvent();
			callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonAUP);
			entry.callback.AddListener(callback);
			trigger.triggers.Add(entry);
		}

		// B gets the same four bindings; its press handler also attacks at once.
		GameObject buttonB = GameObject.Find("ButtonB");
		if(buttonB)
		{
			EventTrigger trigger = buttonB.GetComponent<EventTrigger>();
			if(trigger == null) trigger = buttonB.AddComponent<EventTrigger>();
			trigger.triggers = new List<EventTrigger.Entry>();
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerDown;
			entry.callback = new EventTrigger.TriggerEvent();
			UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonBDown);
			entry.callback.AddListener(callback);
			trigger.triggers.Add(entry);

			entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerUp;
			entry.callback = new EventTrigger.TriggerEvent();
			callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonBUP);
			entry.callback.AddListener(callback);
			trigger.triggers.Add(entry);

			// EventTriggerType 是枚举类型
			entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerEnter;
			entry.callback = new EventTrigger.TriggerEvent();
			callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonBDown);
			entry.callback.AddListener(callback);
			trigger.triggers.Add(entry);

			entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerExit;
			entry.callback = new EventTrigger.TriggerEvent();
			callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonBUP);
			entry.callback.AddListener(callback);
			trigger.triggers.Add(entry);
		}
		// L and R only set held flags; FixedUpdate turns those flags into movement each step.
		GameObject buttonL = GameObject.Find("ButtonL");
		if(buttonL)
		{
			EventTrigger trigger = buttonL.GetComponent<EventTrigger>();
			if(trigger == null) trigger = buttonL.AddComponent<EventTrigger>();
			trigger.triggers = new List<EventTrigger.Entry>();
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerDown;
			entry.callback = new EventTrigger.TriggerEvent();
			UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonLDown);
			entry.callback.AddListener(callback);
			trigger.triggers.Add(entry);

			entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerUp;
			entry.callback = new EventTrigger.TriggerEvent();
			callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonLUP);
			entry.callback.AddListener(callback);
			trigger.triggers.Add(entry);

			// EventTriggerType 是枚举类型
			entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerEnter;
			entry.callback = new EventTrigger.TriggerEvent();
			callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonLDown);
			entry.callback.AddListener(callback);
			trigger.triggers.Add(entry);

			entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerExit;
			entry.callback = new EventTrigger.TriggerEvent();
			callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonLUP);
			entry.callback.AddListener(callback);
			trigger.triggers.Add(entry);
		}
		GameObject buttonR = GameObject.Find("ButtonR");
		if(buttonR)
		{
			EventTrigger trigger = buttonR.GetComponent<EventTrigger>();
			if(trigger == null) trigger = buttonR.AddComponent<EventTrigger>();
			trigger.triggers = new List<EventTrigger.Entry>();
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerDown;
			entry.callback = new EventTrigger.TriggerEvent();
			UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonRDown);
			entry.callback.AddListener(callback);
			trigger.triggers.Add(entry);

			entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerUp;
			entry.callback = new EventTrigger.TriggerEvent();
			callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonRUP);
			entry.callback.AddListener(callback);
			trigger.triggers.Add(entry);

			// EventTriggerType 是枚举类型
			entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerEnter;
			entry.callback = new EventTrigger.TriggerEvent();
			callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonRDown);
			entry.callback.AddListener(callback);
			trigger.triggers.Add(entry);

			entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerExit;
			entry.callback = new EventTrigger.TriggerEvent();
			callback = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonRUP);
			entry.callback.AddListener(callback);
			trigger.triggers.Add(entry);
		}


		//重新获取数据并刷新到UI
		updateInfo();

	}

	// Use this for initialization
	void Start ()
	{
		// Asks the engine for 60 rendered frames per second; FixedUpdate timing does not depend on
		// this.
		Application.targetFrameRate = 60;
		faceT = 1;

		exitingT = 0;
		m_gunPosAddr = new Vector3(-0.12f, -0.25f,0);
		m_onLadder = null;
		m_onFixed = null;
		// Covers a weapon assigned in the inspector; when load attaches a saved sword, setupItem
		// replaces this reference.
		if(m_swordScript == null && m_gun)
		{
			m_swordScript = m_gun.GetComponent<SwordScript>();
		}


		// Resources and UI are set up before load, so the UI is refreshed again once load has
		// restored HP.
		GDataClassScript.Instance.loadRes();
		relinkUI();
		load();
		updateInfo();
	}

	/// <summary>
	/// Each step runs in this order: the death fade, the scene-exit walk, the invulnerability
	/// blink, input polling, animation choice, effect and attack timers, keyboard A and B, and
	/// finally the ground linecast. The death and exit branches return early and skip everything
	/// after them.
	/// </summary>
	void FixedUpdate()
	{
		if(killedT == 1)
		{
			//角色被打死
			if(m_light)
			{
				//慢慢熄灭
				m_light.intensity -= 0.05f;
			}
			return;
		}
		if(exitingT > 0 && jumping == 0)
		{	//自动走出场景
			// Trace with exitingT = 3: the first step decrements to 2 and walks; the next
			// decrements to 1 and loads the scene.
			exitingT--;
			if(exitingT == 1)
			{
				exitingT = 0;
				Debug.Log("start load next scene: "+GDataClassScript.Instance.curScene);
				Application.LoadLevel("LoadScene");
			}
			else
			{
				m_f_ani.SetInteger("status", 1);
				transform.Translate(new Vector3(speed*faceT,0,0));
			}
			// While exiting, input, animation and ground checks are all skipped.
			return;
		}
		//接受攻击后无敌时间
		if(cantRecvATKCount > 1)
		{
			cantRecvATKCount--;
			cantRecvATK = true;
			//闪烁
			if(cantRecvATKCount%10==0)
			{
				SpriteRenderer[] srs = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
				foreach (SpriteRenderer curSR in srs) {
					curSR.material.color = new Color(1f, 1f, 1f, 1f);
				}
			}
			if(cantRecvATKCount%10==5)
			{
				SpriteRenderer[] srs = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
				foreach (SpriteRenderer curSR in srs) {
					curSR.material.color = new Color(1f, 1f, 1f, 0.3f);
				}
			}
		}
		else if(cantRecvATKCount == 1)
		{
			SpriteRenderer[] srs = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer curSR in srs) {
				curSR.material.color = new Color(1f, 1f, 1f, 1f);
			}

			cantRecvATKCount--;
			cantRecvATK = false;
		}

		// Holding B calls onButtonB every step, but the cooldown lets an attack through only when
		// attactT is 0, which is every 10 steps.
		if(m_buttonBT == 1)
		{	//攻击
			onButtonB();
		}
		// Button and keyboard directions are both applied, and the later call wins the facing.
		runing = 0;
		if(m_buttonRT == 1)
		{//以此判定站立
			onButtonDirection(0);
			runing = 1;
		}
		else if(m_buttonLT == 1)
		{
			onButtonDirection(180);
			runing = 1;
		}
		if(Input.GetKey(KeyCode.A))
		{//以此判定站立
			onButtonDirection(180);
			runing = 1;
		}
		else if(Input.GetKey(KeyCode.D))
		{
			onButtonDirection(0);
			runing = 1;
		}
		// 各种动画
		//站立和跑动
		if(m_vehicle)
		{	//有乘坐物品
			m_vehicle.updateAni(runing);
		}
		else if(attactT>8)
		{	//攻击动作
			if(m_b_ani){m_b_ani.SetInteger("status", 3);}		//攻击动作动画设定
			if(m_cloakAni){m_cloakAni.SetInteger("status", 3);}		//攻击动作动画设定
		}
		else if(jumping==1)
		{
			//下脚动作
			if(m_f_ani){m_f_ani.SetInteger("status", 2);}
			//上体动作
			if(m_b_ani){m_b_ani.SetInteger("status", 2);}
			if(m_b_ani && m_body){m_b_ani.SetFloat("speedY",m_body.velocity.y);}
			if(m_cloakAni && m_body){m_cloakAni.SetInteger("status", 2);m_cloakAni.SetFloat("speedY",m_body.velocity.y);}
		}
		else if(runing==1)
		{
			if(m_f_ani){m_f_ani.SetInteger("status", 1);}
			if(m_b_ani){m_b_ani.SetInteger("status", 1);}
			if(m_cloakAni){m_cloakAni.SetInteger("status", 1);}
			if(m_runDust)
			{
				if(m_runDustCount<1)
				{
					// The puff is placed 0.8 below the pivot at z 1.
					GameObject obj = Instantiate(m_runDust,transform.position + new Vector3(0,-0.8f,1),transform.rotation);
					m_runDustCount = 15;
				}
			}
		}
		else
		{
			if(m_f_ani){m_f_ani.SetInteger("status", 0);}
			if(m_b_ani){m_b_ani.SetInteger("status", 0);}
			if(m_cloakAni){m_cloakAni.SetInteger("status", 0);}
		}
		//效果
		if(m_runDustCount > 0)
		{
			m_runDustCount--;
		}
		// Ends the sword attack six steps after it began, since the counter starts at 10 and is
		// decremented at the end of each step.
		if(attactT==4)
		{	//武器攻击结束
			if(m_swordScript == null && m_gun)
			{
				m_swordScript = m_gun.GetComponent<SwordScript>();
			}
			if(m_swordScript)
			{
				m_swordScript.attackEnd();
			}
		}

		if(attactT>0)
		{
			attactT--;
		}
		if(Input.GetKey(KeyCode.O))
		{
			onButtonA();
		}
		if(Input.GetKey(KeyCode.I))
		{
			onButtonB();
		}
		// Casts 3 units straight down from the pivot and collects all hits on the ground, box and
		// owground layers.
		RaycastHit2D[] cList = Physics2D.LinecastAll(
			new Vector2(transform.position.x,transform.position.y),
			new Vector2(transform.position.x, transform.position.y-3),
			((1 << LayerMask.NameToLayer("ground"))
			 |(1 << LayerMask.NameToLayer("box"))
			 |(1 << LayerMask.NameToLayer("owground"))));

		foreach(RaycastHit2D curRay in cList)
		{
			// A RaycastHit2D converts to true only when it holds a collider.
			if(curRay)
			{
				//穿透它
				if(!curRay.collider.isTrigger)
				{
					Vector2 curP = curRay.point;
					if(jumpButtonT<=0)
					{
						jumpHeight = transform.position.y - curRay.point.y;
						// For example, a pivot at y 2.0 above a hit at 0.8 gives 1.2, which counts
						// as standing if the body is not rising faster than 0.1. Landing dust
						// spawns only when jumping was still set.
						if(jumpHeight < 1.5)
						{
							//正在接触地面了
							if(m_body.velocity.y < 0.1f && killedT == 0)
							{
								m_lastStandPos = transform.position;
								if(jumping != 0 && m_runDust)
								{
									GameObject obj = Instantiate(m_runDust,new Vector3(curP.x, curP.y, 1),transform.rotation);
								}
								jumping = 0;
							}
						}
					}
					else
					{
						jumpButtonT--;
					}
					// Editor-only debug lines show the hit (blue) and the full downward ray
					// (green).
					Debug.DrawLine(new Vector3(transform.position.x,
					                           transform.position.y, 0),
					               new Vector3(curRay.point.x,
					            curRay.point.y, 0), Color.blue);
					Debug.DrawLine(new Vector3(transform.position.x,
					                           transform.position.y, 0),
					               new Vector3(transform.position.x,
					            transform.position.y-100, 0), Color.green);
				}
			}
		}
	}

	//被怪物撞到
	private void collisionSlug(GameObject c_obj)
	{
		GDataClassScript.Instance.m_commonUnAtkSound.Play();
		Debug.Log("slug "+c_obj.name);
		if(cantRecvATK)
		{
			return;
		}
		SpriteRenderer sr = this.GetComponent<SpriteRenderer>();
		if(m_dust && sr)
		{
			for(int i=0;i<30;i++)
			{
				Vector2 nPos;
				nPos.x = transform.position.x - sr.bounds.size.x/4 +  sr.bounds.size.x * UnityEngine.Random.Range(0,50) /100;
				nPos.y = transform.position.y - sr.bounds.size.y/4 +  sr.bounds.size.y * UnityEngine.Random.Range(0,50) /100;
				GameObject obj = Instantiate(m_dust,new Vector3(nPos.x,nPos.y,-1),transform.rotation);
				if(Random.Range(0,100) > 50)
				{
					Vector3 objScale = obj.transform.localScale;
					objScale.x = 8;
					objScale.y = 8;
					obj.transform.localScale = objScale;
					obj.GetComponent<Rigidbody2D>().AddForceAtPosition(
						new Vector2(0, UnityEngine.Random.Range(30,90)),
						new Vector2(transform.position.x + 0.01f, transform.position.y + 0.01f));
				}
				else
				{
					Vector3 objScale = obj.transform.localScale;
					objScale.x = 16;
					objScale.y = 16;
					obj.transform.localScale = objScale;
					obj.GetComponent<Rigidbody2D>().AddForceAtPosition(
						new Vector2(0, UnityEngine.Random.Range(30,90)),
						new Vector2(transform.position.x + 0.01f, transform.position.y + 0.01f));
				}
			}
		}
		//后期添加hp
		if(m_hp > 0)
		{
			m_hp -= 1;
			cantRecvATKCount = 100;
			updateInfo();
			
			//闪烁
			SpriteRenderer[] srs = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer curSR in srs) 
			{
				curSR.material.color = new Color(1f, 0f, 0f, 1f);
			}
		}
		else
		{
			//杀死
			m_hp = 0;
			updateInfo();
			killedT = 1;
			this.gameObject.name = "killedPlayer";
			this.gameObject.layer = LayerMask.NameToLayer("dust");
			m_body.AddForce(new Vector2(300*faceT*-1,300));
			if(m_gun)
			{
				m_gun.transform.parent = null;
				m_gun.AddComponent<Rigidbody2D>().AddForceAtPosition(
					new Vector2(0, 400),
					new Vector2(transform.position.x + 3.1f, transform.position.y + 0.1f));
			}
			Destroy(m_gun,5);
			Camera.main.GetComponent<CameraConMainScript>().onButtonGameOver(null);
			Destroy(this.gameObject,2);
		}
	}

	/// <summary>
	/// Impacts faster than 1 against ground, box or owground objects play a sound and spawn landing
	/// dust, except for objects tagged springItem. Separately, enemies tagged slug or enemy cause
	/// damage.
	/// </summary>
	void OnCollisionEnter2D (Collision2D obj)
	{
		if(obj.gameObject.tag != "springItem")
		{
			if(obj.relativeVelocity.magnitude > 1 && m_rainDust)
			{
				//下落过程中碰撞到了
				if(obj.gameObject.layer==LayerMask.NameToLayer("ground")
				   || obj.gameObject.layer==LayerMask.NameToLayer("box")
				   || obj.gameObject.layer==LayerMask.NameToLayer("owground"))
				{
					GDataClassScript.Instance.m_commonUnAtkSound.Play();
					if(m_sr == null)
					{
						m_sr = GetComponent<SpriteRenderer>();
					}

					if(m_rainDust)
					{
						for(int i=0;i<10;i++)
						{
							Vector2 nPos;

							// With r from 0 to 69, x falls between 0.35 of the sprite width left
							// and 0.34 right of the position; y is taken from the first contact
							// point.
							nPos.x = transform.position.x - m_sr.bounds.size.x/2 
								+  m_sr.bounds.size.x *(UnityEngine.Random.Range(0,70) /100f + 0.15f);
							nPos.y = obj.contacts[0].point.y;
							
							GameObject newDust = Instantiate(m_rainDust,new Vector3(nPos.x,nPos.y,-1),transform.rotation);
							if(Random.Range(0,100) > 50)
							{
								Vector3 objScale = newDust.transform.localScale;
								objScale.x = 8;
								objScale.y = 8;
								newDust.transform.localScale = objScale;
								newDust.GetComponent<Rigidbody2D>().AddForceAtPosition(
									new Vector2(0, UnityEngine.Random.Range(20,60)),
									new Vector2(transform.position.x + 0.01f, transform.position.y + 0.01f));
							}
							else
							{
								Vector3 objScale = newDust.transform.localScale;
								objScale.x = 16;
								objScale.y = 16;
								newDust.transform.localScale = objScale;
								newDust.GetComponent<Rigidbody2D>().AddForceAtPosition(
									new Vector2(0, UnityEngine.Random.Range(10,40)),
									new Vector2(transform.position.x + 0.01f, transform.position.y + 0.01f));
							}

						}

					}
				}
			}
		}

		// The change is permanent for that object; the ground linecast treats both layers the
		// same.
		if(obj.gameObject.layer == LayerMask.NameToLayer("owground"))
		{	//这个层变为普通地面 后面有机会折返
			obj.gameObject.layer = LayerMask.NameToLayer("ground");
		}
		if(obj.gameObject.tag == "slug" || obj.gameObject.tag == "enemy")
		{
			collisionSlug(obj.gameObject);
		}
	}

	//根据c_item替换装备 用在持续式物品上
	private void setupItem(GameObject c_item)
	{
		if(c_item.tag == "reward")
		{	//物品类型
			RewardCommonScript rs = c_item.GetComponent<RewardCommonScript>();
			if(rs)
			{
				// A prefab that load passes in has not run its Start, which fills m_att.
				if(rs.m_att == null)
				{
					rs.m_att = c_item.GetComponent<AttributeScript>();
				}
				if(rs.m_type == "clothes_h")
				{	//穿戴衣服
					m_itemH = rs.m_path;
					m_aniScript.m_h_res = rs.m_att.m_resName;
					m_aniScript.updateImage();
				}
				if(rs.m_type == "clothes_b")
				{	//穿戴衣服
					m_itemB = rs.m_path;
					m_aniScript.m_b_res = rs.m_att.m_resName;
					m_aniScript.updateImage();
				}
				if(rs.m_type == "clothes_ha")
				{	//穿戴衣服
					m_itemHa = rs.m_path;
					m_aniScript.m_ha_res = rs.m_att.m_resName;
					m_aniScript.updateImage();
				}
				if(rs.m_type == "clothes_hb")
				{	//穿戴武器
					m_itemHb = rs.m_path;
					m_aniScript.m_rhb_res = rs.m_att.m_resName;
					m_aniScript.updateImage();
				}
				if(rs.m_type == "clothes_f")
				{	//穿戴衣服
					m_itemF = rs.m_path;
					m_aniScript.m_f_res = rs.m_att.m_resName;
					m_aniScript.updateImage();
				}
				if(rs.m_type == "sword")
				{	//剑
					m_itemSword = rs.m_path;
					//原来的物品替换
					//安装武器
					if(m_swordBase)
					{
						//安装武器
						Animator curAni = m_aniScript.gameObject.GetComponent<Animator>();
						curAni.enabled = false;
						if(faceT < 0)
						{
							Vector3 tmp = c_item.transform.localScale;
							tmp.x *= -1;
							c_item.transform.localScale = tmp;
						}
						c_item.transform.parent = m_swordBase.transform;
						c_item.transform.eulerAngles = new Vector3(0, 0, 0);
						c_item.transform.localPosition = new Vector3(0, 0, 0);
						c_item.name = "PlayerSword";
						// The attached sword is tagged slug on TransparentFX; the shield below
						// becomes Player on the player layer and also loses its BoxCollider2D.
						c_item.tag = "slug";
						c_item.layer = LayerMask.NameToLayer("TransparentFX");
						Destroy(c_item.GetComponent<Rigidbody2D>());
						if(m_gun)
						{
							Destroy(m_gun);
						}
						m_gun = c_item;
						m_swordScript = m_gun.GetComponent<SwordScript>();
						m_swordScript.m_active = true;
						curAni.enabled = true;
					}
				}
				if(rs.m_type == "shield")
				{	//盾牌
					m_itemShield = rs.m_path;
					//原来的物品替换
					//安装盾牌
					if(m_shieldBase)
					{
						Animator curAni = m_aniScript.gameObject.GetComponent<Animator>();
						curAni.enabled = false;
						if(faceT < 0)
						{
							Vector3 tmp = c_item.transform.localScale;
							tmp.x *= -1;
							c_item.transform.localScale = tmp;
						}
						c_item.transform.parent = m_shieldBase.transform;
						c_item.transform.eulerAngles = new Vector3(0, 0, 0);
						c_item.transform.localPosition = new Vector3(0, 0, 0);
						c_item.name = "PlayerShield";
						c_item.tag = "Player";
						c_item.layer = LayerMask.NameToLayer("player");
						Destroy(c_item.GetComponent<Rigidbody2D>());
						Destroy(c_item.GetComponent<BoxCollider2D>());
						if(m_shield)
						{
							Destroy(m_shield);
						}
						m_shield = c_item;
						curAni.enabled = true;
					}
				}
			}
		}
	}

	//采集物品
	void OnTriggerEnter2D(Collider2D other)
	{
		//物品类型
		if(other.tag == "reward")
		{
			//播放声音
			RewardCommonScript rs = other.gameObject.GetComponent<RewardCommonScript>();
			if(rs)
			{
				if(rs.m_playSound)
				{
					if(rs.m_sound)
					{
						rs.m_sound.Play();
					}
					else
					{
						GDataClassScript.Instance.m_eatCoinsSound.Play();
					}
				}
				if(rs.m_type == "clothes_h")
				{	//穿戴衣服
					setupItem(other.gameObject);
				}
				if(rs.m_type == "clothes_b")
				{	//穿戴衣服
					setupItem(other.gameObject);
				}
				if(rs.m_type == "clothes_ha")
				{	//穿戴衣服
					setupItem(other.gameObject);
				}
				if(rs.m_type == "clothes_hb")
				{	//穿戴武器
					setupItem(other.gameObject);
				}
				if(rs.m_type == "clothes_f")
				{	//穿戴衣服
					setupItem(other.gameObject);
				}
				if(rs.m_type == "sword")
				{	//剑
					setupItem(other.gameObject);
				}
				if(rs.m_type == "shield")
				{	//盾牌
					setupItem(other.gameObject);
				}
				if(rs.m_type == "coins")
				{	//吃金币
					GDataClassScript.Instance.m_eatCoinsSound.Play();
					GDataClassScript.Instance.m_coinsCount++;
					//改变次数
					Destroy(other.gameObject);
					updateInfo();
				}
				if(rs.m_type == "SavePoint")
				{
					GDataClassScript.Instance.showNote("ui", "ui_6");
					m_curReward = rs;
				}
				if(rs.m_effect)
				{
					GameObject obj = Instantiate(rs.m_effect,other.gameObject.transform.position+new Vector3(0,0,-8),transform.rotation);
				}
				if(rs.m_canEat)
				{
					Destroy(other.gameObject);
				}
			}
		}
		//物品类型
		if(other.tag == "vehicle")
		{	//插件类型
			if(other.gameObject.GetComponentInChildren<VehicleScript>().m_confirmNeeded == 0)
			{
				other.gameObject.GetComponentInChildren<VehicleScript>().seatThis(this.gameObject);
			}
			else
			{	//有购买信息 设定"升级信息"至UI
				m_canVehicle = other.gameObject.GetComponentInChildren<VehicleScript>();
				CircleCollider2D[] cList = this.GetComponents<CircleCollider2D>();
				foreach(CircleCollider2D curCC in cList)
				{
					if(!curCC.isTrigger)
					{
						Physics2D.IgnoreCollision(curCC, other.gameObject.GetComponent<PolygonCollider2D>());
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Leaving a save point removes its note. Leaving a vehicle restores collision with its polygon
	/// collider and clears any pending purchase.
	/// </summary>
	void OnTriggerExit2D(Collider2D other)
	{
		//物品类型
		if(other.tag == "reward")
		{
			RewardCommonScript rs = other.gameObject.GetComponent<RewardCommonScript>();
			if(rs)
			{
				if(rs.m_type == "SavePoint")
				{
					GDataClassScript.Instance.removeNote("ui", "ui_6");
					m_curReward = null;
				}
			}
		}
		//物品类型
		if(other.tag == "vehicle")
		{
			m_canVehicle = other.gameObject.GetComponentInChildren<VehicleScript>();

			CircleCollider2D[] cList = this.GetComponents<CircleCollider2D>();
			foreach(CircleCollider2D curCC in cList)
			{
				if(!curCC.isTrigger)
				{
					Physics2D.IgnoreCollision(curCC, other.gameObject.GetComponent<PolygonCollider2D>(), false);
				}
			}
			
			m_canVehicle = null;
		}
	}

	//左右面部朝向变化
	public void Flip(float face)
	{
		Vector3 theScale = transform.localScale;
		theScale.x = Mathf.Abs(theScale.x) * face;
		transform.localScale = theScale;
	}

	void OnBecameVisible()
	{

	}
	/// <summary>
	/// While auto-exiting, leaving the camera's view turns off physics, keeps the player across the
	/// load and loads LoadScene. Resetting exitingT stops FixedUpdate's countdown from loading it
	/// again.
	/// </summary>
	void OnBecameInvisible()
	{
		if(exitingT != 0)
		{
			this.gameObject.name = "FixedPlayer";
			//关闭物理系统 方便计算
			enableRigidbody2D(false);
			DontDestroyOnLoad(this.gameObject);
			Debug.Log("start load next scene: "+GDataClassScript.Instance.curScene);
			Application.LoadLevel("LoadScene");
			exitingT = 0;
		}
	}
	public void recvCollisionEnter2D(Collision2D obj)
	{

	}
	public void recvCollisionExit2D(Collision2D obj)
	{

	}
	/// <summary>
	/// Ladder triggers reported through these methods zero gravity on entry, so the player holds
	/// position between climb presses. Exiting sets gravity to a fixed 3.0 rather than the value it
	/// had before.
	/// </summary>
	public void recvTriggerEnter2D(Collider2D other)
	{
		if(other.tag == "ladder")
		{
			m_onLadder = other.gameObject;
			m_body.gravityScale = 0;
		}
	}
	public void recvTriggerExit2D(Collider2D other)
	{
		if(other.tag == "ladder")
		{
			m_onLadder = null;
			m_body.gravityScale = 3.0f;
		}
	}
}
