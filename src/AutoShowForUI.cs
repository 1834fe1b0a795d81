using UnityEngine;
using UnityEngine.UI;
public class AutoShowForUI : MonoBehaviour
{
	private Image m_r;
	public float m_speed = 0.01f;
	public float m_dest = 1f;
	public bool m_showThis = true;
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{   
		// Finds its Image on first use so setTime can be called before the first Update.
		if(m_r == null){
			m_r = GetComponent<Image>();
		}
		int stillFading = 0;
		Image[] icomps = gameObject.GetComponentsInChildren<Image>();
		foreach(Image i in icomps){
			GameObject go = i.gameObject;
			if(go){
				// With m_showThis false, the object's own Image and Text keep their alpha, and
				// children fade alone.
				if(!m_showThis && go == gameObject){
					continue;
				}
				Color cc = i.color;
				cc.a += m_speed;
				if(cc.a >= m_dest){
					cc.a = m_dest;
				}else{
					// Any element still below m_dest keeps the fade running; once all reach it the
					// component removes itself.
					stillFading = 1;
				}
				i.color = new Color(cc.r,cc.g,cc.b,cc.a);
			}
		}
		Text[] ttcomps = gameObject.GetComponentsInChildren<Text>();
		foreach(Text i in ttcomps){
			GameObject go = i.gameObject;
			if(go){
				if(!m_showThis && go == gameObject){
					continue;
				}
				Color cc = i.color;
				cc.a += m_speed;
				if(cc.a >= m_dest){
					cc.a = m_dest;
				}else{
					stillFading = 1;
				}
				i.color = new Color(cc.r,cc.g,cc.b,cc.a);
			}
		}
		if(stillFading == 0){
			Destroy(this);
		}
	}

	/// <summary>
	/// c_clear sets every affected alpha to 0 first, so the fade always starts from fully
	/// transparent. The object is activated first, so an inactive one's elements are found too.
	/// </summary>
	public void setTime(float c_speed,float c_dest = 1f,bool c_clear = true){
		gameObject.SetActive(true);
		if(c_clear){
			Image[] icomps = gameObject.GetComponentsInChildren<Image>();
			foreach(Image i in icomps){
				GameObject go = i.gameObject;
				if(go){
					if(!m_showThis && go == gameObject){
						continue;
					}
					Color cc = i.color;
					i.color = new Color(cc.r,cc.g,cc.b,0f);
				}
			}
			Text[] ttcomps = gameObject.GetComponentsInChildren<Text>();
			foreach(Text i in ttcomps){
				GameObject go = i.gameObject;
				if(go){
					if(!m_showThis && go == gameObject){
						continue;
					}
					Color cc = i.color;
					i.color = new Color(cc.r,cc.g,cc.b,0f);
				}
			}
		}
		m_speed = c_speed;
		m_dest = c_dest;
	}
}
