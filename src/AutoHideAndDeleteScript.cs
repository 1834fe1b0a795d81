using UnityEngine;

public class AutoHideAndDeleteScript : MonoBehaviour {

	private	SpriteRenderer m_r;

	// 透過する時間
	public int m_hideTime = 300;

	// こちらは共通
	private int m_t = 300;
	
	void Start () {
		m_t = m_hideTime;
	}

	/// <summary>
	/// Fades in fixed steps: alpha goes from 1 down to 0 over m_hideTime FixedUpdate ticks, and
	/// then the object is destroyed.
	/// </summary>
	void FixedUpdate () {
		if(m_r == null)
		{
			m_r = GetComponent<SpriteRenderer>();
		}
		m_r.material.color = new Color(1.0f, 1.0f, 1.0f, (float)m_t / m_hideTime);

		if(m_t <= 0)
		{
			Destroy(gameObject);
		}
		m_t--;

	}

	// 外部からの透過時間のせんてい
	public void setTime(int c_time) {
		m_hideTime = c_time;
		m_t = c_time;
	}

	/// <summary>
	/// The object is removed as soon as it goes off every camera, even mid-fade.
	/// </summary>
	void OnBecameInvisible()
	{
		Destroy(this.gameObject);
	}

	// The material instance made by the fade goes with the object.
	void OnDestroy()
	{
		if(m_r)
			Destroy(m_r.material);
	}

}
