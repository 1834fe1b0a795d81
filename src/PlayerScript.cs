/*
 * Runs a 2D platformer character. On-screen button events and keyboard keys set held-button flags,
 * and FixedUpdate replays them each physics step as jumps, attacks, drops through one-way ground
 * and horizontal runs, then advances the attack, invulnerability and scene-exit timers. Nearly all
 * of this waits until startRun sets m_runing to 1. Contact with objects tagged slug or enemy goes
 * through collisionSlug into unAtk, which drains HP and may scatter a coin bag; on death it slows
 * time and then shows a test-mode UI or ends the game. Reward triggers equip clothes, swords and
 * shields through setupItem, collect coins, mark save points or finish the level, and save and
 * load keep equipment paths and stats in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

using LeanCloud;

/// <summary>
/// The input handlers return early once the player is dead (killedT is 1). The collision and
/// trigger callbacks and unAtk do nothing while m_runing is not 1: startRun sets it to 1, and
/// endRun or touching a reward box sets it back to 0.
/// </summary>
public class PlayerScript : MonoBehaviour {
	//Public Names;
    public int jumping;
	/// <summary>
	/// Recomputed every physics step: cleared first, then set to 1 if any direction input is held.
	/// It chooses the run animation and is passed to the vehicle's updateAni.
	/// </summary>
	public int runing;
	/// <summary>
	/// While above 0 and the player is grounded, FixedUpdate walks the player forward one step at a
	/// time and counts down, loading LoadScene when it reaches 1. OnBecameInvisible also loads that
	/// scene when this is nonzero.
	/// </summary>
	public int exitingT;
	/// <summary>
	/// Physics steps left in the current attack. onButtonB refuses to start another attack while it
	/// is above 0, and onAttactEnd clears it early.
	/// </summary>
	public int attactT;
	public GameObject shadow;
	public GameObject m_dust;
	public GameObject m_rainDust;
	public GameObject m_destroyEffect;
	public Animator m_cloakAni;
	public AniScript m_aniScript;
	public GameObject m_runDust;
	/// <summary>
	/// Steps until the next run-dust puff and run sound are allowed. It is reset to 15 after each
	/// puff, so continuous running spawns one puff every 15 steps.
	/// </summary>
	int m_runDustCount;
	/// <summary>
	/// Each of these held flags is 1 between a Down handler and the matching UP handler.
	/// FixedUpdate repeats A and B every step while they are held and uses L and R for direction,
	/// but it never reads the X flag, so X acts only on press.
	/// </summary>
	public int m_buttonAT;
	public int m_buttonBT;
	public int m_buttonXT;
	public int m_buttonLT;
	public int m_buttonRT;
	/// <summary>
	/// onButtonX sets this to 10 before it does anything else and refuses while it is above 0.
	/// Holding K therefore triggers a drop-through at most once every 10 steps.
	/// </summary>
	int m_buttonXCooldown;
	/// <summary>
	/// Set to 6 when a jump starts. While it is positive, testStand decrements it once per solid
	/// ground hit it examines and skips the landing test, so the ground still just below the feet
	/// at take-off does not count as a landing.
	/// </summary>
	public int jumpButtonT;
	/// <summary>
	/// Counts down once per physics step from jumpForceTime after a ground jump. While it is
	/// positive, a repeated A press that cannot start a new jump raises upward speed to at least 7,
	/// so holding A gives a higher jump.
	/// </summary>
	public int jumpForceT;
	/// <summary>
	/// Start replaces this with 6.1. onButtonDirection uses it as horizontal velocity, and the exit
	/// walk uses it as a per-step Translate distance.
	/// </summary>
	public float speed = 0.1f;
	/// <summary>
	/// unAtk subtracts damage from m_hp and updateInfo shows it. The MP pair is only written by
	/// save and read by load in this class.
	/// </summary>
	public float m_hp = 3,
	m_hpMax = 3,
	m_mp = 10,
	m_mpMax = 10;
	public int facingRight = 1;
	/// <summary>
	/// 1 for facing right, -1 for facing left. It is set by onButtonDirection and drives Flip, the
	/// sword's m_face, the direction of the sword's hit rays and the mirroring of newly equipped
	/// weapons.
	/// </summary>
	public float faceT = 1;
	/// <summary>
	/// Vertical gap from the player's pivot down to the ground point hit by the latest testStand
	/// ray. A landing needs it strictly between 0 and 0.1.
	/// </summary>
	public float jumpHeight;
	/// <summary>
	/// Cleared when a ground jump starts and set again by FixedUpdate on any step the on-screen A
	/// flag is not held. Holding that button through a landing therefore does not bounce straight
	/// into another jump.
	/// </summary>
	public bool jumpButtonTag = true;
	/// <summary>
	/// Start overrides this default with 5000.
	/// </summary>
	public int jumpForce = 11000;
	public int jumpForceTime=30;

	//Exports;
	[HideInInspector]
	public bool m_isRuning;
	public GameObject m_defGun;
	public GameObject m_gun;
	public Vector3 m_gunPosAddr;
	
	/// <summary>
	/// m_swordScript caches the SwordScript of the current m_gun. setupItem sets it when a sword is
	/// equipped, and Start and FixedUpdate fetch it if it is still null.
	/// </summary>
	GunScript m_gunScript=null;
	SwordScript m_swordScript=null;

	/// <summary>
	/// Start fetches this if it is unassigned and then overwrites its mass, drag and gravity scale.
	/// </summary>
	public Rigidbody2D m_body;
	
	public Animator m_b_ani;
	public SpriteRenderer m_sr;
	public GameObject m_main;
	public GameObject m_h;
	public GameObject m_b;
	public GameObject m_f;
	public GameObject m_shield;
	public GameObject m_lha;
	public GameObject m_rha;
	public GameObject m_rhb;
	public GameObject m_swordBase;
	public GameObject m_shieldBase;
	public Animator m_f_ani;
	public Animator m_h_ani;
	/// <summary>
	/// Resources paths of the equipped items, one per slot. setupItem fills them from the reward's
	/// m_path, save writes them to PlayerPrefs, and load restores them; an empty string means the
	/// slot is empty.
	/// </summary>
	public string m_itemH=string.Empty;
	public string m_itemB=string.Empty;
	public string m_itemF=string.Empty;
	public string m_itemHa=string.Empty;
	public string m_itemHb=string.Empty;
	public string m_itemSword;
	public string m_itemShield;
	/// <summary>
	/// Save point the player is currently inside. It is set on trigger enter and cleared on trigger
	/// exit, or by onButtonA right after saving.
	/// </summary>
	public RewardCommonScript m_curReward;

	/// <summary>
	/// Position recorded by testStand at each confirmed landing.
	/// </summary>
	public Vector3 m_lastStandPos=new Vector3(0,0,0);

	/// <summary>
	/// Becomes 1 when unAtk drops HP to 0. From then on the input handlers return at once and
	/// FixedUpdate only fades the light.
	/// </summary>
	int killedT=0;
	/// <summary>
	/// unAtk ignores all damage while this is true. It is set by every accepted hit and cleared
	/// only when FixedUpdate counts cantRecvATKCount down to 1.
	/// </summary>
	public bool cantRecvATK=false;
	/// <summary>
	/// Invulnerability countdown in physics steps. It is set to 100 after a hit the player survives
	/// and also drives the blinking.
	/// </summary>
	public int cantRecvATKCount=0;
	public Light m_light;
	/// <summary>
	/// m_onLadder is the ladder trigger the player is currently inside. While it is set, A climbs
	/// instead of jumping.
	/// </summary>
	GameObject m_onLadder;
	GameObject m_onFixed;

	UnityEngine.UI.Text m_infoPlayerHP;
	ProgressUIForCanvasScript m_hpPro;
	public VehicleScript m_vehicle;
	public VehicleScript m_canVehicle;

	public AudioSource m_jumpSound;
	public AudioSource m_runSound;
	/// <summary>
	/// 1 between startRun and endRun. When it is 0, FixedUpdate, the collision and trigger
	/// callbacks and unAtk all return at once.
	/// </summary>
	int m_runing;
	
	DrawableItemScript m_itemInfo;
	/// <summary>
	/// Found in startRun; coin pickup reads its m_mode to decide whether coins are banked at once.
	/// </summary>
	AutoMapShowScript m_mapInfo;

	public PhysicsMaterial2D m_pMatWhenRun;
	public PhysicsMaterial2D m_pMatWhenStand;
	public PolygonCollider2D m_standBox;
	/// <summary>
	/// m_attackCount counts gun fire presses made while the gun's m_fireT is 0, and m_jumpCount
	/// counts jumps started from the ground.
	/// </summary>
	public long	m_attackCount;
	public long	m_jumpCount;

   public void onStand0()
    {
    }

    public void onStand1()
    {
    }

    /// <summary>
    /// Clears the attack timer before it runs out, so the next B press can attack straight away.
    /// </summary>
    public void onAttactEnd()
    {
        attactT = 0;
    }

    /// <summary>
    /// Looks the text object up by name on every call but caches its Text component after the first
    /// call. If no object named PlayerHPText exists, nothing is shown.
    /// </summary>
    public void updateInfo()
    {
        GameObject obj = GameObject.Find("PlayerHPText");
        if (obj)
        {
            if (m_infoPlayerHP == null)
            {
                m_infoPlayerHP = obj.GetComponent<UnityEngine.UI.Text>();
            }
            m_infoPlayerHP.text = m_hp.ToString();
        }
    }

    /// <summary>
    /// Each Down handler raises its held flag and acts once immediately, and FixedUpdate repeats A
    /// and B every step until the matching UP handler clears the flag. relinkUI binds Down handlers
    /// to pointer down and enter and UP handlers to pointer up and exit.
    /// </summary>
    public void onButtonADown(UnityEngine.EventSystems.BaseEventData arg0)
    {
        m_buttonAT = 1;
        onButtonA();
    }

    public void onButtonAUP(UnityEngine.EventSystems.BaseEventData arg0)
    {
        m_buttonAT = 0;
    }

    public void onButtonBDown(UnityEngine.EventSystems.BaseEventData arg0)
    {
        m_buttonBT = 1;
        onButtonB();
    }

    public void onButtonBUP(UnityEngine.EventSystems.BaseEventData arg0)
    {
        m_buttonBT = 0;
    }

    public void onButtonXDown(UnityEngine.EventSystems.BaseEventData arg0)
    {
        m_buttonXT = 1;
        onButtonX();
    }

    public void onButtonXUP(UnityEngine.EventSystems.BaseEventData arg0)
    {
        m_buttonXT = 0;
    }

    public void onButtonLDown(UnityEngine.EventSystems.BaseEventData arg0)
    {
        m_buttonLT = 1;
    }

    public void onButtonLUP(UnityEngine.EventSystems.BaseEventData arg0)
    {
        m_buttonLT = 0;
    }

    public void onButtonRDown(UnityEngine.EventSystems.BaseEventData arg0)
    {
        m_buttonRT = 1;
    }

    public void onButtonRUP(UnityEngine.EventSystems.BaseEventData arg0)
    {
        m_buttonRT = 0;
    }

    /// <summary>
    /// Tag 1 acts as A, 2 as B and 3 as X; any other value does nothing.
    /// </summary>
    public void onButton(int c_tag)
    {
        if (c_tag == 1)
        {
            onButtonA();
        }
        if (c_tag == 2)
        {
            onButtonB();
        }
        if (c_tag == 3)
        {
            onButtonX();
        }
    }

    /// <summary>
    /// First handles a pending save point and a vehicle purchase. Then exactly one of these runs:
    /// climb a ladder, make the vehicle jump, start a ground jump, or keep a rising jump going.
    /// </summary>
    public void onButtonA()
    {
        if (killedT == 1)
            return;

        // Clearing m_curReward after saving stops a held A from saving again on every step.
        if (m_curReward && m_curReward.m_type == "SavePoint")
        {
            save();
            GDataClassScript.Instance.showNote("ui", "ui_7");
            m_curReward = null;
        }
        // When coins are short the method returns here, so that press does not climb or jump
        // either. Example: 5 coins against a cost of 8 returns; 10 coins against 8 buys the
        // vehicle and leaves 2.
        if (m_canVehicle != null)
        {
            if(GDataClassScript.Instance.m_coinsCount<m_canVehicle.m_cost)
            {
                return;
            }
            // The cost is converted to int before it is subtracted, and the HP text is refreshed
            // afterwards.
            GDataClassScript.Instance.m_coinsCount-=(int)m_canVehicle.m_cost;
            updateInfo();
            m_vehicle = m_canVehicle;
            m_canVehicle = null;
            if (m_vehicle)
            {
                m_vehicle.seatThis(gameObject);
            }
        }

        if (m_onLadder)
        {
            // Each call moves the player up 0.1 units. With A held this repeats every physics
            // step, and gravity is off on ladders, so the player stays where they stop.
            transform.Translate(new Vector3(0, 0.1f, 0));
        }
        else if (m_vehicle)
        {
            
            if (m_vehicle.m_rigidBody)
            {
                m_vehicle.jump();
            }
        }
        else if (jumping == 0 && jumpButtonTag)
        {
            if (m_jumpSound)
            {
                m_jumpSound.Play();
            }
            m_body.isKinematic = true;
            m_body.isKinematic = false;
            Vector2 velocity = m_body.velocity;
            // Vertical speed is replaced by a tiny upward value so that any fall speed does not
            // cancel part of the jump force added next.
            velocity.y = 0.01f;
            m_body.velocity = velocity;
            m_body.AddForce(new Vector3(0, jumpForce, 0));
            jumping = 1;
            // Sets up the landing guard, the hold-to-rise window, and the rule that A must be
            // released before the next jump.
            jumpButtonT = 6;
            jumpForceT = jumpForceTime;
            jumpButtonTag = false;
            m_jumpCount++;
        }
        else if (jumpForceT > 0)
        {
            Vector2 velocity = m_body.velocity;
            if (velocity.y >= 0)
            {
                if (velocity.y < 7)
                {
                    velocity.y = 7;
                }
                m_body.velocity = velocity;
            }
        }


    }

    /// <summary>
    /// With an object in m_gun, B swings it if it has a SwordScript and fires it if it has a
    /// GunScript. With no weapon it plays the attack pose for 60 steps.
    /// </summary>
    public void onButtonB()
    {
        if (killedT == 1)
            return;

        if (attactT > 0)
            return;
        if (m_gun)
        {
            SwordScript swordScript = m_gun.GetComponent<SwordScript>();
            if (swordScript)
            {
                swordScript.m_face = faceT;
                swordScript.attackStart();
                // A swing runs the attack timer from 10: the pose holds above 8, the sword's
                // attack ends at 4, and no new swing starts until it runs out.
                attactT = 10;

                // Casts a steep diagonal from 2 units above the pivot to 4 units ahead and 2
                // below. If that finds nothing, it casts a flatter one from 0.6 above to 0.6
                // below. Only the first object hit is checked, and it takes damage only if it has
                // an ItemCommonScript.
                GameObject hintGameobject = getHitGameobject(new Vector2(transform.position.x, transform.position.y + 2.0f), 
                    new Vector2(transform.position.x + 4 * faceT, transform.position.y - 2.0f));
                if (hintGameobject == null)
                {
                    hintGameobject = getHitGameobject(new Vector2(transform.position.x, transform.position.y + 0.6f), 
                        new Vector2(transform.position.x + 4 * faceT, transform.position.y - 0.6f));
                }
                if (hintGameobject)
                {
                    ItemCommonScript itemCommonScript = hintGameobject.GetComponent<ItemCommonScript>();
                    if (itemCommonScript)
                    {
                        SlugCommonScript slugScript = m_gun.GetComponent<SlugCommonScript>();
                        if (slugScript != null)
                        {
                            // Damage is the weapon's own m_atk when it has a SlugCommonScript,
                            // otherwise 1.
                            itemCommonScript.onUnattack(m_gun, slugScript.m_atk, slugScript, string.Empty);
                        }
                        else
                        {
                            itemCommonScript.onUnattack(m_gun, 1, null, string.Empty);
                        }
                    }
                }
            }

            GunScript gunScript = m_gun.GetComponent<GunScript>();
            if (gunScript)
            {
                // The gun's ammunition is refilled to 10000 before every shot, so firing never
                // runs dry here.
                gunScript.m_slugCount = 10000;
                if(gunScript.m_fireT==0)
                {
                    m_attackCount++;
                }
                gunScript.fire();
            }
        }
        else
        {
            if (m_b_ani)
            {
                m_b_ani.SetInteger("status", 3);
            }
            if (m_cloakAni)
            {
                m_cloakAni.SetInteger("status", 3);
            }

            // With no weapon the pose is held while the timer is above 8, which is 52 of the 60
            // steps, and no new attack starts until it reaches 0.
            attactT = 60;
        }
    }

    /// <summary>
    /// Drops through one-way ground by casting 1 unit straight down from the pivot. Every solid hit
    /// that has an OWGroundScript is told to ignore this player. The cooldown is spent even when
    /// nothing is below.
    /// </summary>
    public void onButtonX()
    {
        if (killedT == 1)
            return;

        if (m_buttonXCooldown > 0)
        {
            return;
        }

        m_buttonXCooldown = 10;

        RaycastHit2D[] rayHits = Physics2D.LinecastAll(new Vector2(transform.position.x, transform.position.y),
                                    new Vector2(transform.position.x, transform.position.y - 1),
                                    1 << LayerMask.NameToLayer("ground") |
                                    1 << LayerMask.NameToLayer("box") |
                                    1 << LayerMask.NameToLayer("dbox") |
                                    1 << LayerMask.NameToLayer("owground") |
                                    1 << LayerMask.NameToLayer("bground"));

        foreach (RaycastHit2D hit in rayHits)
        {
            if (hit && !hit.collider.isTrigger)
            {
                OWGroundScript ownGroundScript = hit.collider.gameObject.GetComponent<OWGroundScript>();
                if (ownGroundScript)
                {
                    ownGroundScript.ignoreThis(gameObject);
                }
            }
        }
    }

    /// <summary>
    /// An angle below 90 faces right and anything else faces left; the code passes 0 and 180.
    /// Horizontal velocity is set to plus or minus speed, not added, so running speed does not
    /// build up. The player's own body is moved even when a vehicle also receives the direction.
    /// </summary>
    public void onButtonDirection(float c_angle)
    {
        if (killedT == 1)
            return;

        if (m_vehicle)
        {
            m_vehicle.onButtonDirection(c_angle);
        }

        if (c_angle < 90)
        {
            faceT = 1;
        }
        else
        {
            faceT = -1;
        }

        Vector2 velocity = m_body.velocity;
        velocity.x = speed * faceT;
        m_body.velocity = velocity;

        Flip(faceT);
    }

    /// <summary>
    /// false freezes the player: velocity is zeroed, the body goes kinematic, the solid circle
    /// colliders are disabled and trigger circles grow to radius 0.46. true makes the body dynamic
    /// again, sets trigger circles back to 0.16 and enables every circle collider.
    /// </summary>
    public void enableRigidbody2D(bool c_t)
    {
        if (c_t)
        {
            m_body.isKinematic = false;
            CircleCollider2D[] cols = GetComponents<CircleCollider2D>();
            foreach (CircleCollider2D col in cols)
            {
                if (col.isTrigger)
                {
                    col.radius = 0.16f;
                }
                col.enabled = true;
            }
        }
        else
        {
            m_body.velocity = new Vector2(0, 0);
            m_body.isKinematic = true;

            CircleCollider2D[] cols = GetComponents<CircleCollider2D>();
            foreach (CircleCollider2D col in cols)
            {
                if (col.isTrigger)
                {
                    col.radius = 0.46f;
                }
                if (!col.isTrigger)
                {
                    col.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Stores the current scene name, every equipment path and the HP and MP values, then flushes
    /// PlayerPrefs to storage.
    /// </summary>
    public void save()
    {
        Debug.Log("itemH: " + m_itemH);
        PlayerPrefs.SetString("lastScene",Application.loadedLevelName);

        PlayerPrefs.SetString("itemH", m_itemH);
        PlayerPrefs.SetString("itemB", m_itemB);
        PlayerPrefs.SetString("itemF", m_itemF);
        PlayerPrefs.SetString("itemHa", m_itemHa);
        PlayerPrefs.SetString("itemHb", m_itemHb);
        PlayerPrefs.SetString("itemSword", m_itemSword);
        PlayerPrefs.SetString("itemShield", m_itemShield);

        PlayerPrefs.SetFloat("hpMax", m_hpMax);
        PlayerPrefs.SetFloat("hp", m_hp);
        PlayerPrefs.SetFloat("mpMax", m_mpMax);
        PlayerPrefs.SetFloat("mp", m_mp);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// HP is always reset to 3/3 and not read back from the save. MP falls back to 10 when no value
    /// is stored. The sword and shield are worn as objects of their own, so each is set up from a
    /// copy of its saved prefab.
    /// </summary>
    public void load()
    {
        m_hp = 3;
        m_hpMax = 3;

        m_mp = PlayerPrefs.GetFloat("mp", 10);
        m_mpMax = PlayerPrefs.GetFloat("mpMax", 10);


        // Each slot is skipped when its stored string is empty. A path that no longer loads leaves
        // that slot's field as it was.
        string itemPath = PlayerPrefs.GetString("itemH");
        if (itemPath.Length > 0)
        {
            GameObject item = Resources.Load(itemPath, typeof(GameObject)) as GameObject;
            if (item)
            {
                // Clothing only has its components read by setupItem and is never moved, so the
                // loaded asset is passed without being instanced.
                setupItem(item);
                // Overwrites the path that setupItem took from the reward with the exact path that
                // was loaded.
                m_itemH = itemPath;
            }
        }

        itemPath = PlayerPrefs.GetString("itemB");
        if (itemPath.Length > 0)
        {
            GameObject item = Resources.Load(itemPath, typeof(GameObject)) as GameObject;
            if (item)
            {
                setupItem(item);
                m_itemB = itemPath;
            }
        }

        itemPath = PlayerPrefs.GetString("itemF");
        if (itemPath.Length > 0)
        {
            GameObject item = Resources.Load(itemPath, typeof(GameObject)) as GameObject;
            if (item)
            {
                setupItem(item);
                m_itemF = itemPath;
            }
        }

        itemPath = PlayerPrefs.GetString("itemHa");
        if (itemPath.Length > 0)
        {
            GameObject item = Resources.Load(itemPath, typeof(GameObject)) as GameObject;
            if (item)
            {
                setupItem(item);
                m_itemHa = itemPath;
            }
        }

        itemPath = PlayerPrefs.GetString("itemHb");
        if (itemPath.Length > 0)
        {
            GameObject item = Resources.Load(itemPath, typeof(GameObject)) as GameObject;
            if (item)
            {
                setupItem(item);
                m_itemHb = itemPath;
            }
        }

        itemPath = PlayerPrefs.GetString("itemSword");
        if (itemPath.Length > 0)
        {
            GameObject item = Resources.Load(itemPath, typeof(GameObject)) as GameObject;
            if (item)
            {
                setupItem(Instantiate(item));
                m_itemSword = itemPath;
            }
        }

        itemPath = PlayerPrefs.GetString("itemShield");
        if (itemPath.Length > 0)
        {
            GameObject item = Resources.Load(itemPath, typeof(GameObject)) as GameObject;
            if (item)
            {
                setupItem(Instantiate(item));
                m_itemShield = itemPath;
            }
        }
    }

    /// <summary>
    /// Shows the camera's UI root, then rewires each on-screen button found by name: ButtonA,
    /// ButtonB, ButtonX, ButtonL and ButtonR. Each gets four trigger entries: pointer down and
    /// enter call its Down handler, pointer up and exit call its UP handler. A finger sliding onto
    /// a button presses it and sliding off releases it.
    /// </summary>
    public void relinkUI()
    {
        CameraConMainScript cameraConMainScript = Camera.main.gameObject.GetComponent<CameraConMainScript>();
        if (cameraConMainScript && cameraConMainScript.m_ui)
        {
            cameraConMainScript.m_ui.SetActive(true);
        }

        GameObject buttonA = GameObject.Find("ButtonA");
        if (buttonA)
        {
            UnityEngine.EventSystems.EventTrigger eventTrigger = buttonA.GetComponent<UnityEngine.EventSystems.EventTrigger>();
            if (eventTrigger == null)
            {
                eventTrigger = buttonA.AddComponent<UnityEngine.EventSystems.EventTrigger>();
            }
            // Replacing the list instead of appending keeps repeated calls from stacking duplicate
            // handlers.
            eventTrigger.triggers = new List<UnityEngine.EventSystems.EventTrigger.Entry>();
            UnityEngine.EventSystems.EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData> call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonADown);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);

            entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonAUP);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);

            entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerEnter;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonADown);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);

            entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerExit;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonAUP);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);
        }

        GameObject buttonB = GameObject.Find("ButtonB");
        if (buttonB)
        {
            UnityEngine.EventSystems.EventTrigger eventTrigger = buttonB.GetComponent<UnityEngine.EventSystems.EventTrigger>();
            if (eventTrigger == null)
            {
                eventTrigger = buttonB.AddComponent<UnityEngine.EventSystems.EventTrigger>();
            }
            eventTrigger.triggers = new List<UnityEngine.EventSystems.EventTrigger.Entry>();
            UnityEngine.EventSystems.EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData> call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonBDown);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);

            entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonBUP);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);

            entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerEnter;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonBDown);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);

            entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerExit;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonBUP);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);
        }

        GameObject buttonX = GameObject.Find("ButtonX");
        if (buttonX)
        {
            UnityEngine.EventSystems.EventTrigger eventTrigger = buttonX.GetComponent<UnityEngine.EventSystems.EventTrigger>();
            if (eventTrigger == null)
            {
                eventTrigger = buttonX.AddComponent<UnityEngine.EventSystems.EventTrigger>();
            }
            eventTrigger.triggers = new List<UnityEngine.EventSystems.EventTrigger.Entry>();
            UnityEngine.EventSystems.EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData> call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonXDown);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);

            entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonXUP);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);

            entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerEnter;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonXDown);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);

            entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerExit;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonXUP);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);
        }

        GameObject buttonL = GameObject.Find("ButtonL");
        if (buttonL)
        {
            UnityEngine.EventSystems.EventTrigger eventTrigger = buttonL.GetComponent<UnityEngine.EventSystems.EventTrigger>();
            if (eventTrigger == null)
            {
                eventTrigger = buttonL.AddComponent<UnityEngine.EventSystems.EventTrigger>();
            }
            eventTrigger.triggers = new List<UnityEngine.EventSystems.EventTrigger.Entry>();
            UnityEngine.EventSystems.EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData> call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonLDown);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);

            entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonLUP);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);

            entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerEnter;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonLDown);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);

            entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerExit;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonLUP);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);
        }

        GameObject buttonR = GameObject.Find("ButtonR");
        if (buttonR)
        {
            UnityEngine.EventSystems.EventTrigger eventTrigger = buttonR.GetComponent<UnityEngine.EventSystems.EventTrigger>();
            if (eventTrigger == null)
            {
                eventTrigger = buttonR.AddComponent<UnityEngine.EventSystems.EventTrigger>();
            }
            eventTrigger.triggers = new List<UnityEngine.EventSystems.EventTrigger.Entry>();
            UnityEngine.EventSystems.EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData> call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonRDown);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);

            entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonRUP);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);

            entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerEnter;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonRDown);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);

            entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerExit;
            entry.callback = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
            call = new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(onButtonRUP);
            entry.callback.AddListener(call);
            eventTrigger.triggers.Add(entry);
        }

        updateInfo();
    }

    // Use this for initialization
    void Start () {
		Application.targetFrameRate = 60;
		faceT = 1;
		exitingT = 0;
		m_gunPosAddr = new Vector3(
			-0.12f, -0.25f, 0
			);
		m_onLadder = null;
		m_onFixed = null;
		if(m_swordScript==null && m_gun){
			m_swordScript=m_gun.GetComponent<SwordScript>();
		
		}
		if (m_body==null)
			m_body = (GetComponent (typeof(Rigidbody2D)) as Rigidbody2D);
		// These body settings and the jump and speed values below replace whatever the prefab
		// held.
		m_body.mass = 10;
		m_body.drag = 1;
		m_body.angularDrag = 0.05f;
		m_body.gravityScale=6;
		jumpForce = 5000;
		jumpForceTime = 30;
		speed = 6.1f;

		relinkUI ();
		load ();
	
	}

	/// <summary>
	/// Order per step: timers that run even in death, the death fade, the fall-out check, the exit
	/// walk, cooldowns and blinking, held buttons, direction, animation, the attack timer, keyboard
	/// keys, velocity limits and finally the landing test.
	/// </summary>
	void FixedUpdate() {
		if (m_runing != 1)
		{
			return;
		}

		if (jumpForceT > 0)
		{
			jumpForceT--;
		}

		if (killedT == 1) {
			if(m_light){
				// Fades by 0.05 per step with no lower bound here, so an intensity of 1 reaches 0
				// after 20 steps.
				m_light.intensity-=0.05f;
			}
			return;
		}

		if (transform.position.y<0) {
			// Damage of m_hp+1 always takes HP below zero, so falling under y 0 kills the player.
			// While invulnerable the hit is ignored, but this check repeats every step.
			unAtk(m_hp+1);
		}
		
		// Only counts while grounded and skips all input. Starting from 5 the player walks on
		// three steps (4, 3, 2) and the level loads on the step that reaches 1.
		if (exitingT > 0 && jumping==0) {
			exitingT--;
			if (exitingT == 1) {
				exitingT = 0;
				Debug.Log ("start load next scene: "+GDataClassScript.Instance.curScene);
				Application.LoadLevel ("LoadScene");
			} else {		
				m_f_ani.SetInteger ("status", 1);
				transform.Translate (new Vector3 (speed * faceT, 0, 0));
			}
			return;
		}

		if(m_buttonXCooldown>0){
			m_buttonXCooldown--;
		}

		// After a hit sets 100, the sprites turn translucent when the count ends in 5 and opaque
		// when it ends in 0, so they toggle every 5 steps. When the count reaches 1, colours,
		// layer and the invulnerable flag are restored, about 100 steps after the hit.
		if (cantRecvATKCount > 1) {
			--cantRecvATKCount;
			cantRecvATK=true;
			
			if(cantRecvATKCount%10==0){
				SpriteRenderer[] spriteRenders=gameObject.GetComponentsInChildren<SpriteRenderer>();
				foreach(SpriteRenderer spriteRender in spriteRenders){
					spriteRender.material.color=new Color(1,1,1,1);
				}
			}
			if(cantRecvATKCount%10==5){
				SpriteRenderer[] spriteRenders=gameObject.GetComponentsInChildren<SpriteRenderer>();
				foreach(SpriteRenderer spriteRender in spriteRenders){
					spriteRender.material.color=new Color(1,1,1,0.3f);
				}
			}
		} else if (cantRecvATKCount==1) {
			SpriteRenderer[] spriteRenders=gameObject.GetComponentsInChildren<SpriteRenderer>();
			foreach(SpriteRenderer spriteRender in spriteRenders){
				spriteRender.material.color=new Color(1,1,1,1);
			}
			gameObject.layer=LayerMask.NameToLayer("player");
			cantRecvATKCount=0;
			cantRecvATK=false;
		}

		// A held A button repeats onButtonA every step, which is what keeps a jump rising during
		// the jumpForceT window.
		if(m_buttonAT==1){
			onButtonA();
		}else{
			jumpButtonTag=true;
		}

		if(m_buttonBT==1){
			onButtonB();
		}
		
		// Direction priority is on-screen R, on-screen L, the A key, then the D key. With no
		// direction while airborne, horizontal speed is zeroed so the player drops straight down;
		// on the ground it is left to the physics.
		runing = 0;
		//char arrow control
		if (m_buttonRT == 1) {
			onButtonDirection(0);
			runing = 1;
		} 
		else if (m_buttonLT == 1) {
			onButtonDirection(180);
			runing = 1;
		}else if (Input.GetKey(KeyCode.A)) {
			onButtonDirection(180);
			runing = 1;
		}else if (Input.GetKey(KeyCode.D)) {
			onButtonDirection(0);
			runing = 1;
		}else if (jumping == 1) {
			Vector2 velocity = m_body.velocity;
			velocity.x = 0;
			m_body.velocity = velocity;
		}

		// Animation priority is vehicle, then attack pose while attactT is above 8, then jump,
		// then run, then idle. These branches write status 3, 2, 1 and 0 in that order.
		if(m_vehicle){
			m_vehicle.updateAni(runing);
		}else if (attactT > 8) {
			if (m_b_ani) {
				m_b_ani.SetInteger ("status", 3);
			}
			if (m_cloakAni) {
				m_cloakAni.SetInteger ("status", 3);
			}
		} else if (jumping==1) {
			if (m_f_ani) {
				m_f_ani.SetInteger ("status", 2);
			}
			if (m_b_ani) {
				m_b_ani.SetInteger ("status", 2);
			}
			if (m_b_ani && m_body) {
				m_b_ani.SetFloat ("speedY", m_body.velocity.y);
			}
			if (m_cloakAni && m_body) {
				m_cloakAni.SetInteger ("status", 2);
				m_cloakAni.SetFloat ("speedY", m_body.velocity.y);
			}
		} else if (runing == 1) {
			if (m_f_ani) {
				m_f_ani.SetInteger ("status", 1);
			}
			if (m_b_ani) {
				m_b_ani.SetInteger ("status", 1);
			}
			if (m_cloakAni) {
				m_cloakAni.SetInteger ("status", 1);
			}
			if (m_runDust && m_runDustCount < 1) {
				GameObject runEffect = Instantiate (m_runDust, 
				    transform.position+new Vector3(0, -0, 1), transform.rotation);
				if(m_runSound!=null){
					m_runSound.Play();
				}

				m_runDustCount = 15;
			}
		} else {
			if (m_f_ani) {
				m_f_ani.SetInteger ("status", 0);
			}
			if (m_b_ani) {
				m_b_ani.SetInteger ("status", 0);
			}
			if (m_cloakAni) {
				m_cloakAni.SetInteger ("status", 0);
			}

		}
		if (m_runDustCount > 0) {
			m_runDustCount--;
		}
	

		// Tested before the decrement below, so the sword's attackEnd is called once, on the step
		// the timer reads 4.
		if (attactT == 4) {
			if(m_swordScript==null && m_gun){
				m_swordScript=m_gun.GetComponent<SwordScript>();
			}
			if(m_swordScript){
				m_swordScript.attackEnd();
			}
		}
		if (attactT > 0) {
			attactT--;
		}

		if (Input.GetKey (KeyCode.O)) {
			onButtonA();
		}

		if (Input.GetKey (KeyCode.I)) {
			onButtonB();
		}

		
		if (Input.GetKey (KeyCode.K)) {
			onButtonX();
		}

		// Horizontal speed is limited to 30 either way and rising speed to 30. Falling speed is
		// limited to 13: a fall at -20 becomes -13.
		if(m_body){
			float maxVelocityForFly=30;
			if(m_body.velocity.x>maxVelocityForFly){
				Vector2 velocity=m_body.velocity;
				velocity.x=maxVelocityForFly;
				m_body.velocity=velocity;
			}
			if(m_body.velocity.x<-maxVelocityForFly){
				Vector2 velocity=m_body.velocity;
				velocity.x=-maxVelocityForFly;
				m_body.velocity=velocity;
			}
			if(m_body.velocity.y>maxVelocityForFly){
				Vector2 velocity=m_body.velocity;
				velocity.y=maxVelocityForFly;
				m_body.velocity=velocity;
			}
			
			float maxVelocityForFalling=-13;
			if(m_body.velocity.y<maxVelocityForFalling){
				Vector2 velocity=m_body.velocity;
				velocity.y=maxVelocityForFalling;
				m_body.velocity=velocity;
			}
		}

		// Tries the ray under the pivot, then 0.1 to the right, then 0.4 to the left, and stops at
		// the first one that confirms a landing, so standing on a ledge edge still counts.
		bool results = testStand (new Vector2(0,0),true);
		if (results==false) {
			results=testStand (new Vector2(0.1f,0),false);
		}
		if (results==false) {
			results = testStand (new Vector2(-0.4f,0),false);
		} 
		
		
	}
	
	/// <summary>
	/// Casts 3 units down from the pivot plus c_pos against ground, box, dbox and bground, and
	/// examines each solid hit that is not the player. c_first is not read. Returns true only after
	/// recording a landing.
	/// </summary>
	public bool testStand(Vector2 c_pos,bool c_first=false) {
		RaycastHit2D[] rayHits = Physics2D.LinecastAll (new Vector2 (transform.position.x, transform.position.y)+c_pos, 
		                                                new Vector2 (transform.position.x, transform.position.y - 3)+c_pos,
		                                                1 << LayerMask.NameToLayer ("ground") | 
		                                                1 << LayerMask.NameToLayer ("box") | 
		                                                1 << LayerMask.NameToLayer ("dbox")|
		                                                1 << LayerMask.NameToLayer ("bground"));
		foreach (RaycastHit2D hit in rayHits) {
			if (hit && !hit.collider.isTrigger && (hit.collider.gameObject!=gameObject)) {
				
				Vector2 acTestColPos = hit.point;
				// Example: pivot at y 5.05 over ground at 5.0 gives 0.05, close enough to land; at
				// 5.2 the gap of 0.2 is too large.
				jumpHeight = transform.position.y-hit.point.y;
				
				
				if (jumpButtonT <= 0) {
					float velocityY=m_body.velocity.y;
					Rigidbody2D hitRigisbody2D=hit.collider.gameObject.GetComponent<Rigidbody2D>();
					if(hitRigisbody2D!=null){
						// Subtracting the ground's own vertical speed lets a player riding a
						// rising platform land. Player and platform both rising at 2 gives 0.
						velocityY-=hitRigisbody2D.velocity.y;
					}
					if (jumpHeight > 0 && jumpHeight < 0.1 && velocityY<0.1f && killedT==0) {
						m_lastStandPos=transform.position;
						// Dust marks the moment of touchdown only, not every step spent standing.
						if (jumping!=0 && m_runDust) {
							Instantiate (m_runDust, 
							    new Vector3 (acTestColPos.x, acTestColPos.y, 1), transform.rotation);
						}
						jumping = 0;
						// Landing on a clickBox tagged object clicks it.
						if(hit.collider.gameObject.tag=="clickBox"){
							hit.collider.gameObject.GetComponent<ClickBoxScript>().clickThis();
						}
						
						return true;
					} 
				} else {
					--jumpButtonT;
				}
				
			}else{
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the nearest object on the line among ground, box, dbox and enemy layers. It returns
	/// null when nothing is hit or when the nearest hit is the player itself.
	/// </summary>
	public GameObject getHitGameobject(Vector2 c_start,Vector2 c_end){
		RaycastHit2D ray = Physics2D.Linecast(c_start,
		                                      c_end,
		                                      1 << LayerMask.NameToLayer("ground") | 
		                                      1 << LayerMask.NameToLayer("box") | 
		                                      1 << LayerMask.NameToLayer("dbox")|
		                                      1 << LayerMask.NameToLayer("enemy"));
		
		if (ray && ray.collider.gameObject!=gameObject) {
				return ray.collider.gameObject;
		}
		return null;
	}

	/// <summary>
	/// Plays the shared hit sound and bursts 30 dust pieces over the sprite's middle area, then
	/// applies the attacker's damage. A slug or enemy without its script deals 1.
	/// </summary>
	void collisionSlug(GameObject c_obj){
		GDataClassScript.Instance.m_commonUnAtkSound.Play ();
		SpriteRenderer sr=GetComponent<SpriteRenderer>();
		if (m_dust&&sr) {
			for(int i=0;i<30;++i){
				Vector2 curFallPos;
				// Random.Range(0, 50) gives an integer from 0 to 49. The offset therefore spans
				// from a quarter width left of the pivot to just under a quarter width right.
				curFallPos.x = transform.position.x - sr.bounds.size.x / 4 + sr.bounds.size.x * Random.Range (0, 50) / 100;
				curFallPos.y = transform.position.y - sr.bounds.size.y / 4 + sr.bounds.size.y * Random.Range(0, 50) / 100;
				
				GameObject newDust=Instantiate (m_dust, 
				                                             new Vector3 (curFallPos.x, curFallPos.y, -1), transform.rotation);
				// Values 51 to 99 give the small size of 8, so slightly under half the pieces are
				// small and the rest are 16.
				if(Random.Range(0, 100)>50){
					Vector3 scale=newDust.transform.localScale;
					scale.x=8;
					scale.y=8;
					newDust.transform.localScale=scale;
					newDust.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(0, Random.Range(30,90)),new Vector2(transform.position.x+0.01f, transform.position.y+0.01f));
				}else {
					Vector3 scale=newDust.transform.localScale;
					scale.x=16;
					scale.y=16;
					newDust.transform.localScale=scale;
					newDust.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(0, Random.Range(30,90)),new Vector2(transform.position.x+0.01f, transform.position.y+0.01f));
				}

			}
		}
		float tAtk=1;
		if (c_obj.tag == "slug") {
			SlugCommonScript slugScript=c_obj.GetComponent<SlugCommonScript>();
			if(slugScript){
				tAtk=slugScript.m_atk;
			}
		}
		if (c_obj.tag == "enemy") {
			EnemyCommonScript enemyScript=c_obj.GetComponent<EnemyCommonScript>();
			if(enemyScript){
				tAtk=enemyScript.m_atk;
			}
		}
		unAtk(tAtk);
	}

	/// <summary>
	/// Ignores damage before startRun and during invulnerability. Every accepted hit sets the
	/// invulnerable flag, and it stays set after death, so a dead player takes no more hits. HP is
	/// reduced only while it is above 0.
	/// </summary>
	public void unAtk(float c_hp){
		if (m_runing != 1)
		{
			return;
		}

		if(cantRecvATK){
			return;
		}
		cantRecvATK=true;
		
		if(m_hp>0){
			m_hp-=c_hp;
		}
		AutoMapShowScript aMapInfo=GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
		if(aMapInfo.m_mode==3){
			// In map mode 3, records a coin bag at the player's tile and scatters the unbanked
			// scene coins. The tile index is the position divided by tile size, truncated toward
			// zero.
			GDataClassScript.Instance.saveMapItems(aMapInfo.m_userid,aMapInfo.m_mapid,
			                                       (int)(transform.position.x/aMapInfo.m_tiledWdith),
			                                       (int)(transform.position.y/aMapInfo.m_tiledHeight),
			                                       "coinsBag",GDataClassScript.Instance.m_sceneCoinsCount.ToString());
			                     
			int tGotBonusCount=(int)GDataClassScript.Instance.m_sceneCoinsCount;
			// saveMapItems gets the full count, while at most 16 coin objects fly out. With 40
			// scene coins the record holds 40 and 16 coins appear.
			if(tGotBonusCount>16){
				tGotBonusCount=16;
			}
			for(int i=0;i<tGotBonusCount;++i){
				GameObject tItemInfo=(GameObject)Resources.Load("item/reward/coinsA");
				MoveByAngleScript tConf=tItemInfo.GetComponent<MoveByAngleScript>();
				// Integer division spaces the angles: 16 coins use 22 degrees (0, 22 … 330) and 7
				// coins use 51. The angle is written on the loaded prefab, so each copy takes the
				// value set just before it is created.
				tConf.m_moveAngle=360/tGotBonusCount*i;
				
				tItemInfo=GameObject.Instantiate(tItemInfo);
				tItemInfo.transform.position=transform.position;
			}
			GDataClassScript.Instance.m_sceneCoinsCount=0;
			GDataClassScript.Instance.m_coinsBagPuted=true;
			GDataClassScript.Instance.updateUI();
		}
		if (m_hp > 0) {
			
			// Starts the roughly 100-step blink in FixedUpdate, which also puts the layer back to
			// player at the end.
			cantRecvATKCount = 100;
			
			updateInfo ();
			SpriteRenderer[] spriteRenders=gameObject.GetComponentsInChildren<SpriteRenderer>();
			foreach(SpriteRenderer spriteRender in spriteRenders){
				spriteRender.material.color=new Color(1,0,0,1);
				gameObject.layer=LayerMask.NameToLayer("superPlayer");
			}
		} else {
			// On death HP is clamped to 0, time slows to 0.3 and six destroy effects spawn over
			// the sprite. Map mode 2 shows the test-mode end UI and keeps the object; every other
			// mode calls game over and destroys the player.
			m_hp = 0;
			updateInfo ();
			killedT = 1;
			Time.timeScale=0.3f;
			if(m_destroyEffect){
				for(int i=0;i<6;++i){
					Vector2 pos;
					pos.x = transform.position.x - m_sr.bounds.size.x / 2 + m_sr.bounds.size.x * Random.Range (1, 100) / 100;
					pos.y = transform.position.y - m_sr.bounds.size.y / 2 + m_sr.bounds.size.y * Random.Range(1, 100) / 100;
					
					GameObject newDestoryE=Instantiate(m_destroyEffect, 
					                                             new Vector3 (pos.x, pos.y, -1), transform.rotation);
				}
				
			}

			switch(aMapInfo.m_mode){
			case 2:
				CameraConMainScript cameraScript=Camera.main.GetComponent<CameraConMainScript>();
				cameraScript.showThisUI(aMapInfo.m_testModeEndUI);
				break;
			default:
				Camera.main.GetComponent <CameraConMainScript> ().onButtonGameOver(null);
				Destroy (gameObject);
				break;
			}
		}
	}
	
	/// <summary>
	/// A solid impact faster than 1 against ground, box or owground, unless the other object is
	/// tagged springItem, throws up to 10 dust pieces along the contact height. Slugs and enemies
	/// touched this way then deal damage.
	/// </summary>
	void OnCollisionEnter2D(Collision2D obj) {
		if (m_runing != 1)
		{
			return;
		}
		if(obj.gameObject.tag!="springItem"){
			if(obj.relativeVelocity.magnitude>1){
				if(obj.gameObject.layer==LayerMask.NameToLayer("ground") || 
				   obj.gameObject.layer==LayerMask.NameToLayer("box") || 
				   obj.gameObject.layer==LayerMask.NameToLayer("owground")){
					if (m_rainDust) {
						GDataClassScript.Instance.m_commonUnAtkSound.Play ();
						if (m_sr == null) {
							m_sr = (GetComponent (typeof(SpriteRenderer)) as SpriteRenderer);
						}

						if (m_rainDust) {
							for(int i=0;i<10;++i){
								Vector2 curFallPos;
								// Range(0, 70) over 100 plus 0.15 places dust between 15 and 84
								// percent of the sprite width from its left edge.
								curFallPos.x = transform.position.x - m_sr.bounds.size.x / 2 + m_sr.bounds.size.x * (Random.Range (0, 70) / 100f+0.15f);
								curFallPos.y = obj.contacts[0].point.y;
								
								GameObject newDust=Instantiate (m_rainDust, 
								                                             new Vector3 (curFallPos.x, curFallPos.y, -1), transform.rotation);
								if(Random.Range(0, 100)>50){
									Vector3 scale=newDust.transform.localScale;
									scale.x=8;
									scale.y=8;
									newDust.transform.localScale=scale;
									newDust.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(0, Random.Range(20,60)),new Vector2(transform.position.x+0.01f, transform.position.y+0.01f));
								}else {
									Vector3 scale=newDust.transform.localScale;
									scale.x=16;
									scale.y=16;
									newDust.transform.localScale=scale;
									newDust.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(0, Random.Range(10,40)),new Vector2(transform.position.x+0.01f, transform.position.y+0.01f));
								}
							}
						}
					}
				}
			}
		}

		if (obj.gameObject.tag == "slug") {
			collisionSlug(obj.gameObject);
		}

		if (obj.gameObject.tag == "enemy") {
			collisionSlug(obj.gameObject);
		}
	}

	/// <summary>
	/// Does nothing without m_aniScript, or unless the object is tagged reward and has a
	/// RewardCommonScript. Clothing records its path and sends the AttributeScript's resource name
	/// to the AniScript slot. Swords and shields are attached under their base objects, and the
	/// previous one is destroyed.
	/// </summary>
	void setupItem(GameObject c_item){
		if(m_aniScript==null){
			return;
		}
		if (c_item.tag == "reward") {
			RewardCommonScript tRCSc=c_item.GetComponent<RewardCommonScript>();
			if(tRCSc!=null){
				// A prefab that load passes in has not run its Start, which fills m_att.
				if(tRCSc.m_att==null){
					tRCSc.m_att=c_item.GetComponent<AttributeScript>();
				}
				if (tRCSc.m_type == "clothes_h") {
					m_itemH=tRCSc.m_path;
					// The head image changes only if the AniScript already has a non-empty head
					// resource name.
					if(m_aniScript.m_h_res!=null && m_aniScript.m_h_res.Length>0){
						m_aniScript.m_h_res=tRCSc.m_att.m_resName;
						m_aniScript.updateImage();
					}
				}
				if (tRCSc.m_type == "clothes_b") {
					m_itemB=tRCSc.m_path;
					m_aniScript.m_b_res=tRCSc.m_att.m_resName;
					m_aniScript.updateImage();
				}
				if (tRCSc.m_type == "clothes_ha") {
					m_itemHa=tRCSc.m_path;
					m_aniScript.m_ha_res=tRCSc.m_att.m_resName;
					m_aniScript.updateImage();
				}
				if (tRCSc.m_type == "clothes_hb") {
					m_itemHb=tRCSc.m_path;
					m_aniScript.m_rhb_res=tRCSc.m_att.m_resName;
					m_aniScript.updateImage();
				}
				if (tRCSc.m_type == "clothes_f") {
					m_itemF=tRCSc.m_path;
					m_aniScript.m_f_res=tRCSc.m_att.m_resName;
					m_aniScript.updateImage();
				}
				
				//weapon
				if (tRCSc.m_type == "sword") {
					m_itemSword=tRCSc.m_path;
					// Without a sword base nothing is attached, but the path above is still
					// recorded.
					if(m_swordBase!=null){
						Animator tPAni=m_aniScript.gameObject.GetComponent<Animator>();
						tPAni.enabled=false;
						if(faceT<0){
							Vector3 scale=c_item.transform.localScale;
							scale.x*=-1;
							c_item.transform.localScale=scale;
						}
						
						c_item.transform.parent=m_swordBase.transform;
						c_item.transform.eulerAngles=new Vector3(0,0,0);
						c_item.transform.localPosition=new Vector3(0,0,0);
						c_item.name="PlayerSword";

						// The equipped sword is retagged slug, moved to layer TransparentFX and
						// loses its rigid body. It then replaces m_gun, and its SwordScript is
						// activated for the attack code in onButtonB.
						c_item.tag="slug";
						c_item.layer=LayerMask.NameToLayer("TransparentFX");
						Destroy(c_item.GetComponent<Rigidbody2D>());
						if(m_gun!=null){
							Destroy(m_gun);
						}

						m_gun=c_item;
						m_swordScript=m_gun.GetComponent<SwordScript>();
						m_swordScript.m_active=true;
						tPAni.enabled=true;

					}
				}

				if (tRCSc.m_type == "shield") {
					m_itemShield=tRCSc.m_path;
					if(m_shieldBase!=null){
						Animator tPAni=m_aniScript.gameObject.GetComponent<Animator>();
						tPAni.enabled=false;
						if(faceT<0){
							Vector3 scale=c_item.transform.localScale;
							scale.x*=-1;
							c_item.transform.localScale=scale;
						}
						
						c_item.transform.parent=m_shieldBase.transform;
						c_item.transform.eulerAngles=new Vector3(0,0,0);
						c_item.transform.localPosition=new Vector3(0,0,0);
						c_item.name="PlayerShield";
					
						// The shield joins the player's tag and layer and loses its rigid body and
						// box collider, so it moves only with the shield base.
						c_item.tag="Player";
						c_item.layer=LayerMask.NameToLayer("player");
						Destroy(c_item.GetComponent<Rigidbody2D>());
						Destroy(c_item.GetComponent<BoxCollider2D>());
						if(m_shield!=null){
							Destroy(m_shield);
						}
						
						m_shield=c_item;
						tPAni.enabled=true;
						
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Overlapping a slug or enemy trigger deals damage, then the same collider goes through the
	/// reward and vehicle handling.
	/// </summary>
	void OnTriggerEnter2D (Collider2D other) {
		if (m_runing != 1)
		{
			return;
		}

		//attack item
		if (other.gameObject.tag == "slug") {
			collisionSlug(other.gameObject);
		}

		if (other.gameObject.tag == "enemy") {
			collisionSlug(other.gameObject);
		}
		CustOnTriggerEnter2D (other);
	}

	/// <summary>
	/// Public so that trigger events can be handed in from outside as well. Reward types are
	/// checked one after another, so only the branch matching m_type acts. The effect and eat steps
	/// at the end apply to any reward type.
	/// </summary>
	public void CustOnTriggerEnter2D (Collider2D other) {
		if (m_runing != 1)
		{
			return;
		}

		//setup item
		if (other.tag == "reward") {
			RewardCommonScript tRCSc=other.gameObject.GetComponent<RewardCommonScript>();
			if(tRCSc){
				if(tRCSc.m_playSound && tRCSc.m_sound){
					tRCSc.m_sound.Play();
				}else{
				}
				if (tRCSc.m_type == "clothes_h") {
					setupItem(other.gameObject);
				}
				if (tRCSc.m_type == "clothes_b") {
					setupItem(other.gameObject);				
				}
				if (tRCSc.m_type == "clothes_ha") {
					setupItem(other.gameObject);
				}
				if (tRCSc.m_type == "clothes_hb") {
					setupItem(other.gameObject);
				}
				if (tRCSc.m_type == "clothes_f") {
					setupItem(other.gameObject);
				}
				
				//weapon
				if (tRCSc.m_type == "sword") {
					setupItem(other.gameObject);
				}
				
				if (tRCSc.m_type == "shield") {
					setupItem(other.gameObject);
				}

				if (tRCSc.m_type == "coins") {
					GDataClassScript.Instance.m_eatCoinsSound.Play ();
					// Map mode 4 banks coins at once and saves to the server. Other modes keep
					// them in scene counters until a reward box banks them or a mode 3 death drops
					// them. Each coin adds 10 score, so 3 coins give 30.
					if(m_mapInfo.m_mode==4){
						GDataClassScript.Instance.m_coinsCount+=tRCSc.m_count;
						GDataClassScript.Instance.m_scoreCount+=tRCSc.m_count*10;
						GDataClassScript.Instance.saveToServer();
					} else {
						GDataClassScript.Instance.m_sceneCoinsCount+=tRCSc.m_count;
						GDataClassScript.Instance.m_sceneScoreCount+=tRCSc.m_count*10;
					}

					GDataClassScript.Instance.updateUI();

					// A coin that came from the server has its MapItems record fetched by id and
					// deleted without waiting; the local object is destroyed straight away.
					if(tRCSc.m_serverItemID!=null && tRCSc.m_serverItemID.Length>0){
						var query=new AVQuery<AVObject>("MapItems");
						query.GetAsync(tRCSc.m_serverItemID).ContinueWith(t=>{
							var mapItem=t.Result;
							mapItem.DeleteAsync();
						});
					}

					Destroy(other.gameObject);
					updateInfo();
				}
				
				if (tRCSc.m_type == "SavePoint") {
					GDataClassScript.Instance.showNote("ui","ui_6");
					m_curReward=tRCSc;
				}
				
				if (tRCSc.m_type == "rewardBox") {
					AutoMapShowScript tMInfo=GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
					if(tMInfo!=null){
						
						// Reaching the box freezes time and stops this component's handlers. Mode
						// 2 shows the test-mode success UI; every other mode counts a success on
						// the map, banks the scene score and coins, adds a gem and shows the wait
						// icon.
						Time.timeScale = 0;
						m_runing=0;
						switch(tMInfo.m_mode){
						case 2:
							CameraConMainScript cameraScript=Camera.main.GetComponent<CameraConMainScript>();
							cameraScript.showThisUI(tMInfo.m_testModeSucceedUI);
							break;
						default:
							if(tMInfo.m_infoObj!=null){
								// Increments successcount on the map's info object from its
								// current value and saves it asynchronously.
								tMInfo.m_infoObj["successcount"]=tMInfo.m_infoObj.Get<int>("successcount")+1;
								tMInfo.m_infoObj.SaveAsync();
							}

							GDataClassScript.Instance.m_gemsCount++;
							GDataClassScript.Instance.m_scoreCount+=GDataClassScript.Instance.m_sceneScoreCount;
							GDataClassScript.Instance.m_coinsCount+=GDataClassScript.Instance.m_sceneCoinsCount;
							GDataClassScript.Instance.getCoinsFrom(tMInfo.m_userid,0.1f);
							GDataClassScript.Instance.m_levelSuccessSound.Play();
							//show ui
							cameraScript=Camera.main.GetComponent<CameraConMainScript>();
							cameraScript.showThisUI(tMInfo.m_waitIconUI);
							break;
						}
					}
					
				}
				
				//effect
				if (tRCSc.m_effect) {
					GameObject newEffect=Instantiate(tRCSc.m_effect, 
					                                                other.gameObject.transform.position+new Vector3(0,0,-8), transform.rotation);
				}
				
				//destroy reward
				if (tRCSc.m_canEat) {
					Destroy(other.gameObject);
				}
			}
		}

		//setup vehicle
		if(other.tag=="vehicle"){
			// A vehicle with m_confirmNeeded 0 seats the player at once. Otherwise it is offered
			// for A to buy, and the player's solid circles stop colliding with its polygon
			// collider so the player can stand inside it.
			if(other.gameObject.GetComponentInChildren<VehicleScript>().m_confirmNeeded==0){
				other.gameObject.GetComponentInChildren<VehicleScript>().seatThis(gameObject);
			}else{
				m_canVehicle=other.gameObject.GetComponentInChildren<VehicleScript>();
				CircleCollider2D[] cols = GetComponents<CircleCollider2D>();
				foreach (CircleCollider2D col in cols)
				{
					if(!col.isTrigger){
						Physics2D.IgnoreCollision(col, other.gameObject.GetComponent<PolygonCollider2D>());
					}
				}
			}
		}
	}

	/// <summary>
	/// Leaving a save point removes its note and clears m_curReward. Leaving a vehicle turns
	/// collisions with its polygon collider back on and clears the purchase offer.
	/// </summary>
	void OnTriggerExit2D (Collider2D other) {
		if (m_runing != 1)
		{
			return;
		}

		if (other.tag == "reward") {
			RewardCommonScript tRCSc=other.gameObject.GetComponent<RewardCommonScript>();
			if(tRCSc && tRCSc.m_type=="SavePoint"){
				GDataClassScript.Instance.removeNote("ui","ui_6");
				m_curReward=null;
			}
		}	

		if(other.tag=="vehicle"){
			m_canVehicle=other.gameObject.GetComponentInChildren<VehicleScript>();
			CircleCollider2D[] cols = GetComponents<CircleCollider2D>();
			foreach (CircleCollider2D col in cols)
			{
				if(!col.isTrigger){
					Physics2D.IgnoreCollision(col, other.gameObject.GetComponent<PolygonCollider2D>(),false);
				}
			}
			m_canVehicle=null;
		}

			
	}

	public void Flip (float face)
	{
		Vector3 theScale = transform.localScale;
		// The absolute value makes repeated calls with the same face leave the scale unchanged
		// instead of toggling it.
		theScale.x = Mathf.Abs (theScale.x) * face;
		transform.localScale = theScale;
	}

	void OnBecameVisible(){
	}

	/// <summary>
	/// If an exit is under way when the camera loses sight of the player, the player is renamed
	/// FixedPlayer, frozen and kept across the scene load. LoadScene then loads and the exit
	/// counter is cleared.
	/// </summary>
	void OnBecameInvisible(){
		if (exitingT != 0) {
			gameObject.name="FixedPlayer";

			enableRigidbody2D(false);
			DontDestroyOnLoad (gameObject);
			Debug.Log ("start load next scene: "+GDataClassScript.Instance.curScene);
			Application.LoadLevel ("LoadScene");
			exitingT = 0;
		}
	}
	
	/// <summary>
	/// Caches the map component from MapEditor if that object exists, then lets FixedUpdate and the
	/// callbacks run.
	/// </summary>
	public void startRun(){
		m_itemInfo=gameObject.GetComponent<DrawableItemScript>();
		GameObject tMapInfoManager = GameObject.Find ("MapEditor");
		if(tMapInfoManager){//get map size
			m_mapInfo=tMapInfoManager.GetComponent<AutoMapShowScript>();
		}
		m_runing=1;
	}

	public void endRun(){
		m_runing=0;
	}

	public void recvCollisionEnter2D(Collision2D obj){
		
	}
	public void recvCollisionExit2D(Collision2D obj){
		
	}
	
	//trigger events
	public void recvTriggerEnter2D(Collider2D other ){
		// Only ladder tags are handled; other tags are ignored.
		if(other.tag=="ladder"){
			m_onLadder=other.gameObject;
			// Gravity is off while inside a ladder trigger, so the player hangs in place and
			// climbs with A. On exit, gravityScale goes back to the 6 that Start sets.
			m_body.gravityScale=0;
		}
	}
	
	public void recvTriggerExit2D(Collider2D other){
		if(other.tag=="ladder"){
			m_onLadder=null;
			m_body.gravityScale=6;
		}
	}
}
