using UnityEngine;

public class LightAutoOffScript : MonoBehaviour {
	public Light m_light;
	public float m_speed = 0.1f;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// m_light is read here before the null check below, so a missing light throws.
		if (m_light.intensity <= 0) {
			Destroy (gameObject);
		}
		if (m_light != null) {
			m_light.intensity -= m_speed;
		}
	}
}
