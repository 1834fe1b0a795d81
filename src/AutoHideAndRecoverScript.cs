/*
 * Fades a sprite out over a random number of physics steps from m_timeMin up to but not including
 * m_timeMax. It then deactivates the object, restores full opacity and picks a new duration, so
 * the sprite shows opaque when reactivated.
 */
using UnityEngine;

public class AutoHideAndRecoverScript : MonoBehaviour {
	
	public SpriteRenderer m_r;

	// 透過する時間
	public int m_timeMin = 50;
	public int m_timeMax = 160;
	private int m_hideTime = 100;
	
	// こちらは共通
	private int m_t = 100;
	
	void Start () {
		m_hideTime = Random.Range(m_timeMin, m_timeMax);
		m_t = m_hideTime;
	}
	
	void FixedUpdate () {

		if(!gameObject.activeInHierarchy)
			return;

		if(m_r == null)
		{
			m_r = GetComponent<SpriteRenderer>();
		}
		m_r.material.color = new Color(1.0f, 1.0f, 1.0f, (float)m_t / m_hideTime);
		
		if(m_t <= 0)
		{
			gameObject.SetActive(false);
			m_r.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			
			m_hideTime = Random.Range(m_timeMin, m_timeMax);
			m_t = m_hideTime;
		}
		m_t--;
		
	}
	
	void OnBecameInvisible()
	{
	}
	
}
