using UnityEngine;

public class LightFlashScript : MonoBehaviour {
	public Light m_light;
	public float range = 6;
	int step;
	public int time = 6;

	// Use this for initialization
	void Start () {
		step = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if (step >= time) {
			// Random float range, so the change lies between 1 - range/2 and range/2; with range 6
			// that is -2 to 3, clamped to 0..8.
			float newIntensity = m_light.intensity + Random.Range (1, range) - (range / 2);
			if (newIntensity > 8) {
				newIntensity = 8;
			}
			if (newIntensity < 0) {
				newIntensity = 0;
			}
			m_light.intensity = newIntensity;
			step = 0;
		}
		step++;
	}
}
