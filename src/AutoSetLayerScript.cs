using UnityEngine;

public class AutoSetLayerScript : MonoBehaviour
{
	private int m_timer = -1;
	public string m_layerName = string.Empty;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		// A negative value means no timer was set; setTimer starts it.
		if(m_timer < 0){
			return;
		}
		if(m_timer > 0){
			m_timer --;
		}
		// Setting the layer removes this component, so it runs once. setTimer(0, ...) applies it
		// on the next fixed step.
		if(m_timer == 0){
			gameObject.layer = LayerMask.NameToLayer(m_layerName);
			Destroy(this);
		}
	}

	public void setTimer(int c_time,string c_layer){
		m_timer = c_time;
		m_layerName = c_layer;
	}
}
