/*
 * Moves a projectile in a straight line each physics step and decides what happens when it hits
 * something. Unless m_fixed is set, a hit on a solid object spawns the explosion effect. It then
 * either destroys the projectile or, on ground, turns it into falling debris that is removed five
 * seconds later; leaving the screen also destroys it. Objects tagged owground are passed through
 * by disabling collision with each of their box colliders.
 */
using UnityEngine;

public class SlugCommonScript : MonoBehaviour
{
	public	AudioSource	m_defSound;
	public	string			m_type = string.Empty;
	public	float			m_speed = 0.2F;
	public	float			m_atk = 1; // 砲弾の攻撃力
	public	Vector3	m_baseSpeed = new Vector3(0,0,0);
	public	bool			m_attackStaticBox;
	public	bool			m_fixed;
	/// <summary>
	/// Direction in degrees, with 0 along +x and 90 along +y.
	/// </summary>
	public	float m_moveAngle = 0;
	public	GameObject		m_explosion;
	public	Rigidbody2D	m_rigidBody;


	// Use this for initialization
	void Start ()
	{
		if(m_rigidBody == null)
		{
			m_rigidBody = GetComponent<Rigidbody2D>();
		}
	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		if(!m_fixed){
			Vector2	vec = getLinePosByAngle(m_speed,m_moveAngle);

			transform.position += new Vector3(vec.x,vec.y,0) + m_baseSpeed;
		}
	}



	void OnCollisionEnter2D(Collision2D other){

		if(other.gameObject.tag == "owground"){
			BoxCollider2D[]	boxObj = other.gameObject.GetComponents<BoxCollider2D>();

			foreach(BoxCollider2D it in boxObj){
				// Collision is switched off for this pair of colliders, so later contacts with
				// this platform are ignored.
				Physics2D.IgnoreCollision(it,GetComponent<BoxCollider2D>(),true);

			}
			return;
		}

		if(!other.collider.isTrigger)
		{
			if(m_explosion){
				GameObject	obj = Instantiate(m_explosion,new Vector3(other.contacts[0].point.x,other.contacts[0].point.y,-8.0F),new Quaternion());
				Destroy(obj,5.0F);
			}

			if(m_fixed == false){

				if(other.gameObject.tag == "ground"){

					if(m_rigidBody == null)
					{
						m_rigidBody = GetComponent<Rigidbody2D>();
					}

					// The projectile becomes light, gravity-driven debris on the dust layer; the
					// upward push of 30 to 39 is applied 0.8 right of centre, so the debris also
					// spins.
					m_rigidBody.mass = 0.1F;
					m_rigidBody.angularDrag = 0.05F;

					m_rigidBody.gravityScale = 1.0F;
					gameObject.layer = LayerMask.NameToLayer("dust");
					gameObject.tag = "dust";

					if(m_defSound){
						m_defSound.Play();
					}

					m_rigidBody.AddForceAtPosition(new Vector2(0,Random.Range(30,40)),new Vector2(transform.position.x+0.8F,transform.position.y + 0.01F),ForceMode2D.Force);

					// Removing this component stops the straight-line movement and any further hit
					// handling, while the object lingers for five seconds.
					Destroy(this);

					Destroy(gameObject,5.0F);

				}
				else{
					Destroy(gameObject);
				}
			}
			
		}
	}

	void OnTriggerEnter2D(Collider2D other){

		if(other.gameObject.tag == "owground"){
			BoxCollider2D[]	boxObj = other.gameObject.GetComponents<BoxCollider2D>();

			foreach(BoxCollider2D it in boxObj){
				Physics2D.IgnoreCollision(it,GetComponent<BoxCollider2D>(),true);

			}
			return;
		}

		if(other.isTrigger){

			// Only enemy trigger zones stop the projectile; other triggers are passed through.
			if(other.gameObject.layer == LayerMask.NameToLayer("enemy") && m_fixed == false){

				if(m_explosion){
					GameObject	obj = Instantiate(m_explosion,new Vector3(transform.position.x,transform.position.y,-8.0F),new Quaternion());
					Destroy(obj,5.0F);
				}

				if(m_fixed == false){
				
					Destroy(gameObject);
				}

			}


		}
		else{
			if(m_explosion){
				GameObject	obj = Instantiate(m_explosion,new Vector3(transform.position.x,transform.position.y,-8.0F),new Quaternion());
				Destroy(obj,5.0F);
			}

			if(m_fixed == false){

				if(other.gameObject.tag == "ground"){

					if(m_rigidBody == null)
					{
						m_rigidBody = GetComponent<Rigidbody2D>();
					}

					m_rigidBody.mass = 1.0F;
					m_rigidBody.gravityScale = 3.0F;

					Destroy(gameObject,5.0F);


				}
				else{
					Destroy(gameObject);
				}
			}
		}
	}
	public virtual void OnBecameVisible() {
		
	}

	public virtual void OnBecameInvisible() {

		if(m_fixed == false){
			Destroy(gameObject);
		}
	}

	private	Vector2	getLinePosByAngle(float c_len,float c_angle){

		Vector2	pos = new Vector2(0,0);

		// Multiplying by 6.28 / 360 converts degrees to radians, so an angle of 90 and a length of
		// 0.2 give about (0, 0.2).
		pos.x = Mathf.Cos(c_angle / 360.0F * 6.28F) * c_len;
		pos.y = Mathf.Sin(c_angle / 360.0F * 6.28F) * c_len;

		return	pos;
	}
}
