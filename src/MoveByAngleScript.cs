/*
 * Moves its object each FixedUpdate by m_speed along m_moveAngle in degrees. It destroys the
 * object on any collision, spawning m_effect for 3 seconds, or when no camera can see it.
 */
using UnityEngine;

public class MoveByAngleScript : MonoBehaviour {
	public float m_moveAngle = 0;	//角度, 0正值为右, 90正值为上......
	public float m_speed = 0.2f;
	public GameObject m_effect;
	// Use this for initialization
	void Start () {
		
	}	

	// Update is called once per frame
	void FixedUpdate () {
		// Step per physics tick: speed 0.2 at 90 degrees moves about (0, 0.2); 6.28 approximates
		// two pi.
		Vector2 speed = getLinePosByAngle (m_speed, m_moveAngle);
		transform.position += new Vector3 (speed.x, speed.y, 0);
	}

	void OnCollisionEnter2D(Collision2D other) {
		Destroy (gameObject);
		// Destroy takes effect at the end of the frame, so transform.position still holds for
		// placing the effect.
		if (m_effect) {
			GameObject effectObj = Instantiate (m_effect, transform.position,transform.rotation);
			Destroy (effectObj, 3);
		}
	}

	public virtual void OnBecameVisible() {
	}

	public virtual void OnBecameInvisible() {
	
		Destroy (gameObject);
	}

	private Vector2 getLinePosByAngle(float c_len, float c_angle ) {
		Vector2 pos =  new Vector2 (0, 0);
		pos.x = c_len * Mathf.Cos ((c_angle / 360f) * 6.28f);	//算出原来的弧度
		pos.y = c_len * Mathf.Sin ((c_angle / 360f) * 6.28f);
		return pos;
	}
}
