using UnityEngine;

public class SceneTimerScript : MonoBehaviour {

	private	long	m_timer = 0;

	// Use this for initialization
	void Start () {
	
	}

	// Use this for fixedupdate
	void FixedUpdate () {

		// Records the frame count at the last physics tick, not an elapsed time.
		m_timer = Time.frameCount;

	}
}
