/*
 * Shows a sprite progress bar that hides itself after a set number of frames. setProgress clamps
 * the value to 0–1, turns this sprite on and gives a separate fill object a new sprite cut from
 * the left part of the same texture, its width scaled by the value. Update keeps the fill's left
 * end on the bar's left edge and counts showTime down each frame, hiding both renderers at zero.
 * showThis and hideThis switch only the fill.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ProgressUIScript : MonoBehaviour {
	
	private GameObject m_obj;
	private SpriteRenderer m_sr;
	private SpriteRenderer m_objSr;
	public float m_value = 0.5f;
	
	/// <summary>
	/// Frames left before hiding: -1 never hides, and 0 means already hidden, so Update returns at
	/// once; setProgress(0.5f) hides the bar after 30 frames.
	/// </summary>
	private int showTime = -1;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(showTime == 0)
			return;
		if(m_sr == null)
			m_sr = GetComponent<SpriteRenderer>();
		if(m_obj)
		{
			// The fill's pivot is its left-middle, so placing it half the bar's world width left
			// of the centre lines up the left ends; z is offset by -9.
			m_obj.transform.position = transform.position+new Vector3(m_sr.bounds.size.x/2*-1,0,-9);
		}
		if(showTime >= 0)
		{
			showTime--;
			if(showTime == 0)
			{
				m_sr.enabled = false;
				if(m_obj)
				{
					if(m_objSr == null)
						m_objSr = m_obj.GetComponent<SpriteRenderer>();
					m_objSr.enabled = false;
				}
			}
		}
	}
	
	
	
	
	public void setProgress(float c_value,int c_time = 30)
	{
		m_value = c_value;
		showTime = c_time;
		if(m_value < 0f)
			m_value = 0f;
		if(m_value > 1f)
			m_value = 1f;
		if(m_sr == null)
			m_sr = GetComponent<SpriteRenderer>();
		m_sr.enabled = true;
		if(m_obj == null)
		{
			m_obj = new GameObject();
			m_objSr = m_obj.AddComponent<SpriteRenderer>();
		}
		if(m_objSr == null)
			m_objSr = m_obj.GetComponent<SpriteRenderer>();
		Rect nSize = m_sr.sprite.textureRect;
		nSize.width = nSize.width * m_value;
		// Left-middle pivot keeps the bar's left end fixed as the width changes, e.g. 0.5 shows
		// half the width. The fill's previous sprite is no longer used.
		if(m_objSr.sprite)
			Destroy(m_objSr.sprite);
		m_objSr.sprite = Sprite.Create(m_sr.sprite.texture,nSize, new Vector2(0,0.5f));
		
		m_obj.transform.position = transform.position+new Vector3(m_sr.bounds.size.x/2*-1,0,-9);
		m_obj.transform.localScale = new Vector3(8,8,1);
		m_objSr.enabled = true;
	}
	
	public void showThis()
	{
		if(m_obj == null)
			return;
		if(m_objSr == null)
			m_objSr = m_obj.GetComponent<SpriteRenderer>();
		m_objSr.enabled = true;
	}
	
	public void hideThis()
	{
		if(m_obj == null)
			return;
		if(m_objSr == null)
			m_objSr = m_obj.GetComponent<SpriteRenderer>();
		m_objSr.enabled = false;
	}
	
	void OnDestroy()
	{
		if(m_obj)
		{
			Destroy(m_obj);
		}
	}
}
