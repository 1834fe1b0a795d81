/*
 * Once m_timer frames have passed, lowers the alpha of every Image and Text on this object and its
 * children by m_speed each frame, stopping each one at the floor m_dest; with m_showThis false,
 * those on this object itself are skipped. The first frame in which nothing is still above the
 * floor destroys the whole object if m_delWhenHide is set, and otherwise only this component. If
 * there are none, that happens at once. For example, speed 0.01 takes about 50 frames to fade from
 * alpha 1 to 0.5.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoHideUIScript : MonoBehaviour {
	

	
	public float m_speed = 0.01f;
	
	// このオブジェクトも透明化を適用するか
	public bool m_showThis = true;
	
	// 最終どこまで消して良いか
	public float m_dest;
	private Image m_r;
	public int m_timer;
	public bool m_delWhenHide;
	
	
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if(m_r == null)
		{
			m_r = GetComponent<Image>();
		}
		
		if(m_timer > 0) {
			m_timer--;
			return;
		}
		
		int stillFading = 0;
		
		Image[] childrenRendererList = this.gameObject.GetComponentsInChildren<Image>();
		foreach (Image childRenderer in childrenRendererList)
		{
			GameObject obj = childRenderer.gameObject;
			if(obj) {
				if(!m_showThis) {
					if(obj == this.gameObject)
						continue;
				}
				Color color = childRenderer.color;
				color.a -= m_speed;
				if(color.a <= m_dest) {
					color.a = m_dest;
				}else {
					stillFading = 1;
				}
				childRenderer.color = new Color(color.r, color.g, color.b, color.a);
			}
		}
		
		Text[] childrenRendererList2 = this.gameObject.GetComponentsInChildren<Text>();
		foreach (Text childRenderer in childrenRendererList2)   
		{
			GameObject obj = childRenderer.gameObject;
			if(obj) {
				if(!m_showThis) {
					if(obj == this.gameObject)
						continue;
				}
				Color color = childRenderer.color;
				color.a -= m_speed;
				if(color.a <= m_dest) {
					color.a = m_dest;
				}else {
					stillFading = 1;
				}
				childRenderer.color = new Color(color.r, color.g, color.b, color.a);
			}
		}
		
		if(stillFading == 0) {
			if(m_delWhenHide) {
				Destroy(this.gameObject);
			}else {
				Destroy(this);
			}
		}
	}
	
	public void setTime(float c_speed, float c_dest = 0.5f) {
		m_dest = c_dest;
		m_speed = c_speed;
	}
}
