/*
 * Fades the sprite's material from transparent to opaque over m_hideTime Update calls, then forces
 * alpha 1 and removes itself. setTime restarts the fade.
 */
using UnityEngine;

public class AutoShowScript : MonoBehaviour
{
	private SpriteRenderer m_r;

	public int m_hideTime = 50;
	private int m_t = 50;

	// Use this for initialization
	void Start ()
	{
		m_t = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{   
		if(m_r == null){
			m_r = GetComponent<SpriteRenderer>();
		}
		m_r.material.color = new Color(1f,1f,1f,m_t/(float)m_hideTime);
		if(m_t >= m_hideTime){
			m_r.material.color = new Color(1f,1f,1f,1f);
			Destroy(this);
		}
		m_t ++;
	}

	public void setTime(int c_time){
		m_hideTime = c_time;
		m_t = 0;
	}
}
