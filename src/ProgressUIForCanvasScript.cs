using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Canvas twin of ProgressUIScript: shows a bar by layering a cropped copy of this Image's sprite
/// over it for a limited number of frames.
/// </summary>
public class ProgressUIForCanvasScript : MonoBehaviour {
	
	private GameObject m_obj;
	private Image m_sr;
	private Image m_objSr;
	public float m_value = 0.5f;
	
	/// <summary>
	/// Frames left to show the bar; -1 keeps it shown with no countdown, 0 means it has been
	/// hidden.
	/// </summary>
	private int showTime = -1;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Once the countdown reaches 0 nothing is done until setProgress is called again.
		if(showTime == 0)
			return;
		if(m_sr == null)
			m_sr = GetComponent<Image>();
		if(m_obj)
		{
			// Keeps the fill's left end on this bar's left edge in case the bar moves.
			m_obj.GetComponent<RectTransform>().position = leftEdge(GetComponent<RectTransform>());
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
						m_objSr = m_obj.GetComponent<Image>();
					m_objSr.enabled = false;
				}
			}
		}
	}
	
	
	
	
	/// <summary>
	/// Values outside 0..1 are clamped; c_time counts Update calls, not seconds. This Image must
	/// already hold a sprite.
	/// </summary>
	public void setProgress(float c_value,int c_time = 30)
	{
		m_value = c_value;
		showTime = c_time;
		if(m_value < 0f)
			m_value = 0f;
		if(m_value > 1f)
			m_value = 1f;
		if(m_sr == null)
			m_sr = GetComponent<Image>();
		m_sr.enabled = true;
		if(m_obj == null)
		{
			m_obj = new GameObject();
			m_obj.AddComponent<RectTransform>();
			m_obj.transform.parent = transform;
			m_objSr = m_obj.AddComponent<Image>();
		}
		if(m_objSr == null)
			m_objSr = m_obj.GetComponent<Image>();
		// The fill keeps the left part of the source sprite, e.g. a 100 px wide rect at 0.25 gives
		// a 25 px wide fill.
		Rect nSize = m_sr.sprite.textureRect;
		nSize.width = nSize.width * m_value;
		// With the pivot at the left edge the fill grows rightwards from a fixed start. The fill's
		// previous sprite is no longer used.
		if(m_objSr.sprite)
			Destroy(m_objSr.sprite);
		m_objSr.sprite = Sprite.Create(m_sr.sprite.texture,nSize, new Vector2(0,0.5f));
		
		RectTransform p = m_obj.GetComponent<RectTransform>();
		RectTransform parentRect = GetComponent<RectTransform>();
		// The fill's pivot is its left end, put on this bar's left edge whatever this bar's pivot.
		p.pivot = new Vector2(0, parentRect.pivot.y);
		p.position = leftEdge(parentRect);
		p.localScale = new Vector3(1,1,1);
		p.sizeDelta = parentRect.sizeDelta;
		// SetNativeSize sizes the fill from its cropped sprite, replacing the sizeDelta copied
		// just before.
		m_objSr.SetNativeSize();
		
		m_objSr.enabled = true;

	}
	
	void OnDestroy()
	{
		if(m_obj)
		{
			Destroy(m_obj);
		}
	}

	// The world position of the bar's left edge, whatever its pivot.
	Vector3 leftEdge(RectTransform c_rect) {
		return c_rect.position - new Vector3(c_rect.pivot.x * c_rect.sizeDelta.x * c_rect.lossyScale.x, 0, 0);
	}
}
