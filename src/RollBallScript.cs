/*
 * Drives a ball that rolls in one direction and turns back at walls and, when m_testGround is set,
 * at ledges. startRun reads direction and speed and enters state 1. The first contact with ground
 * or a box switches to state 2, where FixedUpdate spins the sprite to match travel, holds a
 * constant horizontal velocity and probes ahead with linecasts. Losing the ground while falling
 * returns the ball to state 1.
 */
using UnityEngine;

public class RollBallScript : MonoBehaviour {

	/// <summary>
	/// 0 = stopped, 1 = airborne and waiting to land, 2 = rolling; only state 2 moves the ball.
	/// </summary>
	private	int		m_runing = 0;
	private	DrawableItemScript		m_info;

	public float	m_speed = 2;
	public float	m_wBorder = 0.3F;

	public bool		m_canSlugAtk = false;

	public bool		m_testGround;
	public Rigidbody2D	m_rb;
	public CircleCollider2D	m_box;

	private	float		m_faceT = -1;
	private	float		m_lastx = 0;


	public virtual void OnCollisionEnter2D( Collision2D obj ){

		GameObject	handleObj = obj.collider.gameObject;

		if(m_canSlugAtk && handleObj.tag == "slug"){

			SlugCommonScript	script = handleObj.GetComponent<SlugCommonScript>();

			if(script){

				// Turns the ball to follow the slug: facing left and hit by a slug with an angle
				// under 90 makes it face right, and facing right with an angle over 90 makes it
				// face left.
				if(m_faceT < 0 && script.m_moveAngle < 90){
					m_faceT *= -1;
				}
				else if(m_faceT > 0 && script.m_moveAngle > 90){
					m_faceT *= -1;
				}
			}
		}

		if(m_runing == 1){

			if(
				handleObj.tag == "ground"
				||	handleObj.tag == "box"
				||	handleObj.tag == "dbox"
				|| handleObj.tag == "owground"
			){
				m_runing = 2;
			}
		}
	}

	public virtual void OnTriggerEnter2D(Collider2D other)
	{

	}

	void FixedUpdate(){

		if(m_runing != 2){
			return;
		}

		if(!m_box){
			m_box = this.gameObject.GetComponent<CircleCollider2D>();
		}

		if(!m_rb){
			m_rb = this.gameObject.GetComponent<Rigidbody2D>();
		}

		float	r = m_box.radius * this.gameObject.transform.localScale.x;

		float	moveX =Mathf.Abs(this.gameObject.transform.position.x - m_lastx);

		// Rotation is the distance travelled over the circumference times 360. For r = 0.5 and a
		// step of 0.314, that is 0.314 / 3.14 * 360 = 36 degrees; the sign follows the facing, so
		// the ball spins the way it rolls.
		float	rotx = (moveX / (r * (2 * 3.14F)))  * 360;

		transform.transform.Rotate(new Vector3(0,0,rotx * m_faceT * -1.0F));

		m_lastx = this.gameObject.transform.position.x;

		//living the ground

		int	setFaceFlg = 0;

		// This diagonal probe runs from half a radius ahead down to a full radius ahead and two
		// radii below; no solid hit means there is no ground ahead.
		RaycastHit2D[] listRayHit = Physics2D.LinecastAll(
			new Vector2((transform.position.x + (r*0.5F*m_faceT)),transform.position.y)
			,new Vector2((transform.position.x + (r*1*m_faceT)),transform.position.y - (r * 2))
			,1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box")
		);

		foreach (RaycastHit2D hitObj in listRayHit) {

			if(hitObj.collider.gameObject == gameObject){
				continue;
			}

			if(hitObj.collider.isTrigger){
				continue;
			}
			else{
				setFaceFlg = 1;
				break;
			}
		}

		if(setFaceFlg != 1){

			// With no ground ahead and a fall faster than 1 unit per second, the ball goes back to
			// waiting for a landing; otherwise it keeps rolling.
			if(m_rb.velocity.y < -1){
				m_runing = 1;
				return;
			}
		}

		setFaceFlg = 0;


		m_rb.velocity = new Vector2(m_faceT * m_speed,0);

		// Three horizontal probes, each 60 units long, run at the centre and at half a radius
		// below and above it. A solid hit closer than r + m_wBorder on any of them reverses the
		// ball.
		for(int xx2 = 0;xx2 < 3;xx2++){

			Vector2	addr = new Vector2(0,0);

			if(xx2 == 1){
				addr = new Vector2(0,(r/2) * -1);
			}

			if(xx2 == 2){
				addr = new Vector2(0,(r/2));
			}

			listRayHit = Physics2D.LinecastAll(
				new Vector2(transform.position.x,transform.position.y) + addr
					,new Vector2((transform.position.x + (60*m_faceT)),transform.position.y) + addr
					,1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box") | 1 << LayerMask.NameToLayer("dbox")
			);

			foreach (RaycastHit2D hitObj in listRayHit) {
			
				if( hitObj){

					if(hitObj.collider.isTrigger == false 
						&& 	hitObj.collider.gameObject != this.gameObject
					   && hitObj.collider.gameObject.tag != "bground"	
					   ){


						BoxScript	boxScript = hitObj.collider.gameObject.GetComponent<BoxScript>();

						if(boxScript){

							if(boxScript.dontUseHP == false){

								// A box that uses HP on the dbox layer anywhere along a probe ends
								// the step at once, with no turn and no ledge test.
								if(hitObj.collider.gameObject.layer == LayerMask.NameToLayer("dbox")){
									return;
								}
							}
						}

						float	distX = Mathf.Abs(transform.position.x - hitObj.point.x);

						if(distX > 0 && distX < r + m_wBorder){

							setFaceFlg = 1;

							break;
						}

					}
				}
			}

			if(setFaceFlg == 1){
			
				m_faceT *= -1;
				break;
			}
		}

		// Ledge test: with no solid ground ahead and below, the ball turns around instead of
		// rolling off.
		if(m_testGround){

			listRayHit = Physics2D.LinecastAll(
				new Vector2((transform.position.x + (r*0.5F*m_faceT)),transform.position.y)
				,new Vector2((transform.position.x + (r*1*m_faceT)),transform.position.y - (r * 2))
					,1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box")
			);

			int	findGround = 0;

			foreach (RaycastHit2D hitObj in listRayHit) {

				if( hitObj){


					if(hitObj.collider.isTrigger == false ){

						findGround = 1;

						break;

					}
				}
			}

			if(findGround == 0){
					m_faceT *= -1;
			}
		}
	}


	public	void startRun(){


		DrawableItemScript	info= this.gameObject.GetComponent<DrawableItemScript>();

		m_info = info;

		if(m_info && m_info.m_canSpeedScale == 1){
			m_speed = 3 * m_info.m_speedScale;
		}


	
		if(info){

			if(info.m_direction == 0){
				m_faceT = -1;
			}
			else{
				m_faceT = 1;
			}
		}
		else {
			m_faceT = 1;
		}

		if(!m_box){
			m_box = this.gameObject.GetComponent<CircleCollider2D>();
		}

		if(!m_rb){
			m_rb = this.gameObject.GetComponent<Rigidbody2D>();
		}

		m_runing = 1;
	}

	public	void endRun(){

		m_runing = 0;
	}
}
