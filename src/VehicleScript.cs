/*
 * A rideable vehicle: seatThis parents a player under m_main, turns off the player's rigidbody,
 * moves the vehicle to the player tag and layer and refills hp to 1000. Each FixedUpdate probes
 * for ground ahead to clear the jump state and, while ridden, drains one hp per step unless
 * m_dontUseHp is set, forcing leaveThis once hp reaches zero. leaveThis releases the rider with an
 * upward push and schedules moveToStartPos one second later, which restores the tag, layer and the
 * position saved in Start.
 */
using UnityEngine;

public class VehicleScript : ItemCommonScript
{
	public Vector3 m_seatAddr=new Vector3(0, 1, 0);
	public GameObject m_player;
	public PlayerConScript m_playerInfo;
	public GameObject m_seat;
	Vector3 m_startPos;
	public GunScript m_gun;

	public GameObject m_image;
	public GameObject m_main;
	/// <summary>
	/// Set to 1 by jump and back to 0 by FixedUpdate on landing; jump only acts while it is 0.
	/// </summary>
	public int jumping;
	/// <summary>
	/// Number of fixed steps during which FixedUpdate skips the landing check after a jump.
	/// </summary>
	public int jumpButtonT;
	/// <summary>
	/// Largest height above the probe's hit point at which the vehicle counts as grounded.
	/// </summary>
	public float m_groundDistance=1.4f;
	public float jumpHeight;
	public GameObject m_note;
	public AudioSource m_startSound;
	public int m_confirmNeeded;
	public float m_cost;
	public bool m_dontUseHp;
	void goRun()
	{
	}
	public virtual void jump()
	{
		if(jumping==0)
		{
			// Requiring a near-zero or falling vertical speed keeps jumps from stacking on a
			// rising body.
			if(m_rigidBody.velocity.y<0.1f)
			{
				m_rigidBody.AddForce(new Vector2(0, 800));
				jumping=1;
				jumpButtonT=6;
			}
		}
	}

	public virtual void fire()
	{
		if(m_gun!=null)
		{
			m_gun.fire();
			// Once fewer than 10 slugs remain the count jumps back to 100, so firing from a
			// vehicle does not run dry.
			if(m_gun.m_slugCount<10)
			{
				m_gun.m_slugCount=100;
			}
		}
	}
	public virtual void onButtonDirection(float c_angle)
	{
		// Angles below 90 face right and the rest face left, e.g. 120 gives faceT -1; Translate
		// then moves m_speed in that direction in m_main's local space.
		if(c_angle<90)
		{
			faceT=1;
		}
		else
		{
			faceT=-1;
		}
		updateFace();
		m_main.transform.Translate(new Vector3(m_speed*faceT, 0, 0));
	}
	void Start () 
	{
		// Saved once so moveToStartPos can return the vehicle here after every ride.
		m_startPos=m_main.transform.position;
		if(m_gun!=null)
		{
			m_gun.addExp(1000);
		}
	}
	public virtual void FixedUpdate()
	{
		RaycastHit2D hit=Physics2D.Linecast(new Vector2(transform.position.x+2*faceT, transform.position.y), new Vector2(transform.position.x+2*faceT, transform.position.y-3), (1<<LayerMask.NameToLayer("ground"))|
			(1<<LayerMask.NameToLayer("box"))|
		                                    (1<<LayerMask.NameToLayer("OWGround")));
		if(hit)
		{
			// Ground probe: a 3-unit downward line cast 2 units ahead of the vehicle in the facing
			// direction, hitting only ground, box and OWGround layers.
			// While jumpButtonT counts down after a jump, landing is not checked, so the vehicle
			// cannot count as grounded in the first 6 fixed steps after takeoff.
			if(jumpButtonT<=0)
			{
				// For example, vehicle y 5.0 and hit y 4.0 give 1.0, below the default 1.4, so the
				// vehicle counts as grounded.
				jumpHeight=transform.position.y-hit.point.y;
				if(jumpHeight<m_groundDistance)
				{
					if(m_rigidBody.velocity.y<0.1f)
					{
						if(m_playerInfo!=null&&m_hp>0)
						{
							m_playerInfo.m_lastStandPos=transform.position;
						}
						jumping=0;
					}
				}
			}
			else
			{
				jumpButtonT--;
			}
		}
		else
		{
		}
		if(!m_dontUseHp)
		{
			if(m_player!=null)
			{
				// One hp per fixed step; with 1000 set at seating a ride lasts about 1000 steps
				// plus bullet damage.
				m_hp--;
			}
			if(m_proUI!=null)
			{
				if(m_player!=null)
				{
					m_proUI.setProgress(m_hp/m_hpMax, 30);
				}
				else
				{
					m_proUI.hideThis();
				}
			}
			if(m_hp<=0&&m_player!=null)
			{
				leaveThis();
			}
		}
	}
	public virtual void updateAni(int c_runing)
	{
		// Reads m_playerInfo, which is set only between seatThis and leaveThis, and holds the
		// rider's animator at status 3.
		m_playerInfo.m_f_ani.SetInteger("status", 3);
		if(jumping==1)
		{
			if(m_ani!=null)
			{
				m_ani.SetInteger("status", 3);
			}
		}
		else if(c_runing==1)
		{
			if(m_ani!=null)
			{
				m_ani.SetInteger("status", 2);
			}
		}
		else
		{
			if(m_ani!=null)
			{
				m_ani.SetInteger("status", 0);
			}
		}
	}
	public virtual void seatThis(GameObject c_player)
	{
		PlayerConScript playerCon=c_player.GetComponent<PlayerConScript>();
		// A return to the start still pending from the last ride must not move the ridden vehicle.
		CancelInvoke("moveToStartPos");
		playerCon.cantRecvATK=true;
		m_player=c_player;
		m_playerInfo=playerCon;
		m_playerInfo.m_canVehicle=null;
		m_playerInfo.m_vehicle=this;
		
		if(m_startSound!=null)
		{
			m_startSound.Play();
		}
		// Each ride starts with full hp regardless of damage from the last one.
		m_hp=1000;
		hideNote();
		this.gameObject.tag="Player";
		this.gameObject.layer=LayerMask.NameToLayer("player");
		playerCon.jumping=0;
		playerCon.enableRigidbody2D(false);
		m_rigidBody.velocity=new Vector2(0, 0);
		// Parenting makes the rider follow every move of m_main.
		c_player.transform.parent=m_main.transform;
		FixedScript[] listTrans=m_seat.GetComponents<FixedScript>();
		foreach(FixedScript trans in listTrans) 
		{
			Debug.Log("find seat: "+trans.identifier);
			if(trans.identifier=="seat")
			{
				Debug.Log("find seat");
				// The seated object is looked up by the name Player, not taken from c_player.
				trans.setFixedObj(GameObject.Find("Player").gameObject, m_seatAddr);
			}
		}
		faceT=m_playerInfo.faceT;
		updateFace();
	}
	public virtual void leaveThis()
	{
		if(m_player==null)
		{
			return;
		}
		if(m_startSound!=null)
		{
			m_startSound.Play();
		}
		m_player.transform.parent=null;
		m_playerInfo.enableRigidbody2D(true);
		// The rider is pushed up and marked as jumping, so the player's own landing check takes
		// over.
		m_playerInfo.m_body.AddForce(new Vector2(0, 800));
		m_playerInfo.m_vehicle=null;
		m_playerInfo.jumping=1;
		m_playerInfo.cantRecvATK=false;
		FixedScript[] listTrans=m_seat.GetComponents<FixedScript>();
		foreach(FixedScript trans in listTrans) 
		{
			Debug.Log("find seat: "+trans.identifier);
			if(trans.identifier=="seat")
			{
				Debug.Log("find seat");
				trans.setFixedObj(null, new Vector3(0, 0, 0));
			}
		}
		// The one-second delay is cancelled by seatThis if someone mounts again before it runs.
		Invoke("moveToStartPos", 1);
		if(m_ani!=null)
		{
			m_ani.SetInteger("status", 0);
		}
		showNote();
		// m_player and m_playerInfo are cleared last, because the guard above and the FixedUpdate
		// drain read m_player, and FixedUpdate records the stand position only while m_playerInfo
		// holds a seated rider.
		m_player=null;
		m_playerInfo=null;
	}
	public void moveToStartPos()
	{
		this.gameObject.tag="vehicle";
		this.gameObject.layer=LayerMask.NameToLayer("reward");
		m_main.transform.position=m_startPos;
	}
	public void showNote()
	{
		if(m_note!=null)
		{
			// Each call adds a further component to m_note rather than reusing one.
			AutoShowScript comp=m_note.AddComponent<AutoShowScript>();
			comp.setTime(30);
		}
	}
	public void hideNote()
	{
		if(m_note!=null)
		{
			AutoHideScript comp=m_note.AddComponent<AutoHideScript>();
			comp.setTime(30);
		}
	}
	public void removeNote()
	{
		if(m_note!=null)
		{
			AutoHideAndDeleteScript comp=m_note.AddComponent<AutoHideAndDeleteScript>();
			comp.setTime(30);
		}
	}
	void OnCollisionEnter2D(Collision2D obj)
	{
		if(obj.gameObject.tag=="slug")
		{
			SlugCommonScript slug=obj.gameObject.GetComponent<SlugCommonScript>();
			if(slug!=null)
			{
				// Hp may drop below zero here; if ridden, the next FixedUpdate then calls
				// leaveThis.
				m_hp-=slug.m_atk;
				showDustMinWhenUnatk(obj.transform.position);
			}
		}
	}
	override public void OnTriggerEnter2D (Collider2D other) 
	{
	}
	override public void updateFace()
	{
		Vector3 newScale=m_image.transform.localScale;
		// Abs keeps the size of the sprite while faceT and resFace set its sign.
		newScale.x=Mathf.Abs(newScale.x)*faceT*resFace;
		m_image.transform.localScale=newScale;
	}
}
