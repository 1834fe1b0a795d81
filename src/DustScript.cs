/*
 * Counts physics steps and moves the object onto the "dust" layer once its body is falling and at
 * least m_time steps have passed.
 */
using UnityEngine;

public class DustScript : MonoBehaviour {

	public Rigidbody2D m_b;
	private int m_t;
	public int m_time = 15;

	// Use this for initialization
	void Start () {
		m_t = 0;
	}
	
	void FixedUpdate () {
		// The cap stops the counter from growing without bound.
		if (m_t < 10000) {
			m_t += 1;
		}
		if (m_b == null) {
			m_b = gameObject.GetComponent<Rigidbody2D> ();
		}

		if (m_b.velocity.y < 0) {
			if (m_t >= m_time) {
				gameObject.layer = LayerMask.NameToLayer ("dust");
			}
		}
	}
}
