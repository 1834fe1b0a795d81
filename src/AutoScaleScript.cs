using UnityEngine;

public class AutoScaleScript : MonoBehaviour
{
	public float m_speed = 6;
	public float m_addr = 0.1f;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		// Growth slows by m_addr per step and stops at zero. With 6 and 0.1 the scale grows for 60
		// steps, 183 units in all.
		gameObject.transform.localScale = gameObject.transform.localScale + new Vector3(m_speed,m_speed,0);
		m_speed -= m_addr;
		if(m_speed <= 0){
			m_speed = 0;
		}
	}
}
