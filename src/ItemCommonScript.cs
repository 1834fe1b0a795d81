/*
 * Base behaviour for damageable scene objects: slug hits arriving by collision or trigger go to
 * onUnattack, which shows hit feedback and subtracts hp. At zero hp it gives experience to the
 * player's gun, drops rewards and destroys the object when onDestroyThis returns 0. A hit swaps in
 * a white material, and FixedUpdate restores the default one two steps later. Subclasses override
 * the virtual hooks for effects, rewards, destruction and facing.
 */
using UnityEngine;

public class ItemCommonScript : MonoBehaviour {
	public float faceT = -1;
	public float m_speed = 0.13f;
	public float resFace = -1f;	//原始方向, 结合放大缩小方向, 最终得到真正的方向
	public float m_hpMax = 3;
	public float m_hp = 3;
	public float m_atk = 1f;
	public GameObject m_unattackEffect;
	public AudioSource m_unatkSound;
	public GameObject m_destroyEffect;
	public AudioSource m_destroySound;
	public Material m_whiteMat;
	public Material m_defMat;
	/// <summary>
	/// Flash countdown: 2 after a hit, 1 on the next FixedUpdate, then the default material returns
	/// and it drops to 0.
	/// </summary>
	public int setToWhite;
	public	GameObject m_rewardIcon;
	public	GameObject m_reward;
	public	int m_rewardIndex = -1;
	public float m_rewardRate = 1f;
	public int m_rewardCount = 1;
	public Rigidbody2D m_rigidBody;
	public	SpriteRenderer m_sRender;
	public Animator m_ani;
	public Material m_mat;
	/// <summary>
	/// When true, collisions are ignored and onUnattack returns before touching hp.
	/// </summary>
	public bool dontUseHP = false;
	public GameObject m_dustMin;
	public GameObject m_dustMid;
	public GameObject m_dustBig;
	public int m_dustMinCount = 30;
	public int m_dustMidCount = 10;
	public int m_dustBigCount = 6;
	public bool m_dustMinAutoScale;
	public ProgressUIScript m_proUI;
	public GameObject m_target;
	/// <summary>
	/// Experience given once to the player's gun on death, then zeroed.
	/// </summary>
	public long m_expReward = 0;

	void Start () {
		setToWhite = 0;
	}

	public virtual void FixedUpdate () {

		// The flash is only undone when a default material is set; onUnattack likewise needs both
		// materials.
		if (m_defMat) {
			if (setToWhite > 1) {
				setToWhite--;
			} else if (setToWhite == 1) {
				SpriteRenderer sr = GetComponent<SpriteRenderer> ();
				if (sr) {
					sr.material = m_defMat;
					setToWhite = 0;
				} 
			}
		}


	}

	public void drawRewardIcon(Sprite c_s) {
		if (m_rewardIcon) {
			// Any previous icon is removed first, so a null sprite simply clears it.
			DestroyImmediate (m_rewardIcon);
		}
		if (c_s) {
			m_rewardIcon = new GameObject ();
			SpriteRenderer render = m_rewardIcon.AddComponent<SpriteRenderer> ();
			render.sprite = c_s;
			// The icon is scaled 8x, placed 0.1 closer on z, then parented so it moves with this
			// object.
			m_rewardIcon.transform.localScale = new Vector3(8,8,1);
			m_rewardIcon.transform.position = gameObject.transform.position + new Vector3 (0, 0, -0.1f);
			m_rewardIcon.transform.parent = gameObject.transform;

		}
	}



	public virtual void OnCollisionEnter2D(Collision2D obj) {
		GameObject gObj = obj.collider.gameObject;
		if (gObj.tag == "slug" && dontUseHP == false) {
			SlugCommonScript s = gObj.gameObject.GetComponent<SlugCommonScript> ();
			if (s != null) {
				// Objects on the box layer only take damage from slugs flagged m_attackStaticBox.
				if (gameObject.layer == LayerMask.NameToLayer ("box")) {
					if (s.m_attackStaticBox == false) {
						return;
					}
				}
				onUnattack (gObj.gameObject, s.m_atk, s,"");
			} else {
				// A slug-tagged object without SlugCommonScript deals 1 damage.
				onUnattack (gObj.gameObject, 1,null,"");
			}

		}


	}

	public virtual void OnTriggerEnter2D(Collider2D other) {
		// Unlike the collision path, triggers skip the dontUseHP and box-layer checks before
		// calling onUnattack.
		if (other.tag == "slug") {
			SlugCommonScript s = other.gameObject.GetComponent<SlugCommonScript> ();
			if (s != null) {
				onUnattack (other.gameObject,s.m_atk,s,"");
			} else {
				onUnattack (other.gameObject,1,null,"");
			}
		}
	}


	/**
		返回值位当前剩余hp
	*/
	public virtual float onUnattack(GameObject c_other, float c_atk , SlugCommonScript c_slugInfo = null,string c_type = "") {

		if (c_other.tag == "slug") {
			if (c_slugInfo) {
				// The effect angle is the slug's travel angle turned by 180 degrees; the base
				// showUnatkEffect does not use it.
				showUnatkEffect (c_other.transform.position,c_slugInfo.m_moveAngle - 180 );
			}
			showDustMinWhenUnatk (c_other.transform.position);
			if (m_unatkSound) {
				m_unatkSound.Play ();
			}
			if (m_defMat && m_whiteMat) {
				SpriteRenderer sr = GetComponent<SpriteRenderer> ();
				if (sr) {
					sr.material = m_whiteMat;
					setToWhite = 2;
				}
			}
		}

		if (dontUseHP) {
			return m_hp;
		}

		// Damage only applies while hp is positive, so only the last hit can push it below zero,
		// e.g. 0.5 − 1 = −0.5.
		if (m_hp > 0) {
			m_hp = m_hp - c_atk;
		}

		if (m_proUI) {
			// The bar gets the remaining fraction, so 2 of 3 hp gives about 0.67.
			m_proUI.setProgress (m_hp / m_hpMax,30);
		}

		// Every hit at or below zero hp runs this block again; the destroy call repeats, while
		// exp and rewards do not because they are zeroed once given.
		if (m_hp <= 0) {
			if (m_expReward > 0) {
				GameObject player = GameObject.Find ("Player");
				if (player) {
					// Experience goes to the gun of the object named Player, reached through its
					// PlayerConScript.
					player.GetComponent<PlayerConScript> ().m_gun.GetComponent<GunScript> ().addExp (m_expReward);
				}
				m_expReward = 0;
			}

			if (m_reward && m_rewardCount > 0) {
				onPutReward ();
			}

			// A nonzero return from an onDestroyThis override keeps the object alive.
			if (onDestroyThis () == 0) {
				Destroy (this.gameObject);
			}
		}
		return m_hp;
	}

	public virtual void showUnatkEffect(Vector3 c_pos , float c_angle) {
		if (m_unattackEffect) {
			GameObject effect = Instantiate (m_unattackEffect, new Vector3(c_pos.x,c_pos.y,-8), new Quaternion ());
			Destroy (effect, 5);
		}

	}

	public virtual void showDustMinWhenUnatk(Vector3 c_pos) {
		
	}

	public virtual void setModeTo(string c_mode) {
		
	}

	public virtual void onPutReward() {
		if (m_reward && m_rewardCount > 0) {
			if (GDataClassScript.Instance.m_rewardSound) {
				GDataClassScript.Instance.m_rewardSound.Play ();
			}
			var c = Instantiate (m_reward, new Vector3(transform.position.x,transform.position.y,0), transform.rotation);
			c.SetActive (true);
			Rigidbody2D rig = c.GetComponent<Rigidbody2D> ();
			if (rig) {
				rig.isKinematic = false;
				// The first drop is launched straight up; each extra drop gets a sideways force
				// from −399 to 399.
				rig.AddForceAtPosition (new Vector2 (0, 2000), new Vector2 (transform.position.x, transform.position.y));
			}
			c.name =  m_reward.name;
			for (int i = 1; i < m_rewardCount; i++) {
				c = Instantiate (m_reward, new Vector3(transform.position.x,transform.position.y,0), transform.rotation);
				c.SetActive (true);
				rig = c.GetComponent<Rigidbody2D> ();
				c.name =  m_reward.name;
				if (rig) {
					rig.isKinematic = false;
					rig.AddForceAtPosition (new Vector2 ( Random.Range(1,800) - 400 , 2000), new Vector2 (transform.position.x, transform.position.y));
				}
			}
		}

		// Zeroed even when nothing spawned, so later calls drop nothing unless m_rewardCount is
		// set again.
		m_rewardCount = 0;
	}

	public virtual int onDestroyThis() {
		return 0;
	}

	public virtual void OnDestroy() {
	}

	public virtual void updateFace() {
		Vector3 s = transform.localScale;
		// The x scale keeps its size but takes the sign of faceT × resFace: faceT −1 and resFace
		// −1 give a positive scale.
		s.x = Mathf.Abs (s.x) * faceT * resFace;
		transform.localScale = s;
	}

}
