/*
 * A melee weapon built on the projectile class. attackStart spawns a swing effect mirrored to the
 * facing and plays a sound, guarded by a cooldown that FixedUpdate counts down. Collisions spawn a
 * hit effect at the contact point.
 */
using UnityEngine;

public class SwordScript : SlugCommonScript
{
	public	GameObject	m_effect;
	public	GameObject	m_effectAttack;
	public	AudioSource	m_sound;
	public	AudioSource	m_soundAttack;
	public	bool		m_active = true;
	public	Vector3	m_effectAddr =	new Vector3(1.3F,0.0f,-8.0F);
	public	BoxCollider2D m_box;

	public	float		m_face;
	public	int			m_time;

	// Use this for initialization
	void Start ()
	{
		m_time = 0;
	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		if(m_time > 0){
			m_time--;
		}
	}

	public	void	attackStart(){

		if(m_active == false){
			return;
		}

		if(m_time > 0){
			return;
		}

		// 16 physics steps must pass before another attack can start.
		m_time = 16;

		if(m_effect){
		
			GameObject	obj = Instantiate(m_effect,new Vector3(gameObject.transform.position.x +  (m_effectAddr.x * m_face),gameObject.transform.position.y + m_effectAddr.y,gameObject.transform.position.z + m_effectAddr.z),new Quaternion());

			Vector3	scale = obj.transform.localScale;

			// An m_face of -1 or 1 flips both the effect's x offset and its horizontal scale to
			// the side the wielder faces.
			scale.x = Mathf.Abs(scale.x) * m_face;

			obj.transform.localScale = scale;
		}

		if(m_sound){

			m_sound.Play();
		}
	}

	public	GameObject		getHitGameobject(	Vector2	c_start,Vector2	c_end){

		RaycastHit2D	hitObj ;

		// Linecast returns only the first hit, so when that hit is the sword itself the method
		// returns null, even if something lies behind it.
		hitObj = Physics2D.Linecast(c_start
			,c_end
			,1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box")| 1 << LayerMask.NameToLayer("dbox")	| 1 << LayerMask.NameToLayer("enemy"));

		if(hitObj){

			if((hitObj.collider.gameObject != gameObject)){

				return	hitObj.collider.gameObject;

			}	
		}

		return	null;
	}


	public	void	attackEnd(){
		gameObject.layer = LayerMask.NameToLayer("TransparentFX");
	}

	void OnCollisionEnter2D(Collision2D obj){

		if(m_active == false){
			return;	
		}

		if(m_effectAttack){

			GameObject	effectAttackObj = Instantiate(m_effectAttack,
				new Vector3(obj.contacts[0].point.x,
				            obj.contacts[0].point.y,
				            gameObject.transform.position.z - 4.0F),
				new Quaternion());
			// The attack sound plays only when a hit effect is assigned, because the check is
			// nested inside that branch.
			if(m_soundAttack){

				m_soundAttack.Play();
			}
		}
	}
}
