/*
 * Drives one player weapon: fire spawns slug objects with this gun's speed, attack and spread,
 * spends ammo and starts a cooldown that FixedUpdate counts down. Experience from addExp raises
 * the level at set thresholds, and levelUpTo swaps in stats chosen by the name field before
 * updateUIInfo refreshes the level, attack figure and progress bar. Deploy and holding methods
 * only set Animator triggers and bools, and onDeployStart and onDeployEnd set m_deployT to 1 and
 * 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunScript : MonoBehaviour {
	public GameObject m_slug;
	public int m_slugMax = 30;
	/// <summary>
	/// Ammo left; fire returns it, and the two- and three-line spread patterns key off its
	/// remainder.
	/// </summary>
	public int m_slugCount = 30;
	public GameObject m_slugDust;
	public GameObject m_fire;
	public Animator m_ani;
	/// <summary>
	/// Cooldown in FixedUpdate steps, copied into m_fireT on every shot; updateUIInfo divides 60 by
	/// it.
	/// </summary>
	public int m_fireTime = 10;
	public float m_slugSpeed = 0.3f;
	public float m_slugAtk = 1f;
	public Vector3 m_lastPos = new Vector3(0f,0f,0f);
	public Vector3 m_baseSpeed = new Vector3(0f,0f,0f);
	public AudioSource m_gunSound;
	public AudioSource m_deployStartSound;
	public AudioSource m_deployEndSound;
	public int m_lineCount = 1;
	public float m_lineAddr = 0.2f;
	public float m_lineAngleAddr = 30f;
	public int m_deployT;
	/**
		供展开的位置
	*/

	public Vector3 m_firePos;
	public Vector3 m_dustPos;
	public int m_fireT = 0;
	public string name = "default" ;
	public int m_level = 1;
	public bool m_useLevel = true;
	public long m_exp = 0;




	// Use this for initialization
	void Start () {
		
	}



	
	// Update is called once per frame
	void FixedUpdate () {
		if (m_fireT > 0) {
			m_fireT--;
		}
		// Displacement of the gun since the previous FixedUpdate.
		m_baseSpeed = gameObject.transform.position - m_lastPos;
		m_lastPos = gameObject.transform.position;
	}

	public void addExp(long c_exp ) {
		if(m_useLevel)
		{
			m_exp += c_exp;
			// Checks are not else-chained, so one large gain, e.g. 0 to 60 exp, calls levelUpTo(2)
			// then levelUpTo(3), playing the level-up sound twice.
			if (m_exp >= 21 && m_level < 2) {
				levelUpTo (2);
			}
			if (m_exp >= 54 && m_level < 3) {
				levelUpTo (3);
			}
			if (m_exp >= 100 && m_level < 4) {
				levelUpTo (4);
			}
			updateUIInfo ();
		}
	}

	public void levelUpTo(int c_level ) {
		m_level = c_level;
		GDataClassScript.Instance.m_levelUpSound.Play();

		// Compares this class's own name field, default "default", not the GameObject name; an
		// unmatched name or level only stores the level.
		if (name == "default") {
			if (c_level == 2) {
				m_fireTime = 17;
				m_slugSpeed = 0.5f;
				m_slugAtk = 0.7f;

			}
			if (c_level == 3) {
				m_fireTime = 14;
				m_slugSpeed = 0.6f;
				m_slugAtk = 0.7f;
			}
			if (c_level == 4) {
				m_fireTime = 10;
				m_slugSpeed = 0.7f;
				m_slugAtk = 0.8f;
			}
		}
		if (name == "GunA") {
			if (c_level == 2) {
				m_fireTime = 8;
				m_slugSpeed = 0.5f;
				m_slugAtk = 0.5f;

			}
			if (c_level == 3) {
				m_fireTime = 6;
				m_slugSpeed = 0.6f;
				m_slugAtk = 0.5f;
			}
			if (c_level == 4) {
				m_fireTime = 4;
				m_slugSpeed = 0.7f;
				m_slugAtk = 0.4f;
			}
		}
		if (name == "GunB") {
			if (c_level == 2) {
				m_fireTime = 9;
				m_slugSpeed = 0.5f;
				m_slugAtk = 0.8f;

			}
			if (c_level == 3) {
				m_fireTime = 7;
				m_slugSpeed = 0.6f;
				m_slugAtk = 0.8f;
			}
			if (c_level == 4) {
				m_fireTime = 6;
				m_slugSpeed = 0.7f;
				m_slugAtk = 0.8f;
			}
		}


	}

	public void updateUIInfo() {
		GameObject ui = GameObject.Find ("GunText");
		if (ui) {
			Text c = ui.GetComponent<Text>();

			// Shown ATK is shots per 60 steps times damage: fireTime 10 and atk 1 give 6 × 1 × 100
			// = 600.
			c.text = "Level:" + m_level + " ATK:" + (int)((60f / m_fireTime) * m_slugAtk * 100f);

			// The bar fills as exp/100, so 54 exp shows 0.54.
			GameObject.Find ("GunL").GetComponent<ProgressUIForCanvasScript> ().setProgress (m_exp / 100f, -1);
		}
	}

	/**
		展开炮筒
	*/
	public void startDeploy() {
		Animator ani = gameObject.GetComponent<Animator> ();
		ani.SetTrigger ("deploy");
	}

	public void onDeployStart() {
		m_deployT = 1;
		Debug.Log ("onOperationStart");
	}
	public void onDeployEnd() {
		m_deployT = 0;
		Debug.Log ("onOperationEnd");
	}

	public void playDeployStartSound() {
		if (m_deployStartSound) {
			m_deployStartSound.Play ();
		}
	}

	public void playDeployEndSound() {
		if (m_deployEndSound) {
			m_deployEndSound.Play ();
		}
	}




	/**
		进入收起状态
	*/
	public void holdingStart() {
		if (m_ani == null) {
			m_ani = gameObject.GetComponent<Animator> ();
		}
		m_ani.SetBool ("holding",true);	
	}
	/**
		退出收起状态
	*/
	public void holdingEnd() {
		if (m_ani == null) {
			m_ani = gameObject.GetComponent<Animator> ();
		}
		m_ani.SetBool ("holding",false);
	}


	public	 void onFireEnd() {
		m_fireT = 0;
	}

	/**
		火炮发射
	*/
	public int fire() {
		// During cooldown or with no ammo the current count is returned unchanged and nothing is
		// spawned.
		if (m_fireT > 0) {
			return m_slugCount;
		}

		if (m_slugCount <= 0) {
			return m_slugCount;
		}

		if(m_ani == null)
		{
			m_ani = gameObject.GetComponent<Animator> ();
		}

		m_ani.SetTrigger ("fire");

		Vector3 angle = gameObject.transform.eulerAngles;

		// A mirrored gun reflects its angle across the vertical: z of 30 becomes 90 + (90 − 30) =
		// 150.
		if (gameObject.transform.lossyScale.x < 0) {
			angle.z = 90 + (90 - angle.z);

		}
		Quaternion q = new Quaternion ();

		q.eulerAngles = angle;

		// Muzzle position is m_firePos passed through GetFixedPos for this object, plus the world
		// position.
		Vector3 pos = GDataClassScript.Instance.GetFixedPos(gameObject,m_firePos) + transform.position;

		if (m_gunSound) {
			m_gunSound.Play ();
		}

		if (m_fire) {
			Quaternion qf = new Quaternion ();
			qf.eulerAngles = angle - new Vector3(0,0,90);
			var fireEffect = GameObject.Instantiate (m_fire, pos, qf);
			Destroy (fireEffect, 2);
		}

		if(m_slugDust)
		{
			var dust = GameObject.Instantiate (m_slugDust, GDataClassScript.Instance.GetFixedPos(gameObject ,m_dustPos)+ transform.position, q);
			float dir = 1;
			if (transform.lossyScale.x < 0) {
				dir = -1;
			}
			// Casing dust is pushed opposite the facing direction (x of 1 to 39 times −dir) and
			// upward by 30 to 59, at a point just ahead of the gun.
			dust.GetComponent<Rigidbody2D> ().AddForceAtPosition (new Vector2 ((Random.Range (1, 40) * dir) *-1, Random.Range (30, 60)), new Vector2 (transform.position.x + (0.5f * dir), transform.position.y + 0.01f));

			Destroy (dust, 1);
		}


		GameObject slug = null;

		if (m_lineCount == 1) {
			slug = GameObject.Instantiate (m_slug, pos , q);
		}

		if (m_lineCount == 2) {
			// Two lines alternate by ammo parity: odd counts spawn above the muzzle and tilt the
			// angle up, even counts spawn below and tilt it down.
			if ((m_slugCount % 2) == 1) {
				slug = GameObject.Instantiate (m_slug, new Vector3(pos.x ,pos.y + m_lineAddr , pos.z), q);
				angle.z += m_lineAngleAddr;
			} else {
				slug = GameObject.Instantiate (m_slug, new Vector3(pos.x ,pos.y - m_lineAddr , pos.z), q);
				angle.z -= m_lineAngleAddr;
			}
		}
		if (m_lineCount == 3) {
			// Three lines cycle on count % 3: with 30 rounds, 30 goes up with +m_lineAngleAddr, 29
			// goes down with −m_lineAngleAddr, 28 goes straight, then the cycle repeats.
			if ((m_slugCount % 3) == 0) {
				slug = GameObject.Instantiate (m_slug, new Vector3(pos.x ,pos.y + m_lineAddr , pos.z), q);
				angle.z += m_lineAngleAddr;
			}
			if ((m_slugCount % 3) == 2) {
				slug = GameObject.Instantiate (m_slug, new Vector3(pos.x ,pos.y - m_lineAddr , pos.z), q);
				angle.z -= m_lineAngleAddr;
			}
			if ((m_slugCount % 3) == 1) {
				slug = GameObject.Instantiate (m_slug, new Vector3(pos.x ,pos.y + 0 , pos.z), q);
			}

		}

		slug.name = m_slug.name;

		SlugCommonScript s = slug.GetComponent<SlugCommonScript> ();

		s.m_speed = m_slugSpeed;
		s.m_atk = m_slugAtk;
		m_baseSpeed.y = 0;
		// m_moveAngle carries any spread tilt, while the spawn rotation q was built before the
		// tilt was added.
		s.m_moveAngle = angle.z;

		m_fireT = m_fireTime;
		m_slugCount--;

		return m_slugCount;
	}

	private int reload(int c_count) {
		// Fills the magazine from c_count and returns the leftover: max 30, count 25 and c_count
		// 10 give count 30 and return 5; c_count 3 gives 28 and returns 0.
		int reloadedCount = m_slugMax - m_slugCount;
		if (reloadedCount == 0) {
			return c_count;
		}
		if (reloadedCount >= c_count) {
			m_slugCount += c_count;
			return 0;
		} else {
			m_slugCount = m_slugMax;
			return c_count - reloadedCount;
		}
	}

	/**
		通过角度求出对于当前弧度在指定角度的位置偏移
	*/
	private Vector2 getLinePosByAngle(float c_len, float c_angle ) {
		Vector2 pos =  new Vector2 (0, 0);
		// Converts degrees to radians via angle/360 × 6.28; 90 degrees at length 0.2 gives roughly
		// (0, 0.2).
		pos.x = c_len * Mathf.Cos ((c_angle / 360f) * 6.28f);	//算出原来的弧度
		pos.y = c_len * Mathf.Sin ((c_angle / 360f) * 6.28f);
		return pos;
	}
		

}
