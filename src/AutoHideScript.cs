/*
 * Fades this object's sprite from opaque to clear over m_hideTime frames, then sets alpha to zero
 * and removes only this component, leaving the object in place. setTime restarts the fade.
 */
using UnityEngine;

public class AutoHideScript : MonoBehaviour {

	private	SpriteRenderer m_r;


	// 透過する時間
	public int m_hideTime = 50;

	// こちらは共通
	private int m_t = 50;
	
	void Start () {
		m_t = m_hideTime;
	}

	// Update is called once per frame
	void Update () {
		if(m_r == null)
		{
			m_r = GetComponent<SpriteRenderer>();
		}
		m_r.material.color = new Color(1.0f, 1.0f, 1.0f, (float)m_t / m_hideTime);

		if(m_t <= 0)
		{
			m_r.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			Destroy(this);
		}
		m_t--;

	}

	// 外部からの透過時間のせんてい
	public void setTime(int c_time) {
		m_hideTime = c_time;
		m_t = c_time;
	}

}
