/*
 * Spawns a dust effect on the ground under the object at a fixed interval while running is
 * switched on by startRun and off by endRun.
 */
using UnityEngine;

public class AutoDustScript : MonoBehaviour {

	public int m_time = 19;
	private int m_timer=0;
	private int m_runing=0;

	public GameObject m_effect;

	SpriteRenderer m_sr;

	// Use this for initialization
	void Start () {
		m_sr = this.gameObject.GetComponent<SpriteRenderer> ();
	}
	
	// Update is called once per frame
	void FixedUpdate () {

		if (m_runing != 1) 
		{
			return; 
		}


		// With m_time 19 the timer counts up from 0 to 19 and the cast happens on the next step,
		// so once every 20 fixed steps.
		if (m_timer < m_time) {
			m_timer++;
		} else {
			m_timer=0;

			RaycastHit2D[] hits = Physics2D.LinecastAll(new Vector2(transform.position.x,transform.position.y),new Vector2(transform.position.x,transform.position.y-60),(1 <<LayerMask.NameToLayer("ground")) |(1 <<LayerMask.NameToLayer("box"))|(1 <<LayerMask.NameToLayer("dbox")));
			
			foreach (RaycastHit2D hit in hits) {
				if(hit&&hit.collider.isTrigger==false&& hit.collider.gameObject !=this.gameObject){
					
					float hitDepth=Mathf.Abs(transform.position.y - hit.point.y);
					if(hitDepth>0){
						// Spawns only when the hit lies within half a unit below the sprite's
						// bottom edge: pivot y 10 and bottom 9 give a limit of 1.5, so a hit at
						// 8.8 (depth 1.2) spawns and one at 8 does not.
						if(hitDepth <(transform.position.y - m_sr.bounds.min.y)+0.5f ){
							GameObject dust=Instantiate (m_effect, new Vector3(hit.point.x, hit.point.y, this.gameObject.transform.position.z-0.1f), default(Quaternion));
						}
					}
					
				}
			}
		}

	}

	public void startRun(){

		m_runing=1;

	}

	public void endRun(){
		
		m_runing=0;

		
	}
}
